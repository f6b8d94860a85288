using System.Linq;
using UnityEngine;
using Zalnorel.Global;

/// <summary>
/// The montage light: sun time and orientation, luminosity, lamp power, each kept within the range
/// the Atmosphere menu's slider shows; the sun follows the day/night mode.
/// </summary>
public class LightConfiguration : MonoBehaviour
{
    [SerializeField] private Light sun;
    [SerializeField] private GameObject orientationMarker;

    private Light[] _lamps = new Light[0];

    // Time: -78 (morning) to 78 (evening), 0 at noon.
    public float LightTime { get; private set; }

    public float LightAzimut { get; private set; }

    public float LightLuminosity { get; private set; } = 0.5f;

    public float LightPower { get; private set; } = 100f;

    private void Awake()
    {
        PC.objLightConfiguration = this;
    }

    private void OnEnable()
    {
        UsefullEvents.NightMode += SetNightMode;
    }

    private void OnDisable()
    {
        UsefullEvents.NightMode -= SetNightMode;
    }

    private void Start()
    {
        TurnSun();
        sun.intensity = LightLuminosity;
        PopulateLightRangesList();
    }

    public void ChangeLightTimeRelative(float delta)
    {
        ChangeLightTimeAbsolute(LightTime + delta);
    }

    public void ChangeLightTimeAbsolute(float value)
    {
        LightTime = Mathf.Clamp(value, -78f, 78f);
        TurnSun();
    }

    public void ChangeAzimutRelative(float delta)
    {
        ChangeAzimutAbsolute(LightAzimut + delta);
    }

    public void ChangeAzimutAbsolute(float value)
    {
        LightAzimut = Mathf.Clamp(value, 0f, 359f);
        TurnSun();
    }

    public void ChangeLightLuminosityRelative(float delta)
    {
        ChangeLightLuminosityAbsolute(LightLuminosity + delta);
    }

    public void ChangeLightLuminosityAbsolute(float value)
    {
        LightLuminosity = Mathf.Clamp(value, 0f, 0.9f);
        SetNightMode(MontageController.sm.DayNightMode);
    }

    // At night (any mode but Day) the sun gives no light; by day it shines at its luminosity. The
    // mode comes with the event, which fires before the montage state stores it.
    private void SetNightMode(DayNightModeEnum mode)
    {
        sun.intensity = mode != DayNightModeEnum.Day ? 0f : LightLuminosity;
    }

    // Power in percent: 100 gives the lamps an intensity of 1.
    public void ChangeLightPower(float value)
    {
        LightPower = Mathf.Clamp(value, 0f, 254.9f);
        foreach (var lamp in _lamps)
        {
            lamp.intensity = LightPower / 100f;
        }
    }

    public bool IsOrientationShown()
    {
        return orientationMarker.activeSelf;
    }

    public void ShowOrientation(bool show)
    {
        orientationMarker.SetActive(show);
    }

    // Gathers the lamps now in the scene (every light but the sun) and gives them the current power.
    public void PopulateLightRangesList()
    {
        _lamps = FindObjectsOfType<Light>().Where(l => l != sun).ToArray();
        ChangeLightPower(LightPower);
    }

    // The sun points straight down at noon, leans east or west with the time, and the whole turns
    // round the vertical with the azimuth, as the orientation marker does.
    private void TurnSun()
    {
        sun.transform.rotation = Quaternion.Euler(0f, LightAzimut, LightTime) * Quaternion.Euler(90f, 0f, 0f);
        orientationMarker.transform.rotation = Quaternion.Euler(0f, LightAzimut, 0f);
    }
}

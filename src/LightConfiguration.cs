using System;
using UnityEngine;
using Zalnorel.Global;

/// <summary>
/// The montage light: sun time and orientation, luminosity, lamp power.
/// </summary>
public class LightConfiguration : MonoBehaviour
{
    public float LightTime { get; private set; }

    public float LightAzimut { get; private set; }

    public float LightLuminosity { get; private set; }

    public float LightPower { get; private set; }

    private void Awake()
    {
        PC.objLightConfiguration = this;
    }

    public void ChangeLightTimeRelative(float delta)
    {
        throw new NotImplementedException();
    }

    public void ChangeLightTimeAbsolute(float value)
    {
        throw new NotImplementedException();
    }

    public void ChangeAzimutRelative(float delta)
    {
        throw new NotImplementedException();
    }

    public void ChangeAzimutAbsolute(float value)
    {
        throw new NotImplementedException();
    }

    public void ChangeLightLuminosityRelative(float delta)
    {
        throw new NotImplementedException();
    }

    public void ChangeLightLuminosityAbsolute(float value)
    {
        throw new NotImplementedException();
    }

    public void ChangeLightPower(float value)
    {
        throw new NotImplementedException();
    }

    public bool IsOrientationShown()
    {
        throw new NotImplementedException();
    }

    public void ShowOrientation(bool show)
    {
        throw new NotImplementedException();
    }

    public void PopulateLightRangesList()
    {
        throw new NotImplementedException();
    }
}

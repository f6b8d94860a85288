using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zalnorel.Global;

/// <summary>
/// The montage: its state, import, save, export and the DP export.
/// </summary>
public class MontageController : MonoBehaviour
{
    public static MontageSM sm;

    [SerializeField] private RawImage background;
    [SerializeField] private GameObject mode2D;
    [SerializeField] private Mode2D_mapCanvas mode2DMapCanvas;

    // Scale of the pool views written for DP3.
    private const float PixelsPerMeter = 100;

    public bool IsLoadingObjects { get; private set; }

    private void Awake()
    {
        PC.objMontage = this;
        sm = new MontageSM(background);
    }

    public MontageSM GetSM()
    {
        return sm;
    }

    public void ImportMontage()
    {
        throw new NotImplementedException();
    }

    public IEnumerator SaveAndExport()
    {
        throw new NotImplementedException();
    }

    public IEnumerator SaveAndSendEmail()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Opens Mode 2D on its first tab with the first placed pool: its sizes for DP2 and DP3, and its
    /// views in the mode2d folder, named as DP3 loads them (Front.png crosswise, Side.png lengthwise).
    /// </summary>
    public void ExportDP()
    {
        ObjData pool = FindObjectsOfType<ObjData>().First(o => o.ObjectModel.GetObjectType() == "pool" && o.ObjectModel.GetSize() != null);
        PoolInfoData size = pool.ObjectModel.GetSize();
        string folder = Path.Combine(Application.persistentDataPath, "mode2d");
        Directory.CreateDirectory(folder);

        Camera cam = Camera.main;
        Transform eye = cam.transform, t = pool.transform;
        (Vector3 position, Quaternion rotation, bool orthographic, float orthographicSize) = (eye.position, eye.rotation, cam.orthographic, cam.orthographicSize);
        // Orthographic captures framed on the pool; the sections are centred half the depth down.
        void WriteView(string name, Vector3 centre, Vector3 forward, Vector3 up, float width, float height)
        {
            eye.SetPositionAndRotation(centre - forward * 50, Quaternion.LookRotation(forward, up));
            cam.orthographic = true;
            cam.orthographicSize = height / 2;
            Texture2D view = cam.GetComponent<Screenshot>().Capture(Mathf.RoundToInt(width * PixelsPerMeter), Mathf.RoundToInt(height * PixelsPerMeter));
            File.WriteAllBytes(Path.Combine(folder, name), view.EncodeToPNG());
        }
        Vector3 middle = t.position - t.up * size.Depth / 2;
        WriteView("Top.png", t.position, -t.up, t.forward, size.Length, size.Width);
        WriteView("Front.png", middle, t.right, t.up, size.Width, size.Depth);
        WriteView("Side.png", middle, t.forward, t.up, size.Length, size.Depth);
        eye.SetPositionAndRotation(position, rotation);
        (cam.orthographic, cam.orthographicSize) = (orthographic, orthographicSize);

        // Mode 2D wakes before its shared state is set.
        mode2D.SetActive(true);
        ExportDPManager.Instance.SetPoolInfoData(size);
        mode2DMapCanvas.SwitchTab(0);
        gameObject.SetActive(false);
    }
}

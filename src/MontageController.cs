using System;
using System.Collections;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using RentaRa.Managers;
using SFB;
using UnityEngine;
using UnityEngine.UI;
using Zalnorel.Global;
using Zalnorel.Tools;

/// <summary>
/// The montage: its state, import, save, export and the DP export.
/// </summary>
public class MontageController : MonoBehaviour
{
    public static MontageSM sm;

    [SerializeField] private RawImage background;
    [SerializeField] private GameObject mode2D;
    [SerializeField] private Mode2D_mapCanvas mode2DMapCanvas;
    [SerializeField] private SaveLoadDP2 saveLoadDP2;

    // Scale of the pool views written for DP3.
    private const float PixelsPerMeter = 100;

    public bool IsLoadingObjects { get; private set; }

    // Saved montages: one JSON file each, named as the user typed.
    public static string SavesFolder => Path.Combine(Application.persistentDataPath, "saves");

    // The name last saved or loaded; export and mail save under it.
    private string _name = "Montage";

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
        string path = NativePanels.OpenFileDialog(new[] { "json" });
        if (path != null)
            Load(path);
    }

    // Cancel writes no copy.
    public IEnumerator SaveAndExport()
    {
        string saved = Save(_name);
        string path = StandaloneFileBrowser.SaveFilePanel("Exporter le montage", "", _name, new[] { new ExtensionFilter("Montage", "json") });
        if (path != "")
            File.Copy(saved, path, true);
        yield break;
    }

    // A mailto: link carries no attachment: the mail tells where the file is.
    public IEnumerator SaveAndSendEmail()
    {
        string saved = Save(_name);
        Application.OpenURL("mailto:?subject=" + Uri.EscapeDataString("Montage RENTARA 3D") + "&body=" + Uri.EscapeDataString(saved));
        yield break;
    }

    // Writes the montage in the saves folder; returns the file's path.
    public string Save(string name)
    {
        var data = new DataContainer
        {
            background = (background.texture as Texture2D)?.EncodeToPNG(),
            objects = FindObjectsOfType<ObjData>().Select(o => new DataContainer.ObjectData
            {
                indexes = new[] { o.SelTyp, o.SelFab1, o.SelFab2, o.SelObj },
                position = DataContainer.FormatVector3ToBytesStatic(o.transform.position),
                rotation = DataContainer.FormatVector3ToBytesStatic(o.transform.eulerAngles),
                scale = DataContainer.FormatVector3ToBytesStatic(o.transform.localScale),
                locked = o.GetComponent<ObjBehav>().Lock,
                choices = o.Choices
            }).ToArray(),
            lightTime = PC.objLightConfiguration.LightTime,
            lightAzimut = PC.objLightConfiguration.LightAzimut,
            lightLuminosity = PC.objLightConfiguration.LightLuminosity,
            lightPower = PC.objLightConfiguration.LightPower
        };
        saveLoadDP2.Save(data);
        Directory.CreateDirectory(SavesFolder);
        string path = Path.Combine(SavesFolder, name + ".json");
        File.WriteAllText(path, JsonConvert.SerializeObject(data));
        _name = name;
        Debug.Log("Montage saved to " + path);
        return path;
    }

    // Replaces the montage by the file's; a file that cannot be read changes nothing.
    public void Load(string path)
    {
        DataContainer data;
        OSLibObject[] models;
        try
        {
            data = JsonConvert.DeserializeObject<DataContainer>(File.ReadAllText(path));
            models = data.objects.Select(o => CatalogueObject(o.indexes)).ToArray();
        }
        catch (Exception e)
        {
            Debug.LogError($"Couldn't read the montage {path}: {e.Message}");
            return;
        }
        _name = Path.GetFileNameWithoutExtension(path);
        StartCoroutine(LoadObjects(data, models));
    }

    private IEnumerator LoadObjects(DataContainer data, OSLibObject[] models)
    {
        IsLoadingObjects = true;
        PC.objObjInteraction.RemoveSelectedObjects();
        foreach (ObjData obj in FindObjectsOfType<ObjData>())
        {
            Destroy(obj.gameObject);
        }
        // They go at the end of the frame, before the new ones are counted.
        yield return null;
        for (int i = 0; i < models.Length; i++)
        {
            DataContainer.ObjectData saved = data.objects[i];
            PC.objObjInstanciation.AddObject(models[i], saved.indexes[0], saved.indexes[1], saved.indexes[2], saved.indexes[3]);
            Transform t = PC.objObjInteraction.SelectedObject.transform;
            t.position = DataContainer.FormatBytesToVector3Static(saved.position);
            t.eulerAngles = DataContainer.FormatBytesToVector3Static(saved.rotation);
            t.localScale = DataContainer.FormatBytesToVector3Static(saved.scale);
            t.GetComponent<ObjBehav>().Lock = saved.locked;
            t.GetComponent<ObjData>().Choices = saved.choices;
        }
        PC.objObjInteraction.RemoveSelectedObjects();

        background.texture = null;
        if (data.background != null)
        {
            var photo = new Texture2D(2, 2);
            photo.LoadImage(data.background);
            sm.SetBackground(photo);
        }
        PC.objLightConfiguration.ChangeLightTimeAbsolute(data.lightTime);
        PC.objLightConfiguration.ChangeAzimutAbsolute(data.lightAzimut);
        PC.objLightConfiguration.ChangeLightLuminosityAbsolute(data.lightLuminosity);
        PC.objLightConfiguration.ChangeLightPower(data.lightPower);
        saveLoadDP2.Load(data);
        IsLoadingObjects = false;
    }

    // The catalogue object at a library path: categories down to an object list, then the object.
    private static OSLibObject CatalogueObject(int[] path)
    {
        LibRootItem item = GameManager.Instance.ObjLibManager.libRootItems[path[0]];
        int i = 1;
        while (item.SubItems.Count > 0)
        {
            item = item.SubItems[path[i++]];
        }
        return item.ObjItems[path[i]].ListObjects[path[i + 1]];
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

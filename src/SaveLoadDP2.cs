/*
 * Save fills a DataContainer's dp2 and dp3 from the live DP2 tab and DP3 controller, unless a
 * loaded page is still pending, in which case that pending data is written out instead. Load only
 * stores the data; LateUpdate applies each part on the first frame its component is active and
 * enabled, then clears it, so each pending page is applied once. Applying dp2 clears the tab,
 * spawns every saved shape and text, restores its settings and passes the pool's pose to
 * OnLoadedPoolDP2 listeners.
 */
using System;
using System.Linq;
using RentaRa.Mode2d;
using UnityEngine;

/// <summary>
/// Saves and loads the Mode 2D pages of a montage: the DP2 site plan and the DP3 texts. A loaded
/// page is restored when it is next shown, as its setters need it awake and started.
/// </summary>
public class SaveLoadDP2 : MonoBehaviour
{
    // Pool local position, pool Euler angles and a saved toggle state.
    public static Action<Vector3, Vector3, bool> OnLoadedPoolDP2;

    [SerializeField] private Tab_DP2 tabDP2;
    [SerializeField] private Dp3ShapesController dp3ShapesController;

    // Loaded pages not shown yet; a save keeps them as they are.
    private DataContainer.Dp2Data _dp2ToLoad;
    private DataContainer.Dp3Data _dp3ToLoad;

    public void Save(DataContainer data)
    {
        data.dp2 = _dp2ToLoad ?? GetDp2();
        var dp3 = dp3ShapesController.GetInputFieldsTextDP3();
        data.dp3 = _dp3ToLoad ?? new DataContainer.Dp3Data
        {
            surface = dp3.surface,
            tn1Front = dp3.tn1Front,
            tn2Front = dp3.tn2Front,
            tn1Side = dp3.tn1Side,
            tn2Side = dp3.tn2Side,
            echelle = dp3ShapesController.GetToggleEchelleValue()
        };
    }

    public void Load(DataContainer data)
    {
        _dp2ToLoad = data.dp2;
        _dp3ToLoad = data.dp3;
    }

    // After Start, so the tab has subscribed to OnLoadedPoolDP2.
    private void LateUpdate()
    {
        // isActiveAndEnabled turns true once the tab is shown, so the restore waits for that
        // frame.
        if (_dp2ToLoad != null && tabDP2.isActiveAndEnabled)
        {
            SetDp2(_dp2ToLoad);
            _dp2ToLoad = null;
        }
        if (_dp3ToLoad != null && dp3ShapesController.isActiveAndEnabled)
        {
            // Cleared before the setters run, so if one of them throws, later frames don't try the
            // same data again.
            DataContainer.Dp3Data d = _dp3ToLoad;
            _dp3ToLoad = null;
            dp3ShapesController.Clear();
            dp3ShapesController.SetInputFieldsTextDP3(d.surface, d.tn1Front, d.tn2Front, d.tn1Side, d.tn2Side);
            dp3ShapesController.SetToggleEchelleValue(d.echelle);
        }
    }

    private DataContainer.Dp2Data GetDp2()
    {
        // Shapes are split by runtime type: circles and rectangles are both StandardShapes told
        // apart by shapeType, while lines and free forms are their own subclasses.
        ShapeDP[] shapes = tabDP2.GetShapes();
        StandardShape[] Standard(ShapeType type) => shapes.OfType<StandardShape>().Where(s => s.shapeType == type).ToArray();
        Transform pool = tabDP2.Get2DPool();
        // Every vector and colour goes through FormatVector3ToBytesStatic; the pool's position is
        // local but its rotation the world Euler angles, and both come back out through
        // OnLoadedPoolDP2 on load.
        return new DataContainer.Dp2Data
        {
            circles = Standard(ShapeType.Circle)
                .Select(s => new DataContainer.StandardShapeData { color = ColorBytes(s), transformData = TransformOf(s) }).ToArray(),
            rectangles = Standard(ShapeType.Rectangle).Select(s => new DataContainer.RectangleShapeData
                { color = ColorBytes(s), showMeasurement = s.IsTextEnabled(), transformData = TransformOf(s) }).ToArray(),
            // A line is put back at its local position.
            lines = shapes.OfType<LineShape>().Select(s => new DataContainer.LineShapeData
            {
                color = ColorBytes(s),
                points = s.GetLinePoints().Select(DataContainer.FormatVector3ToBytesStatic).ToArray(),
                thickness = s.GetLineThickness(),
                transformData = new DataContainer.TransformData { position = DataContainer.FormatVector3ToBytesStatic(s.GetLocalPosition()) }
            }).ToArray(),
            freeForms = shapes.OfType<FreeFormShape>().Select(s => new DataContainer.FreeFormShapeData
            {
                color = ColorBytes(s),
                points = s.GetShapePoints().Select(DataContainer.FormatVector3ToBytesStatic).ToArray(),
                transformData = TransformOf(s)
            }).ToArray(),
            texts = tabDP2.GetFloatingTextTrans()
                .Select(t => new DataContainer.FloatingTextData { text = t.GetText(), transformData = TransformOf(t) }).ToArray(),
            pointsOfView = tabDP2.GetPointOfViewShapes().OfType<PointOfViewObject>().Select(p => new DataContainer.PointOfViewData
                { position = DataContainer.FormatVector3ToBytesStatic(p.GetPosition()), text = p.GetText() }).ToArray(),
            arrows = tabDP2.GetMeasuringArrowShapes().OfType<MeasureArrowShape>().Select(a => a.GetSaveData()).ToArray(),
            compass = tabDP2.GetCompassData(),
            bottomText = tabDP2.GetBottomText(),
            echelle = tabDP2.GetToggleEchelleValue(),
            customImage = tabDP2.GetCustomImageBytes(),
            customImageToggle = tabDP2.GetCustomImageToggleValue(),
            poolPosition = DataContainer.FormatVector3ToBytesStatic(pool.localPosition),
            poolRotation = DataContainer.FormatVector3ToBytesStatic(pool.eulerAngles),
            poolShown = pool.gameObject.activeSelf
        };
    }

    private void SetDp2(DataContainer.Dp2Data d)
    {
        tabDP2.ClearDp2();
        tabDP2.SpawnCircleShapes(d.circles);
        tabDP2.SpawnRectangleShapes(d.rectangles);
        tabDP2.SpawnLineShapes(d.lines);
        tabDP2.SpawnFreeFormShapes(d.freeForms);
        tabDP2.SpawnFloatingText(d.texts);
        tabDP2.SpawnPointOfViewShapes(d.pointsOfView);
        tabDP2.SpawnMeasuringArrowShapes(d.arrows);
        tabDP2.SetCompassData(d.compass);
        tabDP2.SetBottomText(d.bottomText);
        tabDP2.SetToggleEchelleValue(d.echelle);
        // One byte: no custom image.
        if (d.customImage.Length > 1)
        {
            // LoadImage replaces the 2×2 placeholder's size and pixels with those of the decoded
            // image.
            var texture = new Texture2D(2, 2);
            texture.LoadImage(d.customImage);
            tabDP2.SetBgImageTexture(texture);
        }
        // The toggle is restored even when no image was stored.
        tabDP2.SetBgImageToggleValue(d.customImageToggle);
        // Listeners get the pool's position, Euler angles and saved shown state as decoded
        // Vector3s and a bool; with none subscribed, the pool is left as it is here.
        OnLoadedPoolDP2?.Invoke(DataContainer.FormatBytesToVector3Static(d.poolPosition),
            DataContainer.FormatBytesToVector3Static(d.poolRotation), d.poolShown);
    }

    /// <summary>
    /// Alpha is dropped: a colour is saved as the Vector3 (r, g, b), so opaque red becomes (1, 0,
    /// 0).
    /// </summary>
    private static byte[] ColorBytes(ShapeDP shape)
    {
        Color c = shape.GetColor();
        return DataContainer.FormatVector3ToBytesStatic(new Vector3(c.r, c.g, c.b));
    }

    /// <summary>
    /// Position, Euler rotation and sizeDelta, used for circles, rectangles, free forms and texts;
    /// lines store only a local position instead.
    /// </summary>
    private static DataContainer.TransformData TransformOf(ShapeDP shape)
    {
        return new DataContainer.TransformData
        {
            position = DataContainer.FormatVector3ToBytesStatic(shape.GetPosition()),
            rotation = DataContainer.FormatVector3ToBytesStatic(shape.GetRotationEulerAngles()),
            sizeDelta = DataContainer.FormatVector3ToBytesStatic(shape.GetSizeDelta())
        };
    }
}

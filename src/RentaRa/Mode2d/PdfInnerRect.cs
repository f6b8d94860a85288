/*
 * Spawns DP2 shapes from prefabs under a parent for each kind and tracks them so the page can be
 * wiped. SpawnShape picks the prefab and parent, places and colours the shape, then does the setup
 * for its type; Pool and TableMassif have no prefab and throw. A new shape other than a line or
 * free form is handed to Tab_DP2 to be selected. ClearShapesList destroys each tracked shape that
 * still exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RentaRa.Mode2d
{
    /// <summary>
    /// The drawing area of the DP2 page; shapes are spawned under its parents.
    /// </summary>
    public class PdfInnerRect : MonoBehaviour
    {
        [SerializeField] private RectTransform rectTransform;

        [Space]
        [SerializeField] public Transform shapesSpawnParent;
        [SerializeField] public Transform textSpawnParent;
        [SerializeField] public Transform pointOfViewSpawnParent;
        [SerializeField] public Transform arrowsSpawnParent;

        [Header("Prefabs")]
        [SerializeField] private GameObject rectanglePrefab;
        [SerializeField] private GameObject circlePrefab;
        [SerializeField] private GameObject linePrefab;
        [SerializeField] private GameObject freeFormPrefab;
        [SerializeField] private GameObject textPrefab;
        [SerializeField] private GameObject pointOfViewPrefab;
        [SerializeField] private GameObject measureArrowPrefab;

        private readonly List<GameObject> _spawnedShapes = new List<GameObject>();

        public RectTransform RectTransform => rectTransform;

        /// <summary>
        /// A new shape is placed at a viewport point of the page's camera and selected; a shape
        /// loaded from a save is placed at its saved world position and left unselected.
        /// </summary>
        public GameObject SpawnShape(ShapeType shapeType, Color color, Vector3 position, bool isNewShape)
        {
            (GameObject prefab, Transform parent) = shapeType switch
            {
                ShapeType.Rectangle => (rectanglePrefab, shapesSpawnParent),
                ShapeType.Circle => (circlePrefab, shapesSpawnParent),
                ShapeType.Line => (linePrefab, shapesSpawnParent),
                ShapeType.FreeForm => (freeFormPrefab, shapesSpawnParent),
                ShapeType.Text => (textPrefab, textSpawnParent),
                ShapeType.PointOfView => (pointOfViewPrefab, pointOfViewSpawnParent),
                ShapeType.MeasureArrow => (measureArrowPrefab, arrowsSpawnParent),
                _ => throw new ArgumentException($"No prefab for {shapeType}")
            };

            // position is read as a viewport point here; for example, (0.5, 0.5) is the centre of
            // the screen. A loaded shape uses position directly as a world point, and screenPoint
            // is then not used.
            Camera canvasCamera = GetComponentInParent<Canvas>().worldCamera;
            Vector2 screenPoint = canvasCamera.ViewportToScreenPoint(position);
            if (isNewShape)
            {
                // Projects the screen point onto the page's plane, overwriting position with the
                // world point where the shape is instantiated.
                RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform, screenPoint, canvasCamera, out position);
            }

            GameObject shape = Instantiate(prefab, position, parent.rotation, parent);
            // Tracked before the setup for its type, so ClearShapesList removes it even if a later
            // step throws.
            _spawnedShapes.Add(shape);
            ShapeDP shapeDP = shape.GetComponent<ShapeDP>();
            shapeDP.SetColor(color);

            switch (shapeType)
            {
                case ShapeType.Line:
                    LineShape line = shape.GetComponent<LineShape>();
                    line.lineRendererUIMaskClipper.uiMaskRectTransform = rectTransform;
                    // Only a new line gets its first point at the screen point.
                    if (isNewShape)
                        line.AddPointToMousePos(screenPoint);
                    // Lines and free forms select themselves when they are finished.
                    return shape;
                case ShapeType.FreeForm:
                    FreeFormShape freeForm = shape.GetComponent<FreeFormShape>();
                    freeForm.lineRendererUIMaskClipper.uiMaskRectTransform = rectTransform;
                    if (isNewShape)
                        freeForm.AddPointToMousePos(screenPoint);
                    return shape;
                case ShapeType.MeasureArrow:
                    MeasureArrowShape arrow = shape.GetComponent<MeasureArrowShape>();
                    arrow.SetUIMaskRect(rectTransform);
                    if (isNewShape)
                        arrow.EnableAddMode();
                    // Arrows fall through to selection, unlike lines and free forms.
                    break;
            }

            if (isNewShape)
            {
                // Selection waits a frame in Tab_DP2; true asks the panel to give the new shape
                // its own settings, such as a typed size.
                Tab_DP2.Instance.WaitFrameToSelectShape(shapeType, shapeDP, true);
            }

            return shape;
        }

        public void ClearShapesList()
        {
            foreach (GameObject shape in _spawnedShapes)
            {
                // Shapes already destroyed elsewhere compare equal to null and are skipped.
                if (shape != null)
                    Destroy(shape);
            }

            _spawnedShapes.Clear();
        }
    }
}

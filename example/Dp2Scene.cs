/*
 * Builds the DP2 tab in code. Build lays out the page and its clipped drawing area with their
 * overlays. It then makes the shape templates and hands them to PdfInnerRect, builds one tool
 * panel per shape type, and finally wires every part into Tab_DP2. StandardShape, Line,
 * MeasureArrow and Marker each build one parentless template, which goes through Kit.Prefab.
 * ShapePanel builds the panels that take PdfInnerRect. Links are made through Set with a name
 * string and a value. PdfInnerRect has to exist before the panels receive it, and Tab_DP2 is wired
 * last, once every part it takes has been built.
 */
using System.Collections.Generic;
using RentaRa.Mode2d;
using RentaRa.Mode2d.GeoLocation;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Corner = RentaRa.Mode2d.StandardShapeCorner.CornerType;

namespace Example
{
    /// <summary>
    /// The DP2 tab: the A4 page (a canvas of its own) with its drawing area, spawn parents, pool,
    /// compass and scale bar; one panel a shape type; the page options; the shape prefabs.
    /// </summary>
    public static class Dp2Scene
    {
        /// <summary>
        /// Background grey shared by every tool panel, the compass panel and the page options
        /// block.
        /// </summary>
        static readonly Color Panel = new Color(0.93f, 0.93f, 0.93f);

        // The palette; its white has no alpha, so a white shape shows only its outline.
        static readonly Color[] Palette =
        {
            new Color(0.6f, 0.76f, 0.85f), new Color(1, 1, 1, 0), new Color(0.85f, 0.2f, 0.2f),
            new Color(0.3f, 0.7f, 0.3f), new Color(0.55f, 0.55f, 0.55f), new Color(1f, 0.85f, 0.2f)
        };

        /// <summary>
        /// cam and geo go only to Tab_DP2; mapCanvas also goes there, and it receives the
        /// SaveLoadDP2 that Tab_DP2 is given.
        /// </summary>
        public static void Build(Transform page, Camera cam, GeoLocationView geo, Mode2D_mapCanvas mapCanvas)
        {
            // The page is 700 by 990 at x -560. The header sits at y 445 and spans 400 to 490, and
            // the bottom text sits at y -465 and spans -490 to -440. Between them is the 820-tall
            // drawing area centred at y -20, running from -430 to 390.
            var pdf = Kit.RawImage("Pdf", page, -560, 0, 700, 990);
            // GraphicRaycaster requires a Canvas, so adding it also gives the page a canvas of its
            // own; Tab_DP2 receives this raycaster as pdfGraphicRayCaster.
            var pdfRaycaster = pdf.Add<GraphicRaycaster>();
            var header = Kit.Text("Header", pdf.transform, 0, 445, 660, 90);
            var inner = Kit.Image("PdfInnerRect", pdf.transform, 0, -20, 660, 820);
            // RectMask2D clips the Graphic children of the drawing area, so map, custom image,
            // pool, spawned shapes, compass and scale bar are cut at its 660 by 820 edges.
            inner.Add<RectMask2D>();
            var map = Kit.RawImage("MapImage", inner.transform, 0, 0, 660, 820);
            // The custom background starts hidden, so the map image shows by default; both cover
            // the same 660 by 820 area.
            var custom = Kit.RawImage("CustomImage", inner.transform, 0, 0, 660, 820);
            custom.gameObject.SetActive(false);
            // Same blue as the palette's first entry and as Dp3Scene's Water.
            var pool = Kit.Image("Pool", inner.transform, 0, 0, 120, 60, new Color(0.6f, 0.76f, 0.85f));
            pool.transform.localPosition = new Vector3(2, 0, -2);
            var poolShape = pool.Add<PoolRenderedShape>().Set("shapeType", ShapeType.Pool);
            pool.Add<MovableInstantiatedObjectScript>();
            // Local helper: each call adds a full-size child of the drawing area, so the four
            // spawn parents below all sit under the mask.
            Transform Parent(string name) => Kit.Fill(name, inner.transform);
            var pdfInner = inner.Add<PdfInnerRect>().Set("rectTransform", inner.rectTransform)
                .Set("shapesSpawnParent", Parent("Shapes")).Set("textSpawnParent", Parent("Texts"))
                .Set("pointOfViewSpawnParent", Parent("PointsOfView")).Set("arrowsSpawnParent", Parent("Arrows"));
            var compass = Kit.Image("Compass", inner.transform, 280, 360, 50, 50);
            var scaleBar = Kit.Ui("ScaleBar", inner.transform, -220, -390, 200, 30);
            // The bar's pivot is moved to its left edge, and x -100 puts that edge at the left
            // side of the 200-wide scale bar, so a change of width grows the bar to the right
            // only.
            var bar = Kit.Image("Bar", scaleBar, -100, 0, 100, 6, Color.black).rectTransform;
            bar.pivot = new Vector2(0, 0.5f);
            var echelleText = Kit.Text("EchelleText", scaleBar, 0, 15, 200, 20, "10 m");
            var echelle = scaleBar.Add<MeterSizeIndicator>().Set("bar", bar);
            var bottomText = Kit.Text("BottomText", pdf.transform, 0, -465, 660, 50);
            // raycastTarget is off so the icon never blocks clicks under it; it starts hidden, and
            // Tab_DP2 gets it along with the two Icon sprites.
            var mouseIcon = Kit.Image("MouseIcon", pdf.transform, 0, 0, 24, 24);
            mouseIcon.raycastTarget = false;
            mouseIcon.gameObject.SetActive(false);

            // Each pair is a PdfInnerRect name and the template built for it. Line builds both the
            // line and the free form, and Marker builds the text box and the point of view with
            // their own component types. Default sizes are 100 by 60 for the rectangle and 80 by
            // 80 for the circle.
            var prefabs = new[] { ("rectanglePrefab", StandardShape("Rectangle", ShapeType.Rectangle, 100, 60)),
                ("circlePrefab", StandardShape("Circle", ShapeType.Circle, 80, 80)), ("linePrefab", Line("Line")),
                ("freeFormPrefab", Line("FreeForm")), ("measureArrowPrefab", MeasureArrow()),
                ("textPrefab", Marker<ReSizableInputTextRect>("Text", ShapeType.Text, 160, 40)),
                ("pointOfViewPrefab", Marker<PointOfViewObject>("PointOfView", ShapeType.PointOfView, 30, 30)) };
            // Each template goes through Kit.Prefab before PdfInnerRect receives it.
            foreach (var (field, prefab) in prefabs) pdfInner.Set(field, Kit.Prefab(prefab));

            // The tool panels, two columns at the right.
            var rect = ShapePanel<RectangleShapeSelectUi>(page, 0, "Rectangle", ShapeType.Rectangle, pdfInner);
            // The inputs start at 5.0 and 3.0 and the measurement toggle starts off.
            rect.Set("widthInput", Kit.Input("RectangleWidth", rect.transform, 0, -30, 100, 30, "5.0"))
                .Set("lengthInput", Kit.Input("RectangleLength", rect.transform, 110, -30, 100, 30, "3.0"))
                .Set("measurementToggle", Kit.Toggle("RectangleMeasure", rect.transform, 200, -30, 30, 30, false));
            var circle = ShapePanel<CircleShapeSelectUi>(page, 1, "Circle", ShapeType.Circle, pdfInner);
            circle.Set("diameterInput", Kit.Input("CircleDiameter", circle.transform, 0, -30, 100, 30, "4.0"));
            var line = ShapePanel<LineShapeSelectUi>(page, 2, "Line", ShapeType.Line, pdfInner);
            line.Set("thicknessIF", Kit.Input("LineThickness", line.transform, 0, -30, 100, 30));
            var freeForm = ShapePanel<ShapeSelectUi>(page, 3, "FreeForm", ShapeType.FreeForm, pdfInner);
            var arrow = ShapePanel<MeasureArrowSelectUi>(page, 4, "MeasureArrow", ShapeType.MeasureArrow, pdfInner);
            arrow.Set("sizeInput", Kit.Input("MeasureArrowSize", arrow.transform, 0, -30, 100, 30))
                .Set("autoSizeToggle", Kit.Toggle("MeasureArrowAutoSize", arrow.transform, 90, -30, 30, 30));
            var text = ShapePanel<ShapeSelectUi>(page, 5, "Text", ShapeType.Text, pdfInner);
            // The bottom text input is parented to the page, not the text panel, at (650, -420);
            // the holder also receives the page's BottomText.
            var textHolder = text.Add<DP2_TextInputHolder>().Set("floatingTextInput", Kit.Input("TextInput", text.transform, 60, -30, 300, 30))
                .Set("bottomTextInput", Kit.Input("BottomTextInput", page, 650, -420, 540, 40)).Set("bottomText", bottomText);
            var pointOfView = ShapePanel<PointOfViewSelectUI>(page, 6, "PointOfView", ShapeType.PointOfView, pdfInner);
            pointOfView.Set("nameInput", Kit.Input("PointOfViewName", pointOfView.transform, 60, -30, 300, 30));

            // The compass panel works on the Compass image inside the drawing area, with a toggle
            // and a slider built with 0 and 360.
            var compassPanel = Kit.Image("CompassPanel", page, 650, -140, 540, 120, Panel);
            var compassUi = compassPanel.Add<CompassSelectUI>().Set("compass", compass.rectTransform)
                .Set("compassToggle", Kit.Toggle("CompassToggle", compassPanel.transform, -200, 0, 30, 30))
                .Set("rotationSlider", Kit.Slider("CompassRotation", compassPanel.transform, 60, 0, 300, 20, 0, 360));
            // Page options block: the background toggle, the change-image button, the scale-bar
            // toggle and the DP0 button, all handed to Tab_DP2.
            var options = Kit.Image("PageOptions", page, 90, -280, 540, 120, Panel).transform;
            var bgToggle = Kit.Toggle("BgImageToggle", options, -230, 30, 30, 30);
            var changeImage = Kit.Button("ChangeImage", options, -100, 30, 160, 36, "Changer le fond");
            var echelleToggle = Kit.Toggle("EchelleToggle", options, -230, -30, 30, 30);
            var dp0 = Kit.Button("Dp0Button", options, 100, 30, 200, 36, "Echelle et plan");

            // DP2_MapController sits on the map image and receives its RectTransform.
            var mapController = map.Add<DP2_MapController>().Set("mapRect", map.rectTransform);
            // Final wiring, after every part exists. The change-image button also gets LaodPhoto,
            // and the seven panels go in as one SelectUiBase array in slot order 0 to 6.
            page.Add<Tab_DP2>().Set("pdfInnerRect", pdfInner).Set("saveLoadDP2", mapCanvas.Add<SaveLoadDP2>()).Set("pdfImg", pdf)
                .Set("clampImage", inner.gameObject).Set("mode2DCamera", cam).Set("mapRawImage", map)
                .Set("geoMapUiController", Kit.Find<GeoMapUiController>()).Set("headerText", header).Set("geoLocationView", geo)
                .Set("bgImageToggle", bgToggle).Set("changeImageButton", changeImage).Set("loadPhoto", changeImage.Add<LaodPhoto>())
                .Set("customRawImage", custom).Set("customRawImageRect", inner.rectTransform)
                .Set("pdfGraphicRayCaster", pdfRaycaster)
                .Set("shapeSelectUi", new SelectUiBase[] { rect, circle, line, freeForm, arrow, text, pointOfView })
                .Set("compassSelectUI", compassUi).Set("mouseIconImage", mouseIcon)
                .Set("addAvailbleIcon", Icon("AddAvailable")).Set("addNotAvailbleIcon", Icon("AddNotAvailable"))
                .Set("textInputHolder", textHolder).Set("bottomText", bottomText).Set("dp0Button", dp0)
                .Set("mode2D_MapCanvas", mapCanvas).Set("poolRenderedShape", poolShape).Set("mapController", mapController)
                .Set("echelleToggle", echelleToggle).Set("echelleSizeObject", echelle).Set("echelleText", echelleText);
        }

        /// <summary>
        /// A 1 by 1 texture named after the icon, wrapped in a sprite with a centred pivot.
        /// </summary>
        static Sprite Icon(string name) => Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), Vector2.one / 2);

        // A rectangle or a circle: its image with outline and labels, and its handles and delete button.
        static GameObject StandardShape(string name, ShapeType type, float w, float h)
        {
            // Parentless root sized to the shape's default w by h.
            var root = Kit.Ui(name, null, 0, 0, w, h);
            var shape = root.Add<StandardShape>();
            var image = Kit.Image("ShapeImage", root, 0, 0, w, h);
            // The outline is a full-size black child of the shape image and starts hidden.
            var outline = Kit.Fill("Outline", image.transform).Add<Image>();
            outline.color = Color.black;
            outline.gameObject.SetActive(false);
            // Local helper for the two measurement labels: each is 60 by 20, hidden at first, and
            // has raycastTarget off so it never catches a press meant for the shape.
            TMP_Text Label(string label, float x, float y, float ax, float ay)
            {
                var t = Kit.Ui(label, image.transform, x, y, 60, 20, ax, ay).Add<TextMeshProUGUI>();
                t.raycastTarget = false;
                t.gameObject.SetActive(false);
                return t;
            }
            var length = Label("LengthText", -65, 0, 0, 0.5f);
            var width = Label("WidthText", 0, 22, 0.5f, 1);
            // Points matches the root's size. Handles fills Points and starts hidden, and the
            // corners and the delete button sit inside it, so they appear only together.
            var points = Kit.Ui("Points", root, 0, 0, w, h);
            var handles = Kit.Fill("Handles", points);
            handles.gameObject.SetActive(false);
            // Delete sits 20 above the top edge: for the 100 by 60 rectangle, y = 60 / 2 + 20 =
            // 50.
            var delete = Kit.Button("Delete", handles, 0, h / 2 + 20, 24, 24, "x");
            // The click is registered through EngineHost as a persistent listener naming
            // OnDeleteButtonPressed on the shape.
            EngineHost.AddPersistentListener(delete.onClick, shape, "OnDeleteButtonPressed");
            // The array order is the corner index: even i are left, i < 2 are top, and the later
            // cast (Corner)i pairs each index with the enum value at the same position.
            string[] names = { "TopLeft", "TopRight", "BottomLeft", "BottomRight" };
            var corners = new StandardShapeCorner[4];
            for (int i = 0; i < 4; i++)
            {
                // x is -w/2 for even i and w/2 for odd i; y is h/2 for i < 2 and -h/2 otherwise.
                // For the rectangle, i = 3 (BottomRight) lands at (50, -30).
                var corner = Kit.Image(names[i], handles, i % 2 == 0 ? -w / 2 : w / 2, i < 2 ? h / 2 : -h / 2, 14, 14, Color.blue);
                // The name passed to Set is the corner name with a lowercase first letter, so
                // TopLeft becomes topLeft, and it receives that corner's EventTrigger.
                shape.Set(char.ToLower(names[i][0]) + names[i].Substring(1), corner.Add<EventTrigger>());
                corners[i] = corner.Add<StandardShapeCorner>();
            }
            // A second loop is needed because each corner links to the others, which must all
            // exist first. i ^ 2 swaps top and bottom (0 with 2, 1 with 3), giving the corner that
            // shares its x. i ^ 1 swaps left and right, giving the one that shares its y.
            for (int i = 0; i < 4; i++)
            {
                corners[i].Set("parentRectTransform", root).Set("imageRectTransform", image.rectTransform).Set("pointsRectTransform", points)
                    .Set("myRect", corners[i].transform).Set("adjacentRectY", corners[i ^ 2]).Set("adjacentRectX", corners[i ^ 1])
                    .Set("topLeftCorner", corners[0]).Set("topRightCorner", corners[1]).Set("bottomLeftCorner", corners[2])
                    .Set("bottomRightCorner", corners[3]).Set("cornerType", (Corner)i).Set("shapeType", type);
            }
            // StandardShape receives all its parts only after the corners are wired.
            shape.Set("shapeType", type).Set("deleteButton", delete).Set("rectTransform", root).Set("shapeImageHolder", image.rectTransform)
                .Set("pointsHandlesHolder", points).Set("handlesHolders", handles.gameObject).Set("lengthTextHolder", length.transform)
                .Set("lengthText", length).Set("widthTextHolder", width.transform).Set("widthText", width).Set("shapeImage", image)
                .Set("outlineImage", outline.gameObject);
            return root.gameObject;
        }

        // A line or a free form: line renderer, collider, points, delete and delete-point buttons.
        static GameObject Line(string name)
        {
            // The name alone picks the kind: "Line" gives a LineShape, and any other name gives a
            // FreeFormShape whose shapeImage is a hidden Fill raw image.
            bool isLine = name == "Line";
            var root = Kit.Ui(name, null, 0, 0, 0, 0);
            ShapeDP shape = isLine ? root.Add<LineShape>() : root.Add<FreeFormShape>().Set("shapeImage", Hidden(Kit.RawImage("Fill", root, 0, 0, 0, 0)));
            var type = isLine ? ShapeType.Line : ShapeType.FreeForm;
            // The point template has no parent, carries the same shapeType as the shape, and is
            // passed through Kit.Prefab as pointPrefab.
            var point = Kit.Image("Point", null, 0, 0, 12, 12, Color.blue);
            point.Add<FreeFormShapePoint>().Set("rectTransform", point.rectTransform).Set("shapeType", type);
            var points = Kit.Ui("Points", root, 0, 0, 0, 0);
            var delete = Hidden(Kit.Button("Delete", root, 0, 0, 24, 24, "x"));
            EngineHost.AddPersistentListener(delete.onClick, shape, "OnDeleteButtonPressed");
            // A line's points are a nested canvas with its own raycaster, out of the tab's click test.
            if (isLine) points.Add<GraphicRaycaster>();
            // DeletePoint is a red image driven by an EventTrigger rather than a Button, and it
            // starts hidden.
            var deletePoint = Hidden(Kit.Image("DeletePoint", root, 0, 0, 24, 24, Color.red).Add<EventTrigger>());
            // On press: selecting the shape again, as the tab does for the press, hides this button before a click.
            var entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
            deletePoint.triggers.Add(entry);
            EngineHost.AddPersistentListener(entry.callback, shape, "OnDeletePointButtonPressed");
            // lineRenderer is fetched with GetComponent, not added here, so a LineRenderer must
            // already be on the root by this point; the polygon collider and the mask clipper are
            // added to the root.
            shape.Set("shapeType", type).Set("deleteButton", delete).Set("deletePointButton", deletePoint).Set("rectTransform", root)
                .Set("addIconRect", Hidden(Kit.Image("AddIcon", root, 0, 0, 16, 16)).rectTransform).Set("polygonCollider", root.Add<PolygonCollider2D>())
                .Set("pointPrefab", Kit.Prefab(point.GetComponent<FreeFormShapePoint>())).Set("pointsHolder", points)
                .Set("lineRendererUIMaskClipper", root.Add<LineRendererUIMaskClipper>()).Set("lineRenderer", root.GetComponent<LineRenderer>());
            return root.gameObject;
        }

        /// <summary>
        /// Builds the measurement arrow. The body is 100 long, centred at x 50 so it spans 0 to
        /// 100, with an arrowhead at each end, the length label 14 above the body and the hidden
        /// delete button at (50, 48).
        /// </summary>
        static GameObject MeasureArrow()
        {
            var root = Kit.Ui("MeasureArrow", null, 0, 0, 0, 0);
            var shape = root.Add<MeasureArrowShape>();
            var body = Kit.Image("Body", root, 50, 0, 100, 4, Color.black);
            var left = Kit.Image("LeftArrow", root, 0, 0, 16, 16, Color.black);
            var right = Kit.Image("RightArrow", root, 100, 0, 16, 16, Color.black);
            var label = Kit.Text("Length", body.transform, 0, 14, 100, 20);
            var delete = Hidden(Kit.Button("Delete", root, 50, 48, 24, 24, "x"));
            EngineHost.AddPersistentListener(delete.onClick, shape, "OnDeleteButtonPressed");
            // The parts draw with the mask material, clipped to the page; the label can swap to its normal one.
            var mask = new Material(Shader.Find("UI/RectMask")) { name = "RectMask" };
            foreach (var g in new Graphic[] { body, left, right, label }) g.material = mask;
            var masks = new List<UIRendererRectMask>();
            // Only the three images get UIRendererRectMask; the label gets TmpRendererRectMask
            // with both of its materials, and all four go into one list.
            foreach (var g in new Graphic[] { body, left, right }) masks.Add(g.Add<UIRendererRectMask>().Set("rendererElement", g));
            // The label's normal material is a new Distance Field material, set before
            // TmpRendererRectMask takes it as normalMat.
            label.fontSharedMaterial = new Material(Shader.Find("TextMeshPro/Distance Field"));
            masks.Add(label.Add<TmpRendererRectMask>().Set("rendererElement", label).Set("text", label)
                .Set("normalMat", label.fontSharedMaterial).Set("maskMat", mask));
            // The selected colour is orange and the normal colour black; each arrowhead gets its
            // own EventTrigger.
            shape.Set("shapeType", ShapeType.MeasureArrow).Set("deleteButton", delete).Set("measureText", label).Set("rectTransform", root)
                .Set("leftArrow", left.rectTransform).Set("rightArrow", right.rectTransform).Set("arrowBody", body.rectTransform)
                .Set("leftArrowImage", left).Set("rightArrowImage", right).Set("selectedColor", new Color(1f, 0.5f, 0f))
                .Set("normalColor", Color.black).Set("leftArrowEventTrigger", left.Add<EventTrigger>())
                .Set("rightArrowEventTrigger", right.Add<EventTrigger>()).Set("uiMaskRenderers", masks);
            return root.gameObject;
        }

        // A text box or a point of view: an image and its label.
        static GameObject Marker<T>(string name, ShapeType type, float w, float h) where T : ShapeDP
        {
            // The root is itself the image, 160 by 40 for text and 30 by 30 for a point of view;
            // the label fills it.
            var root = Kit.Image(name, null, 0, 0, w, h);
            root.Add<T>().Set("shapeType", type).Set("label", Kit.Text("Label", root.transform, 0, 0, w, h));
            return root.gameObject;
        }

        /// <summary>
        /// Deactivates the component's GameObject and returns the same component, so a builder call
        /// can be wrapped inline.
        /// </summary>
        static T Hidden<T>(T c) where T : Component
        {
            c.gameObject.SetActive(false);
            return c;
        }

        /// <summary>A tool panel: title, add and delete buttons, selection indicator and, for ShapeSelectUi, a palette.</summary>
        static T ShapePanel<T>(Transform page, int index, string name, ShapeType type, PdfInnerRect pdfInner) where T : SelectUiBase
        {
            // The index fixes the slot: even indexes sit at x 90 and odd ones at 650, with y = 420
            // - 140 * (index / 2). So index 5 (Text) sits at (650, 140) and index 6 (PointOfView)
            // at (90, 0); rows 140 apart leave 20 between the 120-tall panels.
            var panel = Kit.Image(name + "Panel", page, index % 2 == 0 ? 90 : 650, 420 - 140 * (index / 2), 540, 120, Panel).transform;
            Kit.Text(name + "Title", panel, -195, 40, 130, 30, name);
            // Add and delete share the left strip at x -195; delete and the black selection bar at
            // x -265 start hidden.
            var add = Kit.Button(name + "Add", panel, -195, 5, 130, 36, "Ajouter");
            var delete = Kit.Button(name + "Delete", panel, -195, -38, 130, 30, "Supprimer");
            delete.gameObject.SetActive(false);
            var indicator = Kit.Image(name + "Selected", panel, -265, 0, 6, 116, Color.black).gameObject;
            indicator.SetActive(false);
            // addButtonGraphic is the add button's target graphic.
            var ui = panel.Add<T>().Set("shapeType", type).Set("addButtonGraphic", add.targetGraphic);
            ui.Set("addButton", add).Set("deleteButton", delete).Set("selectIndicator", indicator);
            // Panels that are not a ShapeSelectUi, and PointOfViewSelectUI panels, stop here with
            // no palette and no pdfInnerRect. FreeForm and Text, typed as ShapeSelectUi itself, go
            // on.
            if (!(ui is ShapeSelectUi) || ui is PointOfViewSelectUI) return ui;
            var palette = Kit.Ui(name + "Palette", panel, 60, 30, 300, 40);
            var buttons = new List<ShapesColorInputs.ColorButton>();
            for (int i = 0; i < Palette.Length; i++)
            {
                // Six buttons, 40 wide and 50 apart: x = -125 + 50 * i runs from -125 to 125,
                // inside the 300-wide palette.
                var button = Kit.Button(name + "Color" + i, palette, -125 + 50 * i, 0, 40, 40);
                button.image.color = Palette[i];
                var selected = Kit.Image("Selected", button.transform, 0, -24, 30, 4, Color.black).gameObject;
                selected.SetActive(false);
                // Each entry keeps its button, its colour and its hidden underline;
                // ShapesColorInputs gets the list and a CanvasGroup on the palette.
                buttons.Add(new ShapesColorInputs.ColorButton { button = button, color = Palette[i], selectedIndicator = selected });
            }
            var colors = palette.Add<ShapesColorInputs>().Set("colorButtons", buttons).Set("canvasGroup", palette.Add<CanvasGroup>());
            // Only palette panels receive pdfInnerRect and colorInput.
            return ui.Set("pdfInnerRect", pdfInner).Set("colorInput", colors);
        }
    }
}

/*
 * Drives the 2D plan tab through App's scripted input (move, press, release, type, click, key,
 * frames) and checks what Tab_DP2 builds: lines, free forms, measure arrows, text boxes, points of
 * view, the compass, the background photo and mask materials. Dp2 and Add from Dp2Tests open the
 * tab and place a shape at its first point. The local Click adds a mouse move and one-frame gaps
 * to that helper's press. Positions are compared within 0.05 units, and decimal typing is also
 * tried under a culture that uses a comma.
 */
using System.Globalization;
using System.IO;
using Example;
using RentaRa.Mode2d;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Dp2Tests;

namespace Tests
{
    public class Dp2ShapesTests
    {
        // A user's click: the mouse gets there first and the button stays down a frame, so the tab's
        // selection on press runs before the release.
        internal static void Click(App app, float x, float y, string button = "") =>
            app.Run($"move {x} {y}", $"press {x} {y} {button}", "frames 1", $"release {button}", "frames 1");

        /// <summary>
        /// Presses a named object at the screen point where it is drawn, so panel buttons go
        /// through the same pointer path as shapes.
        /// </summary>
        static void Click(App app, string name)
        {
            var p = Host.ScreenPoint(App.Find<Transform>(name).gameObject);
            Click(app, p.x, p.y);
        }

        // A command run on a system whose culture writes 2.5 as "2,5" and 1000 as "1.000".
        static void German(App app, string command)
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            // The finally restores the thread's culture even when the command throws, so later
            // tests parse numbers as before.
            try { app.Run(command); }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        /// <summary>
        /// Gives null once no such shape is left, which is what the delete steps assert.
        /// </summary>
        static T Shape<T>() where T : Component => Object.FindObjectOfType<T>();

        /// <summary>
        /// Typed as object so Assert.Same and Assert.Null can compare it with any shape type.
        /// </summary>
        static object Selected => Tab_DP2.Instance.GetSelectedShape();

        static string Text(string name) => App.Find<TMP_Text>(name).text;

        static Vector2 Local(Component c) => c.transform.localPosition;

        static void Near(Vector2 expected, Vector2 actual) => Assert.True(Vector2.Distance(expected, actual) < 0.05f, $"expected {expected}, got {actual}");

        [Fact]
        public void LineIsDrawnCompletedThickenedEditedMovedAndDeleted()
        {
            using var app = Dp2();
            // The thickness is typed before the line exists; "2,5" read under de-DE gives 2.5,
            // which the new line takes.
            German(app, "type LineThickness 2,5");
            Add(app, "Line", 300, 600);
            Click(app, 400, 600);
            Click(app, 400, 700);
            // The test expects the line to be finished and selected after the right click on its
            // last point.
            Click(app, 400, 700, "right");
            var line = Shape<LineShape>();
            Assert.Same(line, Selected);
            Assert.Equal(2.5f, line.GetComponent<LineRenderer>().widthMultiplier);
            // With the line selected, a new typed value changes its width at once.
            app.Run("type LineThickness 3");
            Assert.Equal(3f, line.GetComponent<LineRenderer>().widthMultiplier);
            // A shift-click on the first segment inserts a point; points are local to the first
            // click (300, 600), so (350, 601) becomes (50, 1) at index 1.
            app.Run("hold LeftShift", "move 350 601", "press 350 601", "release", "let LeftShift");
            Near(new Vector2(50, 1), line.GetLinePoints()[1]);
            Click(app, 350, 601, "right");
            // Four points minus the inserted one leaves the three that were clicked.
            Click(app, "DeletePoint");
            Assert.Equal(3, line.GetLinePoints().Count);
            app.Run("press 370 600", "move 380 610", "move 390 620", "release");
            Near(new Vector2(-80, 125), Local(line));
            // A click on empty page clears the selection.
            Click(app, 200, 300);
            Assert.Null(Selected);
            // After the (20, 20) drag, the first segment runs from (320, 620) to (420, 620), so
            // (370, 620) lies on it.
            Click(app, 370, 620);
            Assert.Same(line, Selected);
            Click(app, "Delete");
            Assert.Null(Shape<LineShape>());
            // With no number typed, a new line keeps its own thickness.
            app.Run("type LineThickness ");
            Add(app, "Line", 300, 300);
            Assert.Equal(1f, Shape<LineShape>().GetComponent<LineRenderer>().widthMultiplier);
            Click(app, 400, 300);
            // Escape ends the line where it is: two points, still selected; the test waits two
            // frames before checking.
            app.Run("key Escape", "frames 2");
            Assert.True(Shape<LineShape>().IsLineCompleted() && Selected == Shape<LineShape>());
            Assert.Equal(2, Shape<LineShape>().GetLinePoints().Count);
        }

        [Fact]
        public void FreeFormClosesFilledMovesAndEditsCornersAndEscapeDiscardsADrawing()
        {
            using var app = Dp2();
            app.Run("click FreeFormColor2");
            Add(app, "FreeForm", 300, 600);
            // The last corner, one unit from the start, closes the form, giving five points with
            // the closing one equal to the first.
            foreach (var (x, y) in new[] { (400, 600), (400, 700), (300, 700), (299, 599) }) Click(app, x, y);
            var form = Shape<FreeFormShape>();
            Assert.Same(form, Selected);
            var fill = App.Find<RawImage>("Fill");
            Assert.Equal(new Color(0.85f, 0.2f, 0.2f), fill.color);
            var texture = (Texture2D)fill.texture;
            // The fill texture is opaque at pixel (50, 50) and transparent at pixel (0, 50).
            Assert.Equal((1f, 0f), (texture.GetPixel(50, 50).a, texture.GetPixel(0, 50).a));
            app.Run("press 370 630", "move 380 640", "move 390 650", "release");
            // Same start and same (20, 20) drag as the line, hence the same local position.
            Near(new Vector2(-80, 125), Local(form));
            app.Run("hold LeftShift", "move 420 670", "press 420 670", "release", "let LeftShift");
            // The form's origin is now (320, 620), so the shift-click at (420, 670) inserts (100,
            // 50) between corners (100, 0) and (100, 100), at index 2.
            Near(new Vector2(100, 50), form.GetShapePoints()[2]);
            app.Run("press 420 670", "move 435 670", "move 450 670", "release");
            // Dragging that point 30 units right moves it to (130, 50).
            Near(new Vector2(130, 50), form.GetShapePoints()[2]);
            Click(app, 450, 670, "right");
            Click(app, "DeletePoint");
            Assert.Equal(5, form.GetShapePoints().Count);
            // A square loses a corner; a triangle keeps its three (the closing corner repeats the first).
            Click(app, 370, 670);
            // (420, 720) is the corner at local (100, 100); deleting it takes the count from five
            // to four.
            Click(app, 420, 720, "right");
            Click(app, "DeletePoint");
            Click(app, 340, 640);
            // (420, 620) is corner (100, 0); with four points left, DeletePoint stays hidden, so
            // the count cannot drop further.
            Click(app, 420, 620, "right");
            Assert.Equal(4, form.GetShapePoints().Count);
            Assert.False(App.Find<Transform>("DeletePoint").gameObject.activeSelf);
            Add(app, "FreeForm", 500, 300);
            Click(app, 550, 300);
            // Escape after a single extra point removes that unfinished form; only the first one
            // remains.
            app.Run("key Escape", "frames 1");
            Assert.Same(form, Assert.Single(Object.FindObjectsOfType<FreeFormShape>()));
        }

        [Fact]
        public void MeasureArrowFollowsTheMouseShowsMetresAndTakesTypedLengths()
        {
            using var app = Dp2();
            Add(app, "MeasureArrow", 200, 300);
            app.Run("move 300 300");
            Click(app, 300, 300);
            app.Run("move 350 300");
            // 100 units at 1/200: 100 x 0.99 / (29.7 / 2) m.
            Assert.Equal("6.67 m", Text("Length"));
            // Dragging the arrow's end out to 400 gives 200 units, twice 6.67 m; the size field
            // shows the number without its unit.
            app.Run("press 300 300", "move 320 300", "move 400 300", "release");
            Assert.Equal(("13.33 m", "13.33"), (Text("Length"), App.Find<TMP_InputField>("MeasureArrowSize").text));
            German(app, "type MeasureArrowSize 7,5");
            // 7.5 m at 15 units per metre (29.7 / 2 / 0.99) gives a 112.5-unit body; 10 m gives
            // 150.
            Assert.Equal(112.5f, App.Find<RectTransform>("Body").sizeDelta.x, 2);
            app.Run("type MeasureArrowSize 10");
            Assert.Equal(150, App.Find<RectTransform>("Body").sizeDelta.x, 2);
            Assert.Equal("10 m", Text("Length"));
            app.Run("click MeasureArrowAutoSize", "type MeasureArrowSize 3");
            // With auto size switched, typing 3 changes only the label; the body keeps its 150
            // units.
            Assert.Equal(("3 m", 150f), (Text("Length"), App.Find<RectTransform>("Body").sizeDelta.x));
            Click(app, "Delete");
            Assert.Null(Shape<MeasureArrowShape>());
        }

        [Fact]
        public void TextBoxTakesThePanelTextWhichOtherShapesClear()
        {
            using var app = Dp2();
            Add(app, "Text", 300, 300);
            app.Run("type TextInput Piscine");
            var text = Shape<ReSizableInputTextRect>();
            Assert.Equal("Piscine", text.GetText());
            Add(app, "Rectangle", 500, 300);
            // Adding another shape empties the panel field while the text box keeps its text.
            Assert.Equal(("", "Piscine"), (App.Find<TMP_InputField>("TextInput").text, text.GetText()));
            Click(app, 300, 300);
            Assert.Equal("Piscine", App.Find<TMP_InputField>("TextInput").text);
            Click(app, 200, 200);
            // Selecting the text box refills the field, and a click on empty page leaves it
            // filled.
            Assert.Equal("Piscine", App.Find<TMP_InputField>("TextInput").text);
        }

        [Fact]
        public void PointOfViewIsRenamedFromItsPanelWhichShowsTheSelectedName()
        {
            using var app = Dp2();
            Add(app, "PointOfView", 500, 300);
            // The new point of view is still selected, so the typed name goes to its label.
            app.Run("type PointOfViewName Vue 1");
            var first = Shape<PointOfViewObject>();
            Assert.Equal("Vue 1", first.GetComponentInChildren<TMP_Text>().text);
            Add(app, "PointOfView", 560, 300);
            // A new point of view starts with an empty name field.
            Assert.Equal("", App.Find<TMP_InputField>("PointOfViewName").text);
            Click(app, 500, 300);
            Assert.Same(first, Selected);
            Assert.Equal("Vue 1", App.Find<TMP_InputField>("PointOfViewName").text);
        }

        [Fact]
        public void CompassIsShownTurnedSavedAndReset()
        {
            using var app = Dp2();
            var compass = App.Find<RectTransform>("Compass");
            // The compass starts shown, so the first click hides it.
            app.Run("click CompassToggle");
            Assert.False(compass.gameObject.activeSelf);
            app.Run("click CompassToggle", "press 1595 375", "release");
            // The press at (1595, 375) sets the slider to 90, and the compass turns the other way:
            // 360 - 90 = 270.
            Assert.Equal(270, compass.localEulerAngles.z, 3);
            Assert.True(Tab_DP2.Instance.GetCompassData().isOn);
            Assert.Equal(90, Tab_DP2.Instance.GetCompassData().sliderValue, 3);
            Tab_DP2.Instance.SetCompassData(new DataContainer.CompassDp2Data { isOn = false, sliderValue = 45, position = DataContainer.FormatVector3ToBytesStatic(new Vector3(10, 20)) });
            // The same mapping gives 360 - 45 = 315 for a slider value of 45.
            Assert.Equal((false, 315f, new Vector3(10, 20)), (compass.gameObject.activeSelf, compass.localEulerAngles.z, compass.localPosition));
            Tab_DP2.Instance.ClearDp2();
            // Clearing brings back the shown, unturned compass at (280, 360).
            Assert.Equal((true, 0f, new Vector3(280, 360)), (compass.gameObject.activeSelf, compass.localEulerAngles.z, compass.localPosition));
        }

        [Fact]
        public void ChosenPhotoIsFittedAsTheBackgroundAndACancelOrANonImageChangesNothing()
        {
            using var app = Dp2();
            string png = Path.Combine(app.Data, "wide.png"), jpg = Path.Combine(app.Data, "tall.jpg"), bad = Path.Combine(app.Data, "bad.png");
            File.WriteAllBytes(png, new Texture2D(200, 100).EncodeToPNG());
            File.WriteAllBytes(jpg, new Texture2D(100, 400).EncodeToJPG());
            File.WriteAllText(bad, "no image");
            var custom = App.Find<RawImage>("CustomImage");
            // Each ChangeImage click takes the next queued answer as the chosen file path.
            app.Answers.Enqueue(png);
            app.Run("click ChangeImage");
            Assert.True(custom.gameObject.activeInHierarchy && !App.Find<Toggle>("BgImageToggle").isOn);
            // The 200 x 100 image fitted into the 660 x 820 page is bounded by width: 660 wide,
            // 330 high.
            Assert.Equal(new Vector2(660, 330), custom.rectTransform.sizeDelta);
            app.Run("click BgImageToggle");
            // The empty answer acts as a cancel and the text file as a non-image; neither changes
            // the toggle or the 200-pixel texture.
            foreach (var answer in new[] { "", bad }) app.Answers.Enqueue(answer);
            app.Run("click ChangeImage", "click ChangeImage");
            Assert.True(App.Find<Toggle>("BgImageToggle").isOn);
            Assert.Equal(200, custom.texture.width);
            app.Answers.Enqueue(jpg);
            app.Run("click ChangeImage");
            // The 100 x 400 image is bounded by height instead: 820 high, 820 / 4 = 205 wide.
            Assert.Equal((100, 205f, 820f), (custom.texture.width, custom.rectTransform.sizeDelta.x, custom.rectTransform.sizeDelta.y));
        }

        [Fact]
        public void MasksGiveTheirMaterialThePageRectInScreenUnits()
        {
            using var app = Dp2();
            Add(app, "MeasureArrow", 200, 300);
            Add(app, "Line", 300, 600);
            app.Run("frames 1");
            // The drawing area: 660 x 820 at (70, 85) on 1920 x 1080.
            var page = new Vector4(70 / 1920f, 85 / 1080f, 660 / 1920f, 820 / 1080f);
            var mask = App.Find<Image>("Body").material;
            // The arrow's body material and the line's material both carry the page rect,
            // normalised by the screen size.
            foreach (var rect in new[] { mask.GetVector("_Rect"), Shape<LineShape>().GetComponent<LineRenderer>().material.GetVector("_Rect") })
                Assert.True((page - rect).sqrMagnitude < 1e-8f, rect.ToString());
            var label = App.Find<TMP_Text>("Length");
            var normal = label.fontSharedMaterial;
            // SetMaskMaterial puts the very material the body uses on the label, and
            // SetNormalMaterial puts back the label's own font material.
            label.GetComponent<TmpRendererRectMask>().SetMaskMaterial();
            Assert.Same(mask, label.fontSharedMaterial);
            label.GetComponent<TmpRendererRectMask>().SetNormalMaterial();
            Assert.Same(normal, label.fontSharedMaterial);
        }
    }
}

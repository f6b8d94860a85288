/*
 * Tests the 2D plan tab's standard shapes, the pool and the page through App's scripted input. Dp2
 * opens the app in mode2d on that tab, and Add clicks a shape's add button, then presses where the
 * shape should go. Sizes are typed in metres and drawn at 29.7 / scale / 0.99 units per metre: 15
 * at 1/200, 6 at 1/500. Shapes reads the spawned shapes, inactive ones included, and Image gives
 * the child that holds a shape's size and rotation.
 */
using System.Linq;
using Example;
using RentaRa.Mode2d;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class Dp2Tests
    {
        /// <summary>
        /// The caller owns the returned App and disposes it with a using declaration.
        /// </summary>
        internal static App Dp2()
        {
            var app = new App("mode2d");
            app.Run("click TabDP2");
            return app;
        }

        /// <summary>
        /// Waits no frame after the release; the next command follows at once.
        /// </summary>
        internal static void Add(App app, string type, int x, int y) => app.Run($"click {type}Add", $"move {x} {y}", $"press {x} {y}", "release");

        /// <summary>
        /// Presses without moving the mouse there first, unlike Dp2ShapesTests.Click.
        /// </summary>
        static void Click(App app, int x, int y, string button = "") => app.Run($"press {x} {y} {button}", $"release {button}", "frames 1");

        /// <summary>
        /// The pool is not counted: the delete test expects an empty array while the pool stays
        /// active.
        /// </summary>
        static StandardShape[] Shapes() => Tab_DP2.Instance.pdfInnerRect.shapesSpawnParent.GetComponentsInChildren<StandardShape>(true);

        static RectTransform Image(Component shape) => (RectTransform)shape.transform.GetChild(0);

        static bool Active(string name) => App.Find<Transform>(name).gameObject.activeInHierarchy;

        static string Text(string name) => App.Find<TMP_InputField>(name).text;

        static void Near(Vector2 expected, Vector2 actual) => Assert.True(Vector2.Distance(expected, actual) < 0.05f, $"expected {expected}, got {actual}");

        [Fact]
        public void AddedRectangleAppearsAtTheClickSelectedWithThePanelSizeInMetres()
        {
            using var app = Dp2();
            Add(app, "Rectangle", 300, 600);
            var shape = Assert.Single(Shapes());
            Near(new Vector2(300, 600), Host.ScreenPoint(Image(shape).gameObject));
            // 5 x 3 m at 1/200: metres x 29.7 / 2 / 0.99 units.
            Near(new Vector2(75, 45), Image(shape).sizeDelta);
            Assert.True(Active("Handles") && Active("RectangleSelected") && Active("RectangleDelete"));
            Assert.Equal(("5.0", "3.0"), (Text("RectangleWidth"), Text("RectangleLength")));
        }

        [Fact]
        public void CornerDragAndTypedSizesResizeTheRectangleWithinItsLimits()
        {
            using var app = Dp2();
            Add(app, "Rectangle", 300, 600);
            // The press grabs the corner at (337.5, 577.5); the opposite corner (262.5, 622.5)
            // stays put and the dragged one follows the mouse to (378, 548), giving 115.5 x 74.5
            // units, shown as 7.7 and 5.0 m.
            app.Run("press 338 578", "move 358 563", "move 378 548", "release");
            Near(new Vector2(115.5f, 74.5f), Image(Shapes()[0]).sizeDelta);
            Assert.Equal(("7.7", "5.0"), (Text("RectangleWidth"), Text("RectangleLength")));
            app.Run("type RectangleWidth 7,5", "type RectangleLength 100");
            // "7,5" is read as 7.5 m (112.5 units); the 100 m length stops at 600 units, which is
            // 40 m.
            Near(new Vector2(112.5f, 600), Image(Shapes()[0]).sizeDelta);
            Assert.False(Active("LengthText"));
            app.Run("click RectangleMeasure");
            // The label keeps the typed 100.0 m although the drawn length stopped at 40 m.
            Assert.Equal("100.0 m", App.Find<TMP_Text>("LengthText").text);
            Assert.True(Active("LengthText") && Active("WidthText"));
        }

        [Fact]
        public void TypedSizesWaitForTheNextShapeWhenNothingIsSelected()
        {
            using var app = Dp2();
            app.Run("type CircleDiameter 6");
            Add(app, "Circle", 500, 300);
            // Typed with nothing selected, 6 m waits for the next circle: 6 x 15 = 90.
            Near(new Vector2(90, 90), Image(Shapes()[0]).sizeDelta);
            Assert.Equal("6.0", Text("CircleDiameter"));
            app.Run("type CircleDiameter 2", "key Escape", "type CircleDiameter 8");
            // 2 m went to the selected circle (30 units); after Escape clears the selection, the 8
            // m is not applied to it.
            Near(new Vector2(30, 30), Image(Shapes()[0]).sizeDelta);
        }

        [Fact]
        public void ClickSelectsEscapeUnselectsThenCancelsAddModeAsTheAddButtonDoes()
        {
            using var app = Dp2();
            Add(app, "Rectangle", 300, 600);
            Add(app, "Rectangle", 500, 300);
            Click(app, 300, 600);
            Assert.Same(Shapes()[0], Tab_DP2.Instance.GetSelectedShape());
            // Only the selected shape shows its handles.
            Assert.False(Shapes()[1].transform.Find("Points/Handles").gameObject.activeSelf);
            Click(app, 200, 300);
            Assert.Null(Tab_DP2.Instance.GetSelectedShape());
            Click(app, 500, 300);
            app.Run("key Escape");
            Assert.Null(Tab_DP2.Instance.GetSelectedShape());
            // Escape cancels add mode, the next click turns it on and the one after off again, so
            // the press at (400, 400) adds nothing.
            app.Run("click RectangleAdd", "frames 1", "key Escape", "click RectangleAdd", "frames 1", "click RectangleAdd", "frames 1");
            Click(app, 400, 400);
            Assert.Equal(2, Shapes().Length);
        }

        [Fact]
        public void ArrowKeysAndDragsMoveTheSelectedShapeAndRightDragRotatesIt()
        {
            using var app = Dp2();
            Add(app, "Rectangle", 300, 600);
            app.Run("key UpArrow", "press 300 600", "move 320 600", "move 350 620", "release");
            // The drag moves the rectangle by (50, 20) and the earlier UpArrow adds 0.2 to y.
            Near(new Vector2(350, 620.2f), Host.ScreenPoint(Image(Shapes()[0]).gameObject));
            app.Run("press 350 620 right", "move 380 620", "move 410 620", "release right");
            // The test expects a 60-pixel horizontal right drag to turn the shape 30 degrees.
            Assert.Equal(30f, Image(Shapes()[0]).localEulerAngles.z, 2);
            app.Run("press 402 495", "move 422 495", "move 442 475", "release");
            // The press lands on the pool's centre and drags it by (40, -20).
            Near(new Vector2(442, 475), Host.ScreenPoint(App.Find<PoolRenderedShape>("Pool").gameObject));
        }

        [Fact]
        public void PaletteSetsTheNextShapeColourThenRecoloursTheSelectedOne()
        {
            using var app = Dp2();
            app.Run("click CircleColor2");
            Add(app, "Circle", 500, 300);
            var image = Image(Shapes()[0]).GetComponent<UnityEngine.UI.Image>();
            // The colour picked before adding is given to the new circle.
            Assert.Equal(new Color(0.85f, 0.2f, 0.2f), image.color);
            app.Run("click CircleColor3");
            Assert.Equal(new Color(0.3f, 0.7f, 0.3f), image.color);
            Assert.False(Active("Outline"));
            app.Run("click CircleColor1");
            Assert.Equal(0f, image.color.a);
            // Colour 1 makes the fill fully transparent and shows an outline instead.
            Assert.True(Active("Outline"));
        }

        [Fact]
        public void DeleteKeyAndPanelButtonDeleteTheSelectedShapeButNeverThePool()
        {
            using var app = Dp2();
            // The pool is the selection at start; the Delete key only unselects it and it stays on
            // the page.
            Assert.IsType<PoolRenderedShape>(Tab_DP2.Instance.GetSelectedShape());
            app.Run("key Delete");
            Assert.Null(Tab_DP2.Instance.GetSelectedShape());
            Assert.True(Active("Pool"));
            Add(app, "Rectangle", 300, 600);
            // Delete while typing in the width erases a character, not the shape.
            app.Run("type RectangleWidth 3", "key Delete");
            Assert.Single(Shapes());
            // Pressing the rectangle selects it, so the Delete key then removes it.
            app.Run("press 300 600", "release", "key Delete");
            Assert.Empty(Shapes());
            Add(app, "Circle", 500, 300);
            app.Run("click CircleDelete");
            Assert.Empty(Shapes());
            Assert.False(Active("CircleSelected"));
        }

        [Fact]
        public void ScaleChangeRedrawsThePoolAndRescalesShapesWhenTheTabIsShownAgain()
        {
            using var app = Dp2();
            ExportDPManager.Instance.SetPoolInfoData(new PoolInfoData { Length = 8, Width = 4 });
            Add(app, "Rectangle", 300, 600);
            Add(app, "FreeForm", 500, 300);
            foreach (var (x, y) in new[] { (600, 300), (600, 400), (500, 400), (499, 299) }) Dp2ShapesTests.Click(app, x, y);
            var form = Object.FindObjectOfType<FreeFormShape>();
            Vector2 parent = form.transform.parent.position;
            Vector2 Centre() => form.GetComponentsInChildren<FreeFormShapePoint>(true).Aggregate(Vector2.zero, (sum, p) => sum + (Vector2)p.transform.position) / 5;
            var centre = Centre();
            var tabs = App.Find<Mode2D_mapCanvas>("Mode2DCanvas");
            // Leaving the tab and choosing scale entry 3 (1/500) redraws the pool at once.
            app.Run("click Dp0Button", "choose Dp2Scale 3");
            Assert.Equal(0, tabs.GetLastTabOpened());
            // 8 x 4 m at 1/500: metres x 29.7 / 5 / 0.99 units.
            Near(new Vector2(48, 24), App.Find<RectTransform>("Pool").sizeDelta);
            Near(new Vector2(75, 45), Image(Shapes()[0]).sizeDelta);
            app.Run("click TabDP2");
            Assert.Equal(2, tabs.GetLastTabOpened());
            // Rescaled on return: 5 x 6 = 30 and 3 x 6 = 18.
            Near(new Vector2(30, 18), Image(Shapes()[0]).sizeDelta);
            // The free form shrinks towards the page's centre: 1/200 to 1/500.
            Near(parent + 0.4f * (centre - parent), Centre());
            Near(new Vector2(60, 6), App.Find<RectTransform>("Bar").sizeDelta);
            Assert.EndsWith("Echelle: 1/500</size>", App.Find<TMP_Text>("Header").text);
        }

        [Fact]
        public void ClearDp2EmptiesThePageAndSelectsThePoolAndTogglesShowAndHide()
        {
            using var app = Dp2();
            Add(app, "Rectangle", 300, 600);
            Add(app, "MeasureArrow", 500, 300);
            app.Run("type BottomTextInput Projet");
            Assert.Equal("Projet", App.Find<TMP_Text>("BottomText").text);
            Tab_DP2.Instance.ClearDp2();
            // A frame is run before the shape lists are checked.
            app.Run("frames 1");
            Assert.Empty(Tab_DP2.Instance.GetShapes().Concat(Tab_DP2.Instance.GetMeasuringArrowShapes()));
            Assert.IsType<PoolRenderedShape>(Tab_DP2.Instance.GetSelectedShape());
            Assert.Equal(("", ""), (App.Find<TMP_Text>("BottomText").text, Tab_DP2.Instance.GetBottomText()));
            app.Run("click EchelleToggle", "click BgImageToggle");
            // The scale bar toggle hides the bar, and the background toggle swaps the map for the
            // custom image.
            Assert.False(Active("ScaleBar") || Active("MapImage"));
            Assert.True(Active("CustomImage"));
        }
    }
}

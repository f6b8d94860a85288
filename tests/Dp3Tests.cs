/*
 * Drives the DP3 page of Mode 2D through the test harness and checks what it shows for a pool's
 * sizes. Most tests use Dp3, which gives ExportDPManager's singleton an 8 x 4 x 1.5 m pool and
 * lets a callback write images into the mode2d data folder. Only then does it open the DP3 tab, so
 * the page finds both when it is shown. The checks read components by object name through
 * App.Find. They cover the one pixels-per-metre scale shared by the top, lengthwise and crosswise
 * views, the metre labels, ground levels capped at the depth, the two section tabs, the scale bar
 * and the controller's text round trip.
 */
using System;
using System.IO;
using Example;
using RentaRa.Mode2d;
using RentaRa.UI.Montage;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class Dp3Tests
    {
        // Mode 2D with the export's pool data (8 x 4 x 1.5 m), on the DP3 tab.
        static App Dp3(Action<string> before = null)
        {
            // The pool data is set before the tab click, and the callback gets the mode2d folder
            // path, which it has to create itself if it writes there.
            var app = new App("mode2d");
            ExportDPManager.Instance.SetPoolInfoData(new PoolInfoData { Length = 8, Width = 4, Depth = 1.5f });
            before?.Invoke(Path.Combine(app.Data, "mode2d"));
            app.Run("click TabDP3", "frames 2");
            return app;
        }

        static Vector2 Size(string name) => App.Find<RectTransform>(name).sizeDelta;

        static string Text(string name) => App.Find<TMP_Text>(name).text;

        static string Input(string name) => App.Find<TMP_InputField>(name).text;

        static bool Active(string name) => App.Find<Transform>(name).gameObject.activeInHierarchy;

        /// <summary>
        /// A distance under 0.05 px counts as equal, which covers sizes such as 59.25 that come out
        /// of float scaling.
        /// </summary>
        static void Near(Vector2 expected, Vector2 actual) => Assert.True(Vector2.Distance(expected, actual) < 0.05f, $"expected {expected}, got {actual}");

        /// <summary>
        /// Writes a blank texture of the given size as a PNG; only its width and height matter to
        /// the page.
        /// </summary>
        static void Png(string dir, string name, int w, int h) => File.WriteAllBytes(Path.Combine(dir, name), new Texture2D(w, h).EncodeToPNG());

        [Fact]
        public void OpeningShowsThePoolSizesAndTheExportedImagesAtTheTopViewScale()
        {
            using var app = Dp3(dir =>
            {
                Directory.CreateDirectory(dir);
                Png(dir, "Top.png", 200, 100);
                Png(dir, "Front.png", 100, 40);
                Png(dir, "Side.png", 300, 60);
            });
            // The inputs show the exported sizes as plain numbers, with no unit and no trailing
            // zeros.
            Assert.Equal(("8", "4", "1.5"), (Input("Dp3Length"), Input("Dp3Width"), Input("Dp3Depth")));
            // Side.png is the lengthwise section, Front.png the crosswise one.
            Assert.Equal(new Vector2(300, 60), App.Find<Image>("FrontPoolImage").sprite.rect.size);
            Assert.Equal(new Vector2(100, 40), App.Find<Image>("SidePoolImage").sprite.rect.size);
            Assert.Equal(new Vector2(200, 100), App.Find<Image>("TopPoolImage").sprite.rect.size);
            // 316 px for 8 m: 39.5 px a metre everywhere.
            Near(new Vector2(316, 158), Size("TopPoolImage"));
            // The lengthwise view is length by depth: 8 x 39.5 = 316 and 1.5 x 39.5 = 59.25. The
            // crosswise view uses the 4 m width, 158 px.
            Near(new Vector2(316, 59.25f), Size("FrontPoolImage"));
            Near(new Vector2(158, 59.25f), Size("SidePoolImage"));
            // The bar is one metre long at that scale.
            Assert.Equal(39.5f, Size("Dp3Bar").x, 3);
            // FrontWidth carries the depth, since the lengthwise section is as high as the pool is
            // deep; the labels use two decimals.
            Assert.Equal(("8.00 m", "1.50 m"), (Text("FrontLength"), Text("FrontWidth")));
        }

        [Fact]
        public void APoolWiderThanLongIsDrawnTallInTheTopViewAtOneScale()
        {
            // Built by hand rather than through Dp3 so that the width is the longer side. This
            // pool is fitted 200 px high, where the first test's was fitted 316 px across.
            using var app = new App("mode2d");
            ExportDPManager.Instance.SetPoolInfoData(new PoolInfoData { Length = 4, Width = 8, Depth = 1.5f });
            string dir = Directory.CreateDirectory(Path.Combine(app.Data, "mode2d")).FullName;
            Png(dir, "Top.png", 100, 200);
            app.Run("click TabDP3", "frames 2");
            // 200 px for 8 m: 25 px a metre.
            Near(new Vector2(100, 200), Size("TopPoolImage"));
            Assert.Equal(25f, Size("Dp3Bar").x, 3);
        }

        [Fact]
        public void WithoutExportDataTheMontagePoolGivesTheSizesAndWithoutPoolZeroAndLogs()
        {
            // The first app is disposed before the second starts. Dispose resets the engine and
            // Find searches every object, so two apps at once would mix their objects.
            using (var app = new App("mode2d"))
            {
                var output = app.Run("click TabDP3", "frames 2");
                Assert.Contains("No pool with sizes in the montage", output);
                Assert.Contains("Mode2d images folder is null", output);
                Assert.Equal("0", Input("Dp3Length"));
            }
            using var montage = new App();
            montage.Run("click LibraryButton", "wait 0.4", "click Piscines", "wait 0.4", "click Enterrées", "wait 0.4", "click Rectangulaires", "wait 0.4");
            // Holder 1 of the Rectangulaires strip is the 10 x 5 x 1.5 m pool that the ExportDp
            // tests also export.
            var p = Host.ScreenPoint(App.Find<ObjectsMenuMontage>("ObjectsMenu").GetObjectHolderWithIndex(1).gameObject);
            montage.Run(FormattableString.Invariant($"press {p.x} {p.y}"), "release", "wait 0.4");
            // What the DP export will do: the montage hides and Mode 2D shows.
            App.Find<Transform>("Montage").gameObject.SetActive(false);
            App.Find<Transform>("Mode2D").gameObject.SetActive(true);
            montage.Run("frames 1", "click TabDP3", "frames 2");
            // No export data was set, so these sizes come from the pool placed in the montage.
            Assert.Equal(("10", "5", "1.5"), (Input("Dp3Length"), Input("Dp3Width"), Input("Dp3Depth")));
        }

        [Fact]
        public void TypedSizesWithCommaOrDotResizeTheViewsAndLabelsAtOneScale()
        {
            using var app = Dp3();
            // The comma is read as a decimal point. A 7.9 m length gives 316 / 7.9 = 40 px a
            // metre, so the 4 m width is 160 px and the new 2 m depth is 80 px.
            app.Run("type Dp3Length 7,9", "type Dp3Depth 2");
            Near(new Vector2(316, 160), Size("TopPoolImage"));
            Near(new Vector2(316, 80), Size("FrontPoolImage"));
            Near(new Vector2(160, 80), Size("SidePoolImage"));
            // SideWidth shows the depth, 2.00 m, as FrontWidth does in the first test.
            Assert.Equal(("7.90 m", "7.90 m", "2.00 m"), (Text("TopLength"), Text("FrontLength"), Text("SideWidth")));
            // An emptied size reads as 0 until the new one is typed.
            app.Run("type Dp3Width ");
            Assert.Equal(("0.00 m", "0.00 m"), (Text("TopWidth"), Text("SideLength")));
            app.Run("type Dp3Width 2.5");
            Assert.Equal(("2.50 m", "2.50 m"), (Text("TopWidth"), Text("SideLength")));
            // The 2.5 m width at 40 px a metre is 100 px. The 7.9 m length still sets the scale,
            // so the bar stays 40 px.
            Near(new Vector2(100, 80), Size("SidePoolImage"));
            Assert.Equal(40f, Size("Dp3Bar").x, 3);
        }

        [Fact]
        public void AreaShowsInSquareMetresAndEmptyClearsIt()
        {
            using var app = Dp3();
            // Unlike the sizes, the area is shown as typed, comma kept, with a superscript tag for
            // the unit. Emptied, the label is blank rather than 0.
            app.Run("type Dp3Area 31,6");
            Assert.Equal("31,6 m<sup>2</sup>", Text("TopArea"));
            app.Run("type Dp3Area ");
            Assert.Equal("", Text("TopArea"));
        }

        [Fact]
        public void GroundLevelsAreCappedAtTheDepthAndPlaceTheirMarkers()
        {
            using var app = Dp3();
            // FrontTn2's 500 cm is beyond the 1.5 m depth and is cut to 150. SideTn1 is typed in
            // the side tab's own inputs.
            app.Run("type FrontTn1 30", "type FrontTn2 500", "click SideTab", "type SideTn1 75,5");
            // The image is 59.25 px high for 1.5 m; markers sit 2 px above the level.
            Assert.Equal(-9.85f, App.Find<RectTransform>("FrontTn1Marker").anchoredPosition.y, 3);
            Assert.Equal("150", Input("FrontTn2"));
            Assert.Equal("150 cm", Text("FrontTn2Text"));
            Assert.Equal(-57.25f, App.Find<RectTransform>("FrontTn2Marker").anchoredPosition.y, 3);
            // 75.5 / 150 x 59.25 = 29.82 px down, plus 2, gives -27.82. SideTn2 was never typed,
            // so its level of 0 puts its marker at 2.
            Assert.Equal(-27.82f, App.Find<RectTransform>("SideTn1Marker").anchoredPosition.y, 2);
            Assert.Equal(2f, App.Find<RectTransform>("SideTn2Marker").anchoredPosition.y);
            // Levels read as typed, with no float noise.
            Assert.Equal("30 cm", Text("FrontTn1Text"));
            // A 2.1 m depth raises the cap to 210 cm, which the 300 typed next runs into.
            app.Run("click FrontTab", "type Dp3Depth 2,1", "type FrontTn2 300");
            Assert.Equal("210", Input("FrontTn2"));
            // An emptied level is 0; an emptied depth caps the levels at 0.
            app.Run("type FrontTn1 ");
            Assert.Equal(("0 cm", 2f), (Text("FrontTn1Text"), App.Find<RectTransform>("FrontTn1Marker").anchoredPosition.y));
            app.Run("type Dp3Depth ", "type FrontTn1 40");
            // With the depth empty the cap is 0, so a typed 40 becomes 0.
            Assert.Equal("0", Input("FrontTn1"));
        }

        [Fact]
        public void TabsSwitchTheSectionItsInputsBottomTextAndHeader()
        {
            using var app = Dp3();
            app.Run("type Dp3BottomTextInput Coupe A", "click SideTab");
            Assert.EndsWith("TRANSVERSALE</b>", Text("Dp3Header"));
            Assert.True(Active("SideInputs") && Active("SidePoolImage") && Active("VerticalLine") && Active("SideBottomText"));
            Assert.False(Active("FrontInputs") || Active("FrontPoolImage") || Active("HorizontalLine") || Active("FrontBottomText"));
            // Each tab keeps its own bottom text, and the side one is still empty, so the shared
            // input is cleared.
            Assert.Equal("", Input("Dp3BottomTextInput"));
            app.Run("type Dp3BottomTextInput Coupe B");
            var controller = App.Find<Dp3ShapesController>("PageDP3");
            // SwitchCurrentTab flips between the two sections, as the tab buttons do.
            controller.SwitchCurrentTab();
            Assert.EndsWith("LONGITUDINALE</b>", Text("Dp3Header"));
            // Back on the front tab the input shows Coupe A again, and each section's label keeps
            // its own text.
            Assert.Equal(("Coupe A", "Coupe A", "Coupe B"), (Input("Dp3BottomTextInput"), Text("FrontBottomText"), Text("SideBottomText")));
            Assert.Equal(Color.white, App.Find<Button>("FrontTab").GetComponentInChildren<TMP_Text>().color);
            controller.SwitchCurrentTab();
            // A second switch goes back to the side section, and its SidePdf object is shown.
            Assert.True(Active("SidePdf"));
        }

        [Fact]
        public void ScaleToggleShowsAndHidesAndTheTextsRoundTripThroughClearSetAndGet()
        {
            using var app = Dp3();
            app.Run("click Dp3EchelleToggle");
            Assert.False(Active("Dp3ScaleBar"));
            app.Run("click Dp3EchelleToggle");
            Assert.True(Active("Dp3ScaleBar"));
            var controller = App.Find<Dp3ShapesController>("PageDP3");
            app.Run("type Dp3BottomTextInput Coupe A");
            // The values go in as surface, tn1Front and three more. They are applied only after a
            // delay: still unset at 0.9 s and in place by 1.1 s.
            controller.SetInputFieldsTextDP3("31", "20", "40", "10", "500");
            app.Run("wait 0.9");
            Assert.Equal(("", "0"), (controller.GetInputFieldsTextDP3().surface, controller.GetInputFieldsTextDP3().tn1Front));
            app.Run("wait 0.2");
            // The fifth value, 500, is capped at 150, as a typed ground level is at 1.5 m depth.
            Assert.Equal(("31", "20", "40", "10", "150"), controller.GetInputFieldsTextDP3());
            controller.Clear();
            // Clear sets the surface back to empty and the other values to 0, and it also empties
            // the bottom texts.
            Assert.Equal(("", "0", "0", "0", "0"), controller.GetInputFieldsTextDP3());
            Assert.Equal(("", ""), (Text("FrontBottomText"), Input("Dp3BottomTextInput")));
            controller.SetToggleEchelleValue(false);
            // Setting the toggle from code hides the scale bar, as a click does.
            Assert.False(controller.GetToggleEchelleValue() || Active("Dp3ScaleBar"));
        }
    }
}

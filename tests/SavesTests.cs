/*
 * Saves and loads montages as JSON files under the saves folder of the app's data directory, then
 * checks the file contents and the scene that is restored. Place clicks down to Rectangulaires and
 * presses a thumbnail. WithPool uses Place to put the 10x5 pool in an empty scene and opens the
 * file menu, so every test starts with one object. Save types a name into the explorer modal. The
 * Add and Click helpers come from the statically imported shape and page test classes.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using Newtonsoft.Json.Linq;
using RentaRa.Managers;
using RentaRa.UI.Montage;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zalnorel.Global;
using static Tests.Dp2ShapesTests;
using static Tests.Dp2Tests;

namespace Tests
{
    public class SavesTests
    {
        // Places the object at that place of the strip of Piscines > Enterrées > Rectangulaires.
        static void Place(App app, int index)
        {
            foreach (var name in new[] { "LibraryButton", "Piscines", "Enterrées", "Rectangulaires" }) app.Run($"click {name}", "wait 0.4");
            var p = Host.ScreenPoint(App.Find<ObjectsMenuMontage>("ObjectsMenu").GetObjectHolderWithIndex(index).gameObject);
            // A formatted invariant press hits the thumbnail's screen point, and OK is then
            // clicked to confirm.
            app.Run(FormattableString.Invariant($"press {p.x} {p.y}"), "release", "wait 0.4", "click OK", "wait 0.4");
        }

        static App WithPool()
        {
            var app = new App();
            // Index 1 places "Rectangular pool 10x5".
            Place(app, 1);
            app.Run("click MenuButton", "click FileButton", "wait 0.4");
            return app;
        }

        static void Save(App app, string name) => app.Run("click SaveMontage", $"type ExplorerName {name}", "click ExplorerSave");

        static string Saved(App app, string name) => Path.Combine(app.Data, "saves", name + ".json");

        static JObject Json(string path) => JObject.Parse(File.ReadAllText(path));

        /// <summary>
        /// Counts every ObjData in the scene, one for each placed object.
        /// </summary>
        static int Objects => UnityEngine.Object.FindObjectsOfType<ObjData>().Length;

        [Fact]
        public void SaveWritesTheNamedFileAndLoadReplacesTheMontageWithItsObjectsPhotoAndLight()
        {
            using var app = WithPool();
            var pool = App.Find<ObjData>("Rectangular pool 10x5");
            pool.transform.position = new Vector3(1, 2, 3);
            pool.Choices.Add(1);
            pool.GetComponent<ObjBehav>().Lock = true;
            PC.objLightConfiguration.ChangeLightTimeAbsolute(39);
            PC.objLightConfiguration.ChangeLightPower(150);
            GameManager.Instance.LoadImageFromPath(Path.Combine(Application.dataPath, "PhotoLibrary", "Terrasse.png"));
            // No name, no file.
            app.Run("click SaveMontage", "click ExplorerSave");
            Assert.False(Directory.Exists(Path.Combine(app.Data, "saves")));
            app.Run("type ExplorerName Projet", "click ExplorerSave");
            Assert.True(File.Exists(Saved(app, "Projet")));
            Assert.False(App.Find<Transform>("ExplorerModal").gameObject.activeSelf);

            // The scene is then changed (a second object, light time 0, another photo) so that the
            // load has to overwrite each of these.
            Place(app, 0);
            PC.objLightConfiguration.ChangeLightTimeAbsolute(0);
            GameManager.Instance.LoadImageFromPath(Path.Combine(Application.dataPath, "PhotoLibrary", "Pelouse.png"));
            app.Run("click LoadMontage");
            Assert.Equal(new[] { "Projet" }, App.Find<Transform>("ExplorerList").Cast<Transform>().Select(t => t.name));
            app.Run("click Projet");
            // Objects are still loading right after the click and are done one frame later.
            Assert.True(PC.objMontage.IsLoadingObjects);
            app.Run("frames 1");
            Assert.False(PC.objMontage.IsLoadingObjects);
            // Exactly one object remains, so the load removed the object placed after the save
            // instead of adding to it.
            var loaded = Assert.Single(UnityEngine.Object.FindObjectsOfType<ObjData>());
            Assert.NotSame(pool, loaded);
            Assert.Equal(("Rectangular pool 10x5", new Vector3(1, 2, 3)), (loaded.name, loaded.transform.position));
            Assert.Equal(new[] { 0, 0, 0, 1 }, new[] { loaded.SelTyp, loaded.SelFab1, loaded.SelFab2, loaded.SelObj });
            Assert.True(loaded.GetComponent<ObjBehav>().Lock);
            Assert.Equal(new[] { 1 }, loaded.Choices);
            // A loaded montage starts with nothing selected.
            Assert.Null(PC.objObjInteraction.SelectedObject);
            var photo = App.Find<RawImage>("Background").texture;
            // The 6 × 8 background texture is checked as the saved photo, not the one loaded
            // afterwards.
            Assert.Equal((6, 8), (photo.width, photo.height));
            Assert.Equal((39f, 150f), (PC.objLightConfiguration.LightTime, PC.objLightConfiguration.LightPower));
        }

        [Fact]
        public void Mode2dPagesAreSavedHiddenAndComeBackAsSavedWhenNextShown()
        {
            using var app = WithPool();
            string png = Path.Combine(app.Data, "photo.png");
            File.WriteAllBytes(png, new Texture2D(20, 10).EncodeToPNG());
            app.Answers.Enqueue(png);
            app.Run("click ExportDp", "frames 1", "click TabDP2", "click CompassToggle", "click EchelleToggle",
                "click ChangeImage", "type BottomTextInput Projet");
            Add(app, "Rectangle", 300, 700);
            app.Run("click RectangleMeasure");
            Add(app, "Circle", 500, 700);
            Add(app, "Line", 150, 500);
            Click(app, 250, 500);
            Click(app, 250, 550);
            Click(app, 250, 550, "right");
            // The comma decimal typed here is saved as 2.5.
            app.Run("type LineThickness 2,5");
            Add(app, "FreeForm", 450, 450);
            // Four corners, the last one pixel away from the shape's starting point (450, 450).
            foreach (var (x, y) in new[] { (550, 450), (550, 530), (450, 530), (449, 449) }) Click(app, x, y);
            Add(app, "MeasureArrow", 150, 300);
            app.Run("move 300 300");
            Click(app, 300, 300);
            Add(app, "Text", 500, 300);
            app.Run("type TextInput Piscine");
            Add(app, "PointOfView", 600, 200);
            app.Run("type PointOfViewName Vue 1");
            Tab_DP2.Instance.Get2DPool().localPosition = new Vector3(50, 60, -2);
            // DP3 values are typed after a two-frame wait, and the page is left before saving.
            app.Run("click TabDP3", "frames 2", "type FrontTn1 30", "type Dp3Area 50", "click Dp3EchelleToggle", "click QuitMode2D");
            Save(app, "A");
            var a = Json(Saved(app, "A"));
            var dp2 = a["dp2"];
            Assert.All(new[] { "circles", "rectangles", "lines", "freeForms", "texts", "pointsOfView", "arrows" }, k => Assert.Single(dp2[k]));
            Assert.Equal((true, 2.5f, "Piscine", "Vue 1"), ((bool)dp2["rectangles"][0]["showMeasurement"], (float)dp2["lines"][0]["thickness"],
                (string)dp2["texts"][0]["text"], (string)dp2["pointsOfView"][0]["text"]));
            // Clicking the compass and scale toggles leaves both saved as false.
            Assert.Equal((false, "Projet", false, false), ((bool)dp2["compass"]["isOn"], (string)dp2["bottomText"], (bool)dp2["echelle"], (bool)dp2["customImageToggle"]));
            Assert.Equal(("30", "50", false), ((string)a["dp3"]["tn1Front"], (string)a["dp3"]["surface"], (bool)a["dp3"]["echelle"]));

            // A shape added after the save goes; a save before the pages show keeps the loaded ones.
            app.Run("click ExportDp", "frames 1", "click TabDP2");
            // A rectangle added after save A has to disappear once A is loaded.
            Add(app, "Rectangle", 300, 400);
            app.Run("click QuitMode2D", "click LoadMontage", "click A", "frames 1");
            // C is saved before the pages are shown again, so it must keep the page data that was
            // loaded, not empty pages.
            Save(app, "C");
            app.Run("click ExportDp", "frames 1", "click TabDP2", "frames 1");
            // Only the saved rectangle comes back.
            Assert.Single(Tab_DP2.Instance.GetShapes(), s => s.shapeType == RentaRa.Mode2d.ShapeType.Rectangle);
            Assert.Equal("Projet", App.Find<TMP_Text>("BottomText").text);
            Assert.Equal((20, true), (App.Find<RawImage>("CustomImage").texture.width, App.Find<RawImage>("CustomImage").gameObject.activeSelf));
            Assert.Equal(new Vector3(50, 60, -2), Tab_DP2.Instance.Get2DPool().localPosition);
            // The loaded line is drawn with its points and thickness, and takes a click.
            var line = UnityEngine.Object.FindObjectOfType<RentaRa.Mode2d.LineShape>().GetComponent<LineRenderer>();
            Assert.Equal((3, 2.5f), (line.positionCount, line.widthMultiplier));
            // A click on the loaded line's path selects it, so the restored shape responds to
            // input as well as being drawn.
            Click(app, 250, 525);
            Assert.Same(line.GetComponent<RentaRa.Mode2d.LineShape>(), Tab_DP2.Instance.GetSelectedShape());
            // The DP3 field is read only after a 1.1 wait.
            app.Run("click TabDP3", "wait 1.1");
            Assert.Equal("30", App.Find<TMP_InputField>("FrontTn1").text);
            app.Run("click QuitMode2D");
            Save(app, "B");
            // Both B (saved after the pages were shown) and C (saved before) must repeat A's dp2
            // and dp3 JSON exactly.
            foreach (var other in new[] { "B", "C" })
            {
                var o = Json(Saved(app, other));
                Assert.Equal(a["dp2"].ToString(), o["dp2"].ToString());
                Assert.Equal(a["dp3"].ToString(), o["dp3"].ToString());
            }
        }

        [Fact]
        public void ImportLoadsTheChosenFileAndAFileThatCannotBeReadIsLoggedAndChangesNothing()
        {
            using var app = WithPool();
            Save(app, "A");
            var json = Json(Saved(app, "A"));
            string copy = Path.Combine(app.Data, "copy.json"), bad = Path.Combine(app.Data, "bad.json"), unknown = Path.Combine(app.Data, "unknown.json");
            json["dp2"]["bottomText"] = "Projet";
            json["dp3"]["tn1Front"] = "30";
            File.WriteAllText(copy, json.ToString());
            File.WriteAllText(bad, "no montage");
            // An index of 9 in the first object's indexes makes a third file that parses as JSON
            // but is read differently from the copy.
            json["objects"][0]["indexes"][0] = 9;
            File.WriteAllText(unknown, json.ToString());
            Place(app, 0);
            // The empty answer cancels the first import; the bad and unknown files are each logged
            // once.
            foreach (var answer in new[] { "", bad, unknown }) app.Answers.Enqueue(answer);
            var output = app.Run("click ImportMontage", "click ImportMontage", "click ImportMontage", "frames 1");
            // Splitting on the message gives one more piece than there are occurrences, so two
            // logs give three pieces.
            Assert.Equal(2, output.Split("Couldn't read the montage").Length - 1);
            // The failed imports leave both placed objects.
            Assert.Equal(2, Objects);
            app.Answers.Enqueue(copy);
            app.Run("click ImportMontage", "frames 1");
            // The good copy replaces the scene with its single object.
            Assert.Equal(1, Objects);
            // Pages never shown yet are restored on their first show.
            app.Run("click ExportDp", "frames 1", "click TabDP2");
            Assert.Equal("Projet", App.Find<TMP_Text>("BottomText").text);
            app.Run("click TabDP3", "wait 1.1");
            Assert.Equal("30", App.Find<TMP_InputField>("FrontTn1").text);
        }

        [Fact]
        public void ExportSavesThenWritesACopyWhereChosenAndCancelWritesNoCopy()
        {
            using var app = WithPool();
            string copy = Path.Combine(app.Data, "copy.json");
            app.Answers.Enqueue(copy);
            app.Run("click ExportMontage", "frames 1");
            // The export saves under the default name Montage and writes a copy with the same text
            // to the chosen path.
            Assert.Equal(File.ReadAllText(Saved(app, "Montage")), File.ReadAllText(copy));
            File.Delete(copy);
            // An empty answer cancels the dialog, and no copy is written.
            app.Answers.Enqueue("");
            app.Run("click ExportMontage", "frames 1");
            Assert.False(File.Exists(copy));
        }

        [Fact]
        public void SendStaysHiddenAndSaveAndSendEmailOpensAMailWithTheSavedFile()
        {
            using var app = WithPool();
            Save(app, "Projet");
            Assert.False(App.Find<Button>("SendMontage").gameObject.activeSelf);
            // The button is hidden, but invoking its handler directly still sends the mail.
            App.Find<Button>("SendMontage").onClick.Invoke();
            app.Run("frames 1");
            // The subject is percent-encoded in the URL, and the body holds the saved file's path
            // escaped with Uri.EscapeDataString.
            Assert.Equal("mailto:?subject=Montage%20RENTARA%203D&body=" + Uri.EscapeDataString(Saved(app, "Projet")), Application.OpenedUrls.Last());
        }
    }
}

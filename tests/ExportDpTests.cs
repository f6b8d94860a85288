/*
 * Checks the montage's file menu and what its entries produce. Place opens the library along a
 * chain of button names, drops the object at a strip index and confirms with OK. Tests use it to
 * build scenes with or without a pool that has sizes. The export test follows those sizes from the
 * montage into the Top, Front and Side PNG files and into the DP2 and DP3 pages. The picture tests
 * feed file dialog answers through the harness queue and decode the JPEG that is written.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using RentaRa.UI.Montage;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ExportDpTests
    {
        // Opens the library through the named buttons and places the object at that place of the strip.
        static void Place(App app, int index, params string[] path)
        {
            // LibraryButton is clicked first, and every click is followed by a 0.4 s wait.
            foreach (var name in path.Prepend("LibraryButton")) app.Run($"click {name}", "wait 0.4");
            var p = Host.ScreenPoint(App.Find<ObjectsMenuMontage>("ObjectsMenu").GetObjectHolderWithIndex(index).gameObject);
            app.Run(FormattableString.Invariant($"press {p.x} {p.y}"), "release", "wait 0.4", "click OK", "wait 0.4");
        }

        static string Input(string name) => App.Find<TMP_InputField>(name).text;

        /// <summary>
        /// Unlike App.Find, this returns false when no object has the name instead of throwing.
        /// </summary>
        static bool Active(string name) => EngineHost.AllObjects().Any(g => g.name == name && g.activeInHierarchy);

        static Vector2 Png(string path)
        {
            var texture = new Texture2D(2, 2);
            // LoadImage decodes both PNG and JPEG, so it also shows that a saved picture can be
            // read as an image.
            Assert.True(texture.LoadImage(File.ReadAllBytes(path)));
            return new Vector2(texture.width, texture.height);
        }

        [Fact]
        public void FileMenuShowsExportDpOnlyWithAPoolThatHasSizes()
        {
            using var app = new App();
            // The free-form pool at index 0 has no sizes, so the export entry stays hidden.
            Place(app, 0, "Piscines", "Enterrées", "Forme libre");
            app.Run("click MenuButton", "click FileButton", "wait 0.4");
            Assert.False(Active("ExportDp"));
            Assert.Equal(250, App.Find<LayoutElement>("FileMenu").preferredHeight, 1);
            Place(app, 1, "Rectangulaires");
            app.Run("click FileButton", "click FileButton", "wait 0.4");
            Assert.True(Active("ExportDp"));
            // The entry adds 50 to the menu's preferred height, taking it from 250 to 300.
            Assert.Equal(300, App.Find<LayoutElement>("FileMenu").preferredHeight, 1);
        }

        [Fact]
        public void ExportDpOpensMode2DWithTheFirstPoolWithSizesItsViewsAndItsSizesInDp2AndDp3()
        {
            using var app = new App();
            Place(app, 0, "Piscines", "Enterrées", "Forme libre");
            Place(app, 1, "Rectangulaires");
            app.Run("click MenuButton", "click FileButton", "wait 0.4", "click ExportDp", "frames 1");
            Assert.True(Active("Mode2D") && Active("PageDP0"));
            Assert.False(Active("Montage"));
            // 100 px a metre of the 10 x 5 x 1.5 m pool; the camera is put back.
            var dir = Path.Combine(app.Data, "mode2d");
            // At 100 px a metre the 10 x 5 m top is 1000 x 500. Front.png is the 5 m width by the
            // 1.5 m depth, 500 x 150, and Side.png is the 10 m length, 1000 x 150.
            Assert.Equal(new Vector2(1000, 500), Png(Path.Combine(dir, "Top.png")));
            Assert.Equal(new Vector2(500, 150), Png(Path.Combine(dir, "Front.png")));
            Assert.Equal(new Vector2(1000, 150), Png(Path.Combine(dir, "Side.png")));
            var camera = App.Find<Camera>("MainCamera");
            Assert.False(camera.orthographic);
            Assert.Equal(new Vector3(0, 1.6f, -10), camera.transform.localPosition);
            // 10 x 5 m at 1/200: metres x 29.7 / 2 / 0.99 units.
            app.Run("click TabDP2");
            // 10 x 29.7 = 297, / 2 = 148.5, / 0.99 = 150; the 5 m width gives 75.
            Assert.Equal(new Vector2(150, 75), App.Find<RectTransform>("Pool").sizeDelta);
            app.Run("click TabDP3", "frames 2");
            Assert.Equal(("10", "5", "1.5"), (Input("Dp3Length"), Input("Dp3Width"), Input("Dp3Depth")));
            Assert.Equal(new Vector2(1000, 500), App.Find<Image>("TopPoolImage").sprite.rect.size);
            // DP3 swaps the files: its front view holds the lengthwise Side.png and its side view
            // the crosswise Front.png.
            Assert.Equal(new Vector2(1000, 150), App.Find<Image>("FrontPoolImage").sprite.rect.size);
            Assert.Equal(new Vector2(500, 150), App.Find<Image>("SidePoolImage").sprite.rect.size);
        }

        [Fact]
        public void QuitRaisesTheQuitEventThatResetsTheDp2MapZoomAndShowsTheMontage()
        {
            using var app = new App("mode2d");
            // The tab hidden resets the zoom itself: it is set again after.
            app.Run("click TabDP2", "click TabDP0");
            var map = App.Find<RectTransform>("MapImage");
            // The zoom is set after DP2 has been left, so only the quit event can bring it back to
            // one.
            map.localScale = new Vector3(2, 2, 1);
            app.Run("click QuitMode2D");
            Assert.Equal(Vector3.one, map.localScale);
            Assert.True(Active("Montage") && Active("MenuButton"));
            Assert.False(Active("Mode2D"));
        }

        [Fact]
        public void SavePictureWritesAScreenSizedJpegWhereChosenAndCancelWritesNothing()
        {
            using var app = new App();
            var path = Path.Combine(app.Data, "montage.jpg");
            // The two save dialogs take these answers in order: a path, then an empty answer that
            // cancels.
            app.Answers.Enqueue(path);
            app.Answers.Enqueue("");
            app.Run("click MenuButton", "click FileButton", "wait 0.4", "click SavePicture", "frames 1");
            Assert.Equal(new Vector2(1920, 1080), Png(path));
            // 0xFF is the first byte of the JPEG start-of-image marker, so the file is a JPEG
            // whatever its helper's name says.
            Assert.Equal(0xFF, File.ReadAllBytes(path)[0]);
            File.Delete(path);
            app.Run("click SavePicture", "frames 1");
            // The first file was deleted, so any file found here would come from the cancelled
            // save.
            Assert.Empty(Directory.GetFiles(app.Data, "*", SearchOption.AllDirectories));
        }

        [Fact]
        public void SendPictureStaysHiddenAndMailShotWritesThePictureAndOpensAMailWithTheSubject()
        {
            using var app = new App();
            app.Run("click MenuButton", "click FileButton", "wait 0.4");
            Assert.False(Active("SendPicture"));
            // The button is hidden in the menu, so its click handler is invoked directly.
            App.Find<Button>("SendPicture").onClick.Invoke();
            app.Run("frames 1");
            // The subject is percent-encoded in the mailto link, and the picture is written as
            // Montage.jpg in the data folder.
            Assert.Equal("mailto:?subject=Montage%20RENTARA%203D", Application.OpenedUrls.Last());
            Assert.Equal(new Vector2(1920, 1080), Png(Path.Combine(app.Data, "Montage.jpg")));
        }
    }
}

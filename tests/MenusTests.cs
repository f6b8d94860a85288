/*
 * Drives the right menu's side menus and a few scene components through the harness. OpenMenu
 * shows the right menu and opens one side menu. The slider tests then press, drag and scroll in
 * screen pixels and read the shared Value label, the light settings on PC.objLightConfiguration
 * and the Sun and lamp lights. Other tests load and turn background photos fed through the dialog
 * queue, paint the eraser mask, slide the header notification, and run the gyro camera with and
 * without gyroscope support. Round keeps three decimals so that float angles can be compared
 * exactly.
 */
using System.IO;
using System.Linq;
using Example;
using RentaRa.UI.Montage;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zalnorel.Global;

namespace Tests
{
    public class MenusTests
    {
        // The right menu shown and one of its side menus opened.
        static App OpenMenu(string button)
        {
            var app = new App();
            app.Run("click MenuButton", $"click {button}", "wait 0.4");
            return app;
        }

        static string Value => App.Find<TMP_Text>("Value").text;

        static RawImage Background => App.Find<RawImage>("Background");

        static float Round(float f) => Mathf.Round(f * 1000) / 1000;

        static Texture2D Mask => (Texture2D)App.Find<RawImage>("EraserMask").texture;

        [Fact]
        public void TimeOpensOneSliderAndTheSliderSetsTheTimeInDaylight()
        {
            using var app = OpenMenu("AtmosphereButton");
            // Two DayNight clicks leave Night mode, as the cycle test shows, so the Day checked
            // below comes from setting the time. The press on the slider sets the time to 39.
            app.Run("click DayNight", "click DayNight", "click Time", "press 1075 230", "release");
            Assert.True(App.Find<ObjectManipulationPanel>("ManipulationPanel").isActiveAndEnabled);
            Assert.False(App.Find<RectTransform>("Slider2").gameObject.activeSelf);
            Assert.Equal(39, PC.objLightConfiguration.LightTime, 3);
            Assert.Equal("16 h 30", Value);
            Assert.Equal(DayNightModeEnum.Day, MontageController.sm.DayNightMode);
            Assert.Equal(0.5f, App.Find<Light>("Sun").intensity);
            // Noon points the sun straight down; 39 leans it 39 degrees round the north-south axis.
            var forward = App.Find<Light>("Sun").transform.forward;
            // sin 39° = 0.629 and -cos 39° = -0.777.
            Assert.Equal((0.629f, -0.777f), (Round(forward.x), Round(forward.y)));
            // The buttons are hidden while the panel is open and come back on PanelClose.
            Assert.False(App.Find<RectTransform>("ButtonsHolder").gameObject.activeSelf);
            app.Run("press 735 230", "move 600 230", "release", "click PanelClose");
            // Dragging the handle 135 px to the left sets -78.
            Assert.Equal(-78, PC.objLightConfiguration.LightTime, 3);
            Assert.True(App.Find<RectTransform>("ButtonsHolder").gameObject.activeSelf);
        }

        [Fact]
        public void OrientationLuminosityAndPowerFollowTheSliderAndTheScroll()
        {
            using var app = OpenMenu("AtmosphereButton");
            var light = PC.objLightConfiguration;
            app.Run("click Orientation", "press 1075 230", "release");
            Assert.True(App.Find<Transform>("OrientationMarker").gameObject.activeSelf);
            Assert.Equal("269°", Value);
            app.Run("scroll 1");
            // One scroll step adds 10.25 degrees; twenty more stop at 359.
            Assert.Equal(279.25f, light.LightAzimut, 2);
            app.Run("scroll 20");
            Assert.Equal(359, light.LightAzimut);

            app.Run("click Luminosity", "scroll 1");
            Assert.Equal("60 %", Value);
            // Luminosity is a percentage, so 60 % gives the sun an intensity of 0.6.
            Assert.Equal(0.6f, App.Find<Light>("Sun").intensity, 3);

            app.Run("click LightPower");
            // LightPower switches to Night, which turns the sun off.
            Assert.Equal(DayNightModeEnum.Night, MontageController.sm.DayNightMode);
            Assert.Equal(0, App.Find<Light>("Sun").intensity);
            app.Run("scroll 10");
            Assert.Equal("101%", Value);
            app.Run("press 1185 230", "move 1300 230", "release");
            Assert.Equal("254%", Value);
            Assert.All(new[] { "Lamp1", "Lamp2" }, n => Assert.Equal(2.549f, App.Find<Light>(n).intensity, 3));
        }

        [Fact]
        public void DayNightCyclesItsThreeModesAndItsIcon()
        {
            using var app = OpenMenu("AtmosphereButton");
            var icon = App.Find<Image>("DayNightIcon");
            // Starting from Day, each click moves to the next mode. The icon's sprite is named
            // after the mode, and the sun shines only in Day.
            foreach (var (mode, sun) in new[] { (DayNightModeEnum.ModelsNightOnly, 0f), (DayNightModeEnum.Night, 0f), (DayNightModeEnum.Day, 0.5f) })
            {
                app.Run("click DayNight");
                Assert.Equal(mode, MontageController.sm.DayNightMode);
                Assert.Equal(mode.ToString(), icon.sprite.name);
                Assert.Equal(sun, App.Find<Light>("Sun").intensity);
            }
            Assert.False(App.Find<Transform>("Grid").gameObject.activeSelf);
        }

        [Fact]
        public void PhotoLoadsAFileOrALibraryPhotoAndTurnsIt()
        {
            using var app = OpenMenu("PhotoButton");
            // Two pixels side by side: red on the left, blue on the right.
            var photo = new Texture2D(2, 1);
            photo.SetPixels(new[] { Color.red, Color.blue });
            string path = Path.Combine(app.Data, "photo.png");
            File.WriteAllBytes(path, photo.EncodeToPNG());
            // A text file with a PNG name, so that loading it fails.
            File.WriteAllText(Path.Combine(app.Data, "notes.png"), "text");
            app.Answers.Enqueue(path);
            app.Run("click LoadPhoto");
            // The 2 x 1 photo fills the 1920 px width, so it is 960 high.
            Assert.Equal(new Vector2(1920, 960), Background.rectTransform.sizeDelta);
            // The empty answer cancels the first load. The second load gets the text file and logs
            // the error.
            app.Answers.Enqueue("");
            app.Answers.Enqueue(Path.Combine(app.Data, "notes.png"));
            Assert.Contains("Couldn't load image", app.Run("click LoadPhoto", "click LoadPhoto"));
            app.Run("click Rotate90");
            var turned = (Texture2D)Background.texture;
            Assert.Equal((1, 2), (turned.width, turned.height));
            // Texture rows count from the bottom, so red, once on the left, is now at the top: the
            // turn is clockwise.
            Assert.Equal(Color.red, turned.GetPixel(0, 1));
            Assert.Equal(Color.blue, turned.GetPixel(0, 0));
            // Turned to 1 x 2, the photo fills the 1080 px height and is 540 wide.
            Assert.Equal(new Vector2(540, 1080), Background.rectTransform.sizeDelta);

            app.Run("click PhotoLibrary", "frames 1");
            // The library lists its photos as children named after them.
            Assert.Equal(new[] { "Pelouse", "Terrasse" }, App.Find<Transform>("Photos").Cast<Transform>().Select(t => t.name));
            app.Run("click Terrasse");
            Assert.Equal((6, 8), (Background.texture.width, Background.texture.height));
            Assert.False(App.Find<Transform>("PhotoLibraryModal").gameObject.activeSelf);
        }

        [Fact]
        public void EraserHidesAndUnhidesWhereTheUserDragsAndResetClears()
        {
            using var app = OpenMenu("RetouchingButton");
            // While the eraser is in use the right menu is transparent and object interaction is
            // off.
            app.Run("click Hide", "press 960 540", "move 1000 540", "release");
            Assert.Equal(0, App.Find<CanvasGroup>("RightMenu").alpha);
            Assert.False(PC.objObjInteraction.Active);
            // The mask is half the 1920 x 1080 screen on each axis, so screen point 960, 540 is
            // mask point 240, 135, and 1000, 540 is 250, 135.
            Assert.Equal((480, 270), (Mask.width, Mask.height));
            Assert.Equal(1, Mask.GetPixel(240, 135).a);
            Assert.Equal(1, Mask.GetPixel(250, 135).a);
            // 15 mask pixels above the stroke, 30 on screen, stays clear.
            Assert.Equal(0, Mask.GetPixel(240, 150).a);
            app.Run("click EraserDone", "click MenuButton", "click RetouchingButton", "wait 0.4", "click Unhide", "press 960 540", "release");
            // A click in Unhide mode clears the point under it but not the other end of the
            // stroke.
            Assert.Equal(0, Mask.GetPixel(240, 135).a);
            Assert.Equal(1, Mask.GetPixel(250, 135).a);
            app.Run("click EraserDone", "click MenuButton", "click RetouchingButton", "wait 0.4", "click ResetMask");
            // ResetMask clears every pixel and gives object interaction back.
            Assert.All(Mask.GetPixels(), c => Assert.Equal(0, c.a));
            Assert.True(PC.objObjInteraction.Active);
        }

        [Fact]
        public void HeaderSlidesInWithItsTextAndOut()
        {
            using var app = new App();
            var header = App.Find<HeaderNotification>("HeaderNotification");
            var rt = (RectTransform)header.transform;
            header.ShowText("Montage enregistré");
            Assert.True(header.IsOpened());
            app.Run("wait 0.4");
            // After 0.4 s the header is in place at y -16 and fully opaque; once hidden, it is at
            // y 60 and transparent.
            Assert.Equal((-16f, 1f), (rt.anchoredPosition.y, header.GetComponent<CanvasGroup>().alpha));
            Assert.Equal("Montage enregistré", header.GetComponentInChildren<TMP_Text>().text);
            header.Hide();
            Assert.False(header.IsOpened());
            app.Run("wait 0.4");
            Assert.Equal((60f, 0f), (rt.anchoredPosition.y, header.GetComponent<CanvasGroup>().alpha));
        }

        [Fact]
        public void GyroMakesOnePivotKeepsPitchAndRollAndRestoresThePan()
        {
            // Counts the GyroPivot objects in the whole scene.
            static int Pivots() => EngineHost.AllObjects().Count(g => g.name == "GyroPivot");
            using (new App())
            {
                // Without a gyroscope there is no pivot: the pan comes back and the camera keeps its parent.
                Assert.Equal(0, Pivots());
                var still = App.Find<GyroControl>("MainCamera");
                float pan = still.transform.localEulerAngles.y;
                still.transform.localRotation = Quaternion.Euler(10, pan + 40, 5);
                // The 40 degrees added to the pan are undone, which leaves the pan the camera
                // started with.
                still.CalculateFromGyroData(Quaternion.identity);
                Assert.Equal(pan, still.transform.localEulerAngles.y, 2);
                Assert.Equal("Montage", still.transform.parent.name);
                still.ExitGyro();
            }
            // Gyroscope support is turned on only while this App is built and is cleared right
            // after.
            SystemInfo.supportsGyroscope = true;
            using var app = new App();
            SystemInfo.supportsGyroscope = false;
            var gyro = App.Find<GyroControl>("MainCamera");
            gyro.InitGyro();
            Assert.Equal(1, Pivots());
            Assert.True(Input.gyro.enabled);
            gyro.transform.localRotation = Quaternion.Euler(10, 40, 5);
            gyro.Cancelled = true;
            // With Cancelled set, the first call keeps the pan at 40. The next call brings it to
            // 0, while the pitch of 10 and roll of 5 stay.
            gyro.CalculateFromGyroData(Quaternion.identity);
            Assert.Equal(40, gyro.transform.localEulerAngles.y, 2);
            gyro.CalculateFromGyroData(Quaternion.identity);
            var euler = gyro.transform.localEulerAngles;
            Assert.Equal((10f, 0f, 5f), (Round(euler.x), Round(euler.y), Round(euler.z)));
            // The camera keeps its Montage parent even with a pivot in the scene.
            Assert.Equal("Montage", gyro.transform.parent.name);
            gyro.ExitGyro();
            // After one frame the pivot is gone and the gyroscope input is off.
            app.Run("frames 1");
            Assert.Equal(0, Pivots());
            Assert.False(Input.gyro.enabled);
            // A new gyro session makes a new pivot.
            gyro.CalculateFromGyroData(Quaternion.identity);
            Assert.Equal(1, Pivots());
            Assert.Equal("Montage", gyro.transform.parent.name);
        }
    }
}

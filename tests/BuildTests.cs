/*
 * xUnit checks that a headless App starts, runs frames and quits, and checks a few helpers it
 * ships: text sanitising, list swapping, a static authorization event, nested settings lookup,
 * activation link selection and platform detection.
 */
using System.Collections.Generic;
using RentaRa.Managers;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BuildTests
    {
        [Fact]
        public void ExampleStartsRunsFramesAndQuits()
        {
            using var app = new App();
            app.Run("frames 3");
            // After three frames, the test expects Execute to return false for the quit command.
            Assert.False(app.Execute("quit"));
        }

        [Fact]
        public void FixAlphaNumericKeepsAllowedCharactersAndReplacesOthers()
        {
            // Spaces, digits and lower-case accented letters such as é and ç stay; '-', '/', '!'
            // and the capital É each become '_'.
            Assert.Equal("Piscine été_2024 ça_ok__", TextUtils.FixAlphaNumeric("Piscine été-2024 ça/ok!É"));
        }

        [Fact]
        public void SwitchSwapsTwoItems()
        {
            var list = new List<int> { 1, 2, 3 };
            list.Switch(0, 2);
            Assert.Equal(new[] { 3, 2, 1 }, list);
        }

        [Fact]
        public void ModuleAuthorizationReachesSubscribersAndIsSilentWithout()
        {
            // This fires before any handler is attached, so with no subscriber the call must
            // simply do nothing.
            ModulesAuthorization.FireAuthorizeModule("mode2d", true);
            (string, bool) received = default;
            System.Action<string, bool> handler = (m, a) => received = (m, a);
            ModulesAuthorization.moduleAuth += handler;
            ModulesAuthorization.FireAuthorizeModule("mode2d", false);
            // Detaching keeps the static event from carrying this handler into later tests.
            ModulesAuthorization.moduleAuth -= handler;
            Assert.Equal(("mode2d", false), received);
        }

        [Fact]
        public void AppSettingsAreLoadedAtStartAndWalkNestedKeys()
        {
            using var app = new App();
            // Constructing the App is enough to load the settings; the dotted key walks into the
            // Mode2d section, and a missing leaf gives null.
            Assert.Equal("http://127.0.0.1:8787", AppSettingsLoader.GetAppSetting("Mode2d.GeoAddressSearchUrl"));
            Assert.Null(AppSettingsLoader.GetAppSetting("Mode2d.Missing"));
        }

        [Fact]
        public void MissingAppSettingsFileIsLoggedAndLeavesSettingsUnloaded()
        {
            using var app = new App();
            AppSettingsLoader.AppSettings = null;
            // With settings cleared and both data folders set to the test's data folder, which the
            // test expects to hold no appsettings.json, the new loader logs the error and loads
            // nothing.
            EngineHost.SetDataFolders(app.Data, app.Data);
            new GameObject("Loader").AddComponent<AppSettingsLoader>();
            Assert.Contains("[Error] appsettings.json file not found!", app.Output());
            Assert.Null(AppSettingsLoader.GetAppSetting("Mode2d.GeoAddressSearchUrl"));
        }

        [Fact]
        public void NoActivationServerAnswersSoNoLinkIsSelected()
        {
            using var app = new App();
            // Off the main thread: its awaits would wait for a frame that .Result blocks.
            Assert.Equal("", System.Threading.Tasks.Task.Run(() => UsefullLinks.SelectBestLink(2)).Result);
            // Even though no link is chosen, the activation URL keeps the Europe base.
            Assert.StartsWith(UsefullLinks.EuropeBaseActivationUrl, UsefullLinks.ActivationUrl);
        }

        [Fact]
        public void AppleSiliconIsOnlyDetectedInTheMacPlayer()
        {
            Assert.False(new AppleSiliconDetector().IsRunningOnAppleSilicon());
        }
    }
}

/*
 * Drives the app through scripted UI commands and checks the library menus, the object strip and
 * the objects it places, all found by name in the scene. OpenPools creates a fresh App, hands the
 * CustomPools folder under its data directory to an optional callback, then clicks down to an item
 * of Piscines > Enterrées. Thumb and Name read the strip's holders. Click presses and releases at
 * a component's screen point instead of clicking a named button. Each test disposes its App
 * through using.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using RentaRa.Managers;
using RentaRa.UI.Montage;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zalnorel.Global;

namespace Tests
{
    public class MontageTests
    {
        // The library opened down to an object item of "Piscines > Enterrées".
        static App OpenPools(string item, Action<string> before = null)
        {
            var app = new App();
            // The callback runs before any click, so pool files written here already exist when
            // the item's strip is built.
            before?.Invoke(Path.Combine(app.Data, "CustomPools"));
            // Every click is followed by a 0.4 wait before the next step reads the UI.
            app.Run("click LibraryButton", "wait 0.4", "click Piscines", "wait 0.4", "click Enterrées", "wait 0.4", $"click {item}", "wait 0.4");
            return app;
        }

        /// <summary>
        /// Looked up again on each access, so it reflects whatever strip instance is current.
        /// </summary>
        static ObjectsMenuMontage Strip => App.Find<ObjectsMenuMontage>("ObjectsMenu");

        static ObjectHolder Thumb(int i) => Strip.GetObjectHolderWithIndex(i);

        static string Name(Component c) => c.transform.Find("Name").GetComponent<TMP_Text>().text;

        static void Click(App app, Component c)
        {
            var p = Host.ScreenPoint(c.gameObject);
            // Invariant formatting keeps a '.' decimal in the command whatever the culture; under
            // a French culture 12.5 would otherwise be written "12,5".
            app.Run(FormattableString.Invariant($"press {p.x} {p.y}"), "release", "wait 0.4");
        }

        [Fact]
        public void LibraryHasOneButtonACategoryAndTogglesItsMenus()
        {
            using var app = new App();
            app.Run("click LibraryButton", "wait 0.4", "click Piscines", "wait 0.4");
            var left = App.Find<LeftMenuHolderMontage>("LeftMenu");
            Assert.All(new[] { "Piscines", "Abris", "Jardin" }, n => Assert.NotNull(left.GetButtonWithText(n)));
            var pools = App.Find<LibrarySideMenu>("LibraryCategorySideMenu(Clone)");
            Assert.True(pools.MenuOpened);
            // Precision 1 compares to one decimal place: an open category menu is 100 high, and a
            // closed one is 0.
            Assert.Equal(100, pools.GetComponent<LayoutElement>().preferredHeight, 1);
            app.Run("click Abris", "wait 0.4");
            // Reached through its "Abris bas" button rather than by name, because both category
            // menus are instantiated clones with the same name.
            var shelters = App.Find<Button>("Abris bas").GetComponentInParent<LibrarySideMenu>();
            Assert.True(shelters.MenuOpened);
            Assert.False(pools.MenuOpened);
            app.Run("click Abris", "wait 0.4");
            Assert.False(shelters.MenuOpened);
            Assert.Equal(0, shelters.GetComponent<LayoutElement>().preferredHeight, 1);
        }

        [Fact]
        public void ObjectItemFillsTheStripInTheLanguageAndAThumbnailAddsTheObject()
        {
            // The language is saved as "fr" before the run, and the strip shows the French name.
            using var app = OpenPools("Rectangulaires", _ => PlayerPrefs.SetString(StaticStrings.languageSaveId, "fr"));
            Assert.Equal("Piscine rectangulaire 10x5", Name(Thumb(1)));
            Assert.False(App.Find<RectTransform>("Down").gameObject.activeSelf);
            // Asking the first library object for "de" gives the English text.
            Assert.Equal("Rectangular pool 8x4", GameManager.Instance.ObjLibManager.libRootItems[0].SubItems[0].ObjItems[0].ListObjects[0].GetText("de"));

            Click(app, Thumb(1));
            // The placed object carries the English name even though the UI is in French.
            var placed = App.Find<ObjData>("Rectangular pool 10x5");
            // The indexes record the path to the second thumbnail: 0, 0, 0 for Piscines, Enterrées
            // and Rectangulaires, and 1 for the thumbnail.
            Assert.Equal(new[] { 0, 0, 0, 1 }, new[] { placed.SelTyp, placed.SelFab1, placed.SelFab2, placed.SelObj });
            Assert.NotNull(placed.GetComponent<ObjBehav>());
            Assert.Same(placed.gameObject, PC.objObjInteraction.SelectedObject);
            Assert.Equal(new Vector3(0, 1.6f, 0), placed.transform.position);
            // After a placement the left menu is collapsed to zero scale and the library button
            // can be used again.
            Assert.Equal(Vector3.zero, App.Find<RectTransform>("LeftMenu").localScale);
            Assert.True(App.Find<Button>("LibraryButton").interactable);
        }

        [Fact]
        public void SelectAllShowsOnlyWithTwoObjects()
        {
            using var app = OpenPools("Rectangulaires");
            var selectAll = App.Find<Button>("SelectAll").gameObject;
            Click(app, Thumb(0));
            Assert.False(selectAll.activeSelf);
            // Clicking the same thumbnail again places a second object, and SelectAll appears only
            // at that count.
            Click(app, Thumb(0));
            Assert.True(selectAll.activeSelf);
        }

        [Fact]
        public void DownAddsUpToThreeRowsAndUpRemovesOne()
        {
            using var app = OpenPools("Forme libre", dir =>
            {
                Directory.CreateDirectory(dir);
                // Forty saved pools plus the Free shape item give 41 thumbnails.
                for (int i = 0; i < 40; i++) File.WriteAllText(Path.Combine(dir, $"Pool{i}.json"), "{}");
            });
            Button down = App.Find<Button>("Down"), up = App.Find<Button>("Up");
            Assert.False(up.interactable);
            app.Run("click Down", "wait 0.4", "click Down", "wait 0.4");
            Assert.True(down.interactable);
            app.Run("click Down", "wait 0.4");
            Assert.False(down.interactable);
            // Three Downs give four rows, 202 + 3 × 207 = 823 high, and the last Down is disabled.
            // Spreading 41 thumbnails over 4 rows takes 11 columns of 180.
            Assert.Equal(202 + 3 * 207, App.Find<RectTransform>("ScrollView").rect.height, 1);
            Assert.Equal(11 * 180, App.Find<RectTransform>("Content").rect.width, 1);
            app.Run("click Up", "wait 0.4");
            Assert.Equal(202 + 2 * 207, App.Find<RectTransform>("ScrollView").rect.height, 1);
            // With three rows, 41 thumbnails need 14 columns, since 41 / 3 rounds up to 14.
            Assert.Equal(14 * 180, App.Find<RectTransform>("Content").rect.width, 1);
        }

        [Fact]
        public void FreeShapeListsTheSavedPoolsAndDeletesOne()
        {
            using var app = OpenPools("Forme libre", dir =>
            {
                Directory.CreateDirectory(Path.Combine(dir, "old"));
                File.WriteAllText(Path.Combine(dir, "Ma piscine.json"), "{}");
                File.WriteAllText(Path.Combine(dir, "old", "Ancienne.json"), "{}");
                File.WriteAllText(Path.Combine(dir, "notes.txt"), "");
            });
            // The pool in the "old" subfolder is listed, the .txt file is not, and the names are
            // sorted before the comparison.
            Assert.Equal(new[] { "Ancienne", "Free shape", "Ma piscine" }, Enumerable.Range(0, 3).Select(i => Name(Thumb(i))).OrderBy(n => n));
            var mine = App.Find<CustomPoolObjectHolder>("Ma piscine");
            Click(app, mine.transform.Find("Delete"));
            Assert.False(File.Exists(mine.FilePath));
            // Unity's == reports a destroyed holder as null, which Assert.Null would not detect.
            Assert.True(mine == null);
            Assert.True(File.Exists(Path.Combine(app.Data, "CustomPools", "old", "Ancienne.json")));
        }

        [Fact]
        public void InSwapModeAThumbnailReplacesTheSelectedObjectInPlace()
        {
            using var app = OpenPools("Rectangulaires");
            Click(app, Thumb(0));
            var first = App.Find<ObjData>("Rectangular pool 8x4");
            // The object is moved off the origin so the test can check that the swap keeps its
            // position.
            first.transform.position = new Vector3(2, 0, 3);
            PC.objObjInteraction.SwappingMode(true);
            Click(app, Thumb(1));
            var swapped = App.Find<ObjData>("Rectangular pool 10x5");
            Assert.True(first == null);
            Assert.Equal(new Vector3(2, 0, 3), swapped.transform.position);
            Assert.Equal(1, swapped.SelObj);
            Assert.Same(swapped.gameObject, PC.objObjInteraction.SelectedObject);
            // The swap leaves one object under Objects: the replacement, not an added one.
            Assert.Equal(1, App.Find<Transform>("Objects").childCount);
            Assert.True(Thumb(1).transform.Find("Selected").gameObject.activeSelf);
        }

        [Fact]
        public void SelectMenuReopensAPathAndAClickOutsideEndsSwappingAndClosesBoth()
        {
            using var app = new App();
            app.Run("click LibraryButton", "wait 0.4");
            var left = App.Find<LeftMenuHolderMontage>("LeftMenu");
            // The path indexes reopen Free shape, the first object of the second item, and mark
            // its thumbnail as selected.
            left.SelectMenu(0, 0, 1, 0);
            app.Run("wait 0.4");
            Assert.Equal("Free shape", Name(Thumb(0)));
            Assert.True(Thumb(0).transform.Find("Selected").gameObject.activeSelf);
            // Index 7 points to no menu, so only the history error is logged.
            left.SelectMenu(7);
            Assert.Contains("Left menu history error", app.Output());

            PC.objObjInteraction.IsSwapping = true;
            // While swapping, this press leaves the strip open.
            app.Run("press 1000 1000", "release", "wait 0.4");
            Assert.True(Strip.IsOpened());
            // This press counts as outside: it ends swapping, remembers the last swapping state as
            // true, closes the strip and collapses the left menu.
            app.Run("press 1000 400", "release", "wait 0.4");
            Assert.False(PC.objObjInteraction.IsSwapping);
            Assert.True(PC.objObjInteraction.isSwappingLastState);
            Assert.False(Strip.IsOpened());
            Assert.Equal(Vector3.zero, left.transform.localScale);
        }
    }
}

/*
 * Exercises selecting montage objects and the interaction menu's buttons. The selection is read
 * from PC.objObjInteraction and the memory state from PC.objMemoryController. Selected builds each
 * scene the same way: it adds the rectangular pool from the library strip, then clicks it by name
 * so that it is selected and the menu is open. Tests then chain clicks, keys and confirm modals
 * and check the selection, the ObjData objects in the scene, the visible buttons and each object's
 * module choices.
 */
using System.Linq;
using RentaRa.UI.Montage;
using TMPro;
using UnityEngine;
using Xunit;
using Zalnorel.Global;

namespace Tests
{
    public class InteractionTests
    {
        /// <summary>
        /// The pool's object name in the scene, used to click it and to find it and its clone.
        /// </summary>
        const string Pool = "Rectangular pool 8x4";

        // A pool added from the library, then clicked in the view.
        static App Selected()
        {
            var app = new App();
            app.Run("click LibraryButton", "wait 0.4", "click Piscines", "wait 0.4", "click Enterrées", "wait 0.4", "click Rectangulaires", "wait 0.4",
                "click ObjectHolder(Clone)", "wait 0.4", $"click {Pool}", "wait 0.4");
            return app;
        }

        static InteractionMenu Menu => App.Find<InteractionMenu>("InteractionMenu");

        static bool Active(string name) => EngineHost.AllObjects().Any(g => g.name == name && g.activeInHierarchy);

        /// <summary>
        /// Modal texts sit under a Box child of the modal.
        /// </summary>
        static string Text(string modal, string name) => App.Find<Transform>(modal).Find("Box/" + name).GetComponent<TMP_Text>().text;

        [Fact]
        public void ClickingAnObjectSelectsItAndAClickOnEmptySpaceClosesTheMenu()
        {
            using var app = Selected();
            Assert.Equal(Pool, PC.objObjInteraction.SelectedObject.name);
            Assert.True(Menu.IsOpened());
            app.Run("click UnselectButton", "wait 0.4");
            Assert.Null(PC.objObjInteraction.SelectedObject);
            Assert.False(Menu.IsOpened());
            // The press and release at 1500, 300 hit no object.
            app.Run($"click {Pool}", "wait 0.4", "press 1500 300", "release", "wait 0.4");
            Assert.Null(PC.objObjInteraction.SelectedObject);
            Assert.False(Menu.IsOpened());
        }

        [Fact]
        public void CloneMakesASecondObjectAndSelectAllLeavesCloneUnselectAndDelete()
        {
            using var app = Selected();
            app.Run("click CloneButton", "wait 0.4");
            var copy = App.Find<ObjData>(Pool + "(Clone)");
            var original = App.Find<ObjData>(Pool);
            // The clone shares the original's model object, sits one unit to the right and becomes
            // the selection.
            Assert.Same(original.ObjectModel, copy.ObjectModel);
            Assert.Equal(original.transform.position + Vector3.right, copy.transform.position);
            Assert.Same(copy.gameObject, PC.objObjInteraction.SelectedObject);
            app.Run("click LibraryButton", "wait 0.4", "click SelectAll", "wait 0.4");
            Assert.Equal(2, PC.objObjInteraction.ObjsSelection.Count);
            // Where keeps the listed order, so for a multiple selection only Clone, Unselect and
            // Delete are left showing.
            Assert.Equal(new[] { "CloneButton", "UnselectButton", "DeleteButton" },
                new[] { "NewButton", "ReplaceButton", "CloneButton", "UnselectButton", "LockButton", "ResetButton", "DeleteButton" }.Where(Active));
            Assert.False(Active("LibraryButton"));
            app.Run("click CloneButton", "wait 0.4");
            // Cloning both selected objects gives four.
            Assert.Equal(4, Object.FindObjectsOfType<ObjData>().Length);
            // Escape clears the whole selection and brings back the buttons that were hidden while
            // it existed.
            app.Run("key Escape", "wait 0.4");
            Assert.Empty(PC.objObjInteraction.ObjsSelection);
            Assert.False(Menu.IsOpened());
            Assert.True(Active("LibraryButton") && Active("MenuButton"));
        }

        [Fact]
        public void LockShowsUnlockAndLocksThenUnlocks()
        {
            using var app = Selected();
            var behav = PC.objObjInteraction.SelectedObject.GetComponent<ObjBehav>();
            app.Run("click LockButton", "wait 0.4");
            Assert.Equal("Unlock", App.Find<Transform>("LockButton").GetComponentInChildren<TMP_Text>().text);
            Assert.True(behav.Lock);
            app.Run("click LockButton", "wait 0.4");
            Assert.Equal("Lock", App.Find<Transform>("LockButton").GetComponentInChildren<TMP_Text>().text);
            Assert.False(behav.Lock);
        }

        [Fact]
        public void DeleteAsksFirstAndEscapeUnselects()
        {
            using var app = Selected();
            // The clone is selected after cloning, so the delete removes the clone.
            app.Run("click CloneButton", "wait 0.4", "click DeleteButton", "wait 0.4");
            Assert.Equal("Delete the selection?", Text("ConfirmModal", "Message"));
            app.Run("click CancelButton", "wait 0.4");
            Assert.False(Active("ConfirmModal"));
            Assert.Equal(2, Object.FindObjectsOfType<ObjData>().Length);
            // The Delete key opens the same confirmation.
            app.Run("key Delete", "wait 0.4", "click ConfirmButton", "wait 0.4");
            Assert.Equal(Pool, Object.FindObjectsOfType<ObjData>().Single().name);
            Assert.False(App.Find<Transform>("SelectAll").gameObject.activeSelf);
            Assert.False(Menu.IsOpened());
            app.Run($"click {Pool}", "wait 0.4", "key Escape", "wait 0.4");
            Assert.Null(PC.objObjInteraction.SelectedObject);
            Assert.False(Menu.IsOpened());
        }

        [Fact]
        public void NewOpensTheCategoryAndReplaceSwapsAtTheObjectsEntry()
        {
            using var app = Selected();
            // New drops the selection and opens the objects strip, with the library button
            // disabled.
            app.Run("click NewButton", "wait 0.4");
            Assert.Null(PC.objObjInteraction.SelectedObject);
            Assert.Equal(Vector3.one, App.Find<Transform>("LeftMenu").localScale);
            Assert.True(App.Find<ObjectsMenuMontage>("ObjectsMenu").IsOpened());
            Assert.False(App.Find<Transform>("LibraryButton").GetComponent<UnityEngine.UI.Button>().interactable);
            // The pool is selected again before Replace, which starts a swap: the menu closes and
            // the strip marks the entry at index 0.
            app.Run($"click {Pool}", "wait 0.4", "click ReplaceButton", "wait 0.4");
            Assert.True(PC.objObjInteraction.IsSwapping);
            Assert.False(Menu.IsOpened());
            Assert.True(App.Find<ObjectsMenuMontage>("ObjectsMenu").GetObjectHolderWithIndex(0).transform.Find("Selected").gameObject.activeSelf);
        }

        [Fact]
        public void AtTheMemoryLimitNewReplaceAndCloneOnlyShowTheModal()
        {
            using var app = Selected();
            // Setting the flag directly puts the app at the limit. Each of the three buttons then
            // only shows the modal, and OK closes it.
            PC.objMemoryController.MemoryLimitReached = true;
            foreach (var button in new[] { "NewButton", "ReplaceButton", "CloneButton" })
            {
                app.Run($"click {button}", "wait 0.4");
                Assert.Equal("Memory limit reached", Text("InfoModal", "Title"));
                app.Run("click OkButton", "wait 0.4");
                Assert.False(Active("InfoModal"));
            }
            // The menu stays open, and nothing was swapped or added.
            Assert.True(Menu.IsOpened());
            Assert.False(PC.objObjInteraction.IsSwapping);
            Assert.Single(Object.FindObjectsOfType<ObjData>());
            PC.objMemoryController.receivedMemoryWarning();
            // The warning handler prints a line tagged with the controller's name.
            Assert.Contains("[MemoryController] receivedMemoryWarning", app.Output());
        }

        [Fact]
        public void AModuleButtonFillsTheStripAndAChoiceIsRecordedClonedAndReset()
        {
            using var app = Selected();
            var data = PC.objObjInteraction.SelectedObject.GetComponent<ObjData>();
            // The module buttons sit under Modules in this order.
            Assert.Equal(new[] { "liner", "coping", "deck" }, App.Find<Transform>("Modules").Cast<Transform>().Select(t => t.name));
            app.Run("click liner", "wait 0.4");
            var strip = App.Find<ObjectsMenuMontage>("ObjectsMenu");
            // Holder 1 of the liner strip is Blue liner.
            var blue = strip.GetObjectHolderWithIndex(1);
            Assert.Equal("Blue liner", blue.transform.Find("Name").GetComponent<TMP_Text>().text);
            var p = Example.Host.ScreenPoint(blue.gameObject);
            // Picking it, confirming with OK and then opening another module records its index, 1,
            // in the pool's Choices.
            app.Run(System.FormattableString.Invariant($"press {p.x} {p.y}"), "release", "wait 0.4", "click OK", "wait 0.4", "click deck", "wait 0.4");
            Assert.Equal(new[] { 1 }, data.Choices);
            app.Run("click liner", "wait 0.4");
            // Reopening the liner strip marks the recorded choice.
            Assert.True(strip.GetObjectHolderWithIndex(1).transform.Find("Selected").gameObject.activeSelf);
            app.Run("click CloneButton", "wait 0.4");
            var copy = App.Find<ObjData>(Pool + "(Clone)");
            // The clone gets the same choices.
            Assert.Equal(new[] { 1 }, copy.Choices);
            app.Run("click ResetButton", "wait 0.4", "click ConfirmButton", "wait 0.4");
            // Reset, once confirmed, empties only the choices of the clone, which is the selected
            // object, and closes the strip.
            Assert.Empty(copy.Choices);
            Assert.Equal(new[] { 1 }, data.Choices);
            Assert.False(strip.IsOpened());
        }
    }
}

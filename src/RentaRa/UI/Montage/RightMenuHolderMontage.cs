using UnityEngine;
using UnityEngine.UI;

namespace RentaRa.UI.Montage
{
    /// <summary>
    /// Right menu of the montage, shown and hidden by its button among the main buttons: each of
    /// its buttons folds its side menu open under it, one at a time. Remembers which light setting
    /// the slider panel edits.
    /// </summary>
    public class RightMenuHolderMontage : MonoBehaviour
    {
        public RightMenuMontageActions rightMenuMontageActions;

        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private Button openButton;
        // The side menu of each button, in the same order.
        [SerializeField] private Button[] menuButtons;
        [SerializeField] private SideMenu[] sideMenus;

        private SideMenu _openedSideMenu;

        private void Start()
        {
            openButton.onClick.AddListener(() =>
            {
                if (canvasGroup.interactable)
                    Close();
                else
                    SetShown(true);
            });
            for (int i = 0; i < menuButtons.Length; i++)
            {
                var sideMenu = sideMenus[i];
                menuButtons[i].onClick.AddListener(() => OpenSideMenu(sideMenu));
            }
        }

        // Hides the menu, its opened side menu folded.
        public void Close()
        {
            CloseSideMenu();
            SetShown(false);
        }

        private void SetShown(bool shown)
        {
            canvasGroup.alpha = shown ? 1 : 0;
            canvasGroup.interactable = canvasGroup.blocksRaycasts = shown;
        }

        private void CloseSideMenu()
        {
            if (_openedSideMenu == null)
                return;
            _openedSideMenu.Close();
            _openedSideMenu = null;
        }

        // The opened menu's button closes it.
        private void OpenSideMenu(SideMenu sideMenu)
        {
            bool wasOpened = _openedSideMenu == sideMenu;
            CloseSideMenu();
            if (wasOpened)
                return;
            sideMenu.RefreshSizes();
            sideMenu.Open();
            _openedSideMenu = sideMenu;
        }
    }
}

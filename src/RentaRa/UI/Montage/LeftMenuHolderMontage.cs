/*
 * The left library menu of the montage scene. When the component starts, it builds one category
 * button per library root item, each followed by a side menu for that item's sub-items or objects.
 * It closes itself, ends swapping and closes the objects menu when a click lands outside both it
 * and the objects menu. SelectMenu replays a stored path of up to four indexes by invoking the
 * same button clicks a user would make. Only one side menu is open at a time, and _action1Opened
 * remembers which root button opened it so replay does not toggle it shut. A Select All button,
 * shown only when more than one object is instantiated, hands off to the interaction menu in
 * multi-selection mode.
 */
using DG.Tweening;
using RentaRa.Managers;
using RentaRa.Scriptables;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zalnorel.Global;

namespace RentaRa.UI.Montage
{
    public class LeftMenuHolderMontage : MonoBehaviour
    {
        #region Fields

        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private RectTransform rectTransform;
        [SerializeField] private UISettings uISettings;

        [Header("Prefabs"), Space]
        [SerializeField] private Transform spawnParent;
        [SerializeField] private ButtonInfo categoryButtonPrefab;
        [SerializeField] private LibrarySideMenu libraryCategorySideMenuPrefab;    
        [SerializeField] private LibrarySideMenu libraryObjectsSideMenuPrefab;
        [SerializeField] private Button selectAllButton;

        [Space, SerializeField] private IconsData iconsData;

        /// <summary>
        /// Root category buttons in library order; SelectMenu indexes this list directly with
        /// action1.
        /// </summary>
        private List<ButtonInfo> _rootButtons = new List<ButtonInfo>();
        /// <summary>
        /// Set from outside through SetSelectedItemsButton; Close clears its selected state and
        /// forgets it.
        /// </summary>
        private ButtonInfo _selectedItemsButton;
        private SideMenu _openedSideMenu;
        /// <summary>
        /// -1 means no root side menu is known to be open.
        /// </summary>
        private int _action1Opened = -1;

        private bool _isOpened;

        public RectTransform RectTransform
        {
            get
            {
                return rectTransform;
            }
        }

        public Transform SpawnParent
        {
            get
            {
                return spawnParent;
            }
        }

        #endregion

        #region Methods

        private void Start()
        {
            SetUpLeftMenu();
            selectAllButton.onClick.AddListener(() =>
            {
                OnSellectAllButtonPressed();
            });

            // OnDestroy removes this handler again so the instantiation event stops calling into a
            // destroyed component.
            PC.objObjInstanciation.OnNumberOfInstantiatedObjectChange += OnNumberOgObjectsChanged;
        }

        private void OnDestroy()
        {
            PC.objObjInstanciation.OnNumberOfInstantiatedObjectChange -= OnNumberOgObjectsChanged;
        }

        private void LateUpdate()
        {
            if (_isOpened)
            {
                if (PC.In.Click1Down())
                {
                    if (!RectTransformUtility.RectangleContainsScreenPoint(rectTransform, Input.mousePosition))
                    {
                        if (!MontageManager.Instance.CanvasMontage.ObjectsMenuMontage.IsCursorOnUI())
                        {
                            // Uses the default continueSwapping = true, so the running swap is
                            // recorded in isSwappingLastState before it is cancelled.
                            EndSwapping(); 
                            MontageManager.Instance.CanvasMontage.HideLeftMenu();
                            MontageManager.Instance.CanvasMontage.ObjectsMenuMontage.Close();
                        }
                    }
                }
            }
        }

        #region Public Interface

        /// <summary>
        /// A linear, case-sensitive search over the root buttons' texts that returns the first
        /// match, or null if none matches.
        /// </summary>
        public ButtonInfo GetButtonWithText(string text)
        {
            foreach (var button in _rootButtons)
            {
                if (button.GetText().Equals(text))
                {
                    return button;
                }
            }

            return null;
        }

        private void OnNumberOgObjectsChanged(int count)
        {
            // For example, a count of 1 hides Select All and a count of 2 shows it.
            selectAllButton.gameObject.SetActive(count > 1);
        }

        /// <summary>
        /// Each root item spawns a button under spawnParent. If the item has sub-items (checked
        /// first) or else object items, a side menu is spawned right after the button. Items with
        /// neither get a button with no click handler. buttonIndexes holds one element that is
        /// overwritten with the current root index on each pass and handed to SetupButtons.
        /// </summary>
        private void SetUpLeftMenu()
        {
            var rootItems = GameManager.Instance.ObjLibManager.libRootItems;

            _rootButtons.Clear();

            int index = 0;
            int modifier = 0;
            List<int> buttonIndexes = new List<int>();
            buttonIndexes.Add(index);

            foreach (var rootItem in rootItems)
            {
                // Copied into a loop-local so each click lambda captures its own root index rather
                // than the shared counter, which ends at the item count.
                int buttonIndex = index;
                buttonIndexes[modifier] = index;

                ButtonInfo buttonInfo = Instantiate(categoryButtonPrefab, spawnParent);
                buttonInfo.SetInfo(rootItem.Name, iconsData.GetSpriteWithType(rootItem.IconLabel));
                _rootButtons.Add(buttonInfo);

                if (rootItem.SubItems.Count > 0)
                {
                    LibrarySideMenu libraryCategorySideMenu = Instantiate(libraryCategorySideMenuPrefab, spawnParent);
                    libraryCategorySideMenu.SetupButtons(rootItem.SubItems, buttonIndexes);

                    buttonInfo.Button.onClick.AddListener(() =>
                    {
                        _action1Opened = buttonIndex;
                        OpenSideMenu(libraryCategorySideMenu);
                    });
                }
                else if (rootItem.ObjItems.Count > 0)
                {
                    LibrarySideMenu libraryObjectsSideMenu = Instantiate(libraryObjectsSideMenuPrefab, spawnParent);
                    libraryObjectsSideMenu.SetupButtons(rootItem.ObjItems, buttonIndexes);

                    buttonInfo.Button.onClick.AddListener(() =>
                    {
                        _action1Opened = buttonIndex;
                        OpenSideMenu(libraryObjectsSideMenu);
                    });
                }

                index++;
            }

            // Moves Select All to the end of its sibling order.
            selectAllButton.transform.SetAsLastSibling();
        }

        public void SetVisibility(bool visible)
        {
            if (visible)
            {
                Open();
            }
            else
            {
                Close();
                // Hiding also ends any running swap.
                EndSwapping();
            }
        }

        /// <summary>
        /// Snaps X to minus the width, then tweens to 0 while scaling linearly from zero. The
        /// CanvasGroup becomes interactable only after the fade-in completes.
        /// </summary>
        public void Open()
        {
            rectTransform.anchoredPosition = new Vector2(-rectTransform.sizeDelta.x, rectTransform.anchoredPosition.y);
            canvasGroup.DOFade(1, uISettings.AnimeTime).OnComplete(() =>
            {
                canvasGroup.interactable = true;
            });

            rectTransform.DOAnchorPosX(0, uISettings.AnimeTime);

            transform.localScale = Vector3.zero;
            transform.DOScale(Vector3.one, uISettings.AnimeTime).SetEase(Ease.Linear);

            _isOpened = true;
        }

        /// <summary>
        /// The reverse of Open: X is snapped to 0 and tweened to minus the width. The opened side
        /// menu is not closed here.
        /// </summary>
        public void Close()
        {
            canvasGroup.interactable = false;
            rectTransform.anchoredPosition = new Vector2(0, rectTransform.anchoredPosition.y);

            transform.DOScale(Vector3.zero, uISettings.AnimeTime).SetEase(Ease.Linear);
            rectTransform.DOAnchorPosX(-rectTransform.sizeDelta.x, uISettings.AnimeTime);
            canvasGroup.DOFade(0, uISettings.AnimeTime);

            _isOpened = false;

            if (_selectedItemsButton != null)
            {
                _selectedItemsButton.SetSelectedState(false);
                _selectedItemsButton = null;
            }
        }

        /// <summary>
        /// Acts only while swapping. Inside this branch IsSwapping is true, so isSwappingLastState
        /// becomes true when continueSwapping is true and false otherwise. The flag is then cleared
        /// and SwappingMode(false) is called.
        /// </summary>
        public void EndSwapping(bool continueSwapping = true)
        {
            if (PC.objObjInteraction.IsSwapping) // If was on swapping mode push arrow position to canceled swapping
            {
                PC.objObjInteraction.isSwappingLastState = continueSwapping ? PC.objObjInteraction.IsSwapping : false;
                PC.objObjInteraction.IsSwapping = false;
                PC.objObjInteraction.SwappingMode(false);
            }
        }

        /// <summary>
        /// Replays a library path. action1 is a root index, action2 and action3 are button indexes
        /// in nested side menus, and action4 is an item in ObjectsMenuMontage. Each level is tried
        /// only if the previous one resolved and its index is not -1. Any exception, such as an
        /// out-of-range index, is logged and stops the remaining levels.
        /// </summary>
        public void SelectMenu(int action1 = -1, int action2 = -1, int action3 = -1, int action4 = -1)
        {
            // Finds the actionIndex-th button inside the container that is the side menu's first
            // child. When GetComponentsInChildren finds any LibrarySideMenu there, the children
            // alternate button and menu, so the index is doubled: action 2 maps to child 4. The
            // button is clicked unless the menu right after it is already open, so replay never
            // toggles an open menu closed. The button is returned either way.
            Button GetButtonAction(Transform parent, int actionIndex)
            {
                int size = parent.GetChild(0).GetComponentsInChildren<LibrarySideMenu>().Count();
                int parsedIndex = size > 0 ? actionIndex * 2 : actionIndex;

                var buttonInfo = parent.GetChild(0).GetChild(parsedIndex).GetComponent<ButtonInfo>();

                var nextChild = buttonInfo.transform.GetNextChild();

                if (nextChild != null) // check if has next child
                {
                    if (nextChild.GetComponent<LibrarySideMenu>() != null) // check if next child is libraryMenu, if not, click single item
                    {
                        if (!nextChild.GetComponent<LibrarySideMenu>().MenuOpened) // check if libraryMenu is already open
                        {
                            buttonInfo.Button.onClick.Invoke();
                            return buttonInfo.Button;
                        }
                        else
                        {
                            return buttonInfo.Button;
                        }
                    }
                    else
                    {
                        buttonInfo.Button.onClick.Invoke();
                        return buttonInfo.Button;
                    }
                }
                else
                {
                    buttonInfo.Button.onClick.Invoke();
                    return buttonInfo.Button;
                }
            }

            void SelectObjectFromMenuMontage(int itemIndex)
            {
                Debug.Log($"SelectObjectFromMenuMontage: {itemIndex}");
                MontageManager.Instance.CanvasMontage.ObjectsMenuMontage.ChangeSelectedTo(itemIndex);
            }

            try
            {
                Debug.Log($"SelectMenu {action1} : {action2} : {action3} : {action4}");

                if (action1 != -1)
                {
                    // Skipped when this root's side menu is already open, because a second click
                    // would close it through OpenSideMenu.
                    if (_action1Opened != action1)
                    {
                        _rootButtons[action1].Button.onClick.Invoke();
                    }

                    if (action2 != -1)
                    {
                        // SetUpLeftMenu spawns each root's side menu as the next sibling after its
                        // button.
                        Transform buttonParent = _rootButtons[action1].transform.GetNextChild();
                        if (buttonParent != null)
                        {
                            var button = GetButtonAction(buttonParent, action2);

                            if (button != null && action3 != -1)
                            {
                                // action3 is resolved inside the side menu that follows the button
                                // found for action2.
                                var button2 = GetButtonAction(button.transform.GetNextChild(), action3);

                                if (button2 != null && action4 != -1)
                                {
                                    SelectObjectFromMenuMontage(action4);
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Left menu history error: " + e.Message + " , Couldnt select object");
            }
        }

        public void SetSelectedItemsButton(ButtonInfo buttonInfo)
        {
            _selectedItemsButton = buttonInfo;
        }

        #endregion

        /// <summary>
        /// Clicking the root button of the menu that is already open closes it and resets
        /// _action1Opened. Otherwise the previous menu is closed before the new one opens, so at
        /// most one stays open.
        /// </summary>
        private void OpenSideMenu(SideMenu sideMenu)
        {
            if (_openedSideMenu == sideMenu) // close side menu
            {
                CloseOpenedSideMenu();
                _action1Opened = -1;
                return;
            }

            CloseOpenedSideMenu();
            sideMenu.Open();
            _openedSideMenu = sideMenu;
        }

        #region Public Interface

        public void CloseOpenedSideMenu()
        {
            if (_openedSideMenu != null)
            {
                _openedSideMenu.Close();
                _openedSideMenu = null;
            }
        }

        /// <summary>
        /// Ends any swap, selects every object and hides the left menu. SetIsMultiSelection(true)
        /// is called before SetVisibility(true) so the interaction menu shows only the
        /// multi-selection buttons and keeps the configuration menu hidden.
        /// </summary>
        private void OnSellectAllButtonPressed()
        {
            if (PC.objObjInteraction.IsSwapping)
            {
                EndSwapping();
            }
            PC.objObjInteraction.SelectAll();
            MontageManager.Instance.CanvasMontage.HideLeftMenu();
            MontageManager.Instance.CanvasMontage.InteractionMenu.SetIsMultiSelection(true);
            MontageManager.Instance.CanvasMontage.InteractionMenu.SetVisibility(true);
            MontageManager.Instance.CanvasMontage.ObjectManipulationPanel.CheckWhichModeToActivate();
            MontageManager.Instance.CanvasMontage.HideButtonsHolder();
        }

        #endregion

        #endregion
    }
}

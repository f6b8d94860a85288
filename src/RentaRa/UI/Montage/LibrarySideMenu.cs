/*
 * Builds a nested library menu from a tree of root items and fills each level with buttons.
 * Category items spawn a child category menu, and object items spawn a child objects menu. The
 * final leaf buttons pass their index path to the objects montage menu. Each menu keeps at most
 * one child menu open, and closing a menu also closes its open child, so closing cascades down the
 * tree. Heights are animated through the layout element, using sizes that RefreshSizes recomputes.
 */
using System.Collections.Generic;
using System.Linq;
using RentaRa.Managers;
using RentaRa.Scriptables;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RentaRa.UI.Montage
{
    public class LibrarySideMenu : SideMenu
    {
        [Space, SerializeField]
        private RectTransform rectTransform;
        [SerializeField]
        private ButtonInfo buttonPrefab;
        [SerializeField]
        private Transform holder;

        [Header("Prefabs"), SerializeField]
        private Transform spawnParent;
        [SerializeField]
        private ButtonInfo categoryButtonPrefab;
        [SerializeField]
        private LibrarySideMenu libraryCategorySideMenuPrefab;
        [SerializeField]
        private LibrarySideMenu libraryObjectsSideMenuPrefab;
        [SerializeField]
        private bool animateRect = false;
        
        [Space, SerializeField]
        private IconsData iconsData;
        
        /// <summary>
        /// Index path from the root down to this menu. During root setup, the last slot holds the
        /// position of the item currently being built.
        /// </summary>
        private List<int> _index = new List<int>();       
        private SideMenu _openedSideMenu;
        private ButtonInfo _openedButton;
        private ButtonInfo _selectedItemsButton;

        public void SetupButtons(List<LibRootItem> subItems, List<int> indexesList)
        {
            _index.AddRange(indexesList);
           
            // The slot appended next sits at this position and is overwritten for each sub item.
            // For example, a parent path [2] gives [2,0], then [2,1], and so on.
            int indexPosition = _index.Count;
            int iterator = 0;
            _index.Add(iterator);
            foreach (var subItem in subItems)
            {
               
                // The counter advances for every item, even one with no children, so each index
                // matches the item's position in subItems.
                _index[indexPosition] = iterator;
                ButtonInfo buttonInfo = Instantiate(buttonPrefab, holder);
                buttonInfo.SetInfo(subItem.Name);
                if (subItem.SubItems.Count > 0)
                {
                    LibrarySideMenu librarySideMenu = Instantiate(libraryCategorySideMenuPrefab, spawnParent);
                    // AddRange copies the current values, so the child keeps a snapshot of the
                    // path (e.g. [2,1]) even though this slot changes on the next loop.
                    librarySideMenu.SetupButtons(subItem.SubItems, _index);
                    buttonInfo.Button.onClick.AddListener(()=> OpenSideMenu(librarySideMenu));
                }
                else if (subItem.ObjItems.Count > 0)
                {
                    LibrarySideMenu librarySideMenu = Instantiate(libraryObjectsSideMenuPrefab, spawnParent);
                    librarySideMenu.SetupButtons(subItem.ObjItems, _index);
                    
                    buttonInfo.Button.onClick.AddListener(() =>
                    {
                        // The check runs before toggling. If the child is not the one open yet,
                        // this menu grows to its own height plus the child's height.
                        if(_openedSideMenu != librarySideMenu)
                            DOTween.To(() => layoutElement.preferredHeight,
                                x => layoutElement.preferredHeight = x, _size + librarySideMenu.Size, settings.AnimeTime);
                        
                        OpenSideMenu(librarySideMenu);
                        
                        // After the toggle, a child that was already open has been closed, so the
                        // icon goes back and no button is remembered.
                        if (_openedSideMenu != librarySideMenu)
                        {
                            buttonInfo.RotateIcon(false);
                            _openedButton = null;
                            return;
                        }
                        
                        buttonInfo.RotateIcon(true);
                        _openedButton = buttonInfo;
                    });
                }

                iterator++;
            }

            RefreshSizes();
        }

        public void SetupButtons(List<LibObjectItem> libObjectItems,  List<int> indexesList)
        {
            _index.AddRange(indexesList);
            
            int iterator = 0;
            foreach (var item in libObjectItems)
            {
                // Each button gets its own list, captured by its click handler. It holds the
                // parent path plus this button's position, e.g. [2,1,0].
                List<int> buttonList = new List<int>();
                buttonList.AddRange(indexesList);
                buttonList.Add(iterator);
    
                ButtonInfo button = Instantiate(buttonPrefab, holder);
                button.SetInfo(item.Name, buttonList);
                
                button.Button.onClick.AddListener(()=>
                {                    
                    MontageManager.Instance.CanvasMontage.ObjectsMenuMontage.SetUp(item.ListObjects, buttonList);
                    MarkSelectedItemsButton(button);
                });

                iterator++;
            }

            RefreshSizes();
        }

        /// <summary>
        /// Only one leaf button per menu instance stays in the selected state. The previous one is
        /// cleared before the new one is marked and reported to the left menu holder.
        /// </summary>
        private void MarkSelectedItemsButton(ButtonInfo buttonInfo)
        {
            if(_selectedItemsButton != null)
                _selectedItemsButton.SetSelectedState(false);
            
            _selectedItemsButton = buttonInfo;
            _selectedItemsButton.SetSelectedState(true);
            MontageManager.Instance.CanvasMontage.LeftMenuHolderMontage.SetSelectedItemsButton(_selectedItemsButton);
            
        }
        
        public override void RefreshSizes()
        {
            var parent = canvasGroup.transform;
            // Only buttons whose direct parent is the canvas group's transform are counted, so
            // buttons inside nested menus are left out. GetComponentsInChildren also skips
            // inactive objects by default.
            var childrens = GetComponentsInChildren<Button>().Where(child => child.transform.parent == parent);
            // For example, 4 direct buttons with a button size of 40 give a height of 160.
            _size = childrens.Count() * settings.SideMontageButtonSize;
        }

        public override void Open()
        {
            _menuOpened = true;
            canvasGroup.DOFade(1, settings.AnimeTime);
            canvasGroup.interactable = true;
            

            if (animateRect)
            {
                rectTransform.DOSizeDelta(new Vector2(rectTransform.sizeDelta.x, _size), settings.AnimeTime);
                DOTween.To(() => layoutElement.preferredHeight, x => layoutElement.preferredHeight = x, _size, settings.AnimeTime);
            }
            else
            {       
                DOTween.To(() => layoutElement.preferredHeight, x => layoutElement.preferredHeight = x, _size, settings.AnimeTime);
            }

        }
        
        public override void Close()
        {
            _menuOpened = false;
            // The fade-out takes half the animation time, while the height shrinks over the full
            // time.
            canvasGroup.DOFade(0, settings.AnimeTime / 2);
            canvasGroup.interactable = false;
            if (animateRect)
            {
                rectTransform.DOSizeDelta(new Vector2(rectTransform.sizeDelta.x, 0), settings.AnimeTime);
                DOTween.To(() => layoutElement.preferredHeight, x => layoutElement.preferredHeight = x, 0, settings.AnimeTime);
            }
            else
                DOTween.To(() => layoutElement.preferredHeight, x => layoutElement.preferredHeight = x, 0, settings.AnimeTime);
            // Closes any open child menu, whose own Close then closes its children in turn.
            CloseOpenedSideMenu();
        }

        private void OpenSideMenu(SideMenu sideMenu)
        {
            // Clicking the button of the menu that is already open closes it. This menu then
            // recomputes its size and shrinks back to its own buttons.
            if (_openedSideMenu == sideMenu)
            {
                CloseOpenedSideMenu();
                RefreshSizes();
                
                DOTween.To(() => layoutElement.preferredHeight, x => layoutElement.preferredHeight = x, _size, settings.AnimeTime);
                return;
            }
            // Only one child can be open at a time, so the previous one is closed before the new
            // one opens.
            CloseOpenedSideMenu();
            
            sideMenu.Open();
            _openedSideMenu = sideMenu;
        }

        private void CloseOpenedSideMenu()
        {
            if (_openedSideMenu != null)
            {
                _openedSideMenu.Close();
                _openedSideMenu = null;
            }

            // The remembered button's arrow icon is turned back whenever the open child closes.
            if (_openedButton != null)
            {
               _openedButton.RotateIcon(false);
            }
        }
    }
}

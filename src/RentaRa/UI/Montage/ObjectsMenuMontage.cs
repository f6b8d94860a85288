/*
 * A horizontal strip menu that fills with ObjectHolder tiles, either for catalogue objects (SetUp)
 * or for the colors, textures and materials of a selected scene object whose type matches a module
 * name (SetThumbnailsFromModule). Both paths clear the old tiles, create the new ones under
 * objectsHolderParent in list order, size the content with PreparePagination, then Open the panel
 * with DOTween and set its side insets. The up and down buttons add or remove rows: they animate
 * the heights and narrow the content so the same tiles wrap into more lines. One highlighted tile
 * is tracked for selection, and the OK button closes the menu and either ends configuring or hides
 * the left menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RentaRa.Scriptables;
using UnityEngine;
using UnityEngine.UI;
using RentaRa.Managers;

namespace RentaRa.UI.Montage
{
    public class ObjectsMenuMontage : MonoBehaviour, IMenuUI
    {
        [SerializeField] private UISettings uISettings;

        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private RectTransform rectTransform;
        
        public RectTransform RectTransform => rectTransform;
        

        [Space]
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private Button okButton;
        
        [SerializeField] private RectTransform objectsHolderParent;

        [SerializeField] private ObjectHolder objectHolderPrefab;
        [SerializeField] private CustomPoolObjectHolder customPoolObjectHolderPrefab;
        
        [Header("Resizing")]
        [SerializeField] private RectTransform holderRect;
        [SerializeField] private RectTransform scrollViewRect;
        /// <summary>
        /// The height of one extra row; each added row also adds the grid's vertical spacing.
        /// </summary>
        [SerializeField] private float lineHeight = 202;
        /// <summary>
        /// The width of one tile; with the grid's horizontal spacing it sets how wide the content
        /// must be.
        /// </summary>
        [SerializeField] private float itemWidth = 175;
        
        [SerializeField] private UiButton downButton;
        [SerializeField] private RectTransform downButtonRect;
        
        [SerializeField] private UiButton upButton;
        [SerializeField] private RectTransform upButtonRect;
        
        [SerializeField] private GridLayoutGroup gridLayoutGroup;
        
        public Action OnOkButtonPressed;
        
        /// <summary>
        /// Holders in creation order. An index here matches ChangeSelectedTo,
        /// GetObjectHolderWithIndex and a holder's sibling index minus one.
        /// </summary>
        private List<ObjectHolder> _objects = new List<ObjectHolder>();
        private ObjectHolder selectedUiObject;
        
        private int _maxLines = 1;
        private bool _isOpened;
        private bool _isSubMenuOpened;
        /// <summary>
        /// The number of rows beyond the first. Up keeps it at 0 or more, and down stops being
        /// interactable once it reaches 3.
        /// </summary>
        private int _currentLine;

        /// <summary>
        /// These are the one-row heights captured at the end of Start; row changes and
        /// PreparePagination size from them.
        /// </summary>
        private float holderRectDefaultYSize;
        private float scrollViewRectDefaultYSize;

        /// <summary>
        /// x is the left inset and y the right inset passed to SetLeftRightRectValue; the
        /// configuration menu uses a wider right inset.
        /// </summary>
        private readonly Vector2 leftMenuSize = new Vector2(250, 140);
        private readonly Vector2 configurationMenuSize = new Vector2(250, 250);
        
        private void Start()
        {
            // The panel starts closing before the mode-specific step, and listeners of
            // OnOkButtonPressed run last, after both.
            okButton.onClick.AddListener(() =>
            {
                Close();
                if (Zalnorel.Global.PC.objObjInteraction.IsConfiguring)
                    Zalnorel.Global.PC.objObjInteraction.EndConfiguring(true);
                else
                    MontageManager.Instance.CanvasMontage.HideLeftMenu();
                OnOkButtonPressed?.Invoke();
            });
            
            downButton.GetButton().onClick.AddListener(() =>
            {
                // Adds one row: both rects grow to their default height plus one line and the
                // grid's vertical spacing a row, animated over AnimeTime; the target comes from the
                // row count, so a click during the animation does not start from a mid size.
                _currentLine ++;
                upButton.MarkButtonInteractable(true);
                
                float yToAdd = lineHeight + gridLayoutGroup.spacing.y;
                holderRect.DOSizeDelta(new Vector2(holderRect.sizeDelta.x, holderRectDefaultYSize + _currentLine * yToAdd), uISettings.AnimeTime);
                scrollViewRect.DOSizeDelta(new Vector2(scrollViewRect.sizeDelta.x, scrollViewRectDefaultYSize + _currentLine * yToAdd), uISettings.AnimeTime);

                float scrollViewMaxSize = _objects.Count * (itemWidth + gridLayoutGroup.spacing.x);
                if (_currentLine > 0)
                {
                    // Columns are the item count divided by the row count, rounded up, but never
                    // narrower than the viewport. For example, 10 items with width 175 and spacing
                    // 25 at _currentLine 1 give ceil(10 / 2) = 5 columns, so 5 × 200 = 1000.
                    scrollViewMaxSize = Mathf.Max(scrollViewRect.rect.size.x,
                        MathF.Ceiling(_objects.Count / ((float)_currentLine + 1)) * (itemWidth + gridLayoutGroup.spacing.x));

                    // Down is disabled once the wrapped content no wider than the viewport, so it
                    // fits without scrolling, or once four rows are shown.
                    if (scrollViewMaxSize == scrollViewRect.rect.size.x || _currentLine >= 3)
                        downButton.MarkButtonInteractable(false);
                }

                objectsHolderParent.sizeDelta = new Vector2(scrollViewMaxSize, objectsHolderParent.sizeDelta.y);
            });
            
            upButton.GetButton().onClick.AddListener(() =>
            {
                // Clamped so extra clicks cannot drive the row count below zero.
                _currentLine = Mathf.Max(0, _currentLine - 1);
                downButton.MarkButtonInteractable(true);
                
                float yToAdd = lineHeight + gridLayoutGroup.spacing.y;
                // Heights are kept at least one line tall.
                holderRect.DOSizeDelta(new Vector2(holderRect.sizeDelta.x, Mathf.Max(lineHeight, holderRectDefaultYSize + _currentLine * yToAdd)), uISettings.AnimeTime);
                scrollViewRect.DOSizeDelta(new Vector2(scrollViewRect.sizeDelta.x, Mathf.Max(lineHeight, scrollViewRectDefaultYSize + _currentLine * yToAdd)), uISettings.AnimeTime);

                float scrollViewMaxSize = _objects.Count * (itemWidth + gridLayoutGroup.spacing.x);
                if (_currentLine > 0)
                {
                    scrollViewMaxSize = Mathf.Max(scrollViewRect.rect.size.x,
                        MathF.Ceiling(_objects.Count / ((float)_currentLine + 1)) * (itemWidth + gridLayoutGroup.spacing.x));
                }
                
                objectsHolderParent.sizeDelta = new Vector2(scrollViewMaxSize, objectsHolderParent.sizeDelta.y);
                // Up stays interactable only while extra rows remain.
                upButton.MarkButtonInteractable(_currentLine>0);
            });

            // The holder height is read from sizeDelta and the scroll view height from its rect.
            // The listeners above run later, so they see these values.
            holderRectDefaultYSize = holderRect.sizeDelta.y;
            scrollViewRectDefaultYSize = scrollViewRect.rect.size.y;
        }

        #region properties
        public Transform GetObjectsParent()
        {
            return objectsHolderParent;
        }

        public ObjectHolder GetObjectHolderWithIndex(int index)
        {
            // An index outside 0 to Count minus 1 throws from the List indexer.
            return _objects[index];
        }
        
        public bool IsOpened()
        {
            return _isOpened;
        }

        public bool IsSubMenuOpened()
        {
            return _isSubMenuOpened;
        }

        #endregion
        
        #region Open / Close

        public void Open()
        {
            _isOpened = true;
            // The panel slides to anchored y 0 while it fades in. It becomes interactable only
            // after the fade completes, so clicks during the animation are ignored.
            rectTransform.DOAnchorPosY(0, uISettings.AnimeTime);
            canvasGroup.DOFade(1, uISettings.AnimeTime).OnComplete(() =>
            {
                canvasGroup.interactable = true;
            });
        }

        public void Close()
        {
            _isOpened = false;
            // Input is disabled at once, before the slide out of view by the panel's height plus
            // 38.
            canvasGroup.interactable = false;
            rectTransform.DOAnchorPosY(rectTransform.sizeDelta.y + 38, uISettings.AnimeTime);
            canvasGroup.DOFade(0, uISettings.AnimeTime);
        }

        #endregion

        #region other

        /// <summary>
        /// Sets the horizontal insets. offsetMax.x counts inward as a negative value, so (250, 140)
        /// gives a left offset of 250 and a right offset of -140.
        /// </summary>
        private void SetLeftRightRectValue(Vector2 value)
        {
            rectTransform.offsetMin = new Vector2(value.x, rectTransform.offsetMin.y);
            rectTransform.offsetMax = new Vector2(-value.y, rectTransform.offsetMax.y);
        }

        /// <summary>
        /// The row buttons are tested separately because they can sit outside the panel's own rect.
        /// </summary>
        public bool IsCursorOnUI()
        {
            return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, Input.mousePosition) 
                || RectTransformUtility.RectangleContainsScreenPoint(upButtonRect, Input.mousePosition)
                || RectTransformUtility.RectangleContainsScreenPoint(downButtonRect, Input.mousePosition);
        }
        #endregion
        
        #region Populating

        public void SetUp(List<OSLibObject> oSLibObjects, List<int> indexesList)
        {
            ClearMenu();
            // The language is read from PlayerPrefs and falls back to "en".
            string currentLanguage = PlayerPrefs.GetString(StaticStrings.languageSaveId, "en");

            //Litle subsity pass to make sure that we have 4 element inside indexesList
            if (indexesList != null && indexesList.Count < 4)
                indexesList.Add(0);
            
            int count = 0;
            foreach (var item in oSLibObjects)
            {
                if (indexesList != null)
                    indexesList[indexesList.Count-1] = count;
                ObjectHolder current = Instantiate(objectHolderPrefab, objectsHolderParent);
                current.SetUp(item, indexesList, currentLanguage);
                _objects.Add(current);
                count++;
            }

            // Sizing runs for the catalogue tiles first, and SpawnCustomPools sizes again after
            // adding saved pools.
            PreparePagination();
            
            //We're making sure that we only have 1 item in the list (Which is the custom pool item)
            if (oSLibObjects.Count == 1 && oSLibObjects[0].GetText("en").Equals("Free shape") &&
                oSLibObjects[0].GetObjectType().Equals("pool"))
            {
                SpawnCustomPools(oSLibObjects[0], indexesList);
            }
            
                
            // The scroll goes back to the start before the panel opens with the left-menu insets.
            scrollRect.normalizedPosition = Vector2.zero;
            Open();
            SetLeftRightRectValue(leftMenuSize);
        }
        
        private void ClearMenu()
        {
            // Reset is needed before each fill: tiles are destroyed, the row buttons are hidden
            // and the row count returns to zero, and PreparePagination shows the buttons again
            // only if the content overflows.
            foreach (var item in _objects)
            {
                Destroy(item.gameObject);
            }
            _objects.Clear();
            upButton.gameObject.SetActive(false);
            downButton.gameObject.SetActive(false);
            _maxLines = 1;
            _currentLine = 0;
        }

        private void SpawnCustomPools(OSLibObject item, List<int> indexesList)
        {
            Debug.Log("Adding saved Custom pools");
            // Without the save folder, the menu keeps only the catalogue tile.
            if (!System.IO.Directory.Exists(StaticStrings.customPoolSaveFilePath))
            {
                Debug.Log("No Custom Pools saves");
                return;
            }
            // Subfolders are searched too, so every matching file under the save path becomes a
            // tile.
            string[] filesPath = System.IO.Directory.GetFiles(StaticStrings.customPoolSaveFilePath, StaticStrings.customPoolSaveFileSearchPattern, System.IO.SearchOption.AllDirectories);

            for (int i = 0; i < filesPath.Length; i++)
            {
                CustomPoolObjectHolder current = Instantiate(customPoolObjectHolderPrefab, objectsHolderParent);
                // Each saved file gets a tile built from the same pool item and indexes, in
                // English, with this menu passed in so the tile can call DeleteCustomPool.
                current.SetUp(item, indexesList, this, "en", filesPath[i]);
                _objects.Add(current);
            }

            PreparePagination();
        }

        public void DeleteCustomPool(CustomPoolObjectHolder item)
        {
            // The file is deleted before the tile goes away. Removing it from _objects at once
            // keeps the width computed by PreparePagination correct, even though Unity destroys
            // the object at the end of the frame.
            System.IO.File.Delete(item.FilePath);
            Destroy(item.gameObject);
            _objects.Remove(item);
            // The strip goes back to one row, with its width and row buttons for the holders left.
            _currentLine = 0;
            PreparePagination();
        }
        
        public void SetThumbnailsFromModule(string module, GameObject selectedObject, int selectedIndex = -1)
        {
            Debug.Log("Setting thumbnails from modules");

            if (selectedObject == null)
            {
                Debug.LogError("Selected object is null");
                return;
            }
            
            // The manipulation panel is closed before the menu is rebuilt.
            MontageManager.Instance.CanvasMontage.ObjectManipulationPanel.Close();
            
            ClearMenu();
            OSLibObject yourObject = selectedObject.GetComponent<ObjData>().ObjectModel;
            string currentLanguage = PlayerPrefs.GetString(StaticStrings.languageSaveId, "en");
            // A missing object or module list leaves an empty sequence, so the loop below runs
            // zero times and the menu opens with no tiles.
            List<OSLibModule> modulesList = yourObject?.GetModules()?.GetStandardModuleList();
            
            Debug.Log("Setting up thumbnails objects");
            // Within each module, colors come first, then textures, then materials, and indexes
            // follow that order across all three.
            foreach (var standardModule in modulesList ?? new List<OSLibModule>())
            {
                foreach (var item in standardModule.GetColorsList())
                {
                    if (item.GetColorType().Equals(module))
                    {
                        ObjectHolder current = Instantiate(objectHolderPrefab, objectsHolderParent);
                        current.SetUp(item, currentLanguage);
                        _objects.Add(current);
                    }
                }

                foreach (var texture in standardModule.GetTexturesList())
                {
                    if (texture.GetTextureType().Equals(module))
                    {
                        ObjectHolder current = Instantiate(objectHolderPrefab, objectsHolderParent);
                        current.SetUp(texture, currentLanguage);
                        _objects.Add(current);
                    }
                }

                foreach (var material in standardModule.GetMaterialsList())
                {
                    if (material.GetMaterialType().Equals(module))
                    {
                        ObjectHolder current = Instantiate(objectHolderPrefab, objectsHolderParent);
                        current.SetUp(material, currentLanguage);
                        _objects.Add(current);
                    }
                }
                
                // Sizing runs after each module; the last call covers all the tiles.
                PreparePagination();
            }
            
            // -1 means nothing is preselected, so the strip scrolls to the start. Otherwise the
            // tile is highlighted and, if the index is in range, scrolled into view.
            if (selectedIndex != -1)
            {
                ChangeSelectedTo(selectedIndex);
                if (selectedIndex >= 0 && selectedIndex < _objects.Count)
                    StartCoroutine(ScrollToTarget(_objects[selectedIndex].RectTransform));
            }
            else
                scrollRect.normalizedPosition = Vector2.zero;
            
            Open();
            SetLeftRightRectValue(configurationMenuSize);
        }

        /// <summary>
        /// An index out of range is ignored and the current highlight stays.
        /// </summary>
        public void ChangeSelectedTo(int selectedIndex)
        {
            if (selectedIndex >= 0 && selectedIndex < _objects.Count)
            {
                if(selectedUiObject != null)
                    selectedUiObject.SetSelected(false);
                selectedUiObject = _objects[selectedIndex];
                selectedUiObject.SetSelected(true);
            }
        }
        
        /// <summary>
        /// For example, 8 tiles of width 175 with spacing 25 need 8 × 200 − 25 = 1575. In an
        /// 800-wide viewport that gives ceil(1.97) = 2 lines, so the row buttons are shown with up
        /// disabled. When the content fits, the buttons keep their earlier state.
        /// </summary>
        private void PreparePagination()
        {
            //Get the width of the holder for all the items
            float width = _objects.Count * (itemWidth + gridLayoutGroup.spacing.x) - gridLayoutGroup.spacing.x;
            objectsHolderParent.sizeDelta = new Vector2(width, objectsHolderParent.sizeDelta.y);
            //Check if the holder is bigger than total view
            if (width > scrollViewRect.rect.size.x)
            {
                _maxLines = Mathf.CeilToInt(width / scrollViewRect.rect.size.x);
                if (_maxLines > 1)
                {
                    upButton.gameObject.SetActive(true);
                    upButton.MarkButtonInteractable(false);
                    downButton.gameObject.SetActive(true);
                    downButton.MarkButtonInteractable(true);
                }
            }

            // Heights go back to the defaults here while _currentLine is reset by ClearMenu and
            // DeleteCustomPool, so filling the menu always starts with one row.
            holderRect.sizeDelta = new Vector2(holderRect.sizeDelta.x, holderRectDefaultYSize);
            scrollViewRect.sizeDelta = new Vector2(scrollViewRect.sizeDelta.x, scrollViewRectDefaultYSize);
        }
        
        /// <summary>
        /// Scroll the objects list view to the current item
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        private IEnumerator ScrollToTarget(RectTransform target)
        {
            // The coroutine waits one frame and forces a canvas update, so the layout group has
            // placed the new tiles before positions are read.
            yield return null;
            Canvas.ForceUpdateCanvases();
            
            RectTransform content = scrollRect.content;
            Vector2 targetLocalPos = content.InverseTransformPoint(target.position);

            float contentWidth = content.rect.width;     // total width of the content
            float viewportWidth = scrollRect.viewport.rect.width;   // visible width
            float targetWidth = target.rect.width;       // target item width
            
            // The target is centred and the result is clamped to 0 to 1. For example, x 1000,
            // viewport 800, tile 175 and content 2000 give (1000 − 400 + 87.5) / 1200 ≈ 0.57.
            float normalizedX = Mathf.Clamp01((targetLocalPos.x - (viewportWidth / 2f) + (targetWidth / 2f)) / (contentWidth - viewportWidth));
            scrollRect.normalizedPosition = new Vector2(normalizedX, scrollRect.normalizedPosition.y);
        }
        #endregion
    }
}

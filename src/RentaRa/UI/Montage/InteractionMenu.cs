/*
 * A context menu for the current object selection in the montage scene. It wires seven buttons to
 * actions on PC.objObjInteraction and animates itself in and out with DOTween. While open, it
 * reacts to the Delete and Escape keys and to clicks outside it. SetVisibility is the main entry
 * point: besides showing or hiding, it decides whether the configuration menu appears and
 * refreshes the lock label from the selected object. It reads the flags set by SetIsMultiSelection
 * and SetCustomizability, so those must be set first. New, Replace and Clone are refused with an
 * info modal once the memory limit is reached.
 */
using DG.Tweening;
using RentaRa.Managers;
using Zalnorel.Global;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;
using UnityEngine.UI;

namespace RentaRa.UI.Montage
{
    public class InteractionMenu : MonoBehaviour
    {
        #region Fields

        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private RectTransform rectTransform;
        [SerializeField] private RentaRa.Scriptables.UISettings uISettings;

        [Space, SerializeField] private Button newButton;
        [SerializeField] private Button replaceButton;
        [SerializeField] private Button cloneButton;
        [SerializeField] private Button unSelectButton;
        [SerializeField] private Button lockUnlockButton;
        [SerializeField] private TMP_Text lockUnlockText;
        [SerializeField] private Button resetButton;
        [SerializeField] private Button deleteButton;
        
        /// <summary>
        /// When true, Reset and Delete first open a confirm/cancel modal and run their action only
        /// from its confirm callback. When false, they run at once.
        /// </summary>
        [Space, SerializeField] public bool requireConfirmation = true;
        /// <summary>
        /// While true, Update ignores the Delete and Escape shortcuts; button clicks still work.
        /// </summary>
        [SerializeField] public bool isTutorial;
        /// <summary>
        /// When false, SetVisibility leaves the configuration menu untouched.
        /// </summary>
        public bool MenuConfigurationLink = true;

        /// <summary>
        /// Button labels and modal texts are looked up in the "Montage" localization table.
        /// </summary>
        private readonly LocalizedStringTable _stringMontageTable = new("Montage");

        private bool _isOpened;
        private bool _isMultipleSelection;
        /// <summary>
        /// Mirrors the selected object's lock state. SetVisibility sets it from ObjBehav.Lock, and
        /// the lock button flips it.
        /// </summary>
        private bool _isObjectLocked;
        private bool _isCustomizable;
        /// <summary>
        /// Holds the selected object's ObjData so its stored SelTyp/SelFab/SelObj indexes can be
        /// replayed in the left menu.
        /// </summary>
        private ObjData objectData;

        public RectTransform RectTransform => rectTransform;

        #endregion

        #region Methods

        /// <summary>
        /// Listeners are attached once, when the component starts; each lambda only forwards to the
        /// matching private handler.
        /// </summary>
        private void Start()
        {
            newButton.onClick.AddListener(() =>
            {
                OnNewButtonPressed();
            });

            replaceButton.onClick.AddListener(() =>
            {
                OnReplaceButtonPressed();
            });

            cloneButton.onClick.AddListener(() =>
            {
                OnCloneButtonPressed();
            });

            unSelectButton.onClick.AddListener(() =>
            {
                OnUnSelectButtonPressed();
            });

            lockUnlockButton.onClick.AddListener(() =>
            {
                OnLockButtonPressed();
            });

            resetButton.onClick.AddListener(() =>
            {
                OnResetButtonPressed();
            });

            deleteButton.onClick.AddListener(() =>
            {
                OnDeleteButtonPressed();
            });
        }

        private void Update()
        {
            // Shortcuts act only while the menu is open and outside tutorial mode, and only when
            // there is a single or a multi selection.
            if (_isOpened && !isTutorial)
            {
                if (Input.GetKeyDown(KeyCode.Delete))
                {
                    if (PC.objObjInteraction.SelectedObject != null || PC.objObjInteraction.ObjsSelection.Count > 0)
                    {
                        Debug.Log("On Delete key pressed");
                        OnDeleteButtonPressed();
                        // Returning skips the Escape check, so if both keys go down in the same
                        // frame only the delete runs.
                        return;
                    }
                }

                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    if (PC.objObjInteraction.SelectedObject != null || PC.objObjInteraction.ObjsSelection.Count > 0)
                    {
                        Debug.Log("On Escape key pressed");
                        // Escape clears the selection without calling HideMenu directly.
                        PC.objObjInteraction.RemoveSelectedObjects();
                    }
                }
            }
        }

        /// <summary>
        /// LateUpdate runs after every Update in the frame, so the selection checked here already
        /// reflects changes made in Update this frame. A primary click with nothing selected closes
        /// the menu unless the click lands on the menu itself.
        /// </summary>
        private void LateUpdate()
        {
            if (_isOpened)
            {
                if (PC.In.Click1Down())
                {
                    if (PC.objObjInteraction.SelectedObject == null && PC.objObjInteraction.ObjsSelection.Count == 0)
                    {
                        if (!IsCursorOnUI())
                        {
                            HideMenu();
                        }
                    }
                }
            }
        }

        #region Public Interface

        public GameObject GetResetButton()
        {
            return resetButton.gameObject;
        }

        public GameObject GetCloneButton()
        {
            return cloneButton.gameObject;
        }
        
        public bool IsOpened()
        {
            return _isOpened;
        }

        /// <summary>
        /// The CanvasGroup becomes interactable only when the fade completes, so clicks during the
        /// fade-in are ignored. The X tween has not moved the rect yet when the check below runs.
        /// The OutBack scale pop therefore plays only when the menu starts away from X = 0, as
        /// HideMenu leaves it.
        /// </summary>
        public void ShowMenu()
        {
            canvasGroup.DOFade(1, uISettings.AnimeTime).OnComplete(() =>
            {
                canvasGroup.interactable = true;
            });

            rectTransform.DOAnchorPosX(0, uISettings.AnimeTime);

            _isOpened = true;

            if (rectTransform.anchoredPosition.x != 0)
            {
                transform.localScale = Vector3.zero;
                rectTransform.DOScale(Vector3.one, uISettings.AnimeTime).SetEase(Ease.OutBack);
            }
        }

        /// <summary>
        /// Interactivity is cut at once. X is snapped to 0 and then tweened to minus the menu's
        /// width while the menu scales to zero and fades out, so every hide starts from the open
        /// position. For example, a 300-wide menu runs from X 0 to -300.
        /// </summary>
        public void HideMenu()
        {
            canvasGroup.interactable = false;
            rectTransform.anchoredPosition = new Vector2(0, rectTransform.anchoredPosition.y);

            rectTransform.DOScale(Vector3.zero, uISettings.AnimeTime);
            rectTransform.DOAnchorPosX(-rectTransform.sizeDelta.x, uISettings.AnimeTime);
            canvasGroup.DOFade(0, uISettings.AnimeTime);

            // The log is written only when the menu was actually open.
            if (_isOpened)
            {
                Debug.Log("Interaction menu close");
            }

            _isOpened = false;
        }

        public void SetVisibility(bool visible, GameObject selectedObject = null)
        {
            if (visible)
            {
                ShowMenu();
            }
            else
            {
                HideMenu();
            }

            if (MenuConfigurationLink)
            {
                // The configuration menu shows when this menu becomes visible or a swap is
                // running, and only for a customizable single selection. For example, hiding
                // during a swap of a customizable single object still shows it, while any multi
                // selection hides it.
                var showConfig = (visible || PC.objObjInteraction.IsSwapping) && _isCustomizable && !_isMultipleSelection;
                MontageManager.Instance.CanvasMontage.ConfigurationMenu.SetVisibility(showConfig);

                if (showConfig)
                {
                    // While configuring, opening the objects menu is deferred to the next frame by
                    // the coroutine below.
                    if (PC.objObjInteraction.IsConfiguring)
                    {
                        StartCoroutine(WaitFrameToOpenObjectsMenuMontage());
                    }
                }
            }
            
            // The lock label is refreshed only when an object is passed, and that object must
            // carry an ObjBehav component.
            if (selectedObject != null)
            {
                _isObjectLocked = selectedObject.GetComponent<ObjBehav>().Lock;
                lockUnlockText.text = _isObjectLocked ? _stringMontageTable.TryGetLocalizedValue(StaticStrings.ButtonUnlock) : _stringMontageTable.TryGetLocalizedValue(StaticStrings.ButtonLock);
            }
        }

        /// <summary>
        /// After one frame, opens the objects menu only if swapping is still active at that point.
        /// </summary>
        private System.Collections.IEnumerator WaitFrameToOpenObjectsMenuMontage()
        {
            yield return null; // Wait for the next frame
            if (PC.objObjInteraction.IsSwapping)
            {
                MontageManager.Instance.CanvasMontage.ObjectsMenuMontage.Open();
            }
        }

        public void SetCustomizability(bool isCustomizable)
        {
            _isCustomizable = isCustomizable;
        }

        /// <summary>
        /// Multi selection forces _isCustomizable to true and leaves only Clone, Unselect and
        /// Delete visible. Single selection shows all seven buttons.
        /// </summary>
        public void SetIsMultiSelection(bool isMultipleSelection)
        {
            if (isMultipleSelection)
            {
                _isCustomizable = true;
            }

            _isMultipleSelection = isMultipleSelection;

            if (_isMultipleSelection)
            {
                newButton.gameObject.SetActive(false);
                replaceButton.gameObject.SetActive(false);
                cloneButton.gameObject.SetActive(true);
                unSelectButton.gameObject.SetActive(true);
                lockUnlockButton.gameObject.SetActive(false);
                resetButton.gameObject.SetActive(false);
                deleteButton.gameObject.SetActive(true);
            }
            else
            {
                newButton.gameObject.SetActive(true);
                replaceButton.gameObject.SetActive(true);
                cloneButton.gameObject.SetActive(true);
                unSelectButton.gameObject.SetActive(true);
                lockUnlockButton.gameObject.SetActive(true);
                resetButton.gameObject.SetActive(true);
                deleteButton.gameObject.SetActive(true);
            }
        }

        #endregion

        /// <summary>
        /// Uses the RectTransformUtility overload without a camera, which tests the point as on a
        /// Screen Space - Overlay canvas.
        /// </summary>
        private bool IsCursorOnUI()
        {
            return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, Input.mousePosition);
        }

        #region Button Handlers

        /// <summary>
        /// Opens the left library menu at the selected object's type and fab indexes and passes -1
        /// as the object index, so no item in the objects menu is preselected. The selection is
        /// then cleared and the left menu button disabled. SelectedObject is read before
        /// SetSelected(null, false) runs.
        /// </summary>
        private void OnNewButtonPressed()
        {
	        if (PC.objMemoryController.MemoryLimitReached)
	        {
		        ModalsManager.Instance.ShowInfoModal(_stringMontageTable.TryGetLocalizedValue(StaticStrings.HeaderMemoryLimitReached), _stringMontageTable.TryGetLocalizedValue(StaticStrings.MessageMemoryLimitReached));
		        return;
	        }

	        HideMenu();
            MontageManager.Instance.CanvasMontage.LeftMenuHolderMontage.SetVisibility(true);

            PC.objObjInteraction.InitObjectFunctionsReferences(PC.objObjInteraction.SelectedObject);
            objectData = PC.objObjInteraction.SelectedObject.GetComponent<ObjData>();
            MontageManager.Instance.CanvasMontage.LeftMenuHolderMontage.SelectMenu(objectData.SelTyp, objectData.SelFab1, objectData.SelFab2, -1);

            PC.objObjInteraction.SetSelected(null, false);
            MontageManager.Instance.CanvasMontage.DisableLeftMenuButton();
        }

		private void OnReplaceButtonPressed()
		{
			if (PC.objMemoryController.MemoryLimitReached)
			{
				ModalsManager.Instance.ShowInfoModal(_stringMontageTable.TryGetLocalizedValue(StaticStrings.HeaderMemoryLimitReached), _stringMontageTable.TryGetLocalizedValue(StaticStrings.MessageMemoryLimitReached));
				return;
			}

			// The menu is hidden before swapping mode is turned on, so SetVisibility's
			// configuration-menu check sees the pre-swap IsSwapping value.
			SetVisibility(false);
			MontageManager.Instance.CanvasMontage.LeftMenuHolderMontage.SetVisibility(true);

			PC.objObjInteraction.SwappingMode(true);

			PC.objObjInteraction.InitObjectFunctionsReferences(PC.objObjInteraction.SelectedObject);
			objectData = PC.objObjInteraction.SelectedObject.GetComponent<ObjData>();
			// Unlike New, this passes SelObj too, so the objects menu lands on the object being
			// replaced.
			MontageManager.Instance.CanvasMontage.LeftMenuHolderMontage.SelectMenu(objectData.SelTyp, objectData.SelFab1, objectData.SelFab2, objectData.SelObj);

			if (MontageManager.Instance.CanvasMontage.PergolaDesigner.IsOpened())
			{
				MontageManager.Instance.CanvasMontage.PergolaDesigner.SetVisibility(false);
			}
		}

		private void OnCloneButtonPressed()
		{
			if (PC.objMemoryController.MemoryLimitReached)
			{
				ModalsManager.Instance.ShowInfoModal(_stringMontageTable.TryGetLocalizedValue(StaticStrings.HeaderMemoryLimitReached), _stringMontageTable.TryGetLocalizedValue(StaticStrings.MessageMemoryLimitReached));
				return;
			}

			PC.objObjInteraction.copyObj();
		}

		/// <summary>
		/// A multi selection is cleared with RemoveSelectedObjects; a single selection is cleared
		/// with SetSelected(null, false).
		/// </summary>
		private void OnUnSelectButtonPressed()
		{
			if (_isMultipleSelection)
			{
				PC.objObjInteraction.RemoveSelectedObjects();
			}
			else
			{
				PC.objObjInteraction.SetSelected(null, false);
			}
		}

		private void OnLockButtonPressed()
		{
			// The local flag is flipped first, so the label shows "Unlock" while locked and the
			// object receives the new state.
			_isObjectLocked = !_isObjectLocked;
			lockUnlockText.text = _isObjectLocked ? _stringMontageTable.TryGetLocalizedValue(StaticStrings.ButtonUnlock) : _stringMontageTable.TryGetLocalizedValue(StaticStrings.ButtonLock);

			PC.objObjInteraction.LockObject(_isObjectLocked);
		}

		private void OnResetButtonPressed()
		{
			if (requireConfirmation)
			{
				ModalsManager.Instance.ShowConfirmCancelModal(
					_stringMontageTable.TryGetLocalizedValue(StaticStrings.ButtonReset),
					_stringMontageTable.TryGetLocalizedValue(StaticStrings.HeaderResetWarning),
					() =>
					{
						PC.objObjInteraction.EndConfiguring(true);
						PC.objObjInteraction.ReInitObject();
					});
				// Without this return, the reset would also run immediately, before the user
				// answers the modal.
				return; 
			}
			
			PC.objObjInteraction.EndConfiguring(true);
			PC.objObjInteraction.ReInitObject();
		}

		/// <summary>
		/// Particles play first. Configuring is then ended with false, the delete is fired, and
		/// ClearMemory runs as a coroutine owned by this component. The confirmed and unconfirmed
		/// paths use the same order.
		/// </summary>
		private void OnDeleteButtonPressed()
		{
			if (requireConfirmation)
			{
				ModalsManager.Instance.ShowConfirmCancelModal(
					_stringMontageTable.TryGetLocalizedValue(StaticStrings.ButtonDelete),
					_stringMontageTable.TryGetLocalizedValue(StaticStrings.HeaderDeleteWarning),
					() =>
					{
						MontageManager.Instance.PlayDestroyParticles();
						
						PC.objObjInteraction.EndConfiguring(false);
						PC.objObjInteraction.FireDeleteObject();
						StartCoroutine(MemoryController.ClearMemory());
					});
				return;
			}
			
			MontageManager.Instance.PlayDestroyParticles();
			
			PC.objObjInteraction.EndConfiguring(false);
			PC.objObjInteraction.FireDeleteObject();
			StartCoroutine(MemoryController.ClearMemory());
		}

		#endregion

		#endregion
	}
}

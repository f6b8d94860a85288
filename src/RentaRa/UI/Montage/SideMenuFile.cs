/*
 * File side menu of the montage. Its buttons lead to the save/load explorer modals, montage
 * import/export, DP export and screenshot saving. The two send buttons are hidden at Start. Open
 * replaces the base behaviour: it first decides whether the export DP button is visible, then
 * sizes the menu from the number of active child buttons and fades and grows it with DOTween. Long
 * actions run as coroutines on this component.
 */
using System.Linq;
using DG.Tweening;
using JetBrains.Annotations;
using RentaRa.Managers;
using Zalnorel.Global;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;
using UnityEngine.UI;

namespace RentaRa.UI.Montage
{
    public class SideMenuFile : SideMenu
    {
        [SerializeField] [Space] private Button saveButton;
        [SerializeField] private Button loadButton;

        [SerializeField] [Space] private Button importSimulationButton;
        [SerializeField] private Button exportSimulationButton;
        [SerializeField] private Button sendSimulationButton;

        [SerializeField] private Button exportDpButton;

        [SerializeField] [Space] private Button savePictureButton;
        [SerializeField] private Button sendPictureButton;

        private readonly LocalizedStringTable _stringTable =
            new LocalizedStringTable("MainMenu");
            
        private void Start()
        {
            saveButton.onClick.AddListener(() => OnSaveButtonPressed());
            loadButton.onClick.AddListener(() => OnLoadButtonPressed());
            importSimulationButton.onClick.AddListener(() => OnImportSimulationButtonPressed());
            exportSimulationButton.onClick.AddListener(() => OnExportSimulationButtonPressed());
            exportDpButton.onClick.AddListener(() => OnExportDpButtonPressed());
            savePictureButton.onClick.AddListener(() => OnSavePictureButtonPressed());
            sendPictureButton.onClick.AddListener(() => OnSendPictureButtonPressed());
            sendSimulationButton.onClick.AddListener(() => OnSendSimulationButtonPressed());
            // Hidden before RefreshSizes runs; Open only counts active buttons, so these take no
            // space.
            sendPictureButton.gameObject.SetActive(false);
            sendSimulationButton.gameObject.SetActive(false);
            exportDpButton.gameObject.SetActive(false);
            RefreshSizes();
        }

        public Button GetSaveButton()
        {
            return saveButton;
        }

        public override void Open()
        {
            // Must run before the count below, so the menu height includes export DP only when it
            // is shown.
            CheckToActivateExportDpButton();
            
            // GetComponentsInChildren skips inactive objects by default. If the eight fields here
            // are the only buttons, with both send buttons hidden and no pool, the height is 5 ×
            // SideButtonSize.
            var buttons = transform.GetComponentsInChildren<Button>();
            _size = buttons.Count() * settings.SideButtonSize;
            _menuOpened = true;
            // Alpha fades over AnimeTime, but interactable is set at once, so clicks work during
            // the fade.
            canvasGroup.DOFade(1f, settings.AnimeTime);
            canvasGroup.interactable = true;

            // Tweens the layout height to the computed size; base.Open is not called.
            DOTween.To(() => layoutElement.preferredHeight,
                x => layoutElement.preferredHeight = x, _size, settings.AnimeTime);
        }

        // Export DP needs a pool with its catalogue sizes.
        public void CheckToActivateExportDpButton()
        {
            // Scans the scene's objects on every call and stops at the first pool with a size.
            exportDpButton.gameObject.SetActive(FindObjectsOfType<ObjData>()
                .Any(o => o.ObjectModel.GetObjectType() == "pool" && o.ObjectModel.GetSize() != null));
        }

        private void OnSaveButtonPressed()
        {
            ModalsManager.Instance.ShowExplorerModal(ExplorerSaveItemType.Save);
        }

        private void OnLoadButtonPressed()
        {
            ModalsManager.Instance.ShowExplorerModal(ExplorerSaveItemType.Load);
        }

        private void OnImportSimulationButtonPressed()
        {
            PC.objMontage.ImportMontage();
        }

        private void OnExportSimulationButtonPressed()
        {
            // The coroutine belongs to this component and stops if its GameObject is deactivated.
            StartCoroutine(PC.objMontage.SaveAndExport());
        }
        
        private void OnExportDpButtonPressed()
        {
            PC.objMontage.ExportDP();
        }

        private void OnSavePictureButtonPressed()
        {
            // Camera.main is looked up on each press and must carry a Screenshot component.
            StartCoroutine(Camera.main.GetComponent<Screenshot>().TakeScreenshotPC());
        }

        private void OnSendPictureButtonPressed()
        {
            StartCoroutine(Camera.main.GetComponent<Screenshot>().MailShot(subjectstring: "Montage RENTARA 3D"));
        }

        private void OnSendSimulationButtonPressed()
        {
            StartCoroutine(PC.objMontage.SaveAndSendEmail());
        }
    }
}

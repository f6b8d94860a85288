/*
 * Shows the montage's modals: an info box, a confirm/cancel box, the library-photo picker and the
 * save/load explorer, each filling its texts before showing. Other scripts reach it through the
 * static Instance set in Awake. The explorer reads MontageController's saves folder, then passes a
 * typed name to its Save or a picked file's path to its Load, closing itself first.
 */
using System;
using System.IO;
using System.Linq;
using RentaRa.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zalnorel.Global;

namespace RentaRa.Managers
{
    /// <summary>
    /// Opens the montage's modal windows.
    /// </summary>
    public class ModalsManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; if several exist, the last one to wake wins.
        /// </summary>
        public static ModalsManager Instance;

        [SerializeField] private ModalBase infoModal;
        [SerializeField] private TMP_Text infoTitleText;
        [SerializeField] private TMP_Text infoMessageText;

        [Space, SerializeField] private ModalBase confirmCancelModal;
        [SerializeField] private TMP_Text confirmTitleText;
        [SerializeField] private TMP_Text confirmMessageText;
        [SerializeField] private Button confirmButton;

        [SerializeField] private PickLibraryPhotoModal pickLibraryPhotoModal;

        [Space, SerializeField] private ModalBase explorerModal;
        [SerializeField] private GameObject explorerSavePanel;
        [SerializeField] private TMP_InputField explorerNameInput;
        [SerializeField] private Button explorerSaveButton;
        [SerializeField] private Transform explorerList;
        [SerializeField] private Button explorerItemPrefab;

        private void Awake()
        {
            Instance = this;
            // Without a name there is nothing to save.
            explorerSaveButton.onClick.AddListener(() =>
            {
                if (explorerNameInput.text == "")
                    return;
                explorerModal.Close();
                // Save writes saves/<name>.json with File.WriteAllText, so typing an existing name
                // overwrites that montage.
                PC.objMontage.Save(explorerNameInput.text);
            });
        }

        public void ShowInfoModal(string title, string message)
        {
            infoTitleText.text = title;
            infoMessageText.text = message;
            infoModal.Show();
        }

        // Confirm closes the modal, then runs onConfirm; the modal's close button cancels.
        public void ShowConfirmCancelModal(string title, string message, Action onConfirm)
        {
            confirmTitleText.text = title;
            confirmMessageText.text = message;
            // Clears the previous call's callback; otherwise one confirm would run every onConfirm
            // given so far.
            confirmButton.onClick.RemoveAllListeners();
            confirmButton.onClick.AddListener(() =>
            {
                confirmCancelModal.Close();
                onConfirm();
            });
            confirmCancelModal.Show();
        }

        // Save: a name and the save button. Load: one button a saved montage; a pick loads it.
        public void ShowExplorerModal(ExplorerSaveItemType type)
        {
            bool load = type == ExplorerSaveItemType.Load;
            explorerModal.Show();
            explorerSavePanel.SetActive(!load);
            explorerList.gameObject.SetActive(load);
            // Buttons from an earlier opening are removed; Destroy takes effect at the end of the
            // frame, after the new buttons are added.
            foreach (Transform item in explorerList)
            {
                Destroy(item.gameObject);
            }
            string folder = MontageController.SavesFolder;
            // In Save mode, or when the folder is missing because nothing was ever saved, the list
            // stays empty; files are ordered by full path, so by name within the folder.
            var saves = load && Directory.Exists(folder) ? Directory.GetFiles(folder, "*.json").OrderBy(p => p) : Enumerable.Empty<string>();
            foreach (string path in saves)
            {
                Button item = Instantiate(explorerItemPrefab, explorerList);
                // For example, saves/Pool.json gives the button and its label the name Pool.
                item.name = Path.GetFileNameWithoutExtension(path);
                item.GetComponentInChildren<TMP_Text>().text = item.name;
                // Each listener keeps its own path, since a foreach variable is fresh on each
                // pass.
                item.onClick.AddListener(() =>
                {
                    explorerModal.Close();
                    PC.objMontage.Load(path);
                });
            }
        }

        public void ShowModalType(ModalType modalType)
        {
            // Only the library-photo picker is handled; any other type opens nothing.
            switch (modalType)
            {
                case ModalType.PickLibraryPhotoModal:
                    pickLibraryPhotoModal.Show();
                    break;
            }
        }
    }
}

using System;
using RentaRa.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RentaRa.Managers
{
    /// <summary>
    /// Opens the montage's modal windows.
    /// </summary>
    public class ModalsManager : MonoBehaviour
    {
        public static ModalsManager Instance;

        [SerializeField] private ModalBase infoModal;
        [SerializeField] private TMP_Text infoTitleText;
        [SerializeField] private TMP_Text infoMessageText;

        [Space, SerializeField] private ModalBase confirmCancelModal;
        [SerializeField] private TMP_Text confirmTitleText;
        [SerializeField] private TMP_Text confirmMessageText;
        [SerializeField] private Button confirmButton;

        [SerializeField] private PickLibraryPhotoModal pickLibraryPhotoModal;

        private void Awake()
        {
            Instance = this;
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
            confirmButton.onClick.RemoveAllListeners();
            confirmButton.onClick.AddListener(() =>
            {
                confirmCancelModal.Close();
                onConfirm();
            });
            confirmCancelModal.Show();
        }

        public void ShowExplorerModal(ExplorerSaveItemType type)
        {
            throw new NotImplementedException();
        }

        public void ShowModalType(ModalType modalType)
        {
            switch (modalType)
            {
                case ModalType.PickLibraryPhotoModal:
                    pickLibraryPhotoModal.Show();
                    break;
            }
        }
    }
}

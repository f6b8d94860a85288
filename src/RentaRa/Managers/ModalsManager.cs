using System;
using RentaRa.UI;
using UnityEngine;

namespace RentaRa.Managers
{
    /// <summary>
    /// Opens the montage's modal windows.
    /// </summary>
    public class ModalsManager : MonoBehaviour
    {
        public static ModalsManager Instance;

        [SerializeField] private PickLibraryPhotoModal pickLibraryPhotoModal;

        private void Awake()
        {
            Instance = this;
        }

        public void ShowInfoModal(string title, string message)
        {
            throw new NotImplementedException();
        }

        public void ShowConfirmCancelModal(string title, string message, Action onConfirm)
        {
            throw new NotImplementedException();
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

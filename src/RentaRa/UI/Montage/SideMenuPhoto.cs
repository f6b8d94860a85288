/*
 * Photo side menu. It picks a background image from a native file dialog or the library modal, and
 * rotates the background through MontageController.sm. Chosen paths go to
 * GameManager.Instance.LoadImageFromPath; PickImageGallery reaches the same call through
 * NativeGallery's asynchronous picker.
 */
using RentaRa.Managers;
using Zalnorel.Tools;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;
using UnityEngine.UI;
using DbgTools = Zalnorel.Tools.DbgTools;

namespace RentaRa.UI.Montage
{
    public class SideMenuPhoto : SideMenu
    {
        [SerializeField] [Space] private Button loadButton;
        [SerializeField] private Button libraryButton;
        [SerializeField] private Button pivot90Button;

        private void Start()
        {
            loadButton.onClick.AddListener(() => OnLoadButtonPressed());
            libraryButton.onClick.AddListener(() => OnLibraryButtonPressed());
            pivot90Button.onClick.AddListener(() => OnPivot90ButtonPressed());
        }

        private void OnLoadButtonPressed()
        {
            // Filters on jpg, jpeg and png, plus a "*" entry.
            var path = NativePanels.OpenFileDialog(new[] { "jpg", "jpeg", "png", "*" });
			DbgTools.Log("SideMenuPhoto.OpenFile", path);
            // A cancelled dialog gives null or empty, and nothing is loaded.
            if (string.IsNullOrEmpty(path))
            {
                Debug.Log("Didn't choose image.");
                return;
            }
            GameManager.Instance.LoadImageFromPath(path);
        }

        private void PickImageGallery()
        {
            // Returns without opening a second picker while one is still busy.
            if (NativeGallery.IsMediaPickerBusy())
                return;

            // The callback runs after the user chooses; a null path means no selection, and an
            // empty one is caught below.
            NativeGallery.Permission permission = NativeGallery.GetImageFromGallery(path =>
            {
                Debug.Log("Picked Image path: " + path);
                if (path != null)
                {
                    if (string.IsNullOrEmpty(path))
                    {
                        Debug.Log("Didn't choose image.");
                        return;
                    }
                    GameManager.Instance.LoadImageFromPath(path);
                    DbgTools.Log("RightMenuMontage.LoadImage", path);
                }
            }, "", "image/*");
            // The permission result is returned at once, before the callback has run.
            Debug.Log("Permission result: " + permission);
        }

        private void OnLibraryButtonPressed()
        {
            ModalsManager.Instance.ShowModalType(ModalType.PickLibraryPhotoModal);
        }

        private void OnPivot90ButtonPressed()
        {
            MontageController.sm.RotateBackground();
        }
    }
}

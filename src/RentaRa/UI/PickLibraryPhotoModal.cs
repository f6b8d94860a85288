using System.IO;
using System.Linq;
using RentaRa.Managers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RentaRa.UI
{
    /// <summary>
    /// Lists the photos of the library folder (in the data folder); the one picked becomes the
    /// montage background.
    /// </summary>
    public class PickLibraryPhotoModal : MonoBehaviour
    {
        [SerializeField] private Transform content;
        [SerializeField] private Button itemPrefab;
        [SerializeField] private Button closeButton;

        private void Start()
        {
            closeButton.onClick.AddListener(Close);
        }

        // Lists the folder again on each show: one button a photo, its picture and name.
        public void Show()
        {
            gameObject.SetActive(true);
            foreach (Transform item in content)
            {
                Destroy(item.gameObject);
            }
            foreach (var path in Directory.GetFiles(Path.Combine(Application.dataPath, "PhotoLibrary")).OrderBy(p => p))
            {
                var picture = new Texture2D(2, 2);
                if (!picture.LoadImage(File.ReadAllBytes(path)))
                    continue;
                var item = Instantiate(itemPrefab, content);
                item.name = Path.GetFileNameWithoutExtension(path);
                item.GetComponentInChildren<RawImage>().texture = picture;
                item.GetComponentInChildren<TMP_Text>().text = item.name;
                item.onClick.AddListener(() =>
                {
                    GameManager.Instance.LoadImageFromPath(path);
                    Close();
                });
            }
        }

        private void Close()
        {
            gameObject.SetActive(false);
        }
    }
}

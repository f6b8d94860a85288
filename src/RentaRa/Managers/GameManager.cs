/*
 * Gives the scene one shared access point to the object catalogue manager and loads a photo file
 * from disk as the montage background.
 */
using System.IO;
using UnityEngine;

namespace RentaRa.Managers
{
    public class GameManager : MonoBehaviour
    {
        public static GameManager Instance;

        [SerializeField] private ObjLibManager objLibManager;

        public ObjLibManager ObjLibManager => objLibManager;

        private void Awake()
        {
            Instance = this;
        }

        // Loads a photo file (PNG or JPEG) as the montage background; another file changes nothing.
        public void LoadImageFromPath(string path)
        {
            // LoadImage resizes the texture to the decoded image's own dimensions, so the 2x2
            // starting size does not matter.
            var photo = new Texture2D(2, 2);
            if (!File.Exists(path) || !photo.LoadImage(File.ReadAllBytes(path)))
            {
                Debug.LogError("Couldn't load image " + path);
                return;
            }
            MontageController.sm.SetBackground(photo);
        }
    }
}

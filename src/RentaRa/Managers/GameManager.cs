using System;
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

        // Loads a photo file as the montage background.
        public void LoadImageFromPath(string path)
        {
            throw new NotImplementedException();
        }
    }
}

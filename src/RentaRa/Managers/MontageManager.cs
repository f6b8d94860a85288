using System;
using RentaRa.UI.Montage;
using UnityEngine;

namespace RentaRa.Managers
{
    /// <summary>
    /// Entry point to the montage scene's parts.
    /// </summary>
    public class MontageManager : MonoBehaviour
    {
        public static MontageManager Instance;

        [SerializeField] private CanvasMontage canvasMontage;
        public GridControl gridControl;
        public ObjInstanciation objInstanciation;

        public CanvasMontage CanvasMontage => canvasMontage;

        public bool DisplayAvatar
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        private void Awake()
        {
            Instance = this;
        }

        public void PlayDestroyParticles()
        {
            throw new NotImplementedException();
        }
    }
}

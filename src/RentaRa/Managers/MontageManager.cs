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
        [SerializeField] private GameObject avatar;
        [SerializeField] private GameObject destroyParticles;

        public CanvasMontage CanvasMontage => canvasMontage;

        // The human figure shown beside the objects for scale.
        public bool DisplayAvatar
        {
            get => avatar.activeSelf;
            set => avatar.SetActive(value);
        }

        private void Awake()
        {
            Instance = this;
        }

        // The particle effect plays each time its object is enabled.
        public void PlayDestroyParticles()
        {
            destroyParticles.SetActive(false);
            destroyParticles.SetActive(true);
        }
    }
}

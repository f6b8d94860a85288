using UnityEngine;

namespace RentaRa.Managers
{
    /// <summary>
    /// The grid shown over the montage.
    /// </summary>
    public class GridControl : MonoBehaviour
    {
        [SerializeField] private GameObject grid;

        public void ChangeGridVisibility(bool visible)
        {
            grid.SetActive(visible);
        }
    }
}

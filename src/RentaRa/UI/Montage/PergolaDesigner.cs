using UnityEngine;

namespace RentaRa.UI.Montage
{
    /// <summary>
    /// The pergola designer panel, shown over the montage.
    /// </summary>
    public class PergolaDesigner : MonoBehaviour
    {
        public bool IsOpened()
        {
            return gameObject.activeSelf;
        }

        public void SetVisibility(bool visible)
        {
            gameObject.SetActive(visible);
        }
    }
}

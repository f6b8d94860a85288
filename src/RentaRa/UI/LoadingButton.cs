using UnityEngine;
using UnityEngine.UI;

namespace RentaRa.UI
{
    /// <summary>
    /// A button that can show a loading state.
    /// </summary>
    public class LoadingButton : MonoBehaviour
    {
        [SerializeField] private Button button;
        [SerializeField] private GameObject loadingIcon;

        public void SetLoading(bool isLoading, bool isInteractable)
        {
            loadingIcon.SetActive(isLoading);
            button.interactable = isInteractable;
        }
    }
}

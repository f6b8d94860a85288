using UnityEngine;

namespace RentaRa.UI
{
    /// <summary>
    /// Base of the modal windows: a panel shown over the screen until it is closed.
    /// </summary>
    public class ModalBase : MonoBehaviour
    {
        // Nothing to set up here; modals with their own controls wire them.
        protected virtual void Start()
        {
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
            transform.SetAsLastSibling();
        }

        public virtual void Close()
        {
            gameObject.SetActive(false);
        }
    }
}

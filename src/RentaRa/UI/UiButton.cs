/*
 * Wraps one serialized Button, handing it out and switching whether it takes clicks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RentaRa.UI
{
    public class UiButton : MonoBehaviour
    {
        [SerializeField] private Button button;

        public Button GetButton()
        {
            return button;
        }

        public void MarkButtonInteractable(bool interactable)
        {
            button.interactable = interactable;
        }
    }
}

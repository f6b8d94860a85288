using TMPro;
using UnityEngine;

namespace RentaRa.Mode2d
{
    public class PointOfViewSelectUI : SelectUiBase
    {
        [Space, SerializeField] private TMP_InputField nameInput;

        public void SetText(string text)
        {
            nameInput.text = text;
        }
    }
}

using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RentaRa.UI.Montage
{
    /// <summary>
    /// A button of the library menus: label, optional icon, selection state.
    /// </summary>
    public class ButtonInfo : MonoBehaviour
    {
        [SerializeField] private Button button;
        [SerializeField] private TMP_Text label;
        [SerializeField] private Image icon;
        [SerializeField] private Transform arrow;
        [SerializeField] private GameObject selectedFrame;

        public Button Button => button;

        public void SetInfo(string text)
        {
            label.text = text;
            // Named after its label, so a user can click it by name.
            name = text;
        }

        public void SetInfo(string text, Sprite icon)
        {
            SetInfo(text);
            this.icon.sprite = icon;
        }

        // indexes: the library path of the button's item; nothing reads it back.
        public void SetInfo(string text, List<int> indexes)
        {
            SetInfo(text);
        }

        public string GetText()
        {
            return label.text;
        }

        public void SetSelectedState(bool isSelected)
        {
            selectedFrame.SetActive(isSelected);
        }

        // The arrow points down while the button's menu is open.
        public void RotateIcon(bool isOpened)
        {
            arrow.localEulerAngles = new Vector3(0, 0, isOpened ? -90 : 0);
        }
    }
}

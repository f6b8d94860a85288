using System;
using System.Collections.Generic;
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

        public Button Button => button;

        public void SetInfo(string text)
        {
            throw new NotImplementedException();
        }

        public void SetInfo(string text, Sprite icon)
        {
            throw new NotImplementedException();
        }

        // indexes: the library path of the button's item.
        public void SetInfo(string text, List<int> indexes)
        {
            throw new NotImplementedException();
        }

        public string GetText()
        {
            throw new NotImplementedException();
        }

        public void SetSelectedState(bool isSelected)
        {
            throw new NotImplementedException();
        }

        public void RotateIcon(bool isOpened)
        {
            throw new NotImplementedException();
        }
    }
}

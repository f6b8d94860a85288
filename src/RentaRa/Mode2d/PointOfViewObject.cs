using TMPro;
using UnityEngine;

namespace RentaRa.Mode2d
{
    /// <summary>
    /// A point-of-view marker on the DP2 site plan, with its name.
    /// </summary>
    public class PointOfViewObject : ShapeDP
    {
        [SerializeField] private TMP_Text label;

        public string GetText()
        {
            return label.text;
        }

        public void SetText(string text)
        {
            label.text = text;
        }

        public override void SetSelectedState(bool isSelected)
        {
            base.SetSelectedState(isSelected);
            if (isSelected)
                Tab_DP2.Instance.UpdatePointDeVueUiData(label.text);
        }

        // The position is already set by the spawn; only the name is left.
        public void SetSavedData(DataContainer.PointOfViewData data)
        {
            SetText(data.text);
        }
    }
}

/*
 * Panel for point-of-view markers. Its name field renames the selected shape when that shape is a
 * point of view, and its add button spawns a white marker and starts the add button flashing.
 */
using TMPro;
using UnityEngine;

namespace RentaRa.Mode2d
{
    public class PointOfViewSelectUI : ShapeSelectUi
    {
        [Space, SerializeField] private TMP_InputField nameInput;

        protected override void Start()
        {
            base.Start();
            // Typing renames the selected point of view.
            nameInput.onValueChanged.AddListener(value =>
            {
                // The type pattern skips other selected shapes and a null selection.
                if (Tab_DP2.Instance.GetSelectedShape() is PointOfViewObject pointOfView)
                    pointOfView.SetText(value);
            });
        }

        // A point of view has no palette.
        protected override void OnAddButtonPressed()
        {
            Tab_DP2.Instance.SpawnShape(ShapeType, Color.white);
            FlashAddButton();
        }

        public void SetText(string text)
        {
            nameInput.text = text;
        }
    }
}

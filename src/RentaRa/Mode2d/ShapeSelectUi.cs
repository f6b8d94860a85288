/*
 * Panel for one shape type that adds shapes, deletes the selected shape and recolors it through
 * the Tab_DP2 singleton. Start wires the add and delete buttons, and OnEnable and OnDisable attach
 * and detach the color handler. Select and DeSelect override SelectUiBase to toggle the indicator,
 * the delete button and the color input. They also set _isSelected, which decides whether a color
 * pick recolors the current shape.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RentaRa.Mode2d
{
    public class ShapeSelectUi : SelectUiBase
    {
        [SerializeField] protected PdfInnerRect pdfInnerRect;
        [Space]
        [SerializeField] protected Button addButton;
        [SerializeField] protected Button deleteButton;
        [SerializeField] protected ShapesColorInputs colorInput;
        [Space]
        [SerializeField] protected GameObject selectIndicator;

        protected virtual void Start()
        {
            addButton.onClick.AddListener(() => { OnAddButtonPressed(); });

            deleteButton.onClick.AddListener(() => { OnDeleteButtonPressed(); });
        }

        /// <summary>
        /// Pairing this with the removal in OnDisable stops a disabled panel from reacting to color
        /// picks and avoids adding a second handler when the panel is re-enabled.
        /// </summary>
        private void OnEnable()
        {
            if (colorInput != null)
            {
                colorInput.onColorChanged += OnColorChanged;
            }
        }

        private void OnDisable()
        {
            if (colorInput != null)
            {
                colorInput.onColorChanged -= OnColorChanged;
            }
        }

        protected virtual void OnAddButtonPressed()
        {
            // The new shape takes the picker's current color, or white when no button is selected.
            Tab_DP2.Instance.SpawnShape(ShapeType, colorInput.GetSelectedColor());
            FlashAddButton();
        }

        protected virtual void OnDeleteButtonPressed()
        {
            Tab_DP2.Instance.DeleteSelectedShape();
        }

        private void OnColorChanged(Color color)
        {
            // Recolors only while this panel holds a selection; otherwise the pick just sets the
            // color used by the next added shape.
            if (_isSelected)
            {
                Tab_DP2.Instance.ChangeShapeColor(color);
            }
        }

        public override void Select(ShapeDP shapeDP)
        {
            _isSelected = true;
            selectIndicator.SetActive(true);

            if (deleteButton != null)
            {
                deleteButton.gameObject.SetActive(true);
            }

            if (colorInput != null)
            {
                colorInput.SetInteractable(true);

                // With no shape, the picker keeps its current color; otherwise it moves to the
                // shape's color if a button matches.
                if (shapeDP != null)
                {
                    colorInput.TrySelectColor(shapeDP.GetColor());
                }
            }
        }

        public override void DeSelect()
        {
            _isSelected = false;
            selectIndicator.SetActive(false);
            if (deleteButton != null)
            {
                deleteButton.gameObject.SetActive(false);
            }

            // Ends any flashing started by an earlier add.
            StopFlashingAddButton();

            if (colorInput != null)
            {
                colorInput.SetInteractable(false);
            }
        }
    }
}

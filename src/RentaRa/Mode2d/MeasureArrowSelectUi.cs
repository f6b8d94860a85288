/*
 * Runs the measure arrow panel. The add button spawns a white measure arrow through Tab_DP2 and
 * flashes, and the delete button removes the selected shape. The auto-size toggle and the size
 * field pass their values to the selected shape, but only when it has a MeasureArrowShape. Select
 * and DeSelect only show or hide the indicator and the delete button, and DeSelect also stops the
 * flash and clears the size field.
 */
using System;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RentaRa.Mode2d
{
    public class MeasureArrowSelectUi: SelectUiBase
    {
        private bool _autoSize = true;
        
        [Space,SerializeField] private Button addButton;
        [SerializeField] private Button deleteButton;
        
        [SerializeField] private TMP_InputField sizeInput;
        
        [SerializeField] private Toggle autoSizeToggle;

        [Space,SerializeField] private GameObject selectIndicator;

        void Start()
        {
            addButton.onClick.AddListener((() =>
            {
                Tab_DP2.Instance.SpawnShape(ShapeType.MeasureArrow, Color.white);
                FlashAddButton();
            }));
            
            deleteButton.onClick.AddListener((() =>
            {
                Tab_DP2.Instance.DeleteSelectedShape();
            }));

            // The stored flag follows the toggle even when no arrow is selected.
            autoSizeToggle.onValueChanged.AddListener(isOn =>
            {
                _autoSize = isOn;

                ShapeDP selectedShape = Tab_DP2.Instance.GetSelectedShape();

                if (selectedShape != null)
                {
                    MeasureArrowShape shape = selectedShape.GetComponent<MeasureArrowShape>();

                    if (shape != null)
                    {
                        shape.SetAutoSize(_autoSize);
                    }
                }
            });
            
            sizeInput.onValueChanged.AddListener(value =>
            {
                ShapeDP selectedShape = Tab_DP2.Instance.GetSelectedShape();
                if (selectedShape != null)
                {
                    MeasureArrowShape shape = selectedShape.GetComponent<MeasureArrowShape>();
                    if (shape != null)
                    {
                        float floatValue;
                        // Edits are ignored while the add button flashes. An empty or non-numeric
                        // entry fails TryParse and leaves the arrow as it is, and that includes
                        // the empty text that DeSelect writes.
                        if (float.TryParse(value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue) && !_isFlashing)
                        {
                            shape.SetLength(floatValue);
                        }
                    }
                }
            });
        }

        public override void Select(ShapeDP shapeDP)
        {
            _isSelected = true;
            selectIndicator.SetActive(true);
            deleteButton.gameObject.SetActive(true);
        }

        public override void DeSelect()
        {
            _isSelected = false;
            selectIndicator.SetActive(false);
            deleteButton.gameObject.SetActive(false);
            StopFlashingAddButton();

            SetText("");
        }

        public void SetText(string value)
        {
            Debug.Log("Setting MeasureArrow size text to: " + value);
            // Assigning text raises the field's onValueChanged, so a number set here reaches
            // SetLength of the selected arrow.
            sizeInput.text = value;
        }

        public void SetAutoSizing(bool autoSizing)
        {
            // Setting isOn raises onValueChanged when the value changes, which runs the toggle
            // listener on the selected arrow.
            autoSizeToggle.isOn = autoSizing;
        }
    }
}

/*
 * Panel for rectangles: the width and length fields resize the selected shape one dimension at a
 * time, and a toggle shows or hides its size text. The panel also shows a shape's current values
 * without sending changes back to the shape.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RentaRa.Mode2d
{
    public class RectangleShapeSelectUi : ShapeSelectUi
    {
        [Space, SerializeField] private TMP_InputField widthInput;
        [SerializeField] private TMP_InputField lengthInput;
        [SerializeField] private Toggle measurementToggle;

        protected override void Start()
        {
            base.Start();

            widthInput.onValueChanged.AddListener(value => ApplyToSelectedShape(value, (shape, width) => shape.SetWidth(width)));
            lengthInput.onValueChanged.AddListener(value => ApplyToSelectedShape(value, (shape, length) => shape.SetLength(length)));
            measurementToggle.onValueChanged.AddListener(isOn =>
            {
                // Reaches a shape only while this panel is selected, and expects the selected
                // shape to have a StandardShape.
                if (_isSelected)
                {
                    Tab_DP2.Instance.GetSelectedShape().GetComponent<StandardShape>().SetSizeTextState(isOn);
                }
            });
        }

        /// <summary>
        /// A new rectangle takes the size shown in the panel, as a new line takes its thickness.
        /// </summary>
        public override void AddShapeProperties(ShapeDP shapeDP)
        {
            // If either field fails to parse, for example when it is empty, the new shape keeps
            // the size of its prefab.
            if (TryParseValue(widthInput.text, out float width) && TryParseValue(lengthInput.text, out float length))
            {
                shapeDP.GetComponent<StandardShape>().SetWidthLength(width, length);
            }
        }

        // Shown without notifying, so showing a size never resizes the shape.
        public void SetWidthLengthValue(float width, float length, bool isTextEnabled)
        {
            // F1 rounds to one decimal, so 2.46 shows as 2.5.
            widthInput.SetTextWithoutNotify(width.ToString("F1"));
            lengthInput.SetTextWithoutNotify(length.ToString("F1"));
            measurementToggle.SetIsOnWithoutNotify(isTextEnabled);
        }
    }
}

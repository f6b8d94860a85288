using System.Globalization;
using TMPro;
using UnityEngine;

namespace RentaRa.Mode2d
{
    // this script is added to the line window from the line button.
    // it adds the line specific UI functions where the normal DrawingPanel base class does not have them
    // keeps the drawing panel class cleaner
    public class LineShapeSelectUi : ShapeSelectUi
    {
        /// <summary>
        /// Thickness is kept between thicknessRange.x and thicknessRange.y, 0.25 to 5 by default,
        /// both in the input handler and when a new line is spawned.
        /// </summary>
        [Space, SerializeField] private TMP_InputField thicknessIF;
        [SerializeField] private Vector2 thicknessRange = new Vector2(0.25f, 5f);

        protected override void Start()
        {
            base.Start();

            thicknessIF.text = "1";

            thicknessIF.onValueChanged.AddListener(value =>
            {
                if (string.IsNullOrEmpty(value)) return;

                // A comma is turned into a dot so "1,5" parses like "1.5", whatever the system's
                // culture. Anything else that is not a number, such as a lone "-" or ".", is left
                // in the field until it is one.
                if (!float.TryParse(value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out float rawValue)) return;

                float val = Mathf.Clamp(rawValue, thicknessRange.x, thicknessRange.y);

                // Clamping to a positive lower bound keeps val above zero, so this check only
                // matters if thicknessRange.x is set to zero or below.
                if (val > 0)
                {
                    ShapeDP selectedShape = Tab_DP2.Instance.GetSelectedShape();

                    if (selectedShape != null)
                    {
                        LineShape line = selectedShape.GetComponent<LineShape>();
                        if (line != null)
                        {
                            // Only a selected line is changed. With nothing selected, the typed
                            // value waits in the field and AddShapeProperties applies it to the
                            // next spawned line.
                            line.SetLineThickness(val);
                        }
                    }
                }

                // update the value in the UI if it is not in the valid range
                if (rawValue < 0 || rawValue > thicknessRange.y)
                    thicknessIF.text = val.ToString();
            });
        }


        protected override void OnAddButtonPressed()
        {
            Tab_DP2.Instance.SpawnShape(ShapeType, colorInput.GetSelectedColor());
            FlashAddButton();
        }

        // override the add to apply to the local objects variables and not the drawing panel variables
        public override void AddShapeProperties(ShapeDP shapeDP)
        {
            LineShape line = shapeDP.GetComponent<LineShape>();
            // The field text is parsed again so a newly spawned line takes whatever thickness is
            // currently typed, clamped the same way as in the input handler; with no number typed
            // the line keeps its own.
            if (line != null && float.TryParse(thicknessIF.text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out float thickness))
            {
                thickness = Mathf.Clamp(thickness, thicknessRange.x, thicknessRange.y);
                line.SetLineThickness(thickness);
            }
        }

        // method needed to adjust how the drawing panel does it
        public void SetInputFieldValue(float value)
        {
            // This writes the text directly, so it fires onValueChanged and goes through the same
            // clamping and selected-line update as typing.
            thicknessIF.text = value.ToString();
        }
    }
}

/*
 * Panel for circles, where one diameter field sets both the width and the length of the selected
 * shape. A new circle takes the typed diameter only if it parses.
 */
using TMPro;
using UnityEngine;

namespace RentaRa.Mode2d
{
    public class CircleShapeSelectUi : ShapeSelectUi
    {
        [Space, SerializeField] private TMP_InputField diameterInput;

        protected override void Start()
        {
            base.Start();

            diameterInput.onValueChanged.AddListener(value =>
                ApplyToSelectedShape(value, (shape, diameter) => shape.SetWidthLength(diameter, diameter)));
        }

        public override void AddShapeProperties(ShapeDP shapeDP)
        {
            if (TryParseValue(diameterInput.text, out float diameter))
            {
                shapeDP.GetComponent<StandardShape>().SetWidthLength(diameter, diameter);
            }
        }

        public void SetDiameterInputFieldValue(float diameter)
        {
            // Shown to one decimal without notifying, so showing a circle's size never resizes it.
            diameterInput.SetTextWithoutNotify(diameter.ToString("F1"));
        }
    }
}

using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace RentaRa.Mode2d
{
    /// <summary>
    /// Panel of one shape type in the DP2 tool bar: add button, selection state.
    /// </summary>
    public class SelectUiBase : MonoBehaviour
    {
        [SerializeField] private ShapeType shapeType;
        [SerializeField] private Graphic addButtonGraphic;
        [SerializeField] private Color flashColor = new Color(1f, 0.75f, 0.2f);

        protected bool _isSelected;
        protected bool _isFlashing;

        private Color _addButtonColor;
        private Coroutine _flashRoutine;

        public ShapeType ShapeType => shapeType;

        public virtual void Select(ShapeDP shapeDP)
        {
            _isSelected = true;
        }

        public virtual void DeSelect()
        {
            _isSelected = false;
            StopFlashingAddButton();
        }

        public virtual void AddShapeProperties(ShapeDP shapeDP)
        {
            // Only panels with settings of their own (line thickness, sizes) give them to a new shape.
        }

        protected void FlashAddButton()
        {
            StopFlashingAddButton();
            _isFlashing = true;
            _addButtonColor = addButtonGraphic.color;
            _flashRoutine = StartCoroutine(FlashRoutine());
        }

        private IEnumerator FlashRoutine()
        {
            while (true)
            {
                addButtonGraphic.color = addButtonGraphic.color == flashColor ? _addButtonColor : flashColor;
                yield return new WaitForSeconds(0.4f);
            }
        }

        public void StopFlashingAddButton()
        {
            if (!_isFlashing)
                return;
            _isFlashing = false;
            StopCoroutine(_flashRoutine);
            addButtonGraphic.color = _addButtonColor;
        }

        // A typed number, with a comma or a dot.
        protected static bool TryParseValue(string value, out float result)
        {
            return float.TryParse(value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out result);
        }

        /// <summary>
        /// A typed size acts on the selected shape only while this panel is selected.
        /// </summary>
        protected void ApplyToSelectedShape(string value, Action<StandardShape, float> apply)
        {
            if (_isSelected && TryParseValue(value, out float result))
            {
                apply(Tab_DP2.Instance.GetSelectedShape().GetComponent<StandardShape>(), result);
            }
        }

        public void ResetDefaultColor()
        {
            GetComponentInChildren<ShapesColorInputs>(true).ResetDefaultColor();
        }
    }
}

using System;
using UnityEngine;

namespace RentaRa.Mode2d
{
    /// <summary>
    /// Panel of one shape type in the DP2 tool bar: add button, selection state.
    /// </summary>
    public class SelectUiBase : MonoBehaviour
    {
        [SerializeField] private ShapeType shapeType;

        protected bool _isSelected;
        protected bool _isFlashing;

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
            // Only panels with settings of their own (line thickness) give them to a new shape.
        }

        protected void FlashAddButton()
        {
            throw new NotImplementedException();
        }

        public void StopFlashingAddButton()
        {
            throw new NotImplementedException();
        }

        public void ResetDefaultColor()
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * Base component for a placed shape. It keeps a shape type, a selected flag and a stored color. It
 * reports the shape's size, world position and rotation from its transform, and subclasses may
 * override each of these virtual members.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RentaRa.Mode2d
{
    public class ShapeDP : MonoBehaviour
    {
        [SerializeField] public ShapeType shapeType;

        protected bool _isSelected;
        protected Color _selectedColor;

        public virtual void SetSelectedState(bool isSelected)
        {
            _isSelected = isSelected;
        }

        public virtual void OnDeleteButtonPressed()
        {
            // The tab's selection UI is cleared first because Unity's Destroy only removes the
            // object at the end of the frame.
            Tab_DP2.Instance.UnSelectShapeUi();
            Destroy(gameObject);
        }

        public virtual void SetColor(Color color)
        {
            _selectedColor = color;
        }

        public virtual Color GetColor()
        {
            return _selectedColor;
        }

        public virtual Vector2 GetSizeDelta()
        {
            // Fetches the RectTransform on every call, so the shape's object must carry one.
            return GetComponent<RectTransform>().sizeDelta;
        }

        public virtual Vector3 GetPosition()
        {
            return transform.position;
        }

        public virtual Vector3 GetRotationEulerAngles()
        {
            return transform.eulerAngles;
        }
    }
}

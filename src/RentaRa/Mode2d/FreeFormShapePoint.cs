/*
 * Drags a UI point with the left mouse button and asks its parent shape to delete it on a right
 * click. Each frame, Update polls the mouse: a left press over the point selects it and raises
 * OnPointStartMove, a held button moves it and raises OnPointMoved, and release raises
 * OnPointEndMove. SetupCanMove must run first to enable dragging and supply the camera and
 * bounding rect.
 */
using System;
using UnityEngine;

namespace RentaRa.Mode2d
{
    public class FreeFormShapePoint : MonoBehaviour
    {
        public event Action OnPointMoved;
        public event Action OnPointEndMove;
        public event Action OnPointStartMove;

        [SerializeField] private RectTransform rectTransform;
        [SerializeField] private ShapeType shapeType;

        /// <summary>
        /// Stays false until SetupCanMove runs, so points never drag before setup.
        /// </summary>
        private bool _canMove;
        private Camera _canvasCamera;
        private RectTransform _parentRect;
        /// <summary>
        /// Carries the press-time hit test across frames, so a fast drag keeps moving the point
        /// even after the cursor leaves its rect.
        /// </summary>
        private bool _isSelected;

        public RectTransform RectTransform => rectTransform;

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                _isSelected = RectTransformUtility.RectangleContainsScreenPoint(rectTransform, Input.mousePosition, _canvasCamera);
                if(_isSelected) 
                    OnPointStartMove?.Invoke();
            }
            
            // Outside the parent rect the point freezes at its last position, and it follows again
            // once the cursor returns while the button is still held.
            if (_canMove && Input.GetMouseButton(0) && _isSelected && IsPointInSideParentrect(Input.mousePosition))
            {
                Vector2 mousePosition = _canvasCamera.ScreenToWorldPoint(Input.mousePosition);
                // The point keeps its depth, the canvas plane's.
                transform.position = new Vector3(mousePosition.x, mousePosition.y, transform.position.z);
                OnPointMoved?.Invoke();
            }

            if (Input.GetMouseButtonUp(0))
            {
                if(_isSelected)
                    OnPointEndMove?.Invoke();
                // Cleared on every left release, so the next drag needs a fresh press on the
                // point.
                _isSelected = false;
            }
            
            if (Input.GetMouseButtonUp(1))
            {
                if (RectTransformUtility.RectangleContainsScreenPoint(rectTransform, Input.mousePosition, _canvasCamera))
                {  
                    // Any other shape type ignores the right click.
                    switch (shapeType)
                    {
                        case ShapeType.FreeForm:
                            GetComponentInParent<FreeFormShape>().RemovePointRequest(this);
                            break;
                        case ShapeType.Line:
                            GetComponentInParent<LineShape>().RemovePointRequest(this);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Also supplies the camera that later hit tests and the screen-to-world conversion use.
        /// </summary>
        public void SetupCanMove(Camera canvasCamera, RectTransform parentRect)
        {
            _parentRect = parentRect;
            _canvasCamera = canvasCamera;
            _canMove = true;
        }

        private bool IsPointInSideParentrect(Vector3 point)
        {
            return RectTransformUtility.RectangleContainsScreenPoint(_parentRect, Input.mousePosition, _canvasCamera);
        }
    }
}

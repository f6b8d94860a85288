using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UIElements;

namespace RentaRa.Mode2d.GeoLocation
{
    /// <summary>
    /// Unity component for controlling a map image UI element.
    /// Handles map dragging and zooming within a container using mouse input and RawImage controls.
    /// </summary>
    public class GeoMapUiController : MonoBehaviour
    {
        /// <summary>
        /// RectTransform that contains the map image and defines the visible area for dragging map.
        /// </summary>
        [SerializeField] private RectTransform mapContainer;

        /// <summary>
        /// RectTransform of the map image (RawImage) that will be transformed.
        /// </summary>
        [SerializeField] private RectTransform mapRect;

        /// <summary>
        /// RawImage used to display the map.
        /// </summary>
        [SerializeField] private RawImage rawImage;

        /// <summary>
        /// The parent canvas containing the map UI components.
        /// </summary>
        [SerializeField] private Canvas parentCanvas;
        
        /// <summary>
        /// Toggles if zooming is allowed through the mouse wheel.
        /// </summary>
        [Space]
        [SerializeField] private bool zoomEnabled;
        
        /// <summary>
        /// Controls sensitivity to zoom feature for UI version
        /// </summary>
        [SerializeField] private float zoomSpeed = 0.5f;
        
        /// <summary>
        /// Controls minimum zoom feature for UI version
        /// </summary>
        [SerializeField] private float minZoom= 0.5f;
        
        /// <summary>
        /// Controls maximum zoom feature for UI version
        /// </summary>
        [SerializeField] private float maxZoom = 2f;

        /// <summary>
        /// The default size of the map image in UI units.
        /// </summary>
        private Vector2 defaultImageSize = new Vector2(2191f,2375f);

        /// <summary>
        /// The current scale factor of the map image.
        /// </summary>
        private float currentScaleValue = 1;

        /// <summary>
        /// Tracks whether mouse is down for map dragging.
        /// </summary>
        private bool _isMouseDown = false;
        
        /// <summary>
        /// Last recorded mouse position for calculating drag movement.
        /// </summary>
        private Vector2 _lastMousePosition;
        
        /// <summary>
        /// Stores the map's anchored position for restoration after texture change.
        /// </summary>
        private Vector3 _savedAnchorPosition = Vector3.zero;
        /// <summary>
        /// Kept apart from _savedAnchorPosition because a deliberately saved zero position must
        /// still count as saved.
        /// </summary>
        private bool _hasSavedAnchorPosition =  false;
        
        private void Start()
        {
            // MousePressed and HandleZoom read parentCanvas.worldCamera every frame, so the canvas
            // has to be resolved before the first Update.
            if (parentCanvas == null)
            {
                parentCanvas = GetComponentInParent<Canvas>();
            }
        }
        
        private void Update()
        {
            // Press, hold and release are checked in this order. In the press frame MouseDown then
            // sees a zero delta, and a release still lets that frame's drag step apply first.
            // Either the left or right button drags.
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
            {
                MousePressed();
            }

            if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
            {
                MouseDown();
            }

            if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
            {
                MouseUp();
            }
            
            if (zoomEnabled)
            {
                HandleZoom();
            }
        }
        
        /// <summary>
        /// Retrieves the current texture assigned to the map RawImage.
        /// </summary>
        public Texture GetImageTexture()
        {
            return rawImage.texture;
        }
        
        /// <summary>
        /// Gets the RectTransform of the map image.
        /// </summary>
        public RectTransform GetImageRect()
        {
            return rawImage.rectTransform;
        }

        /// <summary>
        /// Sets the anchored position of the map image and saves it for restoration.
        /// </summary>
        public void SetImageAnchorPosition(Vector2 position)
        {
            // ChangeImageTexture restores this value after a texture swap.
            _hasSavedAnchorPosition = true;
            _savedAnchorPosition = position;
            rawImage.rectTransform.anchoredPosition = _savedAnchorPosition;
        }
        
        /// <summary>
        /// Gets the current anchored position of the map image.
        /// </summary>
        public Vector2 GetImageAnchorPosition()
        {
            return rawImage.rectTransform.anchoredPosition;
        }
        
        /// <summary>
        /// Changes the map image texture and updates the map rect size and position.
        /// Restores the saved anchor position if available.
        /// </summary>
        public void ChangeImageTexture(Texture2D texture2D)
        {
            // A null texture still clears the image, but size, position and scale are then left as
            // they were.
            rawImage.texture = texture2D;
            
            if(texture2D == null)
                return;

            // Zoom scales from the texture's pixel size. A 1024x768 texture at scale 1.5 becomes
            // 1536x1152.
            defaultImageSize = new Vector2(texture2D.width, texture2D.height);
            mapRect.sizeDelta = new Vector2(texture2D.width, texture2D.height);
            if (_hasSavedAnchorPosition)
            {
                mapRect.anchoredPosition = _savedAnchorPosition;
            }
            else
            {
                mapRect.anchoredPosition = Vector2.zero;
            }
            // Matches the sizeDelta just set, so the next zoom step starts from native size.
            currentScaleValue = 1;
        }
        
        /// <summary>
        /// Begins dragging the map if the mouse was pressed inside the map container.
        /// Stores the last mouse position for movement calculation.
        /// </summary>
        private void MousePressed()
        {
            // A press outside the container never starts a drag, so scrolling lists or panels
            // elsewhere leaves the map alone.
            bool dragging = RectTransformUtility.RectangleContainsScreenPoint(
                mapContainer,
                Input.mousePosition,
                parentCanvas.worldCamera
            );

            if (dragging)
            {
                _isMouseDown = true;
                _lastMousePosition = Input.mousePosition;
            }
            else
            {
                Debug.Log("Out of bounds");
            }
        }
        
        /// <summary>
        /// Updates the map position while dragging, applying boundary constraints.
        /// </summary>
        private void MouseDown()
        {
            if (_isMouseDown)
            {
                Vector2 mousePosition = Input.mousePosition;
                // The delta is in screen pixels and is applied directly as local units.
                Vector2 movementAmount = mousePosition - _lastMousePosition;
                _lastMousePosition = mousePosition;

                Vector3 finalPosition = mapRect.localPosition + new Vector3(movementAmount.x, movementAmount.y);
                // Bounds are in mapContainer's local space, so they match mapRect.localPosition
                // only when mapRect is its direct child. With centered pivots, an 800-wide
                // container and a 2000-wide map give x in [-600, 600], so map edges never move
                // inside the container.
                Vector3 boundaryLeftTop = mapContainer.rect.min - mapRect.rect.min;
                Vector3 boundaryRightBottom = mapContainer.rect.max - mapRect.rect.max;

                finalPosition.x = Mathf.Clamp(finalPosition.x, boundaryRightBottom.x, boundaryLeftTop.x);
                finalPosition.y = Mathf.Clamp(finalPosition.y, boundaryRightBottom.y, boundaryLeftTop.y);
                mapRect.localPosition = finalPosition;
            }
        }
        
        /// <summary>
        /// Ends map dragging.
        /// </summary>
        private void MouseUp() => _isMouseDown = false;
        
        /// <summary>
        /// Handles zooming the map image based on mouse scroll wheel input.
        /// Applies zoom limits and adjusts position to keep inside bounds.
        /// </summary>
        private void HandleZoom()
        {
            bool zoom = RectTransformUtility.RectangleContainsScreenPoint(
                mapContainer,
                Input.mousePosition,
                parentCanvas.worldCamera
            );

            if (zoom)
            {
                // Reads the Input Manager axis "Mouse ScrollWheel"; it is zero when the wheel is
                // idle.
                float scrollAmount = Input.GetAxis("Mouse ScrollWheel");

                if (scrollAmount != 0)
                {
                    // The scale step is scroll × zoomSpeed, the wheel's delta being per notch. For
                    // example, 0.1 × 0.5 adds 0.05.
                    currentScaleValue = Mathf.Clamp(currentScaleValue + scrollAmount * zoomSpeed, minZoom, maxZoom);
                    // Size is always derived from defaultImageSize, so scale stays absolute and
                    // repeated zooms never compound.
                    mapRect.sizeDelta =  defaultImageSize * currentScaleValue;

                    // Resizing can expose a container edge, so the position is re-clamped with the
                    // new size.
                    Vector3 newPosition = mapRect.localPosition;
                    Vector3 boundaryLeftTop = mapContainer.rect.min - mapRect.rect.min;
                    Vector3 boundaryRightBottom = mapContainer.rect.max - mapRect.rect.max;
                    newPosition.x = Mathf.Clamp(newPosition.x, boundaryRightBottom.x, boundaryLeftTop.x);
                    newPosition.y = Mathf.Clamp(newPosition.y, boundaryRightBottom.y, boundaryLeftTop.y);
                    mapRect.localPosition = newPosition;
                }
            }
        }
    }
}

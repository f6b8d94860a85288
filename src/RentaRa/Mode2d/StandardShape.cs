/*
 * Makes a selectable, draggable, rotatable and resizable 2D shape on a UI canvas and keeps its
 * on-screen size in step with the width and length values shown to the user. The visible shape is
 * shapeImageHolder; pointsHandlesHolder gets the same size, position and rotation, so the four
 * corner handles placed by PositionHandles always sit on the shape's corners. Update handles
 * left-button moves and right-button rotation, while EventTrigger callbacks on the corner handles
 * report resize drags. Pixel distances between handles become displayed values through the shared
 * scale in _lastScale, which OnEnable refreshes from Tab_DP2 and GeoLocationView before the shape
 * is rescaled. Saved data must be applied through SetSavedData before Start runs so that Start can
 * choose between showing handles and recomputing measurements.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System.Linq;
using RentaRa.Mode2d;
using RentaRa.Mode2d.GeoLocation;
using TMPro;

namespace RentaRa.Mode2d
{
    /// <summary>
    /// Shared selection state (_isSelected, _selectedColor, shapeType) comes from ShapeDP; this
    /// class adds the canvas interaction and measurement logic on top of it.
    /// </summary>
    public class StandardShape : ShapeDP
    {
        /// <summary>
        /// Screen-pixel distance the pointer must travel from its press point before a move or a
        /// handle drag takes effect.
        /// </summary>
        [Header("Settings")][SerializeField] private float dragThreshold = 5f;
        /// <summary>
        /// Degrees of rotation per pixel of right-button mouse travel per second; see the worked
        /// example in Update.
        /// </summary>
        [SerializeField] private float rotationSpeedValue = 15f;

        /// <summary>
        /// maxSize and minSize bound the holder sizeDelta only when size is set through
        /// SetAnchorDistanceWidth or SetAnchorDistanceLength.
        /// </summary>
        [Space]
        [SerializeField] private Vector2 maxSize = new Vector2(550, 600);
        [SerializeField] private Vector2 minSize = new Vector2(20, 20);

        [Space]
        [SerializeField] private Button deleteButton;
        [SerializeField] private RectTransform rectTransform;

        [Space]
        [SerializeField] private RectTransform shapeImageHolder;
        /// <summary>
        /// Mirrors shapeImageHolder in size, position and rotation; every code path that changes
        /// one holder changes the other too.
        /// </summary>
        [SerializeField] private RectTransform pointsHandlesHolder;
        
        [Header("Size Handles")]
        [SerializeField] private GameObject handlesHolders;
        [SerializeField] private EventTrigger topLeft;
        [SerializeField] private EventTrigger topRight;
        [SerializeField] private EventTrigger bottomLeft;
        [SerializeField] private EventTrigger bottomRight;
        
        /// <summary>
        /// The length and width labels exist only for rectangles; every method that touches them
        /// checks shapeType first.
        /// </summary>
        [Space]
        [SerializeField] private Transform lengthTextHolder;
        [SerializeField] private TMP_Text lengthText;
        [SerializeField] private Transform widthTextHolder;
        [SerializeField] private TMP_Text widthText;

        [Space]
        [SerializeField] private Image shapeImage;
        /// <summary>
        /// Shown only when the chosen colour, with alpha forced to 1, is pure white, so a white
        /// shape is still visible as an outline.
        /// </summary>
        [SerializeField] private GameObject outlineImage;
        
        private GraphicRaycaster _graphicRaycaster;
        private EventSystem _eventSystem;
        private Camera _canvasCamera;
        private RectTransform _parentRect;
        private float _cameraDistance;
        
        /// <summary>
        /// Resize-drag state captured in OnBeginDrag; _selectedAnchor and _selectedMultiplayer
        /// describe the grabbed corner relative to the shape's centre.
        /// </summary>
        private Vector2 _originalSizeDelta;
        private Vector2 _originalMousePosition;
        private Vector3 _originalMouseDragPosition;
        private Vector2 _selectedAnchor = Vector2.zero;
        
        private bool _canDrag;
        /// <summary>
        /// Pointer position minus the shape's local position at press time, so a move keeps the
        /// grab point under the cursor instead of snapping the centre to it.
        /// </summary>
        private Vector2 _originalOffset;

        private bool _isRightClicked;
        private Vector3 _mouseLastRightClickPos;

        private bool _isResizingShape;
        private Vector2 _selectedMultiplayer;
       
        private Vector2 _pointOriginalOffset = Vector2.zero;
        /// <summary>
        /// Conversion factor between handle pixel distance and displayed measurement; zero means
        /// OnEnable has not yet run.
        /// </summary>
        private float _lastScale;
        private float _width;
        private float _length;
        /// <summary>
        /// Set by SetSavedData; Start reads it, so it only matters when it is set before the first
        /// frame.
        /// </summary>
        private bool _isSaved;
        
        private bool _isTextEnabled;

        private Transform _selectedPointTransform;

        public float GetWidth()
        {
            return _width;
        }
        public float GetLength()
        {
            return _length;
        }

        public bool IsTextEnabled()
        {
            return _isTextEnabled;
        }
        
        /// <summary>
        /// Runs after the first OnEnable, so _parentRect is not yet available when OnEnable first
        /// runs; the zero _lastScale guard keeps OnEnable from using it then.
        /// </summary>
        private void Start()
        {
            _canvasCamera = GetComponentInParent<Canvas>().worldCamera;
            _cameraDistance = Vector3.Distance(_canvasCamera.transform.position, transform.position);
            _parentRect = transform.parent.GetComponent<RectTransform>();
            
            _graphicRaycaster = GetComponentInParent<GraphicRaycaster>();
            _eventSystem = EventSystem.current;
            
            // Each handle gets a Drag entry carrying its direction and BeginDrag/EndDrag entries
            // carrying an anchor and its own transform; OnBeginDrag recomputes the anchor from the
            // current corner position, because rotation can move a handle to another side of the
            // centre.
            AddEventTriggerOnDrag(topLeft, EventTriggerType.Drag, OnDrag, new Vector2(-1, 1));
            AddEventTrigger(topLeft, EventTriggerType.BeginDrag, OnBeginDrag, new Vector2(1,0), topLeft.transform);
            AddEventTrigger(topLeft, EventTriggerType.EndDrag,   OnEndDrag, new Vector2(0,0), topLeft.transform);
            
            AddEventTriggerOnDrag(topRight, EventTriggerType.Drag, OnDrag,new Vector2(1, 1));
            AddEventTrigger(topRight, EventTriggerType.BeginDrag, OnBeginDrag, new Vector2(0,0), topRight.transform);
            AddEventTrigger(topRight, EventTriggerType.EndDrag,   OnEndDrag, new Vector2(0,0), topRight.transform);
            
            AddEventTriggerOnDrag(bottomLeft, EventTriggerType.Drag, OnDrag, new Vector2(-1, -1));
            AddEventTrigger(bottomLeft, EventTriggerType.BeginDrag, OnBeginDrag, new Vector2(1,1), bottomLeft.transform);
            AddEventTrigger(bottomLeft, EventTriggerType.EndDrag, OnEndDrag, new Vector2(0,0), bottomLeft.transform);
            
            AddEventTriggerOnDrag(bottomRight, EventTriggerType.Drag, OnDrag, new Vector2(1, -1));
            AddEventTrigger(bottomRight, EventTriggerType.BeginDrag, OnBeginDrag, new Vector2(0,1), bottomRight.transform);
            AddEventTrigger(bottomRight, EventTriggerType.EndDrag, OnEndDrag, new Vector2(0,0), bottomRight.transform);
            
            // Handles must sit on the holder's corners before any measurement, because width and
            // length are read from the handle positions.
            PositionHandles();

            // A new shape starts with its handles visible; a loaded shape only recomputes width
            // and length, without pushing them to the Tab_DP2 UI.
            if (!_isSaved)
            {
                handlesHolders.gameObject.SetActive(true);
            }
            else
            {
                UpdateLengthAndWidthToNewSize(false);
            }
            
        }

        /// <summary>
        /// Recomputes the scale each time the object is enabled. For example, HundredValue 100 and
        /// dropdown value 50 give 100 / 0.5 = 200. An existing shape is rescaled only when a
        /// previous, different scale exists.
        /// </summary>
        private void OnEnable()
        {
            var value = GeoLocationView.Instance.GetDp2DropDownValue();

            float newScale = Tab_DP2.Instance.HundredValue / (value / 100f);

            if (_lastScale != 0 && _lastScale != newScale)
            {
                ResizeObjectToNewScale(newScale);
            }

            _lastScale = newScale;
        }

        /// <summary>
        /// Polls the mouse each frame: left button moves the selected shape and right button
        /// rotates it. Resize drags come from the handle EventTriggers instead.
        /// </summary>
        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                bool mouseOverChild = IsMouseOverChild();

                // A move is armed only when the shape is already selected and the press lands on
                // this object or one of its children.
                _canDrag = _isSelected && mouseOverChild;

                _originalMouseDragPosition = Input.mousePosition;
                
                RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    rectTransform.parent as RectTransform,
                    Input.mousePosition, _canvasCamera, out Vector2 localPoint
                );
                // The z component is dropped when stored in the Vector2 offset, so moves only
                // change x and y.
                _originalOffset = new Vector3(localPoint.x, localPoint.y,  transform.localPosition.z) - transform.localPosition;
            }
            
            // Moves are suppressed while a corner handle is being dragged, so one gesture never
            // both moves and resizes.
            if (Input.GetMouseButton(0) && !_isResizingShape)
            {
                // The pointer must stay inside the parent rect; leaving it freezes the shape until
                // the pointer comes back.
                if (_isSelected && _canDrag && RectTransformUtility.RectangleContainsScreenPoint(_parentRect, Input.mousePosition, _canvasCamera))
                {
                    if ((Input.mousePosition - _originalMouseDragPosition).magnitude > dragThreshold)
                    {
                        RectTransformUtility.ScreenPointToLocalPointInRectangle(
                            rectTransform.parent as RectTransform,
                            Input.mousePosition, _canvasCamera, out Vector2 localPoint
                        );
                        rectTransform.localPosition = localPoint - _originalOffset;
                    }
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                _canDrag = false;
            }


            // Rotation is armed only when the selected shape's image itself is right-clicked, not
            // just any child.
            if (Input.GetMouseButtonDown(1))
            {
                _isRightClicked = _isSelected && RectTransformUtility.RectangleContainsScreenPoint(shapeImage.rectTransform, Input.mousePosition, _canvasCamera);
                _mouseLastRightClickPos = Input.mousePosition;
                
                RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    rectTransform.parent as RectTransform,
                    Input.mousePosition, _canvasCamera, out Vector2 localPoint
                );
                _originalOffset = new Vector3(localPoint.x, localPoint.y,  transform.localPosition.z) - transform.localPosition;
            }
            
            if (Input.GetMouseButtonUp(1))
            {
                // Repositions the delete button once rotation ends, because the highest corner may
                // have changed.
                if (_isRightClicked)
                {
                    CalculateDeleteButtonPosition();
                }
                
                _isRightClicked = false;
            }
            
            // Rotates by the pointer travel since the last frame. For example, 10 px to the right
            // at deltaTime 0.016 and speed 15 gives 10 × 1 × 0.016 × 15 = 2.4 degrees about z.
            if (_isRightClicked && _mouseLastRightClickPos != Input.mousePosition)
            {
                var distance = Vector3.Distance(Input.mousePosition, _mouseLastRightClickPos);
                // Only horizontal direction sets the sign; movement with no rightward x change
                // rotates the negative way even when travel is mostly vertical.
                int multiplyer = Input.mousePosition.x > _mouseLastRightClickPos.x ? 1 : -1;
                Quaternion rotationArround = Quaternion.Euler(Vector3.forward  * distance * multiplyer * Time.deltaTime * rotationSpeedValue);

                // Both holders rotate together so the handles stay on the rotated corners.
                shapeImageHolder.localRotation *= rotationArround;
                pointsHandlesHolder.localRotation *= rotationArround;
                         
                _mouseLastRightClickPos = Input.mousePosition;

                // Resets the labels to world identity rotation so the measurement text stays
                // upright while the shape turns.
                if (shapeType == ShapeType.Rectangle)
                {
                    lengthText.transform.rotation = Quaternion.identity;
                    widthText.transform.rotation = Quaternion.identity;
                }
            }
        }
        
        /// <summary>
        /// Scales size and position by the new-to-old scale ratio. For example, going from 200 to
        /// 100 gives 0.5: the holder sizeDelta halves and the object moves halfway toward the
        /// parent's world position along the same direction.
        /// </summary>
        private void ResizeObjectToNewScale(float newScale)
        {
            if (_lastScale == 0)
            {
                return;
            }
            
            // The guard above prevents dividing by zero here.
            float scaleFactor = newScale / _lastScale;

            // The drawn shape is the image holder, with the handle holder kept on it.
            shapeImageHolder.sizeDelta = pointsHandlesHolder.sizeDelta = shapeImageHolder.sizeDelta * scaleFactor;
            shapeImageHolder.anchoredPosition = pointsHandlesHolder.anchoredPosition = shapeImageHolder.anchoredPosition * scaleFactor;
            
            // The parent's world position is the fixed point of the scaling, so shapes spread out
            // or draw in around it.
            Vector2 pivotPosition = _parentRect.position;
            Vector2 objectPosition = new Vector2(transform.position.x, transform.position.y);
            float distance = Vector3.Distance(objectPosition, pivotPosition);

            float newDistance = distance * scaleFactor;

            Vector2 direction = (objectPosition - pivotPosition).normalized;
            Vector2 newPosition = pivotPosition + (direction * newDistance);

            transform.position = new Vector3(newPosition.x, newPosition.y, transform.position.z);

            // Handles are re-placed because the holder corners moved.
            PositionHandles();
        }

        /// <summary>
        /// Measures the top edge for width and the left edge for length from handle local
        /// positions, then converts them. For example, 200 px at scale 2 gives 200 × 0.99 / 2 =
        /// 99.0, rounded to one decimal.
        /// </summary>
        private void UpdateLengthAndWidthToNewSize(bool changeUI = true)
        {
            Debug.Log($"Updating length and width for shape {shapeType}");
            _width = (float)System.Math.Round(Vector2.Distance(topLeft.transform.localPosition, topRight.transform.localPosition) * 0.99 / _lastScale, 1);
            _length = (float)System.Math.Round(Vector2.Distance(topLeft.transform.localPosition, bottomLeft.transform.localPosition) * 0.99 / _lastScale, 1);

            if (changeUI)
            {
                // A circle reports a single value, the larger of the two measured sides.
                if (shapeType == ShapeType.Circle)
                {
                    Tab_DP2.Instance.UpdateCircleUIData(Mathf.Max(_width, _length));
                }
                else if (shapeType == ShapeType.Rectangle)
                {
                    // The rectangle update also passes whether the length label is currently
                    // visible in the hierarchy.
                    Tab_DP2.Instance.UpdateRectangleUIData(_width, _length, lengthTextHolder.gameObject.activeInHierarchy);
                }
            }
            
            UpdateSizeText();

        }

        /// <summary>
        /// Inverts the conversion used in UpdateLengthAndWidthToNewSize. For example, width 99 at
        /// scale 2 gives 99 × 2 / 0.99 = 200 target pixels.
        /// </summary>
        public virtual void SetWidthLength(float width, float length)
        {
            // Handles are placed first so the current-distance measurement in the setters matches
            // the holder's real size.
            PositionHandles();
            
            _width = width;
            _length = length;

            // _width keeps the requested value even when clamping limits the actual size, so the
            // label shows the requested number.
            float targetPixelDistanceWidth = _width * _lastScale / 0.99f;
            SetAnchorDistanceWidth(targetPixelDistanceWidth);

            float targetPixelDistanceLength = _length * _lastScale / 0.99f;
            SetAnchorDistanceLength(targetPixelDistanceLength);
            
            UpdateSizeText();
        }

        /// <summary>
        /// Same conversion as SetWidthLength, for width only; it does not re-place handles first,
        /// so it relies on them already matching the holder.
        /// </summary>
        public virtual void SetWidth(float width)
        {
            _width = width;

            float targetPixelDistanceWidth = _width * _lastScale / 0.99f;
            SetAnchorDistanceWidth(targetPixelDistanceWidth);
            
            UpdateSizeText();
        }
        
        /// <summary>
        /// Length-only counterpart of SetWidth, with the same reliance on current handle positions.
        /// </summary>
        public virtual void SetLength(float length)
        {
            _length = length;

            float targetPixelDistanceLength = _length * _lastScale / 0.99f;
            SetAnchorDistanceLength(targetPixelDistanceLength);
            
            UpdateSizeText();
        }

        /// <summary>
        /// Non-rectangle shapes ignore this call and leave _isTextEnabled unchanged.
        /// </summary>
        public virtual void SetSizeTextState(bool isEnabled)
        {
            if (shapeType == ShapeType.Rectangle)
            {
                lengthTextHolder.gameObject.SetActive(isEnabled);
                widthTextHolder.gameObject.SetActive(isEnabled);
                _isTextEnabled = isEnabled;
            }
        }
        
        /// <summary>
        /// Scales the holder width by the ratio of target to current handle distance. For example,
        /// width 100 with a 100 px gap and a 200 px target gives 200, then clamps to 20–550.
        /// </summary>
        public void SetAnchorDistanceWidth(float targetDistance)
        {
            float currentDistance = Vector2.Distance(topLeft.transform.localPosition, topRight.transform.localPosition); 
            // The ratio keeps the result right even when handle distance and sizeDelta differ by a
            // canvas scale factor.
            float targetWidth =  Mathf.Clamp(shapeImageHolder.sizeDelta.x * (targetDistance / currentDistance), minSize.x, maxSize.x);
            
            var currentSizeDelta = shapeImageHolder.sizeDelta;
            currentSizeDelta.x = targetWidth;

            shapeImageHolder.sizeDelta = currentSizeDelta;
            pointsHandlesHolder.sizeDelta = currentSizeDelta;

            PositionHandles();
        }
        
        /// <summary>
        /// Length counterpart of SetAnchorDistanceWidth, measured along the left edge and clamped
        /// to 20–600 by default.
        /// </summary>
        public void SetAnchorDistanceLength(float targetDistance)
        {
            float currentDistance = Vector2.Distance(topLeft.transform.localPosition, bottomLeft.transform.localPosition); 
            float targetLength =  Mathf.Clamp(shapeImageHolder.sizeDelta.y * (targetDistance / currentDistance), minSize.y, maxSize.y);
            
            var currentSizeDelta = shapeImageHolder.sizeDelta;
            currentSizeDelta.y = targetLength;
            
            shapeImageHolder.sizeDelta = currentSizeDelta;
            pointsHandlesHolder.sizeDelta = currentSizeDelta;
            
            PositionHandles();
        }

        /// <summary>
        /// Showing the handles and placing the delete button go together, so a newly selected shape
        /// has its controls ready.
        /// </summary>
        public override void SetSelectedState(bool isSelected)
        {
            _isSelected = isSelected;
            handlesHolders.gameObject.SetActive(isSelected);

            if (isSelected)
            {
                CalculateDeleteButtonPosition();
            }
        }
        
        /// <summary>
        /// The fill keeps the alpha it was given; only the copy used for the white test and stored
        /// as the selected colour has alpha forced to 1.
        /// </summary>
        public override void SetColor(Color color)
        {
            shapeImage.color = color;
            color.a = 1;
            // Pure white, ignoring alpha, turns the outline on; any other colour hides it.
            outlineImage.SetActive(color == Color.white);
            _selectedColor = color;
        }

        /// <summary>
        /// Places the delete button at the corners' average x, one world unit above the highest
        /// corner, with its rotation reset so it stays upright on a rotated shape.
        /// </summary>
        private void CalculateDeleteButtonPosition()
        {
            var (highestPoint, centerPoint) = GetHighestPointPosition();

            deleteButton.transform.position = new Vector3(centerPoint.x, highestPoint.y + 1, deleteButton.transform.position.z);
            deleteButton.transform.rotation = Quaternion.identity;
        }

        (Vector3 highestPoint, Vector3 centerPoint) GetHighestPointPosition()
        {
            // The four handle world positions are the rotated corners, so the highest one changes
            // as the shape turns.
            List<Vector3> points = new()
            {
                topLeft.transform.position, topRight.transform.position,
                bottomLeft.transform.position, bottomRight.transform.position
            };

            // When two corners share the highest y, the first in list order wins because the
            // comparison is strict.
            Vector3 highestPoint = Vector3.zero;
            float highestY = float.MinValue;
            
            foreach (Vector3 point in points)
            {
                if (point.y > highestY)
                {
                    highestY = point.y;
                    highestPoint = point;
                }
            }

            Vector3 centerPoint = (points.Aggregate(Vector3.zero, (acc, point) => acc + point)) / points.Count;
            
            return (highestPoint, centerPoint);
        }

        /// <summary>
        /// Raycasts the canvas at the pointer and returns true if any hit is this shape's transform
        /// or one of its descendants, since IsChildOf also counts the transform itself.
        /// </summary>
        private bool IsMouseOverChild()
        {
            PointerEventData pointerData = new(_eventSystem)
            {
                position = Input.mousePosition
            };
            var raycastResults = new List<RaycastResult>();
            _graphicRaycaster.Raycast(pointerData, raycastResults);

            foreach (RaycastResult result in raycastResults)
            {
                if (result.gameObject.transform.IsChildOf(rectTransform))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// GetWorldCorners returns bottom-left, top-left, top-right and bottom-right in that order,
        /// which fixes which handle goes where.
        /// </summary>
        private void PositionHandles()
        {
            Vector3[] worldCorners = new Vector3[4];
            shapeImageHolder.GetWorldCorners(worldCorners);

            bottomLeft.transform.position = worldCorners[0];
            topLeft.transform.position = worldCorners[1];
            topRight.transform.position = worldCorners[2];
            bottomRight.transform.position = worldCorners[3];
        }
        
        /// <summary>
        /// Wraps the handler in a closure so each handle's Drag callback carries its own direction
        /// vector.
        /// </summary>
        private void AddEventTriggerOnDrag(EventTrigger trigger, EventTriggerType eventType, Action<BaseEventData, Vector2> action, Vector2 dragMultiplayer)
        {
            EventTrigger.Entry entry = new () { eventID = eventType };
            entry.callback.AddListener((data) => { action(data, dragMultiplayer); });
            trigger.triggers.Add(entry);
        }
        
        /// <summary>
        /// Same closure pattern for BeginDrag and EndDrag, binding an anchor and the handle's
        /// transform to the callback.
        /// </summary>
        private void AddEventTrigger(EventTrigger trigger, EventTriggerType eventType, Action<BaseEventData, Vector2, Transform> action, Vector2 anchor, Transform trans)
        {
            EventTrigger.Entry entry = new() { eventID = eventType };
            entry.callback.AddListener((data) => { action(data, anchor, trans); });
            trigger.triggers.Add(entry);
        }
        
        /// <summary>
        /// Starts a resize: captures the starting size and pointer, classifies the grabbed corner
        /// against the current centre, and raises _isResizingShape so Update stops moving the
        /// shape.
        /// </summary>
        public void OnBeginDrag(BaseEventData data, Vector2 anchor, Transform trans)
        {
            var pointerData = ((PointerEventData)data);
            _originalSizeDelta = rectTransform.sizeDelta;
            _originalMousePosition = pointerData.position;
            // The passed anchor is not used; the anchor comes from where the corner actually is
            // after any rotation.
            _selectedAnchor = CalculateAnchor(trans.position);
            
            _isResizingShape = true;
            _selectedMultiplayer = CalculateMultiplier(trans.position);
            _selectedPointTransform = trans;

            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                _selectedPointTransform.parent as RectTransform,
                Input.mousePosition, _canvasCamera, out Vector2 localPoint
            );
            // Grab offset in the handle's parent space, so the handle can follow the pointer
            // without jumping to its centre.
            _pointOriginalOffset = new Vector3(localPoint.x, localPoint.y, _selectedPointTransform.localPosition.z) - _selectedPointTransform.localPosition;

            Debug.Log($"{_selectedAnchor} : {_selectedMultiplayer}");
        }

        /// <summary>
        /// Ends a resize by lowering the flag, re-placing the delete button, recomputing and
        /// publishing width and length, and clearing the grabbed handle.
        /// </summary>
        public void OnEndDrag(BaseEventData data, Vector2 anchor, Transform trans)
        {
            _isResizingShape = false;
            CalculateDeleteButtonPosition();
            UpdateLengthAndWidthToNewSize();
            // With no grabbed handle, later Drag events on any handle do nothing.
            _selectedPointTransform = null;
        }
        
        /// <summary>
        /// Acts only between BeginDrag and EndDrag, when a grabbed handle exists and the pointer
        /// has passed the drag threshold.
        /// </summary>
        public void OnDrag(BaseEventData data, Vector2 dragMultiplier)
        {
            var pointerData = ((PointerEventData)data);

            if (_selectedPointTransform != null)
            {
                if ((pointerData.position - _originalMousePosition).magnitude > dragThreshold)
                {
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(
                        _selectedPointTransform.parent as RectTransform,
                        Input.mousePosition, _canvasCamera, out Vector2 localPoint
                    );
                    
                    // Pointer position in the handle's parent space minus the grab offset, which
                    // is where the handle would sit under the cursor.
                    Vector2 finalPoint = localPoint - _pointOriginalOffset;
                }
            }
        }
        
        /// <summary>
        /// Returns the signs of the corner's offset from the centre: right/up are +1 and left/down
        /// are -1, with points exactly on the centre line counting as left or down.
        /// </summary>
        private Vector2 CalculateMultiplier(Vector3 pointPosition)
        {
            List<Vector3> points = new List<Vector3>
            {
                topLeft.transform.position, topRight.transform.position,
                bottomLeft.transform.position, bottomRight.transform.position
            };

            Vector3 centerPoint = ComputeCentroid(points);
            
            if (pointPosition.y > centerPoint.y)
            {
                if (pointPosition.x > centerPoint.x)
                {
                    return new Vector2(1, 1);
                }
                return new Vector2(-1, 1);
            }

            if (pointPosition.x > centerPoint.x)
            {
                return new Vector2(1, -1);
            }
            
            return new Vector2(-1, -1);
        }
        
        /// <summary>
        /// Returns the opposite corner in 0–1 terms: a top-right corner gives (0,0), top-left gives
        /// (1,0), bottom-right gives (0,1) and bottom-left gives (1,1).
        /// </summary>
        private Vector2 CalculateAnchor(Vector3 pointPosition)
        {
            List<Vector3> points = new List<Vector3>
            {
                topLeft.transform.position, topRight.transform.position,
                bottomLeft.transform.position, bottomRight.transform.position
            };

            Vector3 centerPoint = ComputeCentroid(points);
            
            
            if (pointPosition.y > centerPoint.y)
            {
                if (pointPosition.x > centerPoint.x)
                {
                    return new Vector2(0, 0);
                }
                return new Vector2(1, 0);
            }

            if (pointPosition.x > centerPoint.x)
            {
                return new Vector2(0, 1);
            }
            
            return new Vector2(1, 1);
        }
        
        /// <summary>
        /// Averages x and y only; the returned z is always 0. Callers always pass the four corners,
        /// so the count is never zero.
        /// </summary>
        private Vector3 ComputeCentroid(List<Vector3> points)
        {
            float centerX = 0;
            float centerY = 0;

            foreach (var point in points)
            {
                centerX += point.x;
                centerY += point.y;
            }

            return new Vector3(centerX / points.Count, centerY / points.Count);
        }

        /// <summary>
        /// Formats each value with one decimal and a metre suffix, for example 99 becomes "99.0 m";
        /// other shape types have no labels to update.
        /// </summary>
        private void UpdateSizeText()
        {
            if (shapeType == ShapeType.Rectangle)
            {
                lengthText.text = _length.ToString("F1") + " m" ;
                widthText.text = _width.ToString("F1") + " m" ;
            }
        }
        
        /// <summary>
        /// These getters read shapeImageHolder, which carries the size, world position and rotation
        /// shared with the handle holder.
        /// </summary>
        public override Vector2 GetSizeDelta()
        {
            return shapeImageHolder.sizeDelta;
        }

        public override Vector3 GetPosition()
        {
            return shapeImageHolder.position;
        }
        
        public override Vector3 GetRotationEulerAngles()
        {
            return shapeImageHolder.eulerAngles;
        }

        /// <summary>
        /// Restores colour, world position, rotation and size onto both holders together, then
        /// marks the shape as loaded so Start recomputes measurements rather than showing handles.
        /// </summary>
        public void SetSavedData(DataContainer.StandardShapeData standardShape)
        {
            var colorValue = DataContainer.FormatBytesToVector3Static(standardShape.color);
            // A saved pure white loads with alpha 0, which hides the fill and leaves only the
            // outline that SetColor turns on for white.
            var colorAlpha = new Color(colorValue.x, colorValue.y, colorValue.z, 1) == Color.white ? 0f : 1f;
            SetColor(new Color(colorValue.x, colorValue.y, colorValue.z, colorAlpha));
            shapeImageHolder.position = pointsHandlesHolder.position = DataContainer.FormatBytesToVector3Static(standardShape.transformData.position);
            shapeImageHolder.localRotation = pointsHandlesHolder.localRotation = Quaternion.Euler(DataContainer.FormatBytesToVector3Static(standardShape.transformData.rotation));
            // The decoded Vector3 is narrowed to the Vector2 sizeDelta, dropping z.
            shapeImageHolder.sizeDelta = pointsHandlesHolder.sizeDelta = DataContainer.FormatBytesToVector3Static(standardShape.transformData.sizeDelta);

            _isSaved = true;
        }
        
        /// <summary>
        /// Rectangle overload: identical restore, plus the saved choice of whether the measurement
        /// labels are shown.
        /// </summary>
        public void SetSavedData(DataContainer.RectangleShapeData standardShape)
        {
            var colorValue = DataContainer.FormatBytesToVector3Static(standardShape.color);
            var colorAlpha = new Color(colorValue.x, colorValue.y, colorValue.z, 1) == Color.white ? 0f : 1f;
            SetColor(new Color(colorValue.x, colorValue.y, colorValue.z, colorAlpha));
            shapeImageHolder.position = pointsHandlesHolder.position = DataContainer.FormatBytesToVector3Static(standardShape.transformData.position);
            shapeImageHolder.localRotation = pointsHandlesHolder.localRotation = Quaternion.Euler(DataContainer.FormatBytesToVector3Static(standardShape.transformData.rotation));
            shapeImageHolder.sizeDelta = pointsHandlesHolder.sizeDelta = DataContainer.FormatBytesToVector3Static(standardShape.transformData.sizeDelta);

            // Runs before _isSaved is set; SetSizeTextState only touches the labels for
            // rectangles.
            SetSizeTextState(standardShape.showMeasurement);
            
            _isSaved = true;
        }
    }
}

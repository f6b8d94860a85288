/*
 * Draws a two-headed measuring arrow on a UI canvas and shows its length in metres. The length is
 * either computed from the distance between the two heads or typed in by hand. Start wires drag
 * events on the heads. Update handles placing the right head in add mode and dragging the whole
 * arrow by its body. OnEnable rescales the arrow when the map scale from Tab_DP2 and
 * GeoLocationView has changed. ResetBody rebuilds the body from the head positions, UpdateText
 * refreshes the label and pushes the value back through Tab_DP2, and the save methods turn
 * positions, mode and manual length into a DataContainer record and back.
 */
using System;
using System.Collections.Generic;
using RentaRa.Mode2d.GeoLocation;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Vector2 = UnityEngine.Vector2;

namespace RentaRa.Mode2d
{
    public class MeasureArrowShape : ShapeDP
    {
        [SerializeField] private Button deleteButton;
        
        [SerializeField] private TMP_Text measureText;
        
        [SerializeField] private RectTransform rectTransform;

        [Space,SerializeField] private RectTransform leftArrow;
        [SerializeField] private RectTransform rightArrow;
        [SerializeField] private RectTransform arrowBody;
        
        [SerializeField] private Image leftArrowImage;
        [SerializeField] private Image rightArrowImage;

        [SerializeField] private Color selectedColor;
        [SerializeField] private Color normalColor;

        [SerializeField] private float dragThreshold = 5f;
        [Space,SerializeField] private EventTrigger leftArrowEventTrigger;
        [SerializeField] private EventTrigger rightArrowEventTrigger;

        [Space, SerializeField] private List<UIRendererRectMask> uiMaskRenderers;
       
        /// <summary>
        /// Divisor that turns local distance into metres. It is set from the scale formula in
        /// OnEnable and stays 0 until the first OnEnable.
        /// </summary>
        private float _lastScale;

        private float _arrowPartsSize;
        
        private bool _isInAddMode;
        
        /// <summary>
        /// Holds the typed length in manual mode, or the last computed distance in auto mode.
        /// </summary>
        private float _currentLength;
        private bool _isAutoSize = true;
        
        private Camera _canvasCamera;
        private RectTransform _parentRect;
        
        /// <summary>
        /// True while a head is being dragged, which keeps Update from dragging the whole arrow at
        /// the same time.
        /// </summary>
        private bool _isPointMoving;

        /// <summary>
        /// Set only by a press on the body while the arrow is selected, and cleared on release.
        /// </summary>
        private bool _canDrag;
        private Vector3 _originalMouseDragPosition;
        private Vector2 _originalOffset;
        private GraphicRaycaster _graphicRaycaster;
        private UnityEngine.EventSystems.EventSystem _eventSystem;


        // Start is called before the first frame update
        void Start()
        {
            _canvasCamera = GetComponentInParent<Canvas>().worldCamera;
            _parentRect = rectTransform.parent.GetComponent<RectTransform>();

            _graphicRaycaster = GetComponentInParent<GraphicRaycaster>();
            _eventSystem = UnityEngine.EventSystems.EventSystem.current;

            // A head drag sets _isPointMoving on begin, moves that head on each drag event, and
            // clears the flag and replaces the delete button on end.
            AddEventTrigger(leftArrowEventTrigger, EventTriggerType.BeginDrag, OnStartPointDrag);
            AddEventTrigger(rightArrowEventTrigger, EventTriggerType.BeginDrag, OnStartPointDrag);

            AddEventTrigger(leftArrowEventTrigger, EventTriggerType.Drag, MoveLeftArrow);
            AddEventTrigger(rightArrowEventTrigger, EventTriggerType.Drag, MoveRightArrow);

            AddEventTrigger(leftArrowEventTrigger, EventTriggerType.EndDrag, OnEndPointDrag);
            AddEventTrigger(rightArrowEventTrigger, EventTriggerType.EndDrag, OnEndPointDrag);
        }

        private void OnEnable()
        {
            int scaleSelection = GeoLocationView.Instance.GetDp2DropDownValue();
            
            // For example, a HundredValue of 50 with a dropdown value of 200 gives 50 / 2 = 25.
            float newScale = Tab_DP2.Instance.HundredValue / (scaleSelection / 100f);
            
            // On the first enable _lastScale is still 0, so the value is only stored. Later
            // enables rescale the arrow only when the scale really changed.
            if (_lastScale != 0 && _lastScale != newScale)
            {
                ResizeObjectToNewScale(newScale);
            }
            
            _lastScale = newScale;

            UpdateText();
        }

        // Update is called once per frame
        void Update()
        {
            if (_isInAddMode)
            {
                // In add mode the first click inside the parent area fixes the arrow and places
                // the delete button. Until then the right head follows the cursor, but
                // MoveRightArrow only moves it while the arrow is selected.
                if (Input.GetMouseButtonDown(0))
                {
                    if (IsPointInSideRect(_parentRect))
                    {
                        _isInAddMode = false;
                        CalculateDeleteButtonPosition();
                    }
                }
                else
                {
                    if (IsPointInSideRect(_parentRect))
                    {
                        MoveRightArrow(null);
                    }
                }
            }
            else
            {
                if (Input.GetMouseButtonDown(0))
                {
                    if (_isSelected && !_isPointMoving) // Check if clicked inside RectTransform
                    {
                        // A press on the body records the screen point and the offset between the
                        // cursor and the arrow's local position, so the arrow does not jump to
                        // centre on the cursor.
                        if (IsPointInSideRect(arrowBody))
                        {
                            _canDrag = true;
                            _originalMouseDragPosition = Input.mousePosition;
                    
                            Vector2 localCursor;
                            RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent as RectTransform, Input.mousePosition, _canvasCamera, out localCursor);
                            _originalOffset = new Vector3(localCursor.x, localCursor.y, transform.localPosition.z) - transform.localPosition;
                        }
                        else
                        {
                            _canDrag = false;
                        }
                    }
                }
        
                if (Input.GetMouseButton(0) && _canDrag)
                {
                    if (_isSelected && !_isPointMoving)
                    {
                        // The arrow moves only while the cursor stays inside the parent area, and
                        // only after it has travelled more than dragThreshold screen pixels from
                        // the press. Before that a click does not nudge it.
                        if (RectTransformUtility.RectangleContainsScreenPoint(_parentRect, Input.mousePosition, _canvasCamera))
                        {
                            Vector2 distanceMoved = Input.mousePosition - _originalMouseDragPosition; // mouse is in screen space, _originalMouse is a screen point
                            if (distanceMoved.magnitude > dragThreshold)
                            {
                                Vector2 localCursor;
                                RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent as RectTransform, Input.mousePosition, _canvasCamera, out localCursor);
                                Vector3 newPosition = localCursor - _originalOffset; // maintains how far we grabbed the object from
                                
                                // The depth is forced to -1 on every drag step.
                                newPosition.z = -1;
                                
                                rectTransform.localPosition = newPosition;
                            }
                        }
                    }
                }
        
                if (Input.GetMouseButtonUp(0))
                {
                    _canDrag = false;
                }
            }
        }

        public void SetUIMaskRect(RectTransform uiMaskRectTransform)
        {
            // Hands the same mask rect to every listed mask renderer.
            foreach (var uiMaskRenderer in uiMaskRenderers)
            {
                uiMaskRenderer.uiMaskRectTransform = uiMaskRectTransform;
            }
        }

        public void SetAutoSize(bool isAutoSize)
        {
            _isAutoSize = isAutoSize;
            
            if (_isAutoSize)
            {
                // Adds _arrowPartsSize to the head-to-head local distance, multiplies by 0.99,
                // divides by _lastScale and rounds to 2 decimals. For example, a sum of 200 with
                // _lastScale 2 gives 99, shown as "99 m".
                float distance = (float)Math.Round((Vector2.Distance(leftArrow.transform.localPosition, rightArrow.transform.localPosition) + _arrowPartsSize) * 0.99 / _lastScale, 2);
				
                _currentLength = distance;

                measureText.text = distance + " m";
                
                if (Tab_DP2.Instance)
                {
                    Tab_DP2.Instance.UpdateMeasureArrowUIData(distance.ToString(), _isAutoSize);
                }
            }
        }

        public void SetLength(float length)
        {
            // In auto mode the typed length moves the heads, and in manual mode it only changes
            // the label.
            if (_isAutoSize)
            {
                // This is the inverse of the distance formula. For example, 99 m with _lastScale 2
                // gives 99 * 2 / 0.99 = 200 units of body width.
                float arrowDistance = (length * _lastScale) / 0.99f;
                
                Vector2 bodySize = arrowBody.sizeDelta;
                bodySize.x = arrowDistance;
                arrowBody.sizeDelta = bodySize;
                
                Vector3[] bodyCorners = new Vector3[4];
                arrowBody.GetWorldCorners(bodyCorners);
                
                // GetWorldCorners lists bottom-left, top-left, top-right and bottom-right, so
                // these are the middles of the body's left and right edges. The heads are moved
                // onto them.
                Vector3 leftEnd = (bodyCorners[0] + bodyCorners[1]) / 2;
                Vector3 rightEnd = (bodyCorners[2] + bodyCorners[3]) / 2;
                
                leftArrow.transform.position = new Vector3(leftEnd.x, leftEnd.y, leftArrow.transform.position.z);
                rightArrow.transform.position = new Vector3(rightEnd.x, rightEnd.y, rightArrow.transform.position.z);
                
                // The label is recomputed from the moved heads rather than copied from the input,
                // so it shows the rounded result of the round trip.
                float distance = (float)Math.Round((Vector2.Distance(leftArrow.transform.localPosition, rightArrow.transform.localPosition) + _arrowPartsSize) * 0.99 / _lastScale, 2);

                measureText.text = distance + " m";

                CalculateDeleteButtonPosition();
            }
            else
            {
                _currentLength = length;
				
                measureText.text = _currentLength + " m";
            }
        }

        public void EnableAddMode()
        {
            _isInAddMode = true;

        }

        private void ResizeObjectToNewScale(float newScale)
        {
            // With no earlier scale there is nothing to divide by, so the call does nothing.
            if (_lastScale == 0) return; // Avoid division by zero
    
            // Calculate scaling factor based on new scale
            float scalingFactor = newScale / _lastScale;
            
            // _lastScale is updated before UpdateText runs below, so the label uses the new scale.
            // Because the head spacing and the divisor grow by the same factor, the metre value
            // stays about the same.
            _lastScale = newScale;
            
            Vector2 parentPos = _parentRect.position;

            Vector2 leftPoint = new Vector2(leftArrow.position.x, leftArrow.position.y);
            Vector2 rightPoint = new Vector2(rightArrow.position.x, rightArrow.position.y);
    
            // For example, going from a scale of 25 to 50 gives a factor of 2, so heads 100 world
            // units apart end up 200 apart around the same midpoint.
            float originalDistance = Vector3.Distance(leftPoint, rightPoint);
            float newDistance = originalDistance * scalingFactor;
    
            // Calculate midpoint between the transforms
            Vector2 midPoint = (leftPoint + rightPoint) * 0.5f;
    
            // Calculate direction and normalize it
            Vector2 direction = (rightPoint - leftPoint).normalized;
    
            // If transforms are too close together, direction might be zero
            if (direction.sqrMagnitude < 0.001f)
            {
                // Normalizing a near-zero vector gives zero, which would put both heads on the
                // midpoint, so a horizontal direction is used instead.
                direction = Vector2.right; // Use default direction
                Debug.LogWarning("Transforms are too close, using default direction");
            }
    
            // Calculate new points along the same line
            Vector2 newLeftPoint = midPoint - direction * (newDistance / 2f);
            Vector2 newRightPoint = midPoint + direction * (newDistance / 2f);
    
            // Apply new positions
            leftArrow.position = new Vector3(newLeftPoint.x, newLeftPoint.y, leftArrow.position.z);
            rightArrow.position = new Vector3(newRightPoint.x, newRightPoint.y, rightArrow.position.z);
            
            // Calculate new midpoint between nodes
            midPoint = (newLeftPoint + newRightPoint) / 2f;

            // Calculate distances to both points
            float distA = Vector2.Distance(newLeftPoint, midPoint);
            Vector2 directionA = (newLeftPoint - midPoint).normalized;

            float distB = Vector2.Distance(newRightPoint, midPoint);
            Vector2 directionB = (newRightPoint - midPoint).normalized;
            
            // -- AdjustMidPointByScale for the midpoint between the nodes
    
            // Scale the midpoint's distance from the parent by the scaling factor.
            float newOffsetDistance = Vector3.Distance(midPoint, parentPos) * scalingFactor;
            // The arrow's centre is then pushed away from the parent's world position by the same
            // factor, so the whole drawing grows around the parent. The heads keep their new
            // offsets from that centre.
            Vector2 directionFromParent = (midPoint - parentPos).normalized;
            midPoint = parentPos + directionFromParent * newOffsetDistance;

            // Calculate new position for Point A by maintaining distance from new midpoint
            Vector2 adjustedNewA = midPoint + (directionA * distA);

            // Calculate new position for Point B by maintaining distance from new midpoint
            Vector2 adjustedNewB = midPoint + (directionB * distB);

            // Update the actual transform positions
            leftArrow.position = new Vector3(adjustedNewA.x, adjustedNewA.y, leftArrow.position.z);
            rightArrow.position = new Vector3(adjustedNewB.x, adjustedNewB.y, rightArrow.position.z);
            
            // update position/rotation/size here for the object, then
            ResetBody();
            
            // update the text indicator
            UpdateText();
        }

        private void AddEventTrigger(EventTrigger trigger, EventTriggerType eventType, Action<BaseEventData> action)
        {
            var entry = new EventTrigger.Entry { eventID = eventType };
            // Each call adds a new entry to the trigger's list, so running Start twice would fire
            // every handler twice.
            entry.callback.AddListener((data) => { action.Invoke(data); });
            trigger.triggers.Add(entry);
        }
        
        private void CalculateDeleteButtonPosition()
        {
            Vector3 midPoint = (leftArrow.transform.position +rightArrow.transform.position) / 2.0f;
            
            RectTransform deleteRect = deleteButton.GetComponent<RectTransform>();
            
            // The button goes to the world midpoint between the heads and is then lifted 48
            // anchored units.
            deleteButton.transform.position =  midPoint;
            var moveUp = new Vector2(0, 48.0f);
            deleteRect.anchoredPosition += moveUp;

            // If the lifted button is within 46 units of the left head it moves 42 units left.
            // Otherwise, if it is within 46 units of the right head, it moves 42 units right. At
            // most one shift is applied.
            float threshold = 46;

            float distanceToLeft = Mathf.Abs(Vector2.Distance(deleteRect.anchoredPosition, leftArrow.anchoredPosition));
            float distanceToRight = Mathf.Abs(Vector2.Distance(deleteRect.anchoredPosition, rightArrow.anchoredPosition));
            
            // if too close down, move to left side ends
            if (distanceToLeft < threshold)
            {
                var moveLeft = new Vector2(-42.0f, 0);
                deleteRect.anchoredPosition += moveLeft;
            }
            else if (distanceToRight < threshold)
            {
                var moveRight = new Vector2(42, 0);
                deleteRect.anchoredPosition += moveRight;
            }
        }
        
        private void OnStartPointDrag(BaseEventData data)
        {
            _isPointMoving = true;
        }

        private void OnEndPointDrag(BaseEventData data)
        {
            _isPointMoving = false;

            // Once a head is released the midpoint has changed, so the delete button is placed
            // again.
            CalculateDeleteButtonPosition();
        }
        
        private bool IsMouseOverChild()
        {
            PointerEventData pointerEventData = new PointerEventData(_eventSystem)
            {
                position = Input.mousePosition
            };

            List<RaycastResult> results = new List<RaycastResult>();
            // Hits from the main canvas raycaster and the delete button's own GraphicRaycaster are
            // merged. The method returns true if any hit lies under this arrow's transform.
            _graphicRaycaster.Raycast(pointerEventData, results);
            
            List<RaycastResult> buttonRaycastResults = new List<RaycastResult>();
            deleteButton.GetComponent<GraphicRaycaster>().Raycast(pointerEventData, buttonRaycastResults);
            results.AddRange(buttonRaycastResults);

            foreach (var result in results)
            {
                if (result.gameObject.transform.IsChildOf(rectTransform))
                {
                    return true;
                }
            }

            return false;
        }

        public override void SetSelectedState(bool isSelected)
        {
            _isSelected = isSelected;

            // The delete button and the head colours follow the selection state. The value is
            // pushed to Tab_DP2 only when selecting.
            deleteButton.gameObject.SetActive(isSelected);

            leftArrowImage.color = isSelected ? selectedColor : normalColor;
            rightArrowImage.color = isSelected ? selectedColor : normalColor;
            
            if (_isSelected)
            {
                if (_isAutoSize)
                {
                    // When auto-sized, the panel gets a freshly computed distance, but measureText
                    // and _currentLength are not rewritten here.
                    float distance = (float)Math.Round((Vector2.Distance(leftArrow.transform.localPosition, rightArrow.transform.localPosition) + _arrowPartsSize) * 0.99 / _lastScale, 2);

                    if (Tab_DP2.Instance)
                    {
                        Tab_DP2.Instance.UpdateMeasureArrowUIData(distance.ToString(), _isAutoSize);
                    }
                }
                else
                {
                    measureText.text = _currentLength + " m";
                    if (Tab_DP2.Instance)
                    {
                        Tab_DP2.Instance.UpdateMeasureArrowUIData(_currentLength.ToString(), _isAutoSize);
                    }
                }
            }
        }

        private void MoveLeftArrow(BaseEventData data)
        {
            if (_isSelected)
            {
                if (IsPointInSideRect(_parentRect))
                {
                    // The cursor is turned into a world point on the canvas camera. Only x and y
                    // are taken, so the head keeps its depth.
                    Vector3 mouseWorldPos = _canvasCamera.ScreenToWorldPoint(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
            
                    leftArrow.transform.position = new Vector3(mouseWorldPos.x, mouseWorldPos.y, leftArrow.transform.position.z);
            
                    // The body is rebuilt before the text so that the label reads the new head
                    // positions.
                    ResetBody();

                    UpdateText();
                }
            }
        }

        private void MoveRightArrow(BaseEventData data)
        {
            if (_isSelected)
            {
                if (IsPointInSideRect(_parentRect))
                {
                    Vector3 mouseWorldPos = _canvasCamera.ScreenToWorldPoint(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
            
                    // Unlike the left head, this takes its depth from the left head rather than
                    // from itself.
                    rightArrow.transform.position = new Vector3(mouseWorldPos.x, mouseWorldPos.y, leftArrow.transform.position.z);
            
                    ResetBody();

                    UpdateText();
                }
            }

        }

        private bool IsPointInSideRect(RectTransform rectTransform)
        {
            return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, Input.mousePosition, _canvasCamera);
        }

        private void UpdateText()
        {
            if (_isAutoSize)
            {
                // In auto mode the computed distance also overwrites _currentLength, so switching
                // to manual mode starts from the last measured value.
                float distance = (float)Math.Round((Vector2.Distance(leftArrow.transform.localPosition, rightArrow.transform.localPosition) + _arrowPartsSize) * 0.99 / _lastScale, 2);
                
                measureText.text = distance + " m";
                
                _currentLength = distance;
                
                if (Tab_DP2.Instance)
                {
                    Tab_DP2.Instance.UpdateMeasureArrowUIData(distance.ToString(), _isAutoSize);
                }
            }
            else
            {
                measureText.text = _currentLength + " m";
                if (Tab_DP2.Instance)
                {
                    Tab_DP2.Instance.UpdateMeasureArrowUIData(_currentLength.ToString(), _isAutoSize);
                }
            }
        }

        private void ResetBody()
        {
            Vector3 direction = rightArrow.transform.position - leftArrow.transform.position;
            direction.Normalize();
            
            // The body points from the left head to the right head. For example, a direction of
            // (1, 1) gives atan2 = 45 degrees.
            arrowBody.transform.rotation = Quaternion.Euler(0,0,Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
            
            arrowBody.transform.position = (leftArrow.transform.position + rightArrow.transform.position) /2;

            // The body is centred between the heads and its width is set to their local distance.
            // Both heads then take the body's rotation so their tips line up with it.
            arrowBody.sizeDelta = new Vector2(Vector2.Distance(leftArrow.transform.localPosition, rightArrow.transform.localPosition), arrowBody.sizeDelta.y);
            
            rightArrow.transform.rotation = arrowBody.transform.rotation;
            leftArrow.transform.rotation = arrowBody.transform.rotation;
        }

        public DataContainer.MeasuringArrowData GetSaveData()
        {
            return new DataContainer.MeasuringArrowData()
            {
                position = DataContainer.FormatVector3ToBytesStatic(transform.position),
                leftArrowPosition = DataContainer.FormatVector3ToBytesStatic(leftArrow.position),
                rightArrowPosition = DataContainer.FormatVector3ToBytesStatic(rightArrow.position),
                isAutoSize = _isAutoSize,
                length = _isAutoSize ? -1 : float.Parse(measureText.text.Replace(" m", ""))
            };
        }

        public void SetSavedData(DataContainer.MeasuringArrowData data)
        {
            transform.position = DataContainer.FormatBytesToVector3Static(data.position);
            leftArrow.position = DataContainer.FormatBytesToVector3Static(data.leftArrowPosition);
            rightArrow.position = DataContainer.FormatBytesToVector3Static(data.rightArrowPosition);
            
            // The mode and length are restored before UpdateText. An auto-sized arrow then
            // recomputes its length, replacing the stored -1, while a manual one shows the saved
            // length.
            _isAutoSize = data.isAutoSize;
            _currentLength = data.length;
            
            ResetBody();
            
            UpdateText();
            
            // A restored arrow always starts deselected, which hides the delete button and gives
            // both heads the normal colour.
            SetSelectedState(false);
        }
    }
}

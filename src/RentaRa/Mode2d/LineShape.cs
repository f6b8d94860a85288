/*
 * Draws and edits an open polyline on a canvas-parented UI object. While the line is incomplete,
 * each left click inside the parent rect fixes a point and a trailing handle follows the mouse;
 * Escape or a right click ends drawing. The geometry lives in three places: the _points list, the
 * ordered FreeFormShapePoint handles, and the LineRenderer positions, from which UpdateCollider
 * builds a PolygonCollider2D band used for picking. Once the line is completed and selected, it
 * can be dragged by its collider, handles can be moved or deleted, and Shift-click inserts a
 * handle into the nearest segment. Start, AddPointToMousePos or SetSavedData must run first to
 * cache the canvas camera and parent rect, and OnEnable rescales the handles when the scale
 * changes between enables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RentaRa.Mode2d.GeoLocation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RentaRa.Mode2d
{
    /// <summary>
    /// The completion flag splits Update into a drawing phase and an editing phase; the selection
    /// flag and selected colour are inherited from ShapeDP.
    /// </summary>
    public class LineShape : ShapeDP
    {
        #region Fields
        
        [Header("Settings")]
        [SerializeField] private float colliderThickness = 5f;
        /// <summary>
        /// Minimum screen-pixel distance from the press before a drag moves the shape, so a still
        /// click leaves it in place, including a Shift-click that inserts a point.
        /// </summary>
        [SerializeField] private float dragThreshold = 5f;
        [SerializeField] private float rotationSpeedValue = 15f;
        /// <summary>
        /// Base width; the rendered width is this times the per-shape multiplier _lineThickness.
        /// </summary>
        [SerializeField] private float lineThickness = 1f;
        
        [Space]

        [SerializeField] private Button deleteButton;
        
        [SerializeField] private EventTrigger deletePointButton;
        
        [SerializeField] private RectTransform rectTransform;

        [SerializeField] public LineRendererUIMaskClipper lineRendererUIMaskClipper;
        
        [SerializeField] private RectTransform addIconRect;
        
        [Space]

        [SerializeField] private FreeFormShapePoint pointPrefab;

        [SerializeField] private Transform pointsHolder;

        [SerializeField] private LineRenderer lineRenderer;

        [SerializeField] private PolygonCollider2D polygonCollider;
        
        /// <summary>
        /// Positions in this transform's local space with z set to zero; while drawing, the last
        /// entry belongs to the trailing handle. UpdatePointsList rebuilds it from the handles.
        /// </summary>
        private List<Vector3> _points = new List<Vector3>();
        
        /// <summary>
        /// Draggable handles in line order; insertion, removal and rescaling change this list and
        /// then rewrite the renderer from it.
        /// </summary>
        private List<FreeFormShapePoint> _freeFormShapePoints = new List<FreeFormShapePoint>();

        private bool _isLineCompleted;

        /// <summary>
        /// Trailing handle that follows the mouse while drawing; null before the first click and
        /// after completion.
        /// </summary>
        private Transform _lastPoint;

        private Camera _canvasCamera;

        private RectTransform _parentRect;

        /// <summary>
        /// Camera-to-object distance, passed as the depth to ScreenToWorldPoint so screen clicks
        /// land at this object's depth.
        /// </summary>
        private float _cameraDistance;
        
        private GraphicRaycaster _graphicRaycaster;

        private EventSystem _eventSystem;
        
        /// <summary>
        /// True between a handle's start-move and end-move events; while it is set, clicks neither
        /// start nor continue a shape drag.
        /// </summary>
        private bool _isPointMoving;
        
        private bool _canDrag;

        /// <summary>
        /// Screen position of the press that armed a drag, compared against dragThreshold.
        /// </summary>
        private Vector3 _originalMouseDragPosition;

        /// <summary>
        /// Press point in parent-local space minus the shape's local position, so the grab point
        /// stays under the cursor while dragging.
        /// </summary>
        private Vector2 _originalOffset;

        private bool _isRightClicked;
        
        private Vector3 _mouseLastRightClickPos;
        
        /// <summary>
        /// Per-shape width multiplier set by SetLineThickness or by saved data.
        /// </summary>
        private float _lineThickness = 1f;
        
        /// <summary>
        /// Set by SetSavedData so that LineCompleted deselects a loaded line instead of leaving it
        /// selected.
        /// </summary>
        private bool _isSaved;
        
        /// <summary>
        /// Scale seen at the last OnEnable; zero means none has been recorded yet, which suppresses
        /// resizing.
        /// </summary>
        private float _lastScale = 0;

        /// <summary>
        /// Handle chosen by RemovePointRequest, waiting for the delete-point button.
        /// </summary>
        private FreeFormShapePoint _pointToDelete;
        
        private bool _canAddPoint;

        #endregion

        /// <summary>
        /// Matches the renderer's widthMultiplier set by SetLineThickness, e.g. a multiplier of 2
        /// and a base of 1.5 give 3.
        /// </summary>
        public float GetLineThickness()
        {
            return _lineThickness * lineThickness;
        }

        #region Monobehaviour

        private void Start()
        {
            // Setup runs only if the camera is not cached yet, since AddPointToMousePos or
            // SetSavedData may already have done it; positionCount is reset only during that first
            // setup.
            if (_canvasCamera == null)
            {
                if (lineRenderer == null)
                {
                    lineRenderer = GetComponent<LineRenderer>();
                }
            
                lineRenderer.positionCount = 0;
        
                _canvasCamera = GetComponentInParent<Canvas>().worldCamera;

                _cameraDistance = Vector3.Distance(_canvasCamera.transform.position, transform.position);

                _parentRect = transform.parent.GetComponent<RectTransform>();
            }
            
            // The raycaster and event system are fetched on every Start, outside the guard;
            // IsMouseOverChild relies on both.
            _graphicRaycaster = GetComponentInParent<GraphicRaycaster>();
            
            _eventSystem = EventSystem.current;
        }

        private void OnEnable()
        {
            int dropDownValue = GeoLocationView.Instance.GetDp2DropDownValue();
            // HundredValue divided by the dropdown value as a fraction of 100, e.g. HundredValue
            // 50 with dropdown 200 gives 50 / 2 = 25.
            float currentScale = Tab_DP2.Instance.HundredValue / (dropDownValue / 100f);

            // The first enable only records the scale. Later enables with a different scale resize
            // by the ratio, e.g. going from 25 to 50 doubles the distances.
            if (_lastScale != 0 && _lastScale != currentScale)
            {
                ResizeObjectToNewScale(currentScale);
            }

            _lastScale = currentScale;
        }

        private void Update()
        {
            // A left press either builds the line or, once the line is completed, decides whether
            // a drag starts.
            if (Input.GetMouseButtonDown(0))
            {
                // While drawing, the click fixes a point and then spawns a new trailing handle at
                // the same spot; clicks outside the parent rect are ignored.
                if (!_isLineCompleted && IsPointInSideParentrect(Input.mousePosition))
                {
                    AddPoint(_canvasCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _cameraDistance)));

                    if (!_isLineCompleted)
                    {
                        SpawnPointToMousePos();
                    }
                }
                else if(_isLineCompleted && _isSelected && !_isPointMoving)
                {
                    // A Physics2D ray test. Only a hit on this object's own collider arms the
                    // drag, and any other click disarms it.
                    Ray ray = _canvasCamera.ScreenPointToRay(Input.mousePosition);
                    RaycastHit2D hit = Physics2D.GetRayIntersection(ray);
                    
                    if (hit.collider != null && hit.collider.gameObject == gameObject)
                    {
                        _canDrag = true;
                        
                        _originalMouseDragPosition = Input.mousePosition;

                        Vector2 mousePosition;

                        RectTransformUtility.ScreenPointToLocalPointInRectangle(
                            rectTransform.parent as RectTransform,
                            Input.mousePosition,
                            _canvasCamera,
                            out mousePosition
                        );
                        
                        // Taken in the parent's local space; assigning the result to a Vector2
                        // drops z.
                        _originalOffset = new Vector3(mousePosition.x, mousePosition.y, transform.localPosition.z) - transform.localPosition;
                    }
                    else
                    {
                        _canDrag = false;
                    }
                }
            }

            // While the button is held, the shape follows the cursor only inside the parent rect
            // and only once the threshold is passed, measured from the original press rather than
            // the previous frame; with a threshold of 5, a 3-pixel wobble does nothing.
            if (Input.GetMouseButton(0) && _canDrag && _isSelected && !_isPointMoving)
            {
                if (RectTransformUtility.RectangleContainsScreenPoint(_parentRect, Input.mousePosition, _canvasCamera))
                {
                    if (((Vector2)(Input.mousePosition - _originalMouseDragPosition)).magnitude > dragThreshold)
                    {
                        Vector2 localPosition;

                        RectTransformUtility.ScreenPointToLocalPointInRectangle(
                            rectTransform.parent as RectTransform,
                            Input.mousePosition,
                            _canvasCamera,
                            out localPosition
                        );
                    
                        Vector3 localPosition3D = localPosition - _originalOffset;
                        // z is pinned to -1 on every drag step.
                        localPosition3D.z = -1f;
                        rectTransform.localPosition = localPosition3D;
                    }
                }
            }
            
            if (Input.GetMouseButtonUp(0))
            {
                _canDrag = false;
            }
            
            // Escape completes the line on the next frame through a coroutine, whereas a right
            // press completes it at once.
            if (Input.GetKeyUp(KeyCode.Escape) && !_isLineCompleted)
            {
                StartCoroutine(WaitFrameToCompleteLine());
            }
            
            if (Input.GetMouseButtonDown(1) && !_isLineCompleted)
            {
                CompleteLine();
            }
            
            //Add Point
            if (_isLineCompleted && _isSelected && (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)))
            {
                // With Shift held on a completed, selected line, the add icon tracks the cursor
                // while it is over the collider, and a left press there inserts a handle. That
                // same press also arms a drag in the block above, and dragThreshold keeps a still
                // click from moving the shape.
                if (IsMouseOverCollider2D())
                {
                    _canAddPoint = true;
                    
                    addIconRect.gameObject.SetActive(true);
                    
                    if (RectTransformUtility.ScreenPointToLocalPointInRectangle(
                            addIconRect.parent as RectTransform,
                            Input.mousePosition,
                            _canvasCamera,
                            out Vector2 localPos))
                    {
                        addIconRect.anchoredPosition = localPos;
                    }
                    
                    if (Input.GetMouseButtonDown(0))
                    {
                        AddPointInsideLine();
                    }
                }
                else
                {
                    _canAddPoint = false;
                    
                    addIconRect.gameObject.SetActive(false);
                }
            }
            else
            {
                _canAddPoint = false;
                
                addIconRect.gameObject.SetActive(false);
            }
            
            // Each frame while drawing, the trailing handle moves to the cursor in local space and
            // the renderer's last position follows it; _points is not updated here.
            if (!_isLineCompleted && _lastPoint != null && IsPointInSideParentrect(Input.mousePosition))
            {
                Vector3 position = _canvasCamera.ScreenToWorldPoint(
                    new Vector3(Input.mousePosition.x, Input.mousePosition.y, _cameraDistance));
                
                position = transform.InverseTransformPoint(position);
                position.z = 0f;
                
                _lastPoint.transform.localPosition = position;
                
                lineRenderer.SetPosition(_points.Count - 1, _lastPoint.transform.localPosition);
            }
        }

        #endregion
        
        /// <summary>
        /// With no pending handle the button is simply hidden; otherwise deletion runs one frame
        /// later.
        /// </summary>
        public void OnDeletePointButtonPressed()
        {
            if (_pointToDelete != null)
            {
                StartCoroutine(WaitFrameToDeletePoint());
            }
            else
            {
                deletePointButton.gameObject.SetActive(false);
            }
        }

        private IEnumerator WaitFrameToDeletePoint()
        {
            yield return null;
            
            RemovePoint(_pointToDelete);
            _pointToDelete = null;
            
            deletePointButton.gameObject.SetActive(false);
            
            // Re-selects this shape once the handle is gone.
            Tab_DP2.Instance.SelectShapeUi(shapeType, this, false);
        }

        /// <summary>
        /// The new handle is placed under the cursor and then inserted after the segment whose
        /// closest point is nearest. Each segment's closest point uses t = dot(p - a, b - a) / |b -
        /// a|² clamped to [0, 1]. For example, with handles (0,0), (10,0), (10,10) and a click at
        /// (5,1), the squared distances are 1 and 25, so the handle goes to index 1.
        /// </summary>
        private void AddPointInsideLine()
        {
            Vector3 position = _canvasCamera.ScreenToWorldPoint(
                new Vector3(Input.mousePosition.x, Input.mousePosition.y, _cameraDistance));
                
            position = transform.InverseTransformPoint(position);
            position.z = 0f;

            FreeFormShapePoint point = Instantiate(pointPrefab, pointsHolder);
            point.transform.localPosition = position;

            int insertIndex = 0;
            float minDistance = float.MaxValue;

            Vector3 pointPosition = point.transform.localPosition;

            // With fewer than two handles the loop does not run and the handle goes to index 0.
            // Squared distances rank segments the same way as true distances.
            for (int i = 0; i < _freeFormShapePoints.Count - 1; i++)
            {
                Vector3 segmentStart = _freeFormShapePoints[i].transform.localPosition;
                Vector3 segmentEnd = _freeFormShapePoints[i + 1].transform.localPosition;
                Vector3 segmentDirection = segmentEnd - segmentStart;

                float segmentLengthSquared = segmentDirection.sqrMagnitude;
                float t = Mathf.Clamp01(Vector3.Dot(pointPosition - segmentStart, segmentDirection) / segmentLengthSquared);
                Vector3 projection = segmentStart + t * segmentDirection;

                float distanceSquared = (pointPosition - projection).sqrMagnitude;
                if (distanceSquared < minDistance)
                {
                    minDistance = distanceSquared;
                    insertIndex = i + 1;
                }
            }

            // Handles inserted here are wired individually, because LineCompleted only wires the
            // handles present at completion.
            point.SetupCanMove(_canvasCamera, _parentRect);

            point.OnPointStartMove += () => OnPointStartMove();
            point.OnPointMoved += () => OnPointMoved();
            point.OnPointEndMove += () => OnPointEndMove();

            _freeFormShapePoints.Insert(insertIndex, point);
            
            // _points is rebuilt from the handles' local positions before the renderer is
            // rewritten.
            GetLinePoints();
            
            lineRenderer.positionCount = _points.Count;
            lineRenderer.SetPositions(_points.ToArray());
        }

        /// <summary>
        /// Converts the mouse position to world space using the mouse's own z and tests the
        /// collider at that x and y; returns false when no collider is assigned.
        /// </summary>
        private bool IsMouseOverCollider2D()
        {
            if (polygonCollider == null)
            {
                return false;
            }
            
            Vector3 worldPos = _canvasCamera.ScreenToWorldPoint(Input.mousePosition);
            Vector2 point2D = new Vector2(worldPos.x, worldPos.y);
            return polygonCollider.OverlapPoint(point2D);
        }

        public bool IsLineCompleted()
        {
            return _isLineCompleted;
        }

        public override void SetColor(Color color)
        {
            lineRenderer.startColor = color;
            lineRenderer.endColor = color;

            _selectedColor = color;
        }

        /// <summary>
        /// Selection shows or hides the delete button and the handles; the delete-point button and
        /// add icon are hidden whichever state is set.
        /// </summary>
        public override void SetSelectedState(bool isSelected)
        {
            Debug.Log($"Line set selected state {isSelected}");
            
            _isSelected = isSelected;
            
            deleteButton.gameObject.SetActive(isSelected);
            pointsHolder.gameObject.SetActive(isSelected);
            
            deletePointButton.gameObject.SetActive(false);
            
            _canAddPoint = false;
            addIconRect.gameObject.SetActive(false);
        }

        /// <summary>
        /// Stores the multiplier and applies it at once, e.g. a value of 2 with a base of 1.5 gives
        /// a width of 3.
        /// </summary>
        public void SetLineThickness(float value)
        {
            _lineThickness = value;
            
            lineRenderer.widthMultiplier = value * lineThickness;
        }

        /// <summary>
        /// Refuses when fewer than three handles remain, so a line keeps at least two. Otherwise it
        /// records the handle and shows the delete-point button 24 anchored units above it; removal
        /// waits for that button.
        /// </summary>
        public void RemovePointRequest(FreeFormShapePoint freeFormShapePoint)
        {
            if (_freeFormShapePoints.Count < 3)
            {
                Debug.LogError("Error: Points less than 3");
                return;
            }
            
            _pointToDelete = freeFormShapePoint;
            
            deletePointButton.transform.position = _pointToDelete.RectTransform.position;
            deletePointButton.GetComponent<RectTransform>().anchoredPosition += new Vector2(0, 24); 
            deletePointButton.gameObject.SetActive(true);
        }
        
        private void RemovePoint(FreeFormShapePoint freeFormShapePoint)
        {
            // The count is checked again because removal runs a frame after the request.
            if (_freeFormShapePoints.Count < 3)
            {
                Debug.LogError("Error: Points less than 3");
                return;
            }
            
            _freeFormShapePoints.Remove(freeFormShapePoint);
            
            CalculateDeleteButtonPosition();
            RemoveDuplicatePoints();

            // The remaining handles rewrite the renderer, in the line renderer's local space, and
            // then the collider; the handle object is destroyed only after it has left the list.
            List<Vector3> linePositions = new List<Vector3>();

            foreach (FreeFormShapePoint point in _freeFormShapePoints)
            {
                Vector3 pointLocalPosition = lineRenderer.transform.InverseTransformPoint(point.transform.position);
                pointLocalPosition.z = 0;
                
                linePositions.Add(pointLocalPosition);
            }
            
            lineRenderer.positionCount = linePositions.Count;
            lineRenderer.SetPositions(linePositions.ToArray());
            
            UpdateCollider();
            
            Destroy(freeFormShapePoint.gameObject);
        }

        /// <summary>
        /// Scales the shape about the parent rect's world position by newScale / _lastScale. First
        /// every handle's distance from the centroid is scaled; then the centroid moves away from
        /// the parent by the same factor, and the handles are laid out again around it. With factor
        /// 2, parent (0,0), centroid (10,0) and handle (12,0), the handle goes to (14,0), the
        /// centroid to (20,0), and the handle ends at (24,0).
        /// </summary>
        private void ResizeObjectToNewScale(float newScale)
        {
            if (_lastScale == 0)
            {
                return;
            }

            float scalingFactor = newScale / _lastScale;
            List<Vector3> localPoints = new List<Vector3>();
            List<Vector2> newWorldPoints = new List<Vector2>();

            // Average throws on an empty list, so at least one handle is needed. The centroid uses
            // x and y only, with z left at zero.
            Vector3 middlePoint = new Vector3(
                _freeFormShapePoints.Average(t => t.transform.position.x), 
                _freeFormShapePoints.Average(t => t.transform.position.y)
            );

            foreach (FreeFormShapePoint point in _freeFormShapePoints)
            {
                Vector2 middlePointPos = middlePoint;
                Vector2 currentPointPos = new Vector2(point.transform.position.x, point.transform.position.y);

                float distanceToMiddle = Vector3.Distance(currentPointPos, middlePointPos) * scalingFactor;

                // A handle exactly on the centroid has a zero direction and stays where it is.
                Vector2 directionFromMiddle = (currentPointPos - middlePointPos).normalized;
                Vector2 newPointPos = middlePointPos + directionFromMiddle * distanceToMiddle;

                point.transform.position = new Vector3(newPointPos.x, newPointPos.y, point.transform.position.z);

                newWorldPoints.Add(newPointPos);

                // Convert world to local space of this line renderer!
                Vector3 pointLocalPosition = lineRenderer.transform.InverseTransformPoint(point.transform.position);
                pointLocalPosition.z = 0;

                localPoints.Add(pointLocalPosition);
            }

            List<Tuple<Vector2, float>> directionsAndDistances = new List<Tuple<Vector2, float>>();
            
            // Directions and distances are read after the first pass, so they already include the
            // scaling.
            foreach (FreeFormShapePoint point in _freeFormShapePoints)
            {
                float distance = Vector3.Distance(point.transform.position, middlePoint);
                Vector2 direction = ((Vector2)point.transform.position - (Vector2)middlePoint).normalized;
        
                directionsAndDistances.Add(Tuple.Create(direction, distance));
            }
            
            Vector2 parentPos = _parentRect.position;

            float distanceFromParent = Vector3.Distance(middlePoint, parentPos) * scalingFactor;
            Vector2 directionFromParent = ((Vector2)middlePoint - parentPos).normalized;

            middlePoint = parentPos + directionFromParent * distanceFromParent;
            
            for (int i = 0; i < _freeFormShapePoints.Count; i++)
            {
                FreeFormShapePoint point = _freeFormShapePoints[i];
                
                Vector2 newPointPos = (Vector2)middlePoint + directionsAndDistances[i].Item1 * directionsAndDistances[i].Item2;

                point.transform.position = new Vector3(newPointPos.x, newPointPos.y, point.transform.position.z);

                Vector3 pointLocalPosition = lineRenderer.transform.InverseTransformPoint(point.transform.position);
                pointLocalPosition.z = 0;

                // Overwrites the local positions collected in the first pass.
                localPoints[i] = pointLocalPosition;
            }

            lineRenderer.positionCount = localPoints.Count;
            lineRenderer.SetPositions(localPoints.ToArray());

            UpdateCollider();
            CalculateDeleteButtonPosition();
        }

        private IEnumerator WaitFrameToCompleteLine()
        {
            yield return null;
            CompleteLine();
        }

        /// <summary>
        /// Drops the trailing handle, which is the last handle and the last position while drawing,
        /// and then marks the line done. With no trailing handle, only LineCompleted runs.
        /// </summary>
        private void CompleteLine()
        {
            if (_lastPoint != null)
            {
                _freeFormShapePoints.RemoveAt(_freeFormShapePoints.Count - 1);
                
                _points.RemoveAt(_points.Count - 1);
                lineRenderer.positionCount = _points.Count;
                lineRenderer.SetPositions(_points.ToArray());
            
                Destroy(_lastPoint.gameObject);
                _lastPoint = null;
            }
            
            LineCompleted();
        }
        
        /// <summary>
        /// Raycasts the UI at the mouse through the parent's raycaster and through the raycasters
        /// on the delete button and the handles holder, and reports whether any hit lies under this
        /// shape's rect. Both of those objects need a GraphicRaycaster for their Raycast calls to
        /// succeed.
        /// </summary>
        private bool IsMouseOverChild()
        {
            PointerEventData pointerEventData = new PointerEventData(_eventSystem)
            {
                position = Input.mousePosition
            };
            
            List<RaycastResult> raycastResults = new List<RaycastResult>();
            _graphicRaycaster.Raycast(pointerEventData, raycastResults);
            
            List<RaycastResult> buttonRaycastResults = new List<RaycastResult>();
            
            deleteButton.GetComponent<GraphicRaycaster>().Raycast(pointerEventData, buttonRaycastResults);
            
            raycastResults.AddRange(buttonRaycastResults);
            
            List<RaycastResult> pointsRaycastResults = new List<RaycastResult>();
            
            pointsHolder.GetComponent<GraphicRaycaster>().Raycast(pointerEventData, pointsRaycastResults);
            
            raycastResults.AddRange(pointsRaycastResults);
            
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
        /// Keeps the first occurrence of each exactly equal renderer position anywhere in the list,
        /// not just among neighbours, so [a, a, b, a] becomes [a, b]. Zero or one position is left
        /// alone.
        /// </summary>
        private void RemoveDuplicatePoints()
        {
            int positionCount = lineRenderer.positionCount;
            
            if(positionCount <= 1)
                return;
            
            Vector3[] positions = new Vector3[positionCount];
            
            lineRenderer.GetPositions(positions);
        
            List<Vector3> uniquePositions = new List<Vector3>();
            
            for (int i = 0; i < positionCount; i++)
            {
                if (!uniquePositions.Contains(positions[i]))
                {
                    uniquePositions.Add(positions[i]);
                }
            }
            
            lineRenderer.positionCount = uniquePositions.Count;
            lineRenderer.SetPositions(uniquePositions.ToArray());
        }

        /// <summary>
        /// callSelectShape is false when loading, so no selection request is sent then. Move events
        /// are subscribed here for every handle currently in the list.
        /// </summary>
        private void LineCompleted(bool callSelectShape = true)
        {
            _isLineCompleted = true;
            _isSelected = true;

            if (Tab_DP2.Instance && callSelectShape)
            {
                Tab_DP2.Instance.WaitFrameToSelectShape(ShapeType.Line, this, true);
            }
            
            CalculateDeleteButtonPosition();
                
            deleteButton.gameObject.SetActive(true);

            foreach (FreeFormShapePoint point in _freeFormShapePoints)
            {
                point.SetupCanMove(_canvasCamera, _parentRect);
                
                point.OnPointStartMove += () => OnPointStartMove();
                point.OnPointMoved += () => OnPointMoved();
                point.OnPointEndMove += () => OnPointEndMove();
            }

            // Drawing leaves each clicked position twice, once from AddPoint and once from the
            // trailing spawn, e.g. [p0, p0, p1, p1, p2] after CompleteLine; this collapses that to
            // [p0, p1, p2].
            RemoveDuplicatePoints();

            // A line loaded from saved data ends deselected, and the flag is cleared so later
            // completions do not repeat this.
            if (_isSaved)
            {
                SetSelectedState(false);
                _isSaved = false;
            }
        }
        
        /// <summary>
        /// Hides the delete-point button and blocks shape dragging until the move ends.
        /// </summary>
        private void OnPointStartMove()
        {
            _isPointMoving = true;
            
            deletePointButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Rewrites the renderer from the handles' world positions, converted into this transform's
        /// local space, on every move event; the collider waits for OnPointEndMove.
        /// </summary>
        private void OnPointMoved()
        {
            List<Vector3> linePositions = new List<Vector3>();
            
            foreach (FreeFormShapePoint point in _freeFormShapePoints)
            {
                Vector3 pointLocalPosition = transform.InverseTransformPoint(point.transform.position);
                pointLocalPosition.z = 0;
                
                linePositions.Add(pointLocalPosition);
            }
            
            lineRenderer.positionCount = linePositions.Count;
            lineRenderer.SetPositions(linePositions.ToArray());
        }

        /// <summary>
        /// The collider and delete-button position are refreshed once, when the move ends, before
        /// shape dragging is allowed again.
        /// </summary>
        private void OnPointEndMove()
        {
            UpdateCollider();
            CalculateDeleteButtonPosition();
            
            _isPointMoving = false;
        }

        /// <summary>
        /// Places the delete button at the centroid's x and the highest handle's y, then 26
        /// anchored units higher, with its rotation reset. Handles at (0,3), (6,7) and (3,5) give x
        /// 3 and y 7.
        /// </summary>
        private void CalculateDeleteButtonPosition()
        {
            (Vector3 highestPoint, Vector3 middlePoint) = GetHighestPointPosition();

            deleteButton.transform.position = new Vector3(middlePoint.x, highestPoint.y, deleteButton.transform.position.z);
            
            RectTransform deleteRect = deleteButton.GetComponent<RectTransform>();
            deleteRect.anchoredPosition = new Vector2(deleteRect.anchoredPosition.x, deleteRect.anchoredPosition.y + 26);
            
            deleteRect.transform.rotation = Quaternion.identity;
        }

        private (Vector3 highestPoint, Vector3 middlePoint) GetHighestPointPosition()
        {
            // Strict greater-than keeps the first handle on a tie; with no handles, both results
            // stay zero.
            Vector3 highestPoint = Vector3.zero;
            float maxY = float.MinValue;
            
            foreach (FreeFormShapePoint point in _freeFormShapePoints)
            {
                if (point.transform.position.y > maxY)
                {
                    maxY = point.transform.position.y;
                    highestPoint = point.transform.position;
                }
            }

            // Mean of handle world positions; zero for a line completed before any click.
            Vector3 middlePoint = _freeFormShapePoints.Aggregate(Vector3.zero, (acc, point) => acc + point.transform.position) / Mathf.Max(1, _freeFormShapePoints.Count);

            return (highestPoint, middlePoint);
        }

        /// <summary>
        /// Tests the current mouse position, read from Input, against the parent rect.
        /// </summary>
        private bool IsPointInSideParentrect(Vector3 point)
        {
            return RectTransformUtility.RectangleContainsScreenPoint(_parentRect, Input.mousePosition, _canvasCamera);
        }

        /// <summary>
        /// Creates the trailing handle at the cursor and appends a matching position, so the
        /// renderer gets a segment that Update then stretches toward the mouse.
        /// </summary>
        private void SpawnPointToMousePos()
        {
            Vector3 position = _canvasCamera.ScreenToWorldPoint(
                new Vector3(Input.mousePosition.x, Input.mousePosition.y, _cameraDistance));
                
            position = transform.InverseTransformPoint(position);
            position.z = 0f;
                
            FreeFormShapePoint point = Instantiate(pointPrefab, pointsHolder);
            point.transform.localPosition = position;
            
            _points.Add(position);
            
            _freeFormShapePoints.Add(point);
                    
            lineRenderer.positionCount = _points.Count;
            lineRenderer.SetPositions(_points.ToArray());
                    
            _lastPoint = point.transform;
        }
        
        /// <summary>
        /// Starts a line at a given screen position. It repeats Start's camera setup behind the
        /// same guard, so it can run before Start, then fixes the first point and spawns the
        /// trailing handle.
        /// </summary>
        public void AddPointToMousePos(Vector3 mousePos)
        {
            if (_canvasCamera == null)
            {
                if (lineRenderer == null)
                {
                    lineRenderer = GetComponent<LineRenderer>();
                }
            
                lineRenderer.positionCount = 0;
        
                _canvasCamera = GetComponentInParent<Canvas>().worldCamera;

                _cameraDistance = Vector3.Distance(_canvasCamera.transform.position, transform.position);

                _parentRect = transform.parent.GetComponent<RectTransform>();
            }
            
            AddPoint(_canvasCamera.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, _cameraDistance)));
            
            SpawnPointToMousePos();
        }

        /// <summary>
        /// Takes a world point and stores it in local space with z zero. Without a trailing handle,
        /// as on the first click, a handle is created for it; otherwise only the position is
        /// appended, and the existing trailing handle stays in the list as this point's handle.
        /// </summary>
        private void AddPoint(Vector3 point)
        {
            point = transform.InverseTransformPoint(point);
            point.z = 0;
            
            if (_lastPoint == null)
            {
                FreeFormShapePoint pointObject = Instantiate(pointPrefab, pointsHolder);
                pointObject.transform.localPosition = point;
            
                _points.Add(point);
                
                _freeFormShapePoints.Add(pointObject);

                lineRenderer.positionCount = _points.Count;
                lineRenderer.SetPositions(_points.ToArray());
            }
            else
            {
                _points.Add(point);

                lineRenderer.positionCount = _points.Count;
                lineRenderer.SetPositions(_points.ToArray());
            }
            
            // The collider is rebuilt on every added point; it stays unchanged until there are two
            // positions.
            UpdateCollider();
        }

        /// <summary>
        /// Builds a closed band around the renderer positions. Each position is pushed out along
        /// its perpendicular by colliderThickness, filling the array from the front on one side and
        /// from the back on the other. For three positions the path is p0+o0, p1+o1, p2+o2, p2-o2,
        /// p1-o1, p0-o0.
        /// </summary>
        private void UpdateCollider()
        {
            Vector3[] worldPoints = new Vector3[lineRenderer.positionCount];
            
            if(worldPoints.Length < 2)
                return;
            
            lineRenderer.GetPositions(worldPoints);
            
            Vector2[] points2D = new Vector2[worldPoints.Length * 2];
            
            for (int i = 0; i < worldPoints.Length; i++)
            {
                Vector3 offset = (Vector3)GetPerpendicular(worldPoints, i) * colliderThickness;
                
                points2D[i] = worldPoints[i] + offset;
                points2D[points2D.Length - 1 - i] = worldPoints[i] - offset;
            }

            polygonCollider.pathCount = 1;
            polygonCollider.SetPath(0, points2D);
        }

        /// <summary>
        /// Endpoints use their single adjacent segment, and interior points use the average of the
        /// unit directions in and out. The result is that direction turned by -90°, e.g. (1,0)
        /// becomes (0,-1). A full reversal makes the average zero, so the offset there is zero, and
        /// elsewhere the offset length stays colliderThickness even at sharp corners.
        /// </summary>
        private Vector2 GetPerpendicular(Vector3[] points, int index)
        {
            Vector2 prev, next, tangent;

            if (index == 0)
            {
                tangent = (points[1] - points[0]);
                Vector2 dir = tangent.normalized;
                return Rotate(dir, -90f);
            }

            if (index == points.Length - 1)
            {
                tangent = (points[index] - points[index - 1]);
                Vector2 dir = tangent.normalized;
                return Rotate(dir, -90f);
            }

            prev = points[index] - points[index - 1];
            next = points[index + 1] - points[index];

            tangent = (prev.normalized + next.normalized) / 2;
            Vector2 fallbackDir = tangent.normalized;

            return Rotate(fallbackDir, -90f);
        }

        /// <summary>
        /// Standard 2D rotation; positive degrees turn counter-clockwise.
        /// </summary>
        private Vector2 Rotate(Vector2 v, float degrees)
        {
            float radians = degrees * Mathf.Deg2Rad;
            float sin = Mathf.Sin(radians);
            float cos = Mathf.Cos(radians);

            return new Vector2(cos * v.x - sin * v.y, sin * v.x + cos * v.y);
        }

        private void UpdatePointsList()
        {
            _points.Clear();
            
            foreach (FreeFormShapePoint point in _freeFormShapePoints)
            {
                _points.Add(point.transform.localPosition);
            }
        }
        
        /// <summary>
        /// Refreshes and returns the internal list itself, not a copy, so the caller sees later
        /// rebuilds.
        /// </summary>
        public List<Vector3> GetLinePoints()
        {
            UpdatePointsList();
            
            return _points;
        }
        
        public Vector3 GetLocalPosition()
        {
            return rectTransform.localPosition;
        }

        /// <summary>
        /// Restores the points, the colour (alpha left at the Color constructor's default of 1),
        /// the thickness and the position, then replaces any existing handles with new ones at the
        /// saved points. _isSaved makes the final LineCompleted deselect the line, and passing
        /// false skips the selection request.
        /// </summary>
        public void SetSavedData(DataContainer.LineShapeData lineShapeData)
        {
            // Runs right after spawning, before Start: the same lazy setup, which Start's guard
            // then keeps from repeating.
            Start();
            _points.Clear();

            for (int i = 0; i < lineShapeData.points.Length; i++)
            {
                _points.Add(DataContainer.FormatBytesToVector3Static(lineShapeData.points[i]));
            }

            Vector3 savedColor = DataContainer.FormatBytesToVector3Static(lineShapeData.color);
            SetColor(new Color(savedColor.x, savedColor.y, savedColor.z));
            
            _lineThickness = lineShapeData.thickness;

            lineRenderer.widthMultiplier = _lineThickness * lineThickness;
            lineRenderer.positionCount = _points.Count;
            lineRenderer.SetPositions(_points.ToArray());
            
            Vector3 savedPosition = DataContainer.FormatBytesToVector3Static(lineShapeData.transformData.position);
            rectTransform.localPosition = savedPosition;
            
            // Destroy takes effect later, but the list is cleared at once, so only the new handles
            // are tracked.
            foreach (var shapePoint in _freeFormShapePoints)
            {
                Destroy(shapePoint.gameObject);
            }
            
            _freeFormShapePoints.Clear();
            
            foreach (var point in _points)
            {
                FreeFormShapePoint pointObject = Instantiate(pointPrefab, pointsHolder);
                pointObject.transform.localPosition = point;
                _freeFormShapePoints.Add(pointObject);
            }
            
            _isSaved = true;
            
            UpdateCollider();
            LineCompleted(false);
        }
    }
}

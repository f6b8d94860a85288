/*
 * Lets the user draw a free-form polygon on a UI canvas and then edit it. While the shape is open,
 * each press inside the parent rect fixes a vertex and a preview point follows the mouse; a press
 * near the first vertex closes the shape. A closed shape keeps its outline in a LineRenderer and
 * its fill in a Texture2D shown on a RawImage, and both are rebuilt from the FreeFormShapePoint
 * handles in _freeFormShapePoints, which _points mirrors as a position cache. Handles can then be
 * dragged, inserted with Shift and a click near the outline, or deleted through a confirm button,
 * and the whole shape drags by its opaque pixels. OnEnable rescales the geometry when the
 * dropdown-driven scale changes, and SetSavedData rebuilds a stored shape and closes it without
 * selecting it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RentaRa.Mode2d;
using RentaRa.Mode2d.GeoLocation;
using UnityEngine;
using UnityEngine.UI;
using Input = UnityEngine.Input;

namespace RentaRa.Mode2d
{
    public class FreeFormShape : ShapeDP
    {
        [Space]
        [SerializeField] private UnityEngine.UI.Button deleteButton;
        [SerializeField] private UnityEngine.EventSystems.EventTrigger deletePointButton;
        [SerializeField] private RectTransform rectTransform;
        
        [Space]
        [SerializeField] private RectTransform addIconRect;
        [SerializeField] private PolygonCollider2D polygonCollider;
        /// <summary>
        /// Half-width of the band UpdateCollider builds around the outline for Shift-hover tests;
        /// each band vertex is offset this far to both sides of the line.
        /// </summary>
        [SerializeField] private float colliderThickness = 5f;
        /// <summary>
        /// A press closer than this to the first vertex closes the shape; AddPoint measures it in
        /// local space, while the check after a deletion measures it in world space.
        /// </summary>
        [SerializeField] private float endPointThresHold = 4f;
        
        [Space] 
        [SerializeField] private float dragThreshold = 5f;
        [SerializeField] private float rotationSpeedValue = 10f;

        [Space] 
        [SerializeField] private FreeFormShapePoint pointPrefab;
        [SerializeField] private Transform pointsHolder;

        [Space] 
        [SerializeField] private RawImage shapeImage;
        [SerializeField] private Camera modeCamera;
        
        [Space] 
        [SerializeField] private LineRenderer lineRenderer;
        [SerializeField] public LineRendererUIMaskClipper lineRendererUIMaskClipper;

        
        #region Private parameters

        /// <summary>
        /// Switches Update from drawing mode to editing mode; only CloseShape sets it, and nothing
        /// here clears it.
        /// </summary>
        private bool _isShapeClosed;
        private UnityEngine.UI.GraphicRaycaster _graphicRaycaster;
        private UnityEngine.EventSystems.EventSystem _eventSystem;
        private Camera _canvasCamera;
        private RectTransform _parentRect;
        /// <summary>
        /// Used as the z of ScreenToWorldPoint so mouse positions land at this object's depth in
        /// front of the canvas camera.
        /// </summary>
        private float _cameraDistance;
        /// <summary>
        /// The fill texture, recreated on every redraw and also sampled by alpha to decide whether
        /// a press can start a drag.
        /// </summary>
        private Texture2D _texture;
        private int _textureHeight;
        private int _textureWidth;
        /// <summary>
        /// Decided on the press and cleared on release, so a drag only continues while the button
        /// that started it is held.
        /// </summary>
        private bool _canDrag;
        private Vector3 _originalMouseDragPosition;
        /// <summary>
        /// The offset, in parent-local space, between the press point and the shape's position;
        /// subtracting it keeps the grabbed spot under the cursor.
        /// </summary>
        private Vector2 _originalOffset;
        /// <summary>
        /// The preview handle that follows the mouse while drawing; it stays null until the first
        /// vertex is placed.
        /// </summary>
        private Transform _lastPoint;
        private bool _isRightClicked;
        /// <summary>
        /// True while a vertex handle is being dragged; the whole-shape drag in Update is blocked
        /// during that time.
        /// </summary>
        private bool _isMovingPoint;
        private Vector3 _mouseLastRightClickPos;
        private bool _isSaved;
        /// <summary>
        /// The scale recorded by the last OnEnable; 0 means none has been recorded yet.
        /// </summary>
        private float _lastScale;
        /// <summary>
        /// Keeps CheckPointsAfterDeletingPoint to one running instance when several points are
        /// removed close together.
        /// </summary>
        private bool _isDeletingPoint;
        /// <summary>
        /// Positions in pointsHolder-local space. While drawing it can hold repeated positions;
        /// UpdatePointsList rebuilds it from the handles.
        /// </summary>
        private List<Vector3> _points = new List<Vector3>();
        /// <summary>
        /// Vertex handles in outline order. Texture, bounds, insertion and deletion all read this
        /// list, and in a closed shape its last entry sits on the first.
        /// </summary>
        private List<FreeFormShapePoint> _freeFormShapePoints = new List<FreeFormShapePoint>();
        /// <summary>
        /// Set by RemovePointRequest and consumed by OnDeletePointButtonPressed.
        /// </summary>
        private FreeFormShapePoint _pointToDelete;
        private bool _canAddPoint;

        #endregion
        
        private void Awake()
        {
            // Skipped when AddPointToMousePos has already filled these fields.
            if (_canvasCamera == null)
            {
                _canvasCamera = GetComponentInParent<Canvas>().worldCamera;
                _cameraDistance = Vector3.Distance(_canvasCamera.transform.position, transform.position);
                _parentRect = transform.parent.GetComponent<RectTransform>();
            }
        }

        private void OnEnable()
        {
            int value = GeoLocationView.Instance.GetDp2DropDownValue();
            // The dropdown value is read as a percentage that divides HundredValue, so 200 halves
            // it and 50 doubles it.
            var newScale = Tab_DP2.Instance.HundredValue / (value / 100f);
            

            // The first enable only records the scale. Later enables resize by the ratio only when
            // the scale has changed.
            if (_lastScale != 0 && _lastScale != newScale)
            {
                ResizeObjectToNewScale(newScale);
            }

            _lastScale = newScale;
        }

        private void Start()
        {
            if (modeCamera == null)
            {
                modeCamera = GetComponentInParent<Canvas>().worldCamera;
            }

            _graphicRaycaster = GetComponentInParent<GraphicRaycaster>();
            _eventSystem = UnityEngine.EventSystems.EventSystem.current;
        }

        private void Update()
        {
            // Escape while the shape is still open fires the delete button, discarding the
            // unfinished drawing.
            if (Input.GetKeyUp(KeyCode.Escape) && !_isShapeClosed)
            {
                deleteButton.onClick?.Invoke();
            }
            
            if (Input.GetMouseButtonDown(0))
            {
                // In drawing mode a press inside the parent rect commits a vertex; presses outside
                // it do nothing.
                if(!_isShapeClosed && IsPointInSideParentrect(Input.mousePosition))
                {
                    AddPoint(_canvasCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _cameraDistance)));
                    // Checked again because AddPoint may have just closed the shape, and then no
                    // new preview is spawned.
                    if (_isShapeClosed == false)
                    {
                        SpawnPointToMousePos();
                    } 
                }
                else if (_isShapeClosed)
                {
                    // A drag can begin only on a selected shape, with the press inside the image
                    // rect.
                    _canDrag = _isSelected && RectTransformUtility.RectangleContainsScreenPoint(shapeImage.rectTransform, Input.mousePosition, modeCamera);  
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform.parent as RectTransform, Input.mousePosition, modeCamera, out Vector2 localPoint);
                    // The offset is taken against the current local position so the hold branch
                    // can keep the same relative grip.
                    _originalOffset = new Vector3(localPoint.x, localPoint.y, transform.localPosition.z) - transform.localPosition;
                    _originalMouseDragPosition = Input.mousePosition;
                    
                    // A press on a transparent pixel, outside the fill or on the cut-out outline,
                    // does not start a drag.
                    if (_canDrag && GetPixelColorFromMousePosition().a == 0)
                    {
                        _canDrag = false;
                    }
                }
            }

            // Dragging also pauses while the cursor is outside the parent rect, so the shape
            // cannot be dragged beyond it.
            if (Input.GetMouseButton(0) && _canDrag  && _isSelected && _isMovingPoint == false && RectTransformUtility.RectangleContainsScreenPoint(_parentRect, Input.mousePosition, modeCamera)) // Left Button Hold
            {
                // With a threshold of 5, a 3-pixel jitter leaves the shape in place; once the
                // cursor moves more than 5 pixels away, the shape tracks it.
                if (((Vector2)(Input.mousePosition - _originalMouseDragPosition)).magnitude > dragThreshold)
                {
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform.parent as RectTransform, Input.mousePosition, modeCamera, out Vector2 localPoint);
                    rectTransform.localPosition = localPoint - _originalOffset;
                }
            }
           
            if (Input.GetMouseButtonUp(0))
            {
                _canDrag = false;
            }

            // Shift on a selected closed shape enters insert mode, which hit-tests a collider band
            // around the outline.
            if (_isShapeClosed && _isSelected)
            {
                if((Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightShift)))
                {
                    // The band is rebuilt on each Shift press because vertices may have moved
                    // since it was last built.
                    UpdateCollider();
                    polygonCollider.enabled = true;
                } 
                else if (Input.GetKeyUp(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.RightShift))
                {
                    polygonCollider.enabled = false;
                }
                
                if((Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) )
                {
                    // The collider is enabled on every held frame, so OverlapPoint works even when
                    // the press frame was missed.
                    polygonCollider.enabled = true;
                    if (IsMouseOverCollider2D())
                    {
                        _canAddPoint = true;
                        addIconRect.gameObject.SetActive(true);
                        // Places the plus icon at the cursor in its parent's local space.
                        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(addIconRect.parent as RectTransform, Input.mousePosition, _canvasCamera, out Vector2 localPoint))
                        {
                            addIconRect.anchoredPosition = localPoint;
                        }
                        if (Input.GetMouseButtonDown(0))
                        {
                            // A click while the icon shows inserts a vertex on the nearest edge.
                            AddPointInsideLine();
                        }
                    }
                    else
                    {
                        HideAddPointIcon();
                    }
                }
                else
                {
                    HideAddPointIcon();
                }
            }
            
            // The preview point and the last line position follow the mouse. _points itself is not
            // touched, so the stored entry keeps its spawn position until the next commit.
            if (_isShapeClosed == false && _lastPoint != null && IsPointInSideParentrect(Input.mousePosition))
            {
                var point = _canvasCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _cameraDistance));
                point = transform.InverseTransformPoint(point);
                point.z = 0;
                _lastPoint.transform.localPosition = point;
                lineRenderer.SetPosition(_points.Count - 1, _lastPoint.transform.localPosition);
            }
        }

        private void HideAddPointIcon()
        {
            _canAddPoint = false;
            addIconRect.gameObject.SetActive(false);
        }
        
        

        /// <summary>
        /// Inserts a vertex at the cursor into the edge it lies closest to, then redraws the line,
        /// fill and delete button.
        /// </summary>
        private void AddPointInsideLine()
        {
            var point = _canvasCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _cameraDistance));
            point = transform.InverseTransformPoint(point);
            point.z = 0;

            var freeFormShapePoint = Instantiate(pointPrefab, pointsHolder);
            freeFormShapePoint.transform.localPosition = point;
            
            int nearestSegmentIndex = 0;
            float nearestSegmentDistance = float.MaxValue;
            Vector3 localMousePos = freeFormShapePoint.transform.localPosition;

            // Tests each pair of consecutive handles. The closing edge is included because the
            // last handle sits on the first.
            for (int i = 0; i < _freeFormShapePoints.Count - 1; i++)
            {
                Vector3 p1 = _freeFormShapePoints[i].transform.localPosition;
                Vector3 p2 = _freeFormShapePoints[i + 1].transform.localPosition;

                Vector3 lineDirection = p2 - p1;
                // t is the projection clamped to the segment. For a segment from (0,0) to (10,0)
                // and a cursor at (4,3): t = 40/100 = 0.4, the projection is (4,0) and the squared
                // distance is 9.
                float t = Mathf.Clamp01(Vector3.Dot(localMousePos - p1, lineDirection) / lineDirection.sqrMagnitude);
                Vector3 projection = p1 + t * lineDirection;

                float distanceToLine = (localMousePos - projection).sqrMagnitude;

                if (distanceToLine < nearestSegmentDistance)
                {
                    nearestSegmentDistance = distanceToLine;
                    // Storing i + 1 places the new handle between the segment's two ends.
                    nearestSegmentIndex = i + 1;
                }
            }
            
            // Added after closing, so it needs the same drag setup and callbacks that CloseShape
            // gave the other handles.
            freeFormShapePoint.SetupCanMove(_canvasCamera, _parentRect);
            freeFormShapePoint.OnPointStartMove += () => OnPointStartMove();
            freeFormShapePoint.OnPointMoved += () => OnPointMoved();
            freeFormShapePoint.OnPointEndMove += () => OnPointEndMove();
            
            _freeFormShapePoints.Insert(nearestSegmentIndex, freeFormShapePoint);
            
            // _points and the line renderer are refreshed from the handle list so the new vertex
            // appears in its sorted place.
            UpdatePointsList();

            lineRenderer.positionCount = _points.Count;
            lineRenderer.SetPositions(_points.ToArray());
            PrepareTextureToDrawImage();
            CalculateDeleteButtonPosition();

            // Runs after SetPositions, so it strips repeats from the positions just written.
            RemoveDuplicatePoints();
        }

        /// <summary>
        /// Builds a single closed polygon around the line path: one side runs forward, the other
        /// runs back, and the band is twice colliderThickness wide.
        /// </summary>
        private void UpdateCollider()
        {
            Vector3[] lineRendererPositions = new Vector3[lineRenderer.positionCount];

            // A single position has no direction to build a band from.
            if (lineRendererPositions.Length < 2) return;

            lineRenderer.GetPositions(lineRendererPositions);

            Vector2[] colliderPoints = new Vector2[lineRendererPositions.Length * 2];
            

            // With positions a, b and c, the path becomes a+, b+, c+, c-, b-, a-, where + and -
            // are the offsets along the perpendicular.
            for (int i = 0; i < lineRendererPositions.Length; i++)
            {
                Vector3 perpendicular = GetPerpendicular(lineRendererPositions, i) * colliderThickness;
                colliderPoints[i] = lineRendererPositions[i] + perpendicular;
                colliderPoints[colliderPoints.Length - 1 - i] = lineRendererPositions[i] - perpendicular;
            }
            
            polygonCollider.pathCount = 1;
            polygonCollider.SetPath(0, colliderPoints);
        }

        /// <summary>
        /// Returns a unit normal at a vertex. The ends use their one adjacent segment, and inner
        /// vertices use the average of both segment directions, so the band bends evenly at
        /// corners.
        /// </summary>
        private Vector2 GetPerpendicular(Vector3[] points, int index)
        {
            Vector2 direction, perpendicular;

            if (index == 0)
            {
                direction = points[1] - points[0];
                perpendicular = direction.normalized;
                return Rotate(perpendicular, -90);
            }
            if (index == points.Length - 1)
            {
                direction = points[index] - points[index - 1];
                perpendicular = direction.normalized;
                return Rotate(perpendicular, -90);
            }
            
            var dirPrev = (Vector2)points[index] - (Vector2)points[index - 1];
            var dirNext = (Vector2)points[index + 1] - (Vector2)points[index];
            // Averaging the normalized directions gives the corner bisector. For directions (1,0)
            // and (0,1) it is (0.5,0.5), normalized before rotation.
            direction = (dirPrev.normalized + dirNext.normalized) / 2;
            perpendicular = direction.normalized;

            return Rotate(perpendicular, -90);
        }

        /// <summary>
        /// Standard 2D rotation; at -90 degrees, (1,0) becomes (0,-1), a clockwise turn.
        /// </summary>
        private Vector2 Rotate(Vector2 v, float degrees)
        {
            float radians = degrees * Mathf.Deg2Rad;
            float sin = Mathf.Sin(radians);
            float cos = Mathf.Cos(radians);
            return new Vector2(cos * v.x - sin *v.y, sin * v.x + cos * v.y);
        }

        /// <summary>
        /// Hit-tests the cursor, with z dropped, against the band collider. It gives false whenever
        /// the collider is unset.
        /// </summary>
        private bool IsMouseOverCollider2D()
        {
            if (polygonCollider == null)
            {
                return false;
            }
            
            Vector3 worldPoint = _canvasCamera.ScreenToWorldPoint(Input.mousePosition);
            Vector2 point2D = new Vector2(worldPoint.x, worldPoint.y);
            return polygonCollider.OverlapPoint(point2D);
        }
        
        /// <summary>
        /// Confirms a pending deletion, if any, and always hides the confirm button.
        /// </summary>
        public void OnDeletePointButtonPressed()
        {
            if (_pointToDelete != null)
            {
                RemovePoint(_pointToDelete);
                _pointToDelete = null;
            }
            
            deletePointButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Selection shows the delete button. Point handles are shown or hidden only on a closed
        /// shape, so the preview handles while drawing are left alone.
        /// </summary>
        public override void SetSelectedState(bool isSelected)
        {
            _isSelected = isSelected;
            deleteButton.gameObject.SetActive(_isSelected);
            
            if (_isShapeClosed)
            {
                pointsHolder.gameObject.SetActive(_isSelected);
            }
            
            // Any pending deletion prompt is hidden on every selection change.
            deletePointButton.gameObject.SetActive(false);
            
            // Deselecting also turns off the band collider, so Shift-hover detection stops.
            if (!isSelected)
            {
                polygonCollider.enabled = false;
            }
        }
        
        public override void SetColor(Color color)
        {
            shapeImage.color = color;

            // the outline cannot stay white on a white fill, so it is drawn black instead
            Color whiteColor = Color.white;
            // The alpha is copied so that white at any transparency still counts as white in the
            // comparison.
            whiteColor.a = color.a;
            
            if (color == whiteColor)
            {
                lineRenderer.startColor = Color.black;
                lineRenderer.endColor = Color.black;
            }
            else
            {
                lineRenderer.startColor = color;
                lineRenderer.endColor = color;
            }
            
            _selectedColor = color;
        }
        
        /// <summary>
        /// Fewer than 3 corners cannot form an area, so deletion is refused at that size. The last
        /// corner of a closed shape repeats the first, so a triangle holds 4.
        /// </summary>
        public void RemovePointRequest(FreeFormShapePoint freeFormShapePoint)
        {
            if (_freeFormShapePoints.Count < 5)
            {
                Debug.LogError("Error: Points less than 3");
                return;
            }

            _pointToDelete = freeFormShapePoint;
            // Moves the confirm button onto the handle before shifting it up.
            deletePointButton.transform.position = freeFormShapePoint.RectTransform.position;
            deletePointButton.GetComponent<RectTransform>().anchoredPosition += new Vector2(0, 24f); // need to add the height of the button to show it above the point
            deletePointButton.gameObject.SetActive(true);
        }
        
        /// <summary>
        /// Removes a handle, rebuilds the cache, fill and line, then schedules a check that the
        /// ends still meet.
        /// </summary>
        private void RemovePoint(FreeFormShapePoint freeFormShapePoint)
        {
            // Checked again because the handle count can change between the request and the
            // confirmation.
            if (_freeFormShapePoints.Count < 5)
            {
                Debug.LogError("Error: Points less than 3");
                return;
            }
            
            _freeFormShapePoints.Remove(freeFormShapePoint);
            UpdatePointsList();
            
            PrepareTextureToDrawImage();
            CalculateDeleteButtonPosition();
            RemoveDuplicatePoints();
                        
            // The line is rebuilt from the remaining handles in the line renderer's local space,
            // with z flattened to 0.
            List<Vector3> updatedPoints = new List<Vector3>();
            foreach (var point in _freeFormShapePoints)
            {
                Vector3 pointLocalPosition = lineRenderer.transform.InverseTransformPoint(point.transform.position);
                pointLocalPosition.z = 0;
                updatedPoints.Add(pointLocalPosition);
            }
            
            lineRenderer.positionCount = updatedPoints.Count;
            lineRenderer.SetPositions(updatedPoints.ToArray());
            // Destroyed only after the list and line no longer reference it.
            Destroy(freeFormShapePoint.gameObject);

            // Only one check is queued at a time; the flag is cleared when the check finishes.
            if (_isDeletingPoint == false)
            {
                _isDeletingPoint = true;
                StartCoroutine(CheckPointsAfterDeletingPoint());
            }
        }

        /// <summary>
        /// If removing a handle leaves the first and last handles farther apart than
        /// endPointThresHold, a copy of the first is appended so the outline ends where it starts
        /// again.
        /// </summary>
        private IEnumerator CheckPointsAfterDeletingPoint()
        {
            // Waits one frame, so the check runs after the removed handle's deferred Destroy.
            yield return null;
            
            FreeFormShapePoint firstPoint = _freeFormShapePoints[0];
            FreeFormShapePoint lastPoint = _freeFormShapePoints[_freeFormShapePoints.Count - 1];

            // if first and last point are too far apart then close the gap
            if (Vector3.Distance(firstPoint.transform.position, lastPoint.transform.position) > endPointThresHold)
            {
                // The copy is placed on the first handle, and its position is added to _points so
                // the cache stays in step with the handle list.
                var point = Instantiate(firstPoint, pointsHolder);
                point.transform.localPosition = firstPoint.transform.localPosition;
                _points.Add(firstPoint.transform.localPosition);
                _freeFormShapePoints.Add(point);
        
                lineRenderer.positionCount = _points.Count;
                lineRenderer.SetPositions(_points.ToArray());
                
                point.SetupCanMove(_canvasCamera, _parentRect);
                point.OnPointStartMove += () => OnPointStartMove();
                point.OnPointMoved += () => OnPointMoved();
                point.OnPointEndMove += () => OnPointEndMove();
                
                PrepareTextureToDrawImage();
                CalculateDeleteButtonPosition();
                RemoveDuplicatePoints();
            }
            
            _isDeletingPoint = false;
        }

        /// <summary>
        /// Flags a vertex drag so Update will not drag the whole shape, and hides any open delete
        /// prompt.
        /// </summary>
        private void OnPointStartMove()
        {
            _isMovingPoint = true;
            deletePointButton.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Called on every drag step, it updates only the line, which is cheap; the fill is redrawn
        /// once in OnPointEndMove.
        /// </summary>
        private void OnPointMoved()
        {
            List<Vector3> updatedPoints = new List<Vector3>();
            foreach (var point in _freeFormShapePoints)
            {
                Vector3 pointLocalPosition = lineRenderer.transform.InverseTransformPoint(point.transform.position);
                pointLocalPosition.z = 0;
                updatedPoints.Add(pointLocalPosition);
            }
            
            lineRenderer.positionCount = updatedPoints.Count;
            lineRenderer.SetPositions(updatedPoints.ToArray());
        }
        
        /// <summary>
        /// The texture and delete button are rebuilt once the drag finishes.
        /// </summary>
        private void OnPointEndMove()
        {
            _isMovingPoint = false;
            PrepareTextureToDrawImage();
            CalculateDeleteButtonPosition();
        }

        /// <summary>
        /// Scales the shape by newScale / _lastScale in two passes: first about its own centroid,
        /// then the centroid's offset from the parent's position is scaled by the same ratio.
        /// </summary>
        private void ResizeObjectToNewScale(float newScale)
        {
            if (_lastScale == 0)
            {
                return;
            }

            // For example, going from 10 to 20 gives a ratio of 2, which doubles both the vertex
            // spread and the distance from the parent.
            float scaleRatio = newScale / _lastScale;
            
            // The centroid is the plain average of the handle world positions.
            Vector3 centerOld = new Vector3(
                _freeFormShapePoints.Average(t => t.transform.position.x),
                _freeFormShapePoints.Average(t => t.transform.position.y),
                _freeFormShapePoints.Average(t => t.transform.position.z));
            
            List<Vector3> updatedPoints = new List<Vector3>();
            // A vertex exactly on the centroid normalizes to a zero direction and stays put.
            foreach (var point in _freeFormShapePoints)
            {
                Vector2 centerVec2 = centerOld;
                Vector2 pointPosition = new Vector2(point.transform.position.x, point.transform.position.y);
                float newDistanceCenter = Vector3.Distance(pointPosition, centerVec2) * scaleRatio;
                Vector2 dirPointToCenter = (pointPosition - centerVec2).normalized;
                Vector2 newPointPosition = centerVec2 + (dirPointToCenter * newDistanceCenter);
                
                point.transform.position = new Vector3(newPointPosition.x, newPointPosition.y, point.transform.position.z);
                Vector3 pointLocalPosition = lineRenderer.transform.InverseTransformPoint(point.transform.position);
                pointLocalPosition.z = 0;
                updatedPoints.Add(pointLocalPosition);
            }
            
            List<Tuple<Vector2, float>> pointsInfo = new List<Tuple<Vector2, float>>();
            // Direction and distance are taken after the first pass, so the second pass carries
            // the already scaled shape.
            foreach (var point in _freeFormShapePoints)
            {
                float distance = Vector3.Distance(point.transform.position, centerOld);
                Vector2 direction = ((Vector2)point.transform.position - (Vector2)centerOld).normalized;
                pointsInfo.Add(Tuple.Create(direction, distance));
            }

            // A centroid at (5,0) from the parent at ratio 2 moves to (10,0).
            Vector2 parentPosition = _parentRect.position;
            float newDistance = Vector2.Distance(centerOld, parentPosition) * scaleRatio;
            Vector2 directionFromParent = ((Vector2)centerOld - parentPosition).normalized;
            centerOld = parentPosition + (directionFromParent * newDistance);

            // Each handle is put back at its recorded direction and distance from the moved
            // centroid, replacing the first pass's line positions.
            for (int i = 0; i < _freeFormShapePoints.Count; i++)
            {
                var point = _freeFormShapePoints[i];
                Vector2 updatedPointPosition = (Vector2)centerOld + (pointsInfo[i].Item1 * pointsInfo[i].Item2);
                point.transform.position = new Vector3(updatedPointPosition.x, updatedPointPosition.y, point.transform.position.z);

                Vector3 pointLocalPosition = lineRenderer.transform.InverseTransformPoint(point.transform.position);
                pointLocalPosition.z = 0;
                updatedPoints[i] = pointLocalPosition;
            }
            
            lineRenderer.positionCount = updatedPoints.Count;
            lineRenderer.SetPositions(updatedPoints.ToArray());

            PrepareTextureToDrawImage();
            // Passing false moves the delete button without changing whether it is shown.
            CalculateDeleteButtonPosition(false);
        }
        
        /// <summary>
        /// Maps the cursor into the image rect and reads the matching texel. rect.x is the left
        /// edge, so the offset from it, scaled by texture width over rect width, gives the column.
        /// </summary>
        private Color GetPixelColorFromMousePosition()
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(shapeImage.rectTransform, Input.mousePosition, _canvasCamera, out Vector2 localPoint);
            
            Rect rect = shapeImage.rectTransform.rect;
            // With rect.x = -20, a rect width of 40, a texture width of 40 and a local x of 5, the
            // column is 25.
            float x = (localPoint.x - rect.x) * _texture.width / rect.width;
            float y = (localPoint.y - rect.y) * _texture.height / rect.height;

            return _texture.GetPixel((int)x, (int)y);
        }

        /// <summary>
        /// True when a screen point falls inside the parent rect as seen by the canvas camera.
        /// </summary>
        private bool IsPointInSideParentrect(Vector3 point)
        {
            return RectTransformUtility.RectangleContainsScreenPoint(_parentRect, point, _canvasCamera);
        }
        
        private bool IsMouseOverChild()
        {
            UnityEngine.EventSystems.PointerEventData pointerEventData = new UnityEngine.EventSystems.PointerEventData(_eventSystem)
            {
                position = Input.mousePosition
            };
            
            var raycastResults = new List<UnityEngine.EventSystems.RaycastResult>();
            _graphicRaycaster.Raycast(pointerEventData, raycastResults);

            foreach (var result in raycastResults)
            {
                if (result.gameObject.transform.IsChildOf(rectTransform))
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Adds a new preview handle at the cursor and makes it _lastPoint, so Update moves it and
        /// the last line position with the mouse.
        /// </summary>
        private void SpawnPointToMousePos()
        {
            var point = _canvasCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _cameraDistance));
            point = transform.InverseTransformPoint(point);
            point.z = 0;
            var freeFormShapePoint = Instantiate(pointPrefab, pointsHolder);
            freeFormShapePoint.transform.localPosition = point;
            _points.Add(point);
            _freeFormShapePoints.Add(freeFormShapePoint);

            lineRenderer.positionCount = _points.Count;
            lineRenderer.SetPositions(_points.ToArray());
            
            _lastPoint = freeFormShapePoint.transform;
        }
        
        /// <summary>
        /// Entry point for the first vertex. It sets up camera fields itself when they are still
        /// unset, and in that case it also clears the line, then places the vertex and a preview.
        /// </summary>
        public void AddPointToMousePos(Vector3 mousePos)
        {
            if (_canvasCamera == null)
            {
                lineRenderer.positionCount = 0;
                _canvasCamera = GetComponentInParent<Canvas>().worldCamera;
                _cameraDistance = Vector3.Distance(_canvasCamera.transform.position, transform.position);
                _parentRect = transform.parent.GetComponent<RectTransform>();
            }
            
            AddPoint(_canvasCamera.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, _cameraDistance)));
            SpawnPointToMousePos();
        }
        
        /// <summary>
        /// Converts a world point to local space and either closes the shape, creates the first
        /// handle, or records a position for the preview that is already there.
        /// </summary>
        private void AddPoint(Vector3 point)
        {
            point = transform.InverseTransformPoint(point);
            point.z = 0;    
            
            // Closing needs more than two positions, so the first few clicks near the start cannot
            // close a degenerate shape.
            if (_points.Count > 2 && Vector3.Distance(_points[0], point) < endPointThresHold)
            {
                if (_lastPoint != null)
                {
                    // The preview is snapped onto the first handle, so the last handle repeats the
                    // first.
                    _lastPoint.transform.position = _freeFormShapePoints[0].transform.position;
                }
                
                CloseShape();
                return;
            }
            
            // No preview exists yet, so this first vertex gets its own handle.
            if (_lastPoint == null)
            {
                var freeFormShapePoint = Instantiate(pointPrefab, pointsHolder);
                freeFormShapePoint.transform.localPosition = point;
                _points.Add(point);
                _freeFormShapePoints.Add(freeFormShapePoint);
                
                lineRenderer.positionCount = _points.Count;
                lineRenderer.SetPositions(_points.ToArray());
                return;
            }
            
            // Later vertices add a position only; the handle for this vertex is the preview
            // already under the cursor, and the caller spawns the next preview.
            _points.Add(point);
            lineRenderer.positionCount = _points.Count;
            lineRenderer.SetPositions(_points.ToArray());
        }

        /// <summary>
        /// Finishes drawing: it loops the line, redraws the fill and delete button, hides the
        /// handles, and makes every handle draggable with callbacks.
        /// </summary>
        private void CloseShape(bool selectShape = true)
        {
            // The closed flag and line loop are set before the count check, so a shape with too
            // few points still leaves drawing mode.
            _isShapeClosed = true;
            lineRenderer.loop = true;
            Debug.Log("Shape Completed");
            if (_points.Count < 3)
            {
                Debug.LogError("Error: Points less than 3");
                return;
            }
            
            PrepareTextureToDrawImage();
            CalculateDeleteButtonPosition();
            
            // Handles stay hidden until SetSelectedState shows them on selection.
            pointsHolder.gameObject.SetActive(false);
            RemoveDuplicatePoints();

            // Saved shapes pass false, so restoring does not select them.
            if (Tab_DP2.Instance && selectShape)
            {
                Tab_DP2.Instance.SelectShapeUi(ShapeType.FreeForm, this, false);
            } 

            foreach (var point in _freeFormShapePoints)
            {
                point.SetupCanMove(_canvasCamera, _parentRect);
                point.OnPointStartMove += () => OnPointStartMove();
                point.OnPointMoved += () => OnPointMoved();
                point.OnPointEndMove += () => OnPointEndMove();
            }
        }
        
        /// <summary>
        /// Sizes a texture to the handle bounds in pointsHolder-local space, rasterizes the polygon
        /// into it, and by default centers the image on the world bounds.
        /// </summary>
        private void PrepareTextureToDrawImage(bool changePosition = true)
        {
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            
            List<Vector3> points = new List<Vector3>();
            List<Vector3> pointsWithoutLast = new List<Vector3>();
            
            foreach(var point in _freeFormShapePoints)
            {
                points.Add(point.transform.localPosition);
                pointsWithoutLast.Add(point.transform.localPosition);
            }
            
            foreach(var point in points)
            {
                if (point.x < minX)
                {
                    minX = point.x;
                }

                if (point.y < minY)
                {
                    minY = point.y;
                }
                
                if (point.x > maxX)
                {
                    maxX = point.x;
                }
                
                if (point.y > maxY)
                {
                    maxY = point.y;
                }
            }
            
            // The size is rounded up, so an extent of 39.2 by 20.0 gives a 40 by 20 texture and
            // image.
            _textureWidth = Mathf.CeilToInt(maxX - minX);
            _textureHeight = Mathf.CeilToInt(maxY - minY);
            
            // The previous texture is released before each redraw.
            Destroy(_texture);
            _texture = new Texture2D(_textureWidth, _textureHeight);
            // Every pixel starts transparent, so only the polygon interior becomes visible.
            ClearTexture(Color.clear);
            shapeImage.gameObject.SetActive(true);
            shapeImage.rectTransform.sizeDelta = new Vector2(_textureWidth, _textureHeight);

            Vector2Int[] allPoints = new Vector2Int[_freeFormShapePoints.Count];

            var bounds = GetBounds(points);
            // The last handle repeats the first, so it is left out of the world bounds; this needs
            // at least one handle.
            pointsWithoutLast.RemoveAt(pointsWithoutLast.Count - 1);
            var worldBounds = GetBounds(pointsWithoutLast, pointsHolder);

            for (int i = 0; i < allPoints.Length; i++)
            {
                // Vertices are mapped into texel space and truncated to whole pixels.
                Vector2 point = WorldToTexture(_freeFormShapePoints[i].transform.localPosition, bounds);
                allPoints[i] = new Vector2Int((int)point.x, (int)point.y);
            }

            if (changePosition)
            {
                // Centering on the world bounds lines the image up with the handles that define
                // it.
                shapeImage.transform.position = worldBounds.center;
            }

            else
            {
                
                Vector3 pointsHolderPosition = pointsHolder.transform.position;
                Vector3 lineRendererPosition = lineRenderer.transform.position;
                
                shapeImage.transform.localPosition = new Vector3(bounds.center.x, bounds.center.y, 0);
                
                pointsHolder.transform.position = pointsHolderPosition;
                lineRenderer.transform.position = lineRendererPosition;
            }

            // The fill is white, so the RawImage colour set in SetColor shows as the visible tint.
            DrawPolygon(allPoints, Color.white);
        }
        
        private Vector3 CalculateCenterPoint(List<Vector3> points)
        {
            if (points == null || points.Count == 0)
                return Vector3.zero;

            Vector3 sum = Vector3.zero;
            
            foreach (var point in points)
                sum += point;

            return sum / points.Count;
        }

        /// <summary>
        /// Keeps the first occurrence of each line position and drops later exact matches anywhere
        /// in the list, so A, A, B, C, A becomes A, B, C; a looped line still closes back to A.
        /// </summary>
        private void RemoveDuplicatePoints()
        {
            int positionCount = lineRenderer.positionCount;
            if (positionCount <= 1) return;

            Vector3[] points = new Vector3[positionCount];
            lineRenderer.GetPositions(points);
            
            List<Vector3> uniquePoints = new List<Vector3>();
            
            for (int i = 0; i < positionCount; i++)
            {
                // List.Contains compares Vector3 exactly through Equals, so positions that differ
                // by any amount are both kept.
                if (!uniquePoints.Contains(points[i]))
                {
                    uniquePoints.Add(points[i]);
                }
            }
            
            lineRenderer.positionCount = uniquePoints.Count;
            lineRenderer.SetPositions(uniquePoints.ToArray());
        }

        /// <summary>
        /// Puts the delete button above the highest vertex, upright.
        /// </summary>
        private void CalculateDeleteButtonPosition(bool enableDeleteButton = true)
        {
            // Resetting the rotation keeps the button upright when the shape is rotated.
            deleteButton.transform.rotation = Quaternion.identity;
            deleteButton.transform.position = GetHighestPointPosition();
            
            if (enableDeleteButton)
            {
                deleteButton.gameObject.SetActive(true);
            }
            
            deleteButton.GetComponent<RectTransform>().anchoredPosition += new Vector2(0, 32f); // need to add the height of the button to show it above the point
        }

        /// <summary>
        /// Returns the world position of the first handle with the greatest y, or the zero vector
        /// when there are no handles.
        /// </summary>
        private Vector3 GetHighestPointPosition()
        {
            Vector3 highestPoint = Vector3.zero;
            float highestY = float.MinValue;
            foreach (var point in _freeFormShapePoints)
            {
                if (point.transform.position.y > highestY)
                {
                    highestY = point.transform.position.y;
                    highestPoint = point.transform.position;
                }
            }
            return highestPoint;
        }

        /// <summary>
        /// Bounds in the points' own space, seeded from the first point, so an empty list cannot be
        /// passed.
        /// </summary>
        private Bounds GetBounds(List<Vector3> points)
        {
            Bounds bounds = new Bounds(points[0], Vector3.zero);
            foreach (var point in points)
            {
                bounds.Encapsulate(point);
            }
            return bounds;
        }

        /// <summary>
        /// Same as the other overload, but each point is converted to world space through
        /// parentTransform first.
        /// </summary>
        private Bounds GetBounds(List<Vector3> points,  Transform parentTransform)
        {
            Bounds bounds = new Bounds(parentTransform.TransformPoint(points[0]), Vector3.zero);
            for (int i = 1; i < points.Count; i++) {
                bounds.Encapsulate(parentTransform.TransformPoint(points[i]));
            }
            return bounds;
        }

        private Vector3 CalculateWorldCenter(Transform transform, List<Vector3> points)
        {
            Vector3 center = Vector3.zero;
            foreach (var point in points)
            {
                center += transform.TransformPoint(point);
            }
            return center / points.Count;
        }
        
        /// <summary>
        /// Maps a position within the bounds to texel coordinates. With bounds from -10 to 30 in x
        /// and a width of 40, x = 10 gives 0.5 × 40 = 20.
        /// </summary>
        private Vector2 WorldToTexture(Vector3 worldPos, Bounds bounds)
        {
            float x = Mathf.InverseLerp(bounds.min.x, bounds.max.x, worldPos.x) * _textureWidth;
            float y = Mathf.InverseLerp(bounds.min.y, bounds.max.y, worldPos.y) * _textureHeight;
            return new Vector2(x, y);
        }

        /// <summary>
        /// Writes the colour to every texel. The change reaches the GPU only when DrawPolygon calls
        /// Apply.
        /// </summary>
        private void ClearTexture(Color color)
        {
            for (int x = 0; x < _textureWidth; x++)
            {
                for (int y = 0; y < _textureHeight; y++)
                {
                    _texture.SetPixel(x, y, color);
                }
            }
        }

        /// <summary>
        /// Rasterizes the outline, fills the interior, then clears the outline pixels, so the fill
        /// stops just inside the edge and the border is left to the line renderer.
        /// </summary>
        private void DrawPolygon(Vector2Int[] points, Color fillColor)
        {
            List<Vector2> linePixels = new List<Vector2>();
            for (int i = 0; i < points.Length; i++)
            {
                Vector2Int start = points[i];
                Vector2Int end = points[(i + 1) % points.Length];
                // The three-argument call resolves to the Bresenham overload, because C# prefers a
                // candidate that needs no default argument.
                linePixels.AddRange(DrawLine(start, end, Color.black));
            }
            
            // The fill paints over part of the black outline, but those pixels are cleared in the
            // next loop.
            FillShape(points, fillColor);
            
            // Clearing the edge pixels also makes presses on the border fail the alpha test in
            // Update.
            foreach (var pixel in linePixels)
            {
                _texture.SetPixel((int)pixel.x, (int)pixel.y, Color.clear);
            }
            
            // Apply uploads the pixel changes before the texture is shown.
            _texture.Apply();
            shapeImage.texture = _texture;
        }

        private void ReplaceColorInTexture(Color targetColor, Color replacementColor)
        {
            Color[] pixels = _texture.GetPixels();
            
            for (int i = 0; i < pixels.Length; i++)
            {
                if (pixels[i].a > 0.9f)
                {
                    pixels[i] = replacementColor;
                }
            }
            
            _texture.SetPixels(pixels);
        }

        private List<Vector2> DrawLine(Vector2Int start, Vector2Int end, Color color, int lineWidth = 2)
        {
            List<Vector2> linePixels = new List<Vector2>();
            Vector2 direction = ((Vector2)end - (Vector2)start).normalized;
            Vector2 perpendicular = new Vector2(-direction.y, direction.x) * (lineWidth / 2f);

            Vector2Int[] vertices = new Vector2Int[4];
            vertices[0] = Vector2Int.RoundToInt(start + perpendicular);
            vertices[1] = Vector2Int.RoundToInt(start - perpendicular);
            vertices[2] = Vector2Int.RoundToInt(end - perpendicular);
            vertices[3] = Vector2Int.RoundToInt(end + perpendicular);

            FillPolygon(vertices, color, linePixels);
            
            return linePixels;
        }

        private void FillPolygon(Vector2Int[] vertices, Color color, List<Vector2> linePixels)
        {
            int minX = vertices.Min(v => v.x);
            int maxX = vertices.Max(v => v.x);
            int minY = vertices.Min(v => v.y);
            int maxY = vertices.Max(v => v.y);

            for (int y = minY; y <= maxY; y++)
            {
                for (int x = minX; x <= maxX; x++)
                {
                    Vector2Int point = new Vector2Int(x, y);
                    if (IsPointInPolygon(point, vertices))
                    {
                        if (x < 0 || x >= _textureWidth || y < 0 || y >= _textureHeight)
                        {
                            continue;
                        }

                        _texture.SetPixel(x, y, color);
                        linePixels.Add(point);
                    }
                }
            }
        }

        private bool IsPointInPolygon(Vector2Int point, Vector2Int[] vertices)
        {
            int intersections = 0;
            for (int i = 0; i < vertices.Length; i++)
            {
                Vector2Int current = vertices[i];
                Vector2Int next = vertices[(i + 1) % vertices.Length];

                if ((current.y > point.y) != (next.y > point.y))
                {
                    float atX = (float)(point.y - current.y) / (next.y - current.y) * (next.x - current.x) + current.x;
                    if (point.x < atX)
                    {
                        intersections++;
                    }
                }
            }
            return (intersections % 2) == 1;
        }
        
        /// <summary>
        /// Bresenham line: it steps one pixel at a time toward the end, using err to decide whether
        /// x, y or both advance, and returns every pixel it visits.
        /// </summary>
        private List<Vector2> DrawLine(Vector2Int start, Vector2Int end, Color color)
        {
            List<Vector2> linePixels = new List<Vector2>();
            
            int x0 = start.x;
            int y0 = start.y;
            int x1 = end.x;
            int y1 = end.y;

            int dx = Mathf.Abs(x1 - x0);
            int dy = Mathf.Abs(y1 - y0);
            int sx = x0 < x1 ? 1 : -1;
            int sy = y0 < y1 ? 1 : -1;
            // For (0,0) to (3,1): dx = 3, dy = 1 and err starts at 2. The pixels visited are
            // (0,0), (1,0), (2,1) and (3,1).
            int err = dx - dy;

            int x = x0;
            int y = y0;

            while (true)
            {
                linePixels.Add(new Vector2(x, y));
                _texture.SetPixel(x, y, color);
                if (x == x1 && y == y1)
                {
                    break;
                }

                int e2 = err * 2;
                if (e2 > -dy)
                {
                    err -= dy;
                    x += sx;
                }
                if (e2 < dx)
                {
                    err += dx;
                    y += sy;
                }
            }
            return linePixels;
        }

        /// <summary>
        /// Scanline fill: for each row between the lowest and highest vertex, it finds where the
        /// edges cross the row, sorts those x values and fills between each pair.
        /// </summary>
        private void FillShape(Vector2Int[] points, Color fillColor)
        {
            int minY = _textureHeight;
            int maxY = 0;

            foreach (Vector2Int point in points)
            {
                if (point.y < minY) minY = point.y;
                if (point.y > maxY) maxY = point.y;
            }

            for (int y = minY; y <= maxY; y++)
            {
                int[] intersections = new int[points.Length];
                int intersectionCount = 0;

                for (int i = 0; i < points.Length; i++)
                {
                    Vector2Int p1 = points[i];
                    Vector2Int p2 = points[(i + 1) % points.Length];

                    // Counting an edge only when it spans the row half-open stops a shared vertex
                    // from being counted twice, and it skips flat edges, including the zero-length
                    // closing edge.
                    if ((p1.y <= y && p2.y > y) || (p2.y <= y && p1.y > y))
                    {
                        intersections[intersectionCount++] = p1.x + (int)((y - p1.y) / (float)(p2.y - p1.y) * (p2.x - p1.x));
                    }
                }

                // For the square (0,0), (4,0), (4,4), (0,4) at y = 2, the crossings sort to 0 and
                // 4, and x = 0 to 4 is filled.
                Array.Sort(intersections, 0, intersectionCount);

                for (int i = 0; i < intersectionCount; i += 2)
                {
                    for (int x = intersections[i]; x <= intersections[i + 1]; x++)
                    {
                        _texture.SetPixel(x, y, fillColor);
                    }
                }
            }
        }

        private Vector3 GetCenterPoint()
        {
            if (_freeFormShapePoints == null || _freeFormShapePoints.Count == 0)
                return Vector3.zero;

            Vector3 sum = Vector3.zero;
            
            foreach (var pointComponent in _freeFormShapePoints)
                sum += pointComponent.transform.position;

            return sum / _freeFormShapePoints.Count;
        }

        /// <summary>
        /// Refreshes the cache from the handles and returns the field itself, so the caller's list
        /// keeps reflecting later changes.
        /// </summary>
        public List<Vector3> GetShapePoints()
        {
           UpdatePointsList();
           return _points;
        }
        
        /// <summary>
        /// Rebuilds _points from the handles' local positions, dropping any extra entries left from
        /// drawing.
        /// </summary>
        private void UpdatePointsList()
        {
            _points.Clear();
            foreach (var point in _freeFormShapePoints)
            {
                _points.Add(point.transform.localPosition);
            }
        }

        /// <summary>
        /// Restores a stored shape: its colour, transform, points and new handles, then closes it
        /// without selection and leaves it deselected.
        /// </summary>
        public void SetSavedData(DataContainer.FreeFormShapeData freeFormShape)
        {
            var savedColor = DataContainer.FormatBytesToVector3Static(freeFormShape.color);
            
            // A stored white colour gets zero alpha, so the fill is hidden; SetColor then draws
            // the outline black.
            float colorAlpha = new Color(savedColor.x, savedColor.y, savedColor.z, 1) == Color.white ? 0f : 1f;
            SetColor(new Color(savedColor.x, savedColor.y, savedColor.z, colorAlpha));
            
            rectTransform.position = DataContainer.FormatBytesToVector3Static(freeFormShape.transformData.position);
            rectTransform.localRotation = Quaternion.Euler(DataContainer.FormatBytesToVector3Static(freeFormShape.transformData.rotation));
            rectTransform.sizeDelta = DataContainer.FormatBytesToVector3Static(freeFormShape.transformData.sizeDelta);

            _points.Clear();
            for (int i = 0; i < freeFormShape.points.Length; i++)
            {
                _points.Add(DataContainer.FormatBytesToVector3Static(freeFormShape.points[i]));
            }
            
            lineRenderer.positionCount = _points.Count;
            lineRenderer.SetPositions(_points.ToArray());
            
            // Existing handles are destroyed so the saved points fully replace them.
            foreach (var freeFormShapePoint in _freeFormShapePoints)
            {
                Destroy(freeFormShapePoint.gameObject);
            }
            _freeFormShapePoints.Clear();

            foreach (var point in _points)
            {
                FreeFormShapePoint  freeFormShapePoint = Instantiate(pointPrefab, pointsHolder);
                freeFormShapePoint.transform.localPosition = point;
                _freeFormShapePoints.Add(freeFormShapePoint);
            }
            
            _isSaved = true;

            // Closing rebuilds the fill and wires the new handles for dragging; false keeps
            // Tab_DP2 from selecting the shape.
            CloseShape(false);
            SetSelectedState(false);
        }
    }
}

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RentaRa.Mode2d
{
    /// <summary>
    /// Moves one corner of a four-corner shape, drags the two neighbouring corners so the sides
    /// stay axis-aligned, then resizes the wall image and the points rect to span the corners.
    /// </summary>
    public class StandardShapeCorner : MonoBehaviour, IDragHandler
    {
        /// <summary>
        /// The class handle the logic of a corner in the standard shape
        /// A rectangle has four corners
        /// </summary>
        
        [SerializeField] private RectTransform parentRectTransform;     //4 corners parent transform
        [SerializeField] private RectTransform imageRectTransform;      // The image tranform (Wall)
        [SerializeField] private RectTransform pointsRectTransform;     // the creation points gameobject
        
        [SerializeField] private RectTransform myRect;
        
        //if it effect on which corners
        [Space]
        [SerializeField] private StandardShapeCorner adjacentRectY;
        /// <summary>
        /// The Y neighbour shares this corner's x and takes the drag's x delta; the X neighbour
        /// shares its y and takes the y delta.
        /// </summary>
        [SerializeField] private StandardShapeCorner adjacentRectX;
        
        [Space]
        [SerializeField] private StandardShapeCorner topLeftCorner;
        [SerializeField] private StandardShapeCorner topRightCorner;
        [SerializeField] private StandardShapeCorner bottomLeftCorner;
        [SerializeField] private StandardShapeCorner bottomRightCorner;

        [Space]
        [SerializeField] Canvas canvas;
        [SerializeField] private CornerType cornerType;

        [SerializeField] private ShapeType shapeType = ShapeType.Rectangle; // Default shape

        private Vector2 originalSize;
        private Vector2 originalPosition;
        private Vector2 originalPivot;

        public enum CornerType
        {
            TopLeft,
            TopRight,
            BottomLeft,
            BottomRight
        }
        private void Start()
        {
            if (parentRectTransform == null)
                parentRectTransform = transform.parent.GetComponent<RectTransform>();

            if (canvas == null)
                canvas = GetComponentInParent<Canvas>();
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Dragging is ignored until both the points rect and a canvas are known.
            if (pointsRectTransform == null || canvas == null)
                return;

            RectTransform parentRect = pointsRectTransform;

            // Convert the mouse position to the local space of the parent RectTransform
            Vector2 localPointerPosition;
            // Pointer position is taken in the points rect's local space, so the corners must be
            // children of that rect for the delta below to match their localPosition.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRect, eventData.position, eventData.pressEventCamera, out localPointerPosition);

            // Calculate the delta
            Vector2 delta = localPointerPosition - (Vector2)transform.localPosition;

            // Move the image to the local pointer position
            transform.localPosition = localPointerPosition;

            // Adjust the other corners
            adjacentRectY.transform.localPosition = new Vector3(adjacentRectY.transform.localPosition.x + delta.x, adjacentRectY.transform.localPosition.y, adjacentRectY.transform.localPosition.z);
            adjacentRectX.transform.localPosition = new Vector3(adjacentRectX.transform.localPosition.x, adjacentRectX.transform.localPosition.y + delta.y, adjacentRectX.transform.localPosition.z);

            // Update the size of the image
            ResizeFromCorner();
           
        }

        /// <summary>
        /// Corner position in the points rect's space; used for side lengths.
        /// </summary>
        public Vector2 GetAnchorPosition()
        {
            // Transform the world position to the local position relative to the parentRect
            Vector2 localPositionToParent = pointsRectTransform.InverseTransformPoint(myRect.position);

            return localPositionToParent;
        }

        /// <summary>
        /// Corner position in the shape parent's space; used for the centre, which sets
        /// anchoredPosition within that parent.
        /// </summary>
        public Vector2 GetAnchorPositionToShapeParent()
        {
            // Transform the world position to the local position relative to the parentRect
            Vector2 localPositionToParent = parentRectTransform.InverseTransformPoint(myRect.position);

            return localPositionToParent;
        }
        /// <summary>
        /// Width and height are distances between corners, so they are never negative even if a
        /// corner is dragged past its opposite one.
        /// </summary>
        private void ResizeFromCorner()
        {
            Vector2 topLeftPosition = topLeftCorner.GetAnchorPositionToShapeParent();
            Vector2 bottomRightPosition = bottomRightCorner.GetAnchorPositionToShapeParent();

            float width = Vector2.Distance(topLeftCorner.GetAnchorPosition(), topRightCorner.GetAnchorPosition());
            float height = Vector2.Distance(topLeftCorner.GetAnchorPosition(), bottomLeftCorner.GetAnchorPosition());

            if (shapeType == ShapeType.Circle)
            {
                // Circle shapes take the larger side for both, e.g. 120 by 80 becomes 120 by 120.
                width = height = Mathf.Max(width, height); // Ensure width = height
            }
            // Calculate the center point (red point) between the top-left and bottom-right corners
            Vector2 centerPoint = new Vector2((topLeftPosition.x + bottomRightPosition.x) * 0.5f, (topLeftPosition.y + bottomRightPosition.y) * 0.5f);
            
            //save four corners positions
            Vector3 topLeftPos = topLeftCorner.transform.position;
            // World positions are saved first because resizing and moving the points rect would
            // shift its child corners; they are put back afterwards.
            Vector3 bottomRightPos = bottomRightCorner.transform.position;
            Vector3 topRightPos = topRightCorner.transform.position;
            Vector3 bottomLeftPos = bottomLeftCorner.transform.position;

            // Update the image size and position
            imageRectTransform.sizeDelta = new Vector2(width, height);
            imageRectTransform.anchoredPosition = centerPoint;

            // Update the points wall (red point) size and position
            pointsRectTransform.sizeDelta = new Vector2(width, height);
            // The points rect gets the same size and centre as the image so the two stay aligned.
            pointsRectTransform.anchoredPosition = centerPoint;
            
            // Restore the original world position of the corners
            topLeftCorner.transform.position = topLeftPos;
            bottomRightCorner.transform.position = bottomRightPos;
            topRightCorner.transform.position = topRightPos;
            bottomLeftCorner.transform.position = bottomLeftPos;

        }
       
    }
}

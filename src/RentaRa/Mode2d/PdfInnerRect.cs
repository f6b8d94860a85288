using System;
using UnityEngine;

namespace RentaRa.Mode2d
{
    /// <summary>
    /// The drawing area of the DP2 page; shapes are spawned under its parents.
    /// </summary>
    public class PdfInnerRect : MonoBehaviour
    {
        [SerializeField] private RectTransform rectTransform;

        [Space]
        [SerializeField] public Transform shapesSpawnParent;
        [SerializeField] public Transform textSpawnParent;
        [SerializeField] public Transform pointOfViewSpawnParent;
        [SerializeField] public Transform arrowsSpawnParent;

        public RectTransform RectTransform => rectTransform;

        public GameObject SpawnShape(ShapeType shapeType, Color color, Vector3 position, bool isNewShape)
        {
            throw new NotImplementedException();
        }

        public void ClearShapesList()
        {
            throw new NotImplementedException();
        }
    }
}

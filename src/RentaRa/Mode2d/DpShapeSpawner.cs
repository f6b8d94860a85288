using UnityEngine;

namespace RentaRa.Mode2d
{
    /// <summary>
    /// What the shape panels and shapes ask of the site-plan editor (Tab_DP2).
    /// </summary>
    public abstract class DpShapeSpawner : MonoBehaviour
    {
        public abstract void SpawnShape(ShapeType shapeType, Color shapeColor);

        public abstract ShapeDP GetSelectedShape();

        public abstract void ChangeShapeColor(Color color);

        public abstract void DeleteSelectedShape();

        public abstract void UnSelectShapeUi();

        public abstract void WaitFrameToSelectShape(ShapeType shapeType, ShapeDP shapeDP, bool addShapeProperties = false);

        public abstract void UpdatePointDeVueUiData(string text);
    }
}

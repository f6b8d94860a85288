/*
 * The DP2 shape kinds; PdfInnerRect has prefabs for only seven of them.
 */
namespace RentaRa.Mode2d
{
    public enum ShapeType
    {
        Rectangle,
        Circle,
        Line,
        Text,
        FreeForm,
        MeasureArrow,
        PointOfView,
        Pool,
        TableMassif
    }
}

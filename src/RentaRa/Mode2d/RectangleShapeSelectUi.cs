using System;

namespace RentaRa.Mode2d
{
    public class RectangleShapeSelectUi : ShapeSelectUi
    {
        public void SetWidthLengthValue(float width, float length, bool isTextEnabled)
        {
            throw new NotImplementedException();
        }
    }
}

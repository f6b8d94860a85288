using System;

namespace RentaRa.Mode2d
{
    public class CircleShapeSelectUi : ShapeSelectUi
    {
        public void SetDiameterInputFieldValue(float diameter)
        {
            throw new NotImplementedException();
        }
    }
}

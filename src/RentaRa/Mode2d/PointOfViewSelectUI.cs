using System;

namespace RentaRa.Mode2d
{
    public class PointOfViewSelectUI : SelectUiBase
    {
        public void SetText(string text)
        {
            throw new NotImplementedException();
        }
    }
}

using System;
using UnityEngine;

namespace RentaRa.Mode2d
{
    /// <summary>
    /// A point-of-view marker on the DP2 site plan.
    /// </summary>
    public class PointOfViewObject : ShapeDP
    {
        public void SetSavedData(DataContainer.PointOfViewData data)
        {
            throw new NotImplementedException();
        }
    }
}

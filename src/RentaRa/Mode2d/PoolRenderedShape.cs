using System;

namespace RentaRa.Mode2d
{
    /// <summary>
    /// The pool drawn on the DP2 site plan.
    /// </summary>
    public class PoolRenderedShape : ShapeDP
    {
        public void MakePool()
        {
            throw new NotImplementedException();
        }
    }
}

using RentaRa.Mode2d.GeoLocation;
using UnityEngine;

namespace RentaRa.Mode2d
{
    /// <summary>
    /// The pool drawn on the DP2 site plan.
    /// </summary>
    public class PoolRenderedShape : ShapeDP
    {
        /// <summary>
        /// Sizes the pool from its length and width in metres with the shapes' conversion at the
        /// DP2 scale (metres x scale / 0.99). Without pool data it keeps its size.
        /// </summary>
        public void MakePool()
        {
            PoolInfoData pool = ExportDPManager.Instance.GetPoolInfoData();
            if (pool == null)
                return;

            float scale = Tab_DP2.Instance.HundredValue / (GeoLocationView.Instance.GetDp2DropDownValue() / 100f);
            GetComponent<RectTransform>().sizeDelta = new Vector2(pool.Length, pool.Width) * scale / 0.99f;
        }
    }
}

using RentaRa.Mode2d.GeoLocation;
using UnityEngine.UI;

namespace Example
{
    /// <summary>The geolocation page (tab 0): its map, the size of DP2's inner rect, and the DP2 scale.</summary>
    public static class GeoScene
    {
        public static GeoLocationView Build(UnityEngine.Transform page)
        {
            var container = Kit.Ui("GeoMapContainer", page, -560, 0, 660, 820);
            container.Add<RectMask2D>();
            var map = Kit.RawImage("GeoMap", container, 0, 0, 660, 820);
            map.Add<GeoMapUiController>().Set("mapContainer", container).Set("mapRect", map.rectTransform).Set("rawImage", map);
            Kit.Text("Dp2ScaleLabel", page, 100, 340, 200, 40, "Echelle DP2");
            var scale = Kit.Dropdown("Dp2Scale", page, 300, 340, 160, 40, "1/100", "1/200", "1/250", "1/500");
            scale.SetValueWithoutNotify(1);
            return page.Add<GeoLocationView>().Set("dp2ScaleDropdown", scale);
        }
    }
}

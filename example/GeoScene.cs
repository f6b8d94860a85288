using RentaRa.Mode2d.GeoLocation;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The geolocation page (tab 0): its map, the size of DP2's inner rect, the DP2 scale, and the
    /// town and parcel search of GeoLocationTest.
    /// </summary>
    public static class GeoScene
    {
        public static GeoLocationView Build(UnityEngine.Transform page)
        {
            var container = Kit.Ui("GeoMapContainer", page, -560, 0, 660, 820);
            container.Add<RectMask2D>();
            // The map image has the controller's default size.
            var map = Kit.RawImage("GeoMap", container, 0, 0, 2191, 2375);
            map.Add<GeoMapUiController>().Set("mapContainer", container).Set("mapRect", map.rectTransform).Set("rawImage", map).Set("zoomEnabled", true);
            Kit.Text("Dp2ScaleLabel", page, 100, 340, 200, 40, "Echelle DP2");
            var scale = Kit.Dropdown("Dp2Scale", page, 300, 340, 160, 40, "1/100", "1/200", "1/250", "1/500");
            scale.SetValueWithoutNotify(1);
            Kit.Text("PostalCodeLabel", page, 100, 260, 200, 40, "Code postal");
            Kit.Text("TownLabel", page, 100, 200, 200, 40, "Commune");
            Kit.Text("ParcelLabel", page, 100, 140, 200, 40, "Section, numéro");
            page.Add<GeoLocationTest>().Set("searchButton", Kit.Button("GeoSearch", page, 480, 260, 160, 40, "Rechercher"))
                .Set("postalCodeInput", Kit.Input("PostalCode", page, 300, 260, 160, 40)).Set("townDropDown", Kit.Dropdown("Town", page, 390, 200, 340, 40))
                .Set("parcelSectionInput", Kit.Input("ParcelSection", page, 300, 140, 160, 40)).Set("parcelNumberInput", Kit.Input("ParcelNumber", page, 480, 140, 160, 40));
            return page.Add<GeoLocationView>().Set("dp2ScaleDropdown", scale);
        }
    }
}

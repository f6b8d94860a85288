/*
 * Tests the postal-code town search, the parcel map lookup and the draggable, zoomable geo map.
 * Server finds a free loopback port by opening a listener on port 0 and closing it. It then starts
 * a local geocoding server on that port and points the program's Mode2d.GeoAddressSearchUrl
 * setting at it. Disposing the server stops its answers, which the parcel test uses to check the
 * service-down case.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Geocoding;
using Newtonsoft.Json.Linq;
using RentaRa.Managers;
using RentaRa.Mode2d.GeoLocation;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GeoTests
    {
        // The geocoding stand-in on a free port, with the program's setting pointing at it.
        static GeocodingServer Server()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = GeocodingServer.Start(port);
            AppSettingsLoader.AppSettings = JObject.FromObject(new { Mode2d = new { GeoAddressSearchUrl = server.BaseUrl } });
            return server;
        }

        static string Towns() => string.Join(", ", App.Find<TMP_Dropdown>("Town").options.ConvertAll(o => o.text));

        [Fact]
        public void FivePostalCodeCharactersOrTheButtonFillTheTownsInTheServiceOrder()
        {
            using var app = new App("mode2d");
            using var server = Server();
            // Five characters start the search on their own, and the towns keep the server's
            // order.
            app.Run("type PostalCode 33650", "wait 2");
            Assert.Equal("La Brède, Martillac, Saint-Médard-d'Eyrans", Towns());
            // Four characters start no search, so no Towns Count line is printed and the three
            // towns stay.
            Assert.DoesNotContain("Towns Count", app.Run("type PostalCode Lyon", "wait 2"));
            Assert.Equal(3, App.Find<TMP_Dropdown>("Town").options.Count);
            // The button searches whatever was typed, whatever its length.
            app.Run("click GeoSearch", "wait 2");
            Assert.Equal("Lyon", Towns());
            app.Run("type PostalCode 99999", "wait 2");
            Assert.Equal("", Towns());
        }

        [Fact]
        public void TownsCarryTheirCodesAndTheParcelLookUpGivesTheMapOfAKnownParcelOnlyWhileTheServiceAnswers()
        {
            var lookUp = new AddressLookUp();
            using (Server())
            {
                // Index 1 is the second town in the server's order, the same list the dropdown
                // shows.
                var martillac = Task.Run(() => lookUp.GetTownListFromPostalCodeAsync("33650")).Result[1].Address.properties;
                Assert.Equal(("Martillac", "274", "33"), (martillac.city, martillac.MunicipalityCode, martillac.DepartmentCode));
                // A known parcel gives a map request URL whose bounding box comes from that
                // parcel; an unknown one gives an empty string.
                string url = Task.Run(() => lookUp.GetGeoPortalParcelListAsync("274", "33", "0B", "321")).Result;
                Assert.StartsWith("https://data.geopf.fr/wms-r?", url);
                Assert.EndsWith("&BBOX=44.7092,-0.5493,44.7112,-0.5473", url);
                Assert.Equal("", Task.Run(() => lookUp.GetGeoPortalParcelListAsync("274", "33", "0B", "322")).Result);
            }
            // The service down: no town, no map.
            Assert.Empty(Task.Run(() => lookUp.GetTownListFromPostalCodeAsync("33650")).Result);
            Assert.Equal("", Task.Run(() => lookUp.GetGeoPortalParcelListAsync("274", "33", "0B", "321")).Result);
        }

        [Fact]
        public void TheMapDragsWithEitherButtonInsideTheContainerOnlyAndZoomsWithinItsLimits()
        {
            using var app = new App("mode2d");
            var map = App.Find<RectTransform>("GeoMap");
            app.Run("press 400 515", "move 500 600", "release");
            // Dragging 100 right and 85 up moves the map by the same amounts.
            Assert.Equal(new Vector2(100, 85), map.anchoredPosition);
            // A 2191 x 2375 map in a 660 x 820 container: its edge stops at the container's.
            app.Run("press 400 515 right", "move 2000 2000", "release right", "press 1000 515", "move 1100 400", "release");
            // The limit is half the overflow on each axis: (2191 - 660) / 2 = 765.5 and (2375 -
            // 820) / 2 = 777.5. The next drag starts at x 1000, outside the container, so it moves
            // nothing.
            Assert.Equal(new Vector2(765.5f, 777.5f), map.anchoredPosition);
            // The pointer is moved over the map before scrolling. Zoom stops at twice the size,
            // 4382 x 4750.
            app.Run("move 400 515", "scroll 1000");
            Assert.Equal(new Vector2(4382, 4750), map.sizeDelta);
            app.Run("scroll -1000");
            // The other limit is half size, 1095.5 x 1187.5. The position is clamped again to the
            // smaller overflow: (1095.5 - 660) / 2 = 217.75 and (1187.5 - 820) / 2 = 183.75.
            Assert.Equal((new Vector2(1095.5f, 1187.5f), new Vector2(217.75f, 183.75f)), (map.sizeDelta, map.anchoredPosition));
            var controller = map.GetComponent<GeoMapUiController>();
            controller.ChangeImageTexture(new Texture2D(1024, 768));
            // The new texture brings the size back to its own at scale one, and here the position
            // goes to zero.
            Assert.Equal((new Vector2(1024, 768), Vector2.zero), (map.sizeDelta, map.anchoredPosition));
            controller.SetImageAnchorPosition(new Vector2(10, 20));
            controller.ChangeImageTexture(new Texture2D(800, 900));
            app.Run("scroll 1000");
            // This time the position set just before is kept; 800 x 900 doubled is 1600 x 1800.
            Assert.Equal((new Vector2(1600, 1800), new Vector2(10, 20)), (map.sizeDelta, map.anchoredPosition));
            // A wheel notch changes the scale by 0.05.
            app.Run("scroll -0.1");
            // From scale 2, 1.95 x 800 = 1560 and 1.95 x 900 = 1755.
            Assert.Equal(new Vector2(1560, 1755), map.sizeDelta);
        }
    }
}

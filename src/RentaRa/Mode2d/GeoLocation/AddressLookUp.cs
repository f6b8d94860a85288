/*
 * Queries a geocoding search service over one shared HttpClient and maps the GeoJSON features it
 * returns. The town lookup by postal code splits each INSEE code into its department and
 * municipality parts. The parcel lookup finds a single parcel and builds a cadastral map request
 * around its point. Both go through SearchAsync, which takes the base URL from app settings or
 * falls back to the built-in one. It returns an empty list when the request or the parsing fails,
 * so callers get "nothing found" rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using RentaRa.Managers;
using UnityEngine;

namespace RentaRa.Mode2d.GeoLocation
{
    /// <summary>
    /// Requests to the geocoding service.
    /// </summary>
    public class AddressLookUp
    {
        // Géoportail WMS map of the cadastre; the box 0.001° around the parcel's point is appended as lat,lon,lat,lon.
        private const string ParcelMapUrl = "https://data.geopf.fr/wms-r?SERVICE=WMS&VERSION=1.3.0&REQUEST=GetMap&LAYERS=CADASTRALPARCELS.PARCELLAIRE_EXPRESS&STYLES=&FORMAT=image/png&CRS=EPSG:4326&WIDTH=1000&HEIGHT=1000&BBOX=";

        private static readonly HttpClient _client = new HttpClient();

        public async Task<List<AddressModel>> GetTownListFromPostalCodeAsync(string postalCode)
        {
            List<AddressFeature> towns = await SearchAsync($"q={Uri.EscapeDataString(postalCode)}&index=address&type=municipality&limit=50");
            foreach (AddressFeature town in towns)
            {
                // Needs a citycode of at least two characters; for example, 75056 gives department
                // 75 and municipality 056.
                town.properties.DepartmentCode = town.properties.citycode.Substring(0, 2);
                town.properties.MunicipalityCode = town.properties.citycode.Substring(2);
            }
            return towns.Select(town => new AddressModel { Address = town }).ToList();
        }

        public async Task<string> GetGeoPortalParcelListAsync(string municipalityCode, string departmentCode, string section, string number)
        {
            List<AddressFeature> parcels = await SearchAsync("index=parcel&departmentcode=" + Uri.EscapeDataString(departmentCode)
                + "&municipalitycode=" + Uri.EscapeDataString(municipalityCode) + "&section=" + Uri.EscapeDataString(section)
                + "&number=" + Uri.EscapeDataString(number) + "&limit=1");
            if (parcels.Count == 0)
            {
                return string.Empty;
            }
            // d is half the box width in degrees. For example, lat 48.85 and lon 2.35 give
            // 48.849,2.349,48.851,2.351, written with the invariant culture so decimals always use
            // dots.
            double lon = parcels[0].geometry.coordinates[0], lat = parcels[0].geometry.coordinates[1], d = 0.001;
            return ParcelMapUrl + string.Join(",", new[] { lat - d, lon - d, lat + d, lon + d }.Select(v => v.ToString("0.######", CultureInfo.InvariantCulture)));
        }

        // The features found; none when the service fails.
        private static async Task<List<AddressFeature>> SearchAsync(string query)
        {
            string baseUrl = AppSettingsLoader.GetAppSetting("Mode2d.GeoAddressSearchUrl") ?? UsefullLinks.mode2dGeoAddressSearchUrl;
            try
            {
                string json = await _client.GetStringAsync(baseUrl.TrimEnd('/') + "/search?" + query);
                return JObject.Parse(json)["features"].ToObject<List<AddressFeature>>();
            }
            catch (Exception e)
            {
                Debug.LogWarning($"Geocoding failed: {e.Message}");
                return new List<AddressFeature>();
            }
        }
    }
}

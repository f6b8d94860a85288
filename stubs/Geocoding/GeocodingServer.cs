// Stand-in for the outside geocoding service: answers GET /search from places.json over HTTP.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

namespace Geocoding
{
    /// <summary>A town or a parcel of places.json (a parcel uses Citycode, Section, Number, Lon, Lat).</summary>
    public sealed class Place
    {
        public string Name { get; set; }
        public string Postcode { get; set; }
        public string Citycode { get; set; }
        public string Context { get; set; }
        public string Section { get; set; }
        public string Number { get; set; }
        public double Lon { get; set; }
        public double Lat { get; set; }
    }

    /// <summary>The content of places.json.</summary>
    public sealed class PlaceData
    {
        public List<Place> Towns { get; set; } = new List<Place>();
        public List<Place> Parcels { get; set; } = new List<Place>();
    }

    /// <summary>
    /// Listens on http://127.0.0.1:{port}/ and answers GET /search as the geocoding service does,
    /// with GeoJSON FeatureCollections. The data is read once and never changed, so each request
    /// is answered on its own task.
    /// </summary>
    public sealed class GeocodingServer : IDisposable
    {
        public const int DefaultPort = 8787;
        private const int MaxLimit = 50;

        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        private readonly HttpListener _listener = new HttpListener();
        private readonly PlaceData _data;

        public int Port { get; }
        public string BaseUrl => $"http://127.0.0.1:{Port}/";

        private GeocodingServer(int port, PlaceData data)
        {
            Port = port;
            _data = data;
            _listener.Prefixes.Add(BaseUrl);
            _listener.Prefixes.Add($"http://localhost:{port}/");
            _listener.Start();
            Task.Run(AcceptLoop);
        }

        /// <summary>Starts the server; dataPath defaults to places.json beside the assembly.</summary>
        public static GeocodingServer Start(int port = DefaultPort, string dataPath = null)
        {
            string path = dataPath ?? Path.Combine(AppContext.BaseDirectory, "places.json");
            PlaceData data = JsonSerializer.Deserialize<PlaceData>(File.ReadAllText(path), JsonOptions);
            return new GeocodingServer(port, data);
        }

        public void Stop()
        {
            if (_listener.IsListening)
            {
                _listener.Stop();
            }
            _listener.Close();
        }

        public void Dispose() => Stop();

        private async Task AcceptLoop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            int status;
            object body;
            try
            {
                (status, body) = Answer(context.Request);
            }
            catch (Exception e)
            {
                (status, body) = Error(500, e.Message);
            }
            try
            {
                byte[] bytes = JsonSerializer.SerializeToUtf8Bytes(body, JsonOptions);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client went away or the server was stopped: nothing to answer to.
            }
        }

        private (int, object) Answer(HttpListenerRequest request)
        {
            if (request.Url.AbsolutePath.TrimEnd('/') != "/search")
            {
                return Error(404, "Not found: " + request.Url.AbsolutePath);
            }
            NameValueCollection query = request.QueryString;
            int limit = 10;
            string limitText = query["limit"];
            if (limitText != null && (!int.TryParse(limitText, out limit) || limit < 1 || limit > MaxLimit))
            {
                return Error(400, $"limit must be an integer between 1 and {MaxLimit}");
            }
            string index = query["index"] ?? "address";
            if (index == "address")
            {
                return SearchTowns(query["q"], query["type"], limit);
            }
            if (index == "parcel")
            {
                return SearchParcels(query, limit);
            }
            return Error(400, "index must be 'address' or 'parcel'");
        }

        // A town matches when its postcode equals q or its name starts with q (case-insensitive).
        private (int, object) SearchTowns(string q, string type, int limit)
        {
            q = q?.Trim();
            if (string.IsNullOrEmpty(q) || q.Length < 3 || q.Length > 200)
            {
                return Error(400, "q must contain between 3 and 200 characters");
            }
            string[] types = { "housenumber", "street", "locality", "municipality" };
            if (type != null && !types.Contains(type))
            {
                return Error(400, "type must be one of " + string.Join(", ", types));
            }
            // Matching here is only an exact postcode or a name prefix, and only towns are held,
            // so housenumber, street or locality pass the check but give an empty collection in
            // this stub, whereas the geocoding service searches its full text and returns matches
            // of each type.
            IEnumerable<Place> towns = type == null || type == "municipality"
                ? _data.Towns.Where(t => t.Postcode == q || t.Name.StartsWith(q, StringComparison.OrdinalIgnoreCase))
                : Enumerable.Empty<Place>();
            // Every match gets score 1.0 and keeps the order of places.json in this stub, whereas
            // the service ranks its results by relevance score.
            return Collection(towns.Take(limit).Select(t => Feature(t, new
            {
                label = t.Name,
                score = 1.0,
                id = t.Citycode,
                name = t.Name,
                postcode = t.Postcode,
                citycode = t.Citycode,
                city = t.Name,
                context = t.Context,
                type = "municipality"
            })));
        }

        // A parcel matches when department, municipality, section and number all match.
        private (int, object) SearchParcels(NameValueCollection query, int limit)
        {
            string department = query["departmentcode"]?.Trim();
            string municipality = query["municipalitycode"]?.Trim();
            string section = query["section"]?.Trim();
            string number = query["number"]?.Trim();
            if (string.IsNullOrEmpty(department) || string.IsNullOrEmpty(municipality)
                || string.IsNullOrEmpty(section) || string.IsNullOrEmpty(number))
            {
                return Error(400, "departmentcode, municipalitycode, section and number are required");
            }
            // Sections are 2 characters and numbers 4 digits, left-padded with zeros.
            string citycode = department + municipality.PadLeft(3, '0');
            section = section.ToUpperInvariant().PadLeft(2, '0');
            number = number.PadLeft(4, '0');
            IEnumerable<Place> parcels = _data.Parcels.Where(p => p.Citycode == citycode
                && p.Section.Equals(section, StringComparison.OrdinalIgnoreCase) && p.Number == number);
            return Collection(parcels.Take(limit).Select(p => Feature(p, new
            {
                id = p.Citycode + "000" + p.Section + p.Number,
                departmentcode = p.Citycode.Substring(0, 2),
                municipalitycode = p.Citycode.Substring(2),
                section = p.Section,
                number = p.Number,
                city = _data.Towns.FirstOrDefault(t => t.Citycode == p.Citycode)?.Name
            })));
        }

        private static object Feature(Place place, object properties) => new
        {
            type = "Feature",
            geometry = new { type = "Point", coordinates = new[] { place.Lon, place.Lat } },
            properties
        };

        private static (int, object) Collection(IEnumerable<object> features) =>
            (200, new { type = "FeatureCollection", features = features.ToList() });

        private static (int, object) Error(int code, string message) => (code, new { code, message });
    }
}

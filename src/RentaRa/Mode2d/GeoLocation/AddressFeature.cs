namespace RentaRa.Mode2d.GeoLocation
{
    // One feature of the geocoding answer (GeoJSON).
    public class AddressFeature
    {
        public Geometry geometry;
        public AddressProperties properties;

        public class Geometry
        {
            // Longitude, latitude.
            public double[] coordinates;
        }
    }
}

namespace RentaRa.Mode2d.GeoLocation
{
    // One feature of the geocoding answer (GeoJSON).
    public class AddressFeature
    {
        public AddressProperties properties;
    }
}

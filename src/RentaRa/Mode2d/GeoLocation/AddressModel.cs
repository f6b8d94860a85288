/*
 * Wraps one geocoding feature for the town lists built from postal codes.
 */
namespace RentaRa.Mode2d.GeoLocation
{
    public class AddressModel
    {
        public AddressFeature Address;
    }
}

namespace RentaRa.Mode2d.GeoLocation
{
    public class AddressProperties
    {
        public string city;
        // The INSEE code: the department's 2 characters, then the municipality's 3.
        public string citycode;
        public string MunicipalityCode;
        public string DepartmentCode;
    }
}

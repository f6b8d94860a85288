namespace RentaRa.Mode2d.GeoLocation
{
    public class AddressProperties
    {
        public string city;
        public string MunicipalityCode;
        public string DepartmentCode;
    }
}

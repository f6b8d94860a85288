using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RentaRa.Mode2d.GeoLocation
{
    /// <summary>
    /// Requests to the geocoding service.
    /// </summary>
    public class AddressLookUp
    {
        public Task<List<AddressModel>> GetTownListFromPostalCodeAsync(string postalCode)
        {
            throw new NotImplementedException();
        }

        public Task<string> GetGeoPortalParcelListAsync(string municipalityCode, string departmentCode, string section, string number)
        {
            throw new NotImplementedException();
        }
    }
}

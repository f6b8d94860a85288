/*
 * Connects a postal-code search UI to AddressLookUp. Pressing the search button, or typing a
 * postal code of exactly five characters, fetches matching addresses, stores them in _addresses
 * and lists each one's city in the town dropdown. The selected town then supplies municipality and
 * department codes, with the typed parcel section and number, to a parcel lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RentaRa.Mode2d.GeoLocation
{
    // Example / Test for using the Geoserver
    public class GeoLocationTest : MonoBehaviour
    {
        private AddressLookUp _addressLookUp = new AddressLookUp();
        private List<AddressModel> _addresses = new List<AddressModel>();

        [SerializeField] 
        private Button searchButton;

        [Space]
        [SerializeField] 
        private TMP_InputField postalCodeInput;

        [SerializeField] 
        private TMP_Dropdown townDropDown;

        [SerializeField] 
        private TMP_InputField parcelSectionInput;

        [SerializeField] 
        private TMP_InputField parcelNumberInput;
        
        [Space]
        [SerializeField] 
        private RawImage resultRawImage;
        
        
        // Start is called before the first frame update
        void Start()
        {
            searchButton.onClick.AddListener(() =>
            {
                UpdateTownValues();
            });

            postalCodeInput.onValueChanged.AddListener((value) =>
            {
                // This runs on every edit, so the lookup repeats whenever the text returns to five
                // characters.
                if (value.Length == 5)
                {
                    UpdateTownValues();
                }
            });
        }

        private async void UpdateTownValues()
        {
            _addresses = await _addressLookUp.GetTownListFromPostalCodeAsync(postalCodeInput.text);
            Debug.Log($"Towns Count: {_addresses.Count}");

            townDropDown.ClearOptions();
            // Options keep the order of _addresses, so a dropdown index maps to the same address.
            townDropDown.AddOptions(_addresses.Select(result=> result.Address.properties.city).ToList());
        }

        private async void GetGeoPortalParcelListAsync()
        {
            // _addresses must already be filled by UpdateTownValues, since the dropdown index is
            // used directly into it.
            AddressFeature addressFeature = _addresses[townDropDown.value].Address;
            string imageUrl = await _addressLookUp.GetGeoPortalParcelListAsync(addressFeature.properties.MunicipalityCode, addressFeature.properties.DepartmentCode, parcelSectionInput.text, parcelNumberInput.text);
        }
    }
}

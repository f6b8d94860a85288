using System;
using TMPro;
using UnityEngine;

namespace RentaRa.Mode2d.GeoLocation
{
    /// <summary>
    /// The geolocation map page and the scale of the DP2 site plan.
    /// </summary>
    public class GeoLocationView : MonoBehaviour
    {
        public static GeoLocationView Instance;

        // Raised with the new DP2 scale value.
        public static Action<float> OnChangedScaleDP2;

        // Its options read "1/N".
        [SerializeField] private TMP_Dropdown dp2ScaleDropdown;

        private void Awake()
        {
            Instance = this;
            dp2ScaleDropdown.onValueChanged.AddListener(_ => OnChangedScaleDP2?.Invoke(GetDp2ScaleValue()));
        }

        // N of the chosen scale 1/N.
        public int GetCurrentDp2Scale()
        {
            return int.Parse(dp2ScaleDropdown.options[dp2ScaleDropdown.value].text.Split('/')[1]);
        }

        public int GetDp2DropDownValue()
        {
            return GetCurrentDp2Scale();
        }

        // The scale as a number: 1/N.
        public float GetDp2ScaleValue()
        {
            return 1f / GetCurrentDp2Scale();
        }
    }
}

using System;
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

        private void Awake()
        {
            Instance = this;
        }

        public int GetCurrentDp2Scale()
        {
            throw new NotImplementedException();
        }

        public int GetDp2DropDownValue()
        {
            throw new NotImplementedException();
        }

        public float GetDp2ScaleValue()
        {
            throw new NotImplementedException();
        }
    }
}

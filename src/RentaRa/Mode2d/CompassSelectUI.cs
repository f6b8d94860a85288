using System;
using UnityEngine;

namespace RentaRa.Mode2d
{
    /// <summary>
    /// The compass of the DP2 site plan: shown or not, its rotation slider and its position.
    /// </summary>
    public class CompassSelectUI : MonoBehaviour
    {
        public (bool isOn, float sliderValue, Vector3 position) GetCompassData()
        {
            throw new NotImplementedException();
        }

        public void SetCompassData(bool isOn, float sliderValue, Vector3 position)
        {
            throw new NotImplementedException();
        }

        public void ResetCompass()
        {
            throw new NotImplementedException();
        }
    }
}

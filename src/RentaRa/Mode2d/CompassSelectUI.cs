using System;
using UnityEngine;
using UnityEngine.UI;

namespace RentaRa.Mode2d
{
    /// <summary>
    /// The compass of the DP2 site plan: shown or not, its rotation slider and its position.
    /// </summary>
    public class CompassSelectUI : MonoBehaviour
    {
        [SerializeField] private Toggle compassToggle;
        [SerializeField] private Slider rotationSlider;
        [SerializeField] private RectTransform compass;

        private (bool isOn, float sliderValue, Vector3 position) _startData;

        private void Awake()
        {
            _startData = (compassToggle.isOn, rotationSlider.value, compass.localPosition);
        }

        public (bool isOn, float sliderValue, Vector3 position) GetCompassData()
        {
            throw new NotImplementedException();
        }

        public void SetCompassData(bool isOn, float sliderValue, Vector3 position)
        {
            throw new NotImplementedException();
        }

        // Back to the compass of the page as it opened.
        public void ResetCompass()
        {
            compassToggle.isOn = _startData.isOn;
            rotationSlider.value = _startData.sliderValue;
            compass.localPosition = _startData.position;
        }
    }
}

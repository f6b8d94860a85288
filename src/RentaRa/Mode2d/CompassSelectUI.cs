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
            _startData = GetCompassData();
            compassToggle.onValueChanged.AddListener(isOn => compass.gameObject.SetActive(isOn));
            // The slider gives the compass's bearing in degrees, clockwise.
            rotationSlider.onValueChanged.AddListener(value => compass.localRotation = Quaternion.Euler(0, 0, -value));
        }

        public (bool isOn, float sliderValue, Vector3 position) GetCompassData()
        {
            return (compassToggle.isOn, rotationSlider.value, compass.localPosition);
        }

        public void SetCompassData(bool isOn, float sliderValue, Vector3 position)
        {
            compassToggle.isOn = isOn;
            rotationSlider.value = sliderValue;
            compass.localPosition = position;
        }

        // Back to the compass of the page as it opened.
        public void ResetCompass()
        {
            SetCompassData(_startData.isOn, _startData.sliderValue, _startData.position);
        }
    }
}

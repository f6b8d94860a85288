using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RentaRa.UI.Montage
{
    /// <summary>
    /// A slider with a title and a value text; the slider's own span is remapped to a value range.
    /// </summary>
    public class SliderController : MonoBehaviour
    {
        [SerializeField] private Slider slider;
        [SerializeField] private TMP_Text titleText;
        [SerializeField] private TMP_Text valueText;

        private Vector2 _range;
        private string _unit;
        private string _format;
        private float _textFactor;

        // A slider moved by the user shows its new value.
        private void Awake()
        {
            slider.onValueChanged.AddListener(_ => ShowValue());
        }

        // sliderMin and sliderMax: the slider's own span; textFactor scales the value shown.
        public void SetUp(string title, Vector2 range, string unit, float defaultValue, string format, float sliderMin, float sliderMax, float textFactor)
        {
            titleText.text = title;
            _range = range;
            _unit = unit;
            _format = format;
            _textFactor = textFactor;
            slider.minValue = sliderMin;
            slider.maxValue = sliderMax;
            SetSliderFromRange(defaultValue);
        }

        public void SetSliderFromRange(float value)
        {
            slider.SetValueWithoutNotify(Mathf.Lerp(slider.minValue, slider.maxValue, Mathf.InverseLerp(_range.x, _range.y, value)));
            ShowValue();
        }

        public float GetRemappedValue()
        {
            return Mathf.Lerp(_range.x, _range.y, Mathf.InverseLerp(slider.minValue, slider.maxValue, slider.value));
        }

        public void SetTextValue(string text)
        {
            valueText.text = text;
        }

        public void SetIsActive(bool isActive)
        {
            slider.interactable = isActive;
        }

        private void ShowValue()
        {
            SetTextValue((GetRemappedValue() * _textFactor).ToString(_format) + _unit);
        }
    }
}

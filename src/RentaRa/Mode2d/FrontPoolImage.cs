/*
 * Draws a pool cross-section with two level markers and serves both the longitudinal and the
 * transversal cut. Its horizontal size is either the length or the width, and its height is the
 * depth. It is sized either by fitting the sizeLimits box or, through the UpdateMeterSize methods,
 * by the scale taken from the top image. Levels arrive in meters and are shown in centimeters,
 * with each marker placed at level ÷ depth down the image.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RentaRa.Mode2d
{
    public class FrontPoolImage : PoolImage
    {    

        [Space]
        [SerializeField] private RectTransform tn1RectTransform;
        [SerializeField] private TMP_Text tn1Text;
        
        [Space]
        [SerializeField] private RectTransform tn2RectTransform;
        [SerializeField] private TMP_Text tn2Text;

        /// <summary>
        /// Levels in meters, which stay 0 until an Update call sets them.
        /// </summary>
        private float _tn1Value;
        private float _tn2Value;
        // Levels print with 7 significant digits, as Unity prints a float: 30, not 30.000002.
        void Start()
        {
            tn1Text.text = (_tn1Value * 100).ToString("G7") + " cm";
            tn2Text.text = (_tn2Value * 100).ToString("G7") + " cm";
        }
        public void UpdateTn1Value(float tn1Value)
        {
            _tn1Value = tn1Value;

            tn1Text.text = (_tn1Value * 100).ToString("G7") + " cm";
            // Marker offset is level ÷ depth of the image's current height, downward, plus 2 px.
            // Example: depth 2 m, height 100 px and level 0.5 m give a ratio of 0.25 and y = −25 +
            // 2 = −23. With a depth of 0 the ratio is infinite.
            float tn1Ratio = _tn1Value / _depth;
            
            tn1RectTransform.anchoredPosition = new Vector2(tn1RectTransform.anchoredPosition.x, -((tn1Ratio * poolImageRect.sizeDelta.y)) + 2);
            
        }
        /// <summary>
        /// Sizes the cut to the top image's scale: at 39.5 px/m, a length of 8 m and a depth of 2 m
        /// give 316 × 79 px.
        /// </summary>
        public void UpdateMeterSizeFromLength(float meterSize)
        {
            poolImageRect.sizeDelta = new Vector2(meterSize * _length, meterSize * _depth);
        }

        /// <summary>
        /// Same sizing for the transversal cut, with the width across.
        /// </summary>
        public void UpdateMeterSizeFromWidth(float meterSize)
        {
            poolImageRect.sizeDelta = new Vector2(meterSize * _width, meterSize * _depth);
        }


        public void UpdateTn2Value(float tn2Value)
        {
            _tn2Value = tn2Value;

            tn2Text.text = (_tn2Value * 100).ToString("G7") + " cm";
            float tn2Ratio = _tn2Value / _depth;
            tn2RectTransform.anchoredPosition = new Vector2(tn2RectTransform.anchoredPosition.x, -((tn2Ratio * poolImageRect.sizeDelta.y)) + 2);
        }


        public void UpdateDepthSize(float depth)
        {
            _depth = depth;
            // The depth goes to widthText, which is the vertical dimension label here, and the
            // image is refitted from length ÷ depth.
            widthText.text = _depth.ToString("F2") + " m";
            _imageAspectRatio = _length / _depth;
            poolImageRect.sizeDelta = CalculateMaxDimensions(_imageAspectRatio, sizeLimits.x, sizeLimits.y);
        }

        public override void UpdateTextSize(float length, float width)
        {
            base.UpdateTextSize( length,  width);
            // Here the second value is the depth. The base also stored it in _width, which callers
            // reset with UpdateWidthValue when needed.
            _depth= width;
        }

        public void UpdateWidthValue(float value)
        {
            // Sets the width without touching the labels or the size; the next
            // UpdateMeterSizeFromWidth uses it.
            _width = value;
        }
        public override void UpdateFirstLineSize(float length)
        {
            _length = length;
            lengthText.text = length.ToString("F2") + " m";
            // The aspect is length over depth, not length over width as in the base.
            _imageAspectRatio = _length / _depth;
            poolImageRect.sizeDelta = CalculateMaxDimensions(_imageAspectRatio, sizeLimits.x, sizeLimits.y);
        }
        public override void UpdateSecondLineSize(float width)
        {
            _width = width;
            widthText.text = width.ToString("F2") + " m";
            _imageAspectRatio = _width / _depth;
            poolImageRect.sizeDelta = CalculateMaxDimensions(_imageAspectRatio, sizeLimits.x, sizeLimits.y);
        }   
        
        /// <summary>
        /// Transversal cut: the width goes on the horizontal label, and the fit uses width ÷ depth.
        /// </summary>
        public void UpdateWidthTopLineSize(float value)
        {
            _width = value;
            lengthText.text = value.ToString("F2") + " m";
            _imageAspectRatio = _width / _depth;
            poolImageRect.sizeDelta = CalculateMaxDimensions(_imageAspectRatio, sizeLimits.x, sizeLimits.y);
        }   
    }
}

/*
 * Base for the pool drawings: an image whose RectTransform is sized from pool dimensions in
 * meters, with labels for two sides and an area. Sizes are fitted into the sizeLimits box by
 * CalculateMaxDimensions. GetMeterSize then turns the resulting width back into pixels per meter
 * for other images to use.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RentaRa.Mode2d
{
    public class PoolImage : MonoBehaviour
    {
        [SerializeField] protected Image poolImage;
        [SerializeField] protected RectTransform poolImageRect;

        [Space]
        [SerializeField] protected TMP_Text lengthText;
        [SerializeField] protected TMP_Text widthText;
        [SerializeField] protected TMP_Text areaText;

        [Space]
        [SerializeField] protected Vector2 sizeLimits = new Vector2(316, 200);        

        protected float _imageAspectRatio;
        protected float _length;
        protected float _width;
        protected float _depth;

        public virtual void SetImage(Sprite sprite)
        {            
            poolImage.sprite = sprite;
            Vector2 spriteSize = sprite.rect.size;
            // The width is set to the box width and the height follows the sprite's aspect;
            // UpdateTextSize normally resizes it again from the pool sizes.
            _imageAspectRatio = spriteSize.x / spriteSize.y;
            poolImageRect.sizeDelta = new Vector2(sizeLimits.x, sizeLimits.x / _imageAspectRatio);
        }
        
        public virtual void SetSide(bool isFrontSide)
        {

        }

        public virtual void SetAreaText(string area)
        {
            areaText.text = area;
        }

        public virtual void UpdateTextSize(float length, float width)
        {
            _length = length;
            _width = width;
            
            lengthText.text = length.ToString("F2") + " m";
            widthText.text = width.ToString("F2") + " m";
            
            // Longer pools fill the box width, so 8 × 4 m gives an aspect of 2 and 316 × 158 px.
            // Otherwise the fit below is used, so 4 × 8 m gives an aspect of 0.5 and 100 × 200 px.
            if (_length > _width)
            {
                _imageAspectRatio = length / width;
                poolImageRect.sizeDelta = new Vector2(sizeLimits.x, sizeLimits.x / _imageAspectRatio);
            }
            else
            {
                _imageAspectRatio = length / width;
                poolImageRect.sizeDelta = CalculateMaxDimensions(_imageAspectRatio, sizeLimits.x, sizeLimits.y);
            }
        }

        public float GetMeterSize()
        {
            // Pixels per meter, for example 316 px / 8 m = 39.5. With _length at 0, the float
            // division gives infinity or NaN instead of throwing.
            return poolImageRect.sizeDelta.x/ _length;
        }

        public virtual void UpdateFirstLineSize(float length)
        {
            _length = length;
            lengthText.text = length.ToString("F2") + " m";            
            _imageAspectRatio = _length / _width;
            poolImageRect.sizeDelta = CalculateMaxDimensions(_imageAspectRatio, sizeLimits.x, sizeLimits.y);
            
        }
        public virtual void UpdateSecondLineSize(float width)
        {
            _width = width;
            widthText.text = width.ToString("F2") + " m";
            _imageAspectRatio = _length / _width;
            poolImageRect.sizeDelta = CalculateMaxDimensions(_imageAspectRatio, sizeLimits.x, sizeLimits.y);
        }
        protected virtual Vector2 CalculateMaxDimensions(float aspectRatio, float maxWidth, float maxHeight)
        {
            Vector2 dims;

            // Wide shapes start at full width; aspect 1.2 gives 316 × 263.3, which is too tall, so
            // it drops to full height at 240 × 200. Narrow or square shapes start at full height;
            // 0.5 gives 100 × 200.
            if (aspectRatio > 1)
            {
                dims.x = maxWidth;
                dims.y = maxWidth / aspectRatio;
                if (dims.y > maxHeight)
                {
                    dims.y = maxHeight;
                    dims.x = maxHeight * aspectRatio;
                }
            }
            else
            {
                dims.y = maxHeight;
                dims.x = maxHeight * aspectRatio;
                if (dims.x > maxWidth)
                {
                    dims.x = maxWidth;
                    dims.y = maxWidth / aspectRatio;
                }
            }
            return dims;
        }
    }
}

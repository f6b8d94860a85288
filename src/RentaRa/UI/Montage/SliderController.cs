using System;
using UnityEngine;

namespace RentaRa.UI.Montage
{
    /// <summary>
    /// A slider with a title and a value text, remapped to a range.
    /// </summary>
    public class SliderController : MonoBehaviour
    {
        public void SetUp(string title, Vector2 range, string unit, float defaultValue, string format, float a, float b, float c)
        {
            throw new NotImplementedException();
        }

        public void SetSliderFromRange(float value)
        {
            throw new NotImplementedException();
        }

        public float GetRemappedValue()
        {
            throw new NotImplementedException();
        }

        public void SetTextValue(string text)
        {
            throw new NotImplementedException();
        }

        public void SetIsActive(bool isActive)
        {
            throw new NotImplementedException();
        }
    }
}

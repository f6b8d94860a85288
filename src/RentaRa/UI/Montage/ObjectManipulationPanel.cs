using System;
using UnityEngine;

namespace RentaRa.UI.Montage
{
    /// <summary>
    /// Panel of up to three sliders for the selected object or the light.
    /// </summary>
    public class ObjectManipulationPanel : MonoBehaviour
    {
        [SerializeField] private SliderController sliderController1;
        [SerializeField] private SliderController sliderController2;
        [SerializeField] private SliderController sliderController3;

        public SliderController SliderController1 => sliderController1;

        public SliderController SliderController2 => sliderController2;

        public SliderController SliderController3 => sliderController3;

        public MenuSlidersMode SlidersMode
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public void Open()
        {
            throw new NotImplementedException();
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        public void SetTitleName(string title)
        {
            throw new NotImplementedException();
        }

        public void SetShowMainButtonsOnClose(bool show)
        {
            throw new NotImplementedException();
        }

        // The one sliders mode there is serves the light, not a selection of objects: the panel closes.
        public void CheckWhichModeToActivate()
        {
            Close();
        }
    }
}

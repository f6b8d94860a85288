using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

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
        [SerializeField] private TMP_Text titleText;
        [SerializeField] private Button closeButton;
        [SerializeField] private GameObject mainButtons;

        private MenuSlidersMode _slidersMode;
        private bool _showMainButtonsOnClose;

        public SliderController SliderController1 => sliderController1;

        public SliderController SliderController2 => sliderController2;

        public SliderController SliderController3 => sliderController3;

        // One shows the first slider only, each further mode one slider more.
        public MenuSlidersMode SlidersMode
        {
            get => _slidersMode;
            set
            {
                _slidersMode = value;
                sliderController2.gameObject.SetActive((int)value >= 1);
                sliderController3.gameObject.SetActive((int)value >= 2);
            }
        }

        private void Start()
        {
            closeButton.onClick.AddListener(Close);
        }

        public void Open()
        {
            gameObject.SetActive(true);
        }

        // The main buttons come back if the opener asked for them.
        public void Close()
        {
            if (!gameObject.activeSelf)
                return;
            gameObject.SetActive(false);
            if (_showMainButtonsOnClose)
                mainButtons.SetActive(true);
        }

        public void SetTitleName(string title)
        {
            titleText.text = title;
        }

        public void SetShowMainButtonsOnClose(bool show)
        {
            _showMainButtonsOnClose = show;
        }

        // The one sliders mode there is serves the light, not a selection of objects: the panel closes.
        public void CheckWhichModeToActivate()
        {
            Close();
        }
    }
}

/*
 * Palette of color buttons with at most one selected entry, shown by its indicator, that raises
 * onColorChanged when the user clicks a button. Start wires each button and picks the default
 * index without lighting its indicator or raising the event. TrySelectColor moves the selection
 * silently to match a shape's color. SetInteractable locks or unlocks the palette and hides or
 * shows the selected indicator.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaRa.Mode2d
{
    public class ShapesColorInputs : MonoBehaviour
    {
        [Serializable]
        public class ColorButton
        {
            public Button button;
            public Color color;
            public GameObject selectedIndicator;
        }

        [SerializeField] private List<ColorButton> colorButtons = new List<ColorButton>();

        [SerializeField] private CanvasGroup canvasGroup;

        [SerializeField] private int defaultSelectedIndex;

        private ColorButton _selectedButton;

        public Action<Color> onColorChanged;

        void Start()
        {
            foreach (var colorButton in colorButtons)
            {
                // Each lambda captures its own colorButton, since foreach variables are fresh per
                // iteration. It turns off the previous indicator, lights the clicked one and
                // reports its color.
                colorButton.button.onClick.AddListener(() =>
                {
                    if (_selectedButton != null)
                    {
                        _selectedButton.selectedIndicator.SetActive(false);
                    }

                    _selectedButton = colorButton;
                    _selectedButton.selectedIndicator.SetActive(true);
                    onColorChanged?.Invoke(_selectedButton.color);
                });
            }

            // defaultSelectedIndex must be a valid index. The indicator stays off here, so nothing
            // shows as selected until a click or SetInteractable(true).
            _selectedButton = colorButtons[defaultSelectedIndex];

            if (canvasGroup == null)
            {
                canvasGroup = GetComponent<CanvasGroup>();
            }
        }

        public Color GetDefaultColor()
        {
            // Reads the first button rather than defaultSelectedIndex, so the list must not be
            // empty.
            return colorButtons.FirstOrDefault().color;
        }

        public void ResetDefaultColor()
        {
            // Acts as a click on the first button, so the indicator moves and onColorChanged fires
            // as for a user click.
            colorButtons.FirstOrDefault().button.onClick?.Invoke();
        }

        public Color GetSelectedColor()
        {
            if (_selectedButton != null)
            {
                return _selectedButton.color;
            }

            return Color.white;
        }

        public void SetInteractable(bool interactable)
        {
            if (canvasGroup != null)
            {
                canvasGroup.interactable = interactable;
                // Blocking raycasts as well keeps the buttons from receiving clicks while the
                // palette is locked.
                canvasGroup.blocksRaycasts = interactable;
            }

            if (interactable)
            {
                if (_selectedButton != null)
                {
                    _selectedButton.selectedIndicator.SetActive(true);
                }
            }
            else
            {
                if (_selectedButton != null)
                {
                    _selectedButton.selectedIndicator.SetActive(false);
                }
            }
        }

        public void TrySelectColor(Color color)
        {
            // Compares RGB only, ignoring alpha, with float tolerance; when nothing matches, the
            // selection stays unchanged.
            var correspondingButton =
                colorButtons.FirstOrDefault(cb => Mathf.Approximately(cb.color.r, color.r) && Mathf.Approximately(cb.color.g, color.g) && Mathf.Approximately(cb.color.b, color.b));
            if (correspondingButton != null)
            {
                if (_selectedButton != null)
                {
                    _selectedButton.selectedIndicator.SetActive(false);
                }

                _selectedButton = correspondingButton;
                // Unlike a click, this raises no onColorChanged, so syncing the palette to a
                // shape's color does not recolor the shape again.
                _selectedButton.selectedIndicator.SetActive(true);
            }
        }
    }
}

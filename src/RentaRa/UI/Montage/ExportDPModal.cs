/*
 * A modal whose input field runs each edit through FilterSpecialCharacters and writes the result
 * back as the field's text. Every call to Show also resets the loading button with
 * SetLoading(false, true), so reopening the modal does not keep a previous loading state.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RentaRa.UI.Montage
{
    public class ExportDPModal : ModalBase
    {
        #region Fields

        [Space, SerializeField] private TMP_InputField inputField;
        [SerializeField] private LoadingButton loadingButton;

        #endregion

        #region Methods

        protected override void Start()
        {
            base.Start();

            inputField.onValueChanged.AddListener((value) =>
            {
                inputField.text = value.FilterSpecialCharacters();
            });
        }

        public override void Show()
        {
            base.Show();
            
            loadingButton.SetLoading(false, true);
        }

        #endregion
    }
}

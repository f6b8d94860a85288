/*
 * Shows a titled message, optionally marked as an error, and runs the caller's callback after the
 * close button hides it. Each ShowInfo replaces the stored callback, so only the most recent
 * caller is notified.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RentaRa.UI
{
    /// <summary>
    /// Modal with a title, a message and a close button.
    /// </summary>
    public class InfoBoxModal : ModalBase
    {
        [SerializeField] private TMP_Text titleText;
        [SerializeField] private TMP_Text messageText;
        [SerializeField] private GameObject errorIcon;
        [SerializeField] private Button closeButton;

        private Action _onClose;

        protected override void Start()
        {
            base.Start();
            closeButton.onClick.AddListener(() =>
            {
                Close();
                // Runs after Close, so the callback sees the modal already hidden; a null callback
                // is allowed.
                _onClose?.Invoke();
            });
        }

        public void ShowInfo(string title, string message, Action onClose,
            TextAlignmentOptions alignment = TextAlignmentOptions.Center, bool isError = false)
        {
            titleText.text = title;
            messageText.text = message;
            messageText.alignment = alignment;
            errorIcon.SetActive(isError);
            _onClose = onClose;
            Show();
        }
    }
}

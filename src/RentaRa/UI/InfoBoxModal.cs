using System;
using TMPro;

namespace RentaRa.UI
{
    /// <summary>
    /// Modal with a title, a message and a close button.
    /// </summary>
    public class InfoBoxModal : ModalBase
    {
        public void ShowInfo(string title, string message, Action onClose,
            TextAlignmentOptions alignment = TextAlignmentOptions.Center, bool isError = false)
        {
            throw new NotImplementedException();
        }
    }
}

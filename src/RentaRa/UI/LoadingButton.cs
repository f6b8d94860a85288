using System;
using UnityEngine;

namespace RentaRa.UI
{
    /// <summary>
    /// A button that can show a loading state.
    /// </summary>
    public class LoadingButton : MonoBehaviour
    {
        public void SetLoading(bool isLoading, bool isInteractable)
        {
            throw new NotImplementedException();
        }
    }
}

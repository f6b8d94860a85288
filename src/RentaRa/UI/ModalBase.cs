using System;
using UnityEngine;

namespace RentaRa.UI
{
    /// <summary>
    /// Base of the modal windows.
    /// </summary>
    public class ModalBase : MonoBehaviour
    {
        protected virtual void Start()
        {
            throw new NotImplementedException();
        }

        public virtual void Show()
        {
            throw new NotImplementedException();
        }

        public virtual void Close()
        {
            throw new NotImplementedException();
        }
    }
}

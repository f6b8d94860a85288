using System;
using UnityEngine;

namespace RentaRa.UI.Montage
{
    public class PergolaDesigner : MonoBehaviour
    {
        public bool IsOpened()
        {
            throw new NotImplementedException();
        }

        public void SetVisibility(bool visible)
        {
            throw new NotImplementedException();
        }
    }
}

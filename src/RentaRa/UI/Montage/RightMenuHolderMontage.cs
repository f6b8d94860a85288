using System;
using UnityEngine;

namespace RentaRa.UI.Montage
{
    /// <summary>
    /// Right menu of the montage; remembers which light setting the slider panel edits.
    /// </summary>
    public class RightMenuHolderMontage : MonoBehaviour
    {
        public RightMenuMontageActions rightMenuMontageActions;

        public void Close()
        {
            throw new NotImplementedException();
        }
    }
}

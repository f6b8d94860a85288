using System;
using UnityEngine;

namespace RentaRa.Managers
{
    /// <summary>
    /// The grid shown over the montage.
    /// </summary>
    public class GridControl : MonoBehaviour
    {
        public void ChangeGridVisibility(bool visible)
        {
            throw new NotImplementedException();
        }
    }
}

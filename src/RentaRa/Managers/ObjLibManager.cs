using System.Collections.Generic;
using UnityEngine;

namespace RentaRa.Managers
{
    /// <summary>
    /// The object catalogue (library).
    /// </summary>
    public class ObjLibManager : MonoBehaviour
    {
        public List<LibRootItem> libRootItems = new List<LibRootItem>();
    }
}

using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace RentaRa.Managers
{
    /// <summary>
    /// The object catalogue (library).
    /// </summary>
    public class ObjLibManager : MonoBehaviour
    {
        public List<LibRootItem> libRootItems = new List<LibRootItem>();

        // The catalogue ships as a data file, read before the menus start.
        private void Awake()
        {
            string path = Path.Combine(Application.dataPath, "ObjectLibrary.json");
            libRootItems = JsonConvert.DeserializeObject<List<LibRootItem>>(File.ReadAllText(path));
        }
    }
}

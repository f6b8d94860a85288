using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace RentaRa.UI.Montage
{
    /// <summary>
    /// Catalogue thumbnail of a custom pool saved by the user.
    /// </summary>
    public class CustomPoolObjectHolder : ObjectHolder
    {
        [SerializeField] private Button deleteButton;

        private string _filePath;

        // The pool's save file.
        public string FilePath => _filePath;

        // A click places the free shape pool; the save file's name is the pool's name.
        public void SetUp(OSLibObject oSLibObject, List<int> indexesList, ObjectsMenuMontage menu, string lang, string filePath)
        {
            SetUp(oSLibObject, indexesList, lang);
            _filePath = filePath;
            nameText.text = name = Path.GetFileNameWithoutExtension(filePath);
            deleteButton.onClick.AddListener(() => menu.DeleteCustomPool(this));
        }
    }
}

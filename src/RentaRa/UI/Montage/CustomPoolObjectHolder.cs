using System;
using System.Collections.Generic;

namespace RentaRa.UI.Montage
{
    /// <summary>
    /// Catalogue thumbnail of a custom pool saved by the user.
    /// </summary>
    public class CustomPoolObjectHolder : ObjectHolder
    {
        private string _filePath;

        // The pool's save file.
        public string FilePath => _filePath;

        public void SetUp(OSLibObject oSLibObject, List<int> indexesList, ObjectsMenuMontage menu, string lang, string filePath)
        {
            throw new NotImplementedException();
        }
    }
}

using System;
using UnityEngine.Localization;

namespace RentaRa.Managers
{
    public static class LocalizedStringTableExtensions
    {
        public static string TryGetLocalizedValue(this LocalizedStringTable table, string key)
        {
            throw new NotImplementedException();
        }
    }
}

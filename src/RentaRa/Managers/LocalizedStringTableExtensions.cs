using UnityEngine.Localization;

namespace RentaRa.Managers
{
    public static class LocalizedStringTableExtensions
    {
        /// <summary>
        /// The value of the key in the current language; the key itself when the table lacks it.
        /// </summary>
        public static string TryGetLocalizedValue(this LocalizedStringTable table, string key)
        {
            var entry = table.GetTable().GetEntry(key);
            return entry != null ? entry.GetLocalizedString() : key;
        }
    }
}

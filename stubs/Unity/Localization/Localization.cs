// Stand-in for the com.unity.localization package: string tables read from <dataPath>/Localization/<table>.json.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization
{
    public struct LocaleIdentifier
    {
        public LocaleIdentifier(string code) => Code = code;

        public string Code { get; }
    }

    public class Locale
    {
        public LocaleIdentifier Identifier { get; set; }

        public static Locale CreateLocale(string code) => new Locale { Identifier = new LocaleIdentifier(code) };
    }

    public class LocalizedStringTable
    {
        readonly TableReference _table;

        public LocalizedStringTable(TableReference tableReference) => _table = tableReference;

        // The table of the selected locale, read from its file at each call; empty when the file or the locale is missing.
        public StringTable GetTable()
        {
            var path = Path.Combine(Application.dataPath, "Localization", _table.TableCollectionName + ".json");
            var table = new StringTable();
            if (!File.Exists(path)) return table;
            var locales = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path));
            if (locales.TryGetValue(LocalizationSettings.SelectedLocale.Identifier.Code, out var values))
            {
                foreach (var pair in values) table._entries[pair.Key] = new StringTableEntry(pair.Key, pair.Value);
            }
            return table;
        }
    }
}

namespace UnityEngine.Localization.Settings
{
    public static class LocalizationSettings
    {
        /// <summary>
        /// Starts as a fixed "en" locale, whereas the package picks the first locale through the
        /// startup locale selectors in its settings.
        /// </summary>
        public static Locale SelectedLocale { get; set; } = Locale.CreateLocale("en");
    }
}

namespace UnityEngine.Localization.Tables
{
    public struct TableReference
    {
        public string TableCollectionName { get; private set; }

        public static implicit operator TableReference(string tableCollectionName) => new TableReference { TableCollectionName = tableCollectionName };
    }

    public class StringTable
    {
        internal readonly Dictionary<string, StringTableEntry> _entries = new Dictionary<string, StringTableEntry>();

        public StringTableEntry GetEntry(string key) => key != null && _entries.TryGetValue(key, out var e) ? e : null;
    }

    public class StringTableEntry
    {
        internal StringTableEntry(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; }
        public string Value { get; set; }

        /// <summary>
        /// Gives Value as stored; the package also runs Smart Format on entries marked smart, which
        /// this stub lacks.
        /// </summary>
        public string GetLocalizedString() => Value;
    }
}

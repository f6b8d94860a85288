using System.IO;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace RentaRa.Managers
{
    /// <summary>
    /// MonoBehaviour for loading and accessing application settings from an appsettings.json file.
    /// Attach this to a persistent GameObject in your scene to make settings available throughout the project.
    /// </summary>
    /// <remarks>
    /// appsettings.json is read from the application's data folder.
    /// </remarks>
    public class AppSettingsLoader : MonoBehaviour
    {
        /// <summary>
        /// The loaded application settings.
        /// </summary>
        public static JObject AppSettings;
        
        /// <summary>
        /// Awake runs before any Start in the scene, so Start methods can read settings.
        /// </summary>
        private void Awake()
        {
            LoadAppSettings();
        }

        private void LoadAppSettings()
        {
            // Application.dataPath differs per platform; in the editor it is the Assets folder.
            string filePath = System.IO.Path.Combine(Application.dataPath, StaticStrings.appSettingsFileName);

            if (File.Exists(filePath))
            {
                // Parse throws on invalid JSON or a non-object root, leaving AppSettings null.
                AppSettings = JObject.Parse(File.ReadAllText(filePath));
                Debug.Log("AppSettings loaded successfully.");
            }
            else
            {
                Debug.LogError("appsettings.json file not found!");
            }
        }
        
        /// <summary>
        /// Retrieves a setting value by key from the loaded settings.
        /// </summary>
        /// <param name="key">The JSONPath key string for the setting.</param>
        /// <returns>The setting value as a string, or null if not found.</returns>
        public static string GetAppSetting(string key)
        {
            // A dotted path walks nested objects. Missing paths or unloaded settings give null,
            // and objects come back as JSON text.
            return AppSettings?.SelectToken(key)?.ToString();
        }
    }
}

/*
 * String constants shared across the app, kept as static readonly fields rather than const, plus
 * one path computed on each access. Unit symbols sit apart in a nested class.
 */
using System.IO;
using UnityEngine;

namespace RentaRa.Managers
{
    /// <summary>
    /// Shared strings: localisation keys (equal to their names), file names, PlayerPrefs keys.
    /// </summary>
    public static class StaticStrings
    {
        public static readonly string ButtonLock = "ButtonLock";
        public static readonly string ButtonUnlock = "ButtonUnlock";
        public static readonly string ButtonReset = "ButtonReset";
        public static readonly string ButtonDelete = "ButtonDelete";
        public static readonly string HeaderResetWarning = "HeaderResetWarning";
        public static readonly string HeaderDeleteWarning = "HeaderDeleteWarning";
        public static readonly string HeaderMemoryLimitReached = "HeaderMemoryLimitReached";
        public static readonly string MessageMemoryLimitReached = "MessageMemoryLimitReached";

        public static readonly string Time = "Time";
        public static readonly string Orientation = "Orientation";
        public static readonly string Luminosity = "Luminosity";
        public static readonly string LightPower = "LightPower";

        public static readonly string appSettingsFileName = "appsettings.json";
        public static readonly string languageSaveId = "language";

        // A property: persistentDataPath is only known at run time.
        public static string customPoolSaveFilePath => Path.Combine(Application.persistentDataPath, "CustomPools");
        /// <summary>
        /// The pattern for picking the saved-pool files inside the customPoolSaveFilePath folder.
        /// </summary>
        public static readonly string customPoolSaveFileSearchPattern = "*.json";

        /// <summary>
        /// Unit symbols are shown as they are; they are not localisation keys.
        /// </summary>
        public static class Units
        {
            public static readonly string degreeUnit = "°";
            public static readonly string percentageUnit = "%";
        }
    }
}

// Stand-in for the UnityStandaloneFileBrowser plug-in (SFB): each dialog asks for a path on the host's dialog input.
using System.Linq;
using UnityEngine;

namespace SFB
{
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;

        public ExtensionFilter(string filterName, params string[] filterExtensions)
        {
            Name = filterName;
            Extensions = filterExtensions;
        }
    }

    public class StandaloneFileBrowser
    {
        /// <summary>
        /// multiselect is ignored, so at most one path comes back; the plug-in lets the user pick
        /// several files.
        /// </summary>
        public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect) =>
            Paths(Ask("Open file", title, directory, null, extensions));

        public static string[] OpenFolderPanel(string title, string directory, bool multiselect) =>
            Paths(Ask("Open folder", title, directory, null, null));

        public static string SaveFilePanel(string title, string directory, string defaultName, ExtensionFilter[] extensions) =>
            Ask("Save file", title, directory, defaultName, extensions) ?? "";

        // A cancelled dialog gives an empty array.
        static string[] Paths(string answer) => answer == null ? new string[0] : new[] { answer };

        static string Ask(string kind, string title, string directory, string defaultName, ExtensionFilter[] extensions)
        {
            string name = defaultName == null ? "" : ", name: " + defaultName;
            string types = extensions == null ? "" : ", types: " + string.Join(",", extensions.SelectMany(e => e.Extensions ?? new string[0]));
            return EngineHost.AskDialog($"[{kind}] {title} (folder: {directory}{name}{types}):");
        }
    }
}

using SFB;

namespace Zalnorel.Tools
{
    public static class NativePanels
    {
        // Returns the chosen file's path, or null when cancelled.
        public static string OpenFileDialog(string[] extensions)
        {
            var paths = StandaloneFileBrowser.OpenFilePanel("Ouvrir", "", new[] { new ExtensionFilter("", extensions) }, false);
            return paths.Length > 0 ? paths[0] : null;
        }
    }
}

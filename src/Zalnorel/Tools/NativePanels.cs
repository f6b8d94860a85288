using System;

namespace Zalnorel.Tools
{
    public static class NativePanels
    {
        // Returns the chosen file's path, or null or empty when cancelled.
        public static string OpenFileDialog(string[] extensions)
        {
            throw new NotImplementedException();
        }
    }
}

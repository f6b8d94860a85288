/*
 * Logs a message prefixed by its tag in brackets, as "[Net] up".
 */
using UnityEngine;

namespace Zalnorel.Tools
{
    public static class DbgTools
    {
        public static void Log(string tag, string message)
        {
            Debug.Log($"[{tag}] {message}");
        }
    }
}

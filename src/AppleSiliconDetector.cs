/*
 * Tells whether a macOS player is running on Apple Silicon by asking the kernel through
 * sysctlbyname from libc. It first reads the "hw.machine" name: "arm64" answers yes, and any other
 * name is checked against the process's Rosetta translation flag. A failed query gives null or
 * false instead of an exception. Only when no name comes back does it fall back to Unity's
 * processor type string. Every other platform, the macOS editor included, gets false.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
public class AppleSiliconDetector {
    private string GetHardwareArchitecture() {
        try {
            IntPtr size = IntPtr.Zero;
            // With a null buffer the call only writes the needed byte count into size, and the
            // second call fills a buffer of exactly that size.
            int result = sysctlbyname("hw.machine", IntPtr.Zero, ref size, IntPtr.Zero, IntPtr.Zero);

            if (result != 0 || size == IntPtr.Zero || size.ToInt64() <= 0)
                return null;

            // Freed in the finally block, so the early return of null after a failed second call
            // does not leak it.
            IntPtr output = Marshal.AllocHGlobal(size);
            try {
                result = sysctlbyname("hw.machine", output, ref size, IntPtr.Zero, IntPtr.Zero);
                if (result != 0)
                    return null;

                return Marshal.PtrToStringAnsi(output);
            }
            finally {
                Marshal.FreeHGlobal(output);
            }
        }
        catch {
            return null;
        }
    }

    private bool IsTranslated() {
        try {
            // sysctl.proc_translated is 1 for a process run under Rosetta, and missing on Intel.
            IntPtr size = (IntPtr)sizeof(int);
            IntPtr output = Marshal.AllocHGlobal(size);
            try {
                // The && short-circuits, so the int is read only when the query succeeded; on
                // Intel the missing name makes the call fail, giving false.
                return sysctlbyname("sysctl.proc_translated", output, ref size, IntPtr.Zero, IntPtr.Zero) == 0 && Marshal.ReadInt32(output) == 1;
            }
            finally {
                Marshal.FreeHGlobal(output);
            }
        }
        catch {
            return false;
        }
    }

    [DllImport("libc")]
    private static extern int sysctlbyname(string name, IntPtr output, ref IntPtr outputLength, IntPtr newValue, IntPtr newValueLength);

    public bool IsRunningOnAppleSilicon() {
        if (Application.platform != RuntimePlatform.OSXPlayer)
            return false;

        string architecture = GetHardwareArchitecture();

        if (!string.IsNullOrEmpty(architecture)) {
            UnityEngine.Debug.Log($"Mac architecture is: {architecture} from GetHardwareArchitecture()");
            // An x86_64 player under Rosetta reads "x86_64" here; the process's translation flag
            // tells Apple Silicon all the same.
            return architecture == "arm64" || IsTranslated();
        }

        UnityEngine.Debug.Log($"Mac architecture is null");

        // Fallback check
        string processorType = SystemInfo.processorType;
        UnityEngine.Debug.Log($"Mac ProcessorType: {processorType}");

        // Both tests ignore case, so "Apple M1" matches the first test and any string holding
        // "arm" matches the second.
        return processorType.StartsWith("Apple", StringComparison.OrdinalIgnoreCase) ||
               processorType.Contains("ARM", StringComparison.OrdinalIgnoreCase);
    }
}

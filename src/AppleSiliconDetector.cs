using System;
using System.Runtime.InteropServices;
using UnityEngine;
/// <summary>
/// Tells Apple Silicon Macs from Intel ones, in the built macOS player only.
/// </summary>
public class AppleSiliconDetector {
    private string GetHardwareArchitecture() {
        try {
            // The first call passes no buffer, so sysctlbyname only reports the length needed in
            // size. The second call fills a buffer of that length.
            IntPtr size = IntPtr.Zero;
            int result = sysctlbyname("hw.machine", IntPtr.Zero, ref size, IntPtr.Zero, IntPtr.Zero);

            if (result != 0 || size == IntPtr.Zero || size.ToInt64() <= 0)
                return null;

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

    [DllImport("libc")]
    private static extern int sysctlbyname(string name, IntPtr output, ref IntPtr outputLength, IntPtr newValue, IntPtr newValueLength);

    public bool IsRunningOnAppleSilicon() {
        // Outside the macOS player, including the editor, this always returns false.
        if (Application.platform != RuntimePlatform.OSXPlayer)
            return false;

        string architecture = GetHardwareArchitecture();

        if (!string.IsNullOrEmpty(architecture)) {
            UnityEngine.Debug.Log($"Mac architecture is: {architecture} from GetHardwareArchitecture()");
            return architecture == "arm64";
        }

        UnityEngine.Debug.Log($"Mac architecture is null");

        // Fallback check
        string processorType = SystemInfo.processorType;
        UnityEngine.Debug.Log($"Mac ProcessorType: {processorType}");

        // Used only when the hw.machine query gives nothing.
        return processorType.StartsWith("Apple", StringComparison.OrdinalIgnoreCase) ||
               processorType.Contains("ARM", StringComparison.OrdinalIgnoreCase);
    }
}

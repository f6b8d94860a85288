// Stand-in for the NativeGallery plug-in (yasirkula): the picker asks for a path on the host's dialog input.
public static class NativeGallery
{
    public enum Permission
    {
        Denied = 0,
        Granted = 1,
        ShouldAsk = 2
    }

    public delegate void MediaPickCallback(string path);

    public static bool IsMediaPickerBusy() => false;

    // The callback gets the typed path, or null when the user cancels.
    public static Permission GetImageFromGallery(MediaPickCallback callback, string title = "", string mime = "image/*")
    {
        string path = UnityEngine.EngineHost.AskDialog($"[Gallery] {title}:");
        callback?.Invoke(path);
        return Permission.Granted;
    }
}

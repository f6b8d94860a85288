using System;
using System.Collections;
using System.IO;
using SFB;
using UnityEngine;

/// <summary>
/// Captures of the montage: saved to a file or sent by mail.
/// </summary>
public class Screenshot : MonoBehaviour
{
    // A JPEG of the camera's view at the screen's size where the user chooses; cancel writes nothing.
    public IEnumerator TakeScreenshotPC()
    {
        string path = StandaloneFileBrowser.SaveFilePanel("Enregistrer l'image", "", "Montage", new[] { new ExtensionFilter("Image", "jpg") });
        if (string.IsNullOrEmpty(path))
            yield break;
        yield return new WaitForEndOfFrame();
        File.WriteAllBytes(path, Capture(Screen.width, Screen.height).EncodeToJPG());
        Debug.Log("Screenshot saved to " + path);
    }

    // Writes the picture in the persistent data folder and opens a mail with the subject.
    public IEnumerator MailShot(string subjectstring = null)
    {
        yield return new WaitForEndOfFrame();
        string path = Path.Combine(Application.persistentDataPath, "Montage.jpg");
        File.WriteAllBytes(path, Capture(Screen.width, Screen.height).EncodeToJPG());
        Application.OpenURL("mailto:?subject=" + Uri.EscapeDataString(subjectstring ?? ""));
    }

    // The camera's view rendered at that size.
    public Texture2D Capture(int width, int height)
    {
        Camera cam = GetComponent<Camera>();
        RenderTexture renderTexture = RenderTexture.GetTemporary(width, height, 24);
        cam.targetTexture = renderTexture;
        cam.Render();
        RenderTexture.active = renderTexture;
        Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        texture.Apply();
        RenderTexture.active = null;
        cam.targetTexture = null;
        RenderTexture.ReleaseTemporary(renderTexture);
        return texture;
    }
}

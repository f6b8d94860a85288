using UnityEngine;

/// <summary>
/// Captures the DP page framed by the capture camera as an A4 JPEG.
/// </summary>
public class UICapture : MonoBehaviour
{
    [SerializeField] private Camera captureCamera;
    [SerializeField] private Vector2Int captureSize = new Vector2Int(2479, 3508);

    // The camera draws into an A4 texture instead of its display.
    public void PrepareRectVariables()
    {
        captureCamera.targetTexture = new RenderTexture(captureSize.x, captureSize.y, 24);
    }

    public byte[] CaptureScreenshot()
    {
        captureCamera.Render();
        RenderTexture.active = captureCamera.targetTexture;
        var texture = new Texture2D(captureSize.x, captureSize.y, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0, 0, captureSize.x, captureSize.y), 0, 0);
        texture.Apply();
        RenderTexture.active = null;
        byte[] bytes = texture.EncodeToJPG();
        Destroy(texture);
        return bytes;
    }

    public void ReturnNormalScale()
    {
        Destroy(captureCamera.targetTexture);
        captureCamera.targetTexture = null;
    }
}

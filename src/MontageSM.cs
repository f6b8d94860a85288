using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// State of the montage scene: the day/night modes and the background photo.
/// </summary>
public class MontageSM
{
    private readonly RawImage _background;

    public MontageSM(RawImage background)
    {
        _background = background;
    }

    // A view of DayNightMode: night whenever the mode is not Day.
    public bool NightMode
    {
        get => DayNightMode != DayNightModeEnum.Day;
        set => DayNightMode = value ? DayNightModeEnum.Night : DayNightModeEnum.Day;
    }

    public DayNightModeEnum DayNightMode { get; set; }

    // Shows the photo as large as it fits in the background's area, its proportions kept.
    public void SetBackground(Texture2D photo)
    {
        _background.texture = photo;
        var area = ((RectTransform)_background.transform.parent).rect.size;
        float scale = Mathf.Min(area.x / photo.width, area.y / photo.height);
        _background.rectTransform.sizeDelta = new Vector2(photo.width, photo.height) * scale;
    }

    // Turns the photo's pixels a quarter turn clockwise; without a photo there is nothing to turn.
    public void RotateBackground()
    {
        if (!(_background.texture is Texture2D photo))
            return;
        int w = photo.width, h = photo.height;
        var pixels = photo.GetPixels();
        var turned = new Color[w * h];
        for (int y = 0; y < h; y++)
        {
            for (int x = 0; x < w; x++)
            {
                turned[(w - 1 - x) * h + y] = pixels[y * w + x];
            }
        }
        var texture = new Texture2D(h, w);
        texture.SetPixels(turned);
        texture.Apply();
        SetBackground(texture);
    }
}

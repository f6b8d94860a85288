using RentaRa.Mode2d;
using TMPro;
using UnityEngine;

/// <summary>
/// A text shape of the DP2 site plan; its text is typed in the Text panel (DP2_TextInputHolder).
/// </summary>
public class ReSizableInputTextRect : ShapeDP
{
    [SerializeField] private TMP_Text label;

    public string GetText()
    {
        return label.text;
    }

    public void SetText(string text)
    {
        label.text = text;
    }

    public void SetTextFromSavedData(DataContainer.FloatingTextData data, bool fromSave)
    {
        RectTransform rectTransform = (RectTransform)transform;
        rectTransform.position = DataContainer.FormatBytesToVector3Static(data.transformData.position);
        rectTransform.localRotation = Quaternion.Euler(DataContainer.FormatBytesToVector3Static(data.transformData.rotation));
        rectTransform.sizeDelta = DataContainer.FormatBytesToVector3Static(data.transformData.sizeDelta);
        SetText(data.text);
    }
}

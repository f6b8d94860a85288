using TMPro;
using UnityEngine;

/// <summary>
/// Text inputs of the DP2 page: the floating text of a text shape and the bottom text.
/// </summary>
public class DP2_TextInputHolder : MonoBehaviour
{
    [SerializeField] private TMP_InputField floatingTextInput;
    [SerializeField] private TMP_InputField bottomTextInput;
    [SerializeField] private TMP_Text bottomText;

    private void Start()
    {
        bottomTextInput.onValueChanged.AddListener(value => bottomText.text = value);
        // The floating text input writes the selected text shape.
        floatingTextInput.onValueChanged.AddListener(value =>
        {
            if (Tab_DP2.Instance.GetSelectedShape() is ReSizableInputTextRect textRect)
                textRect.SetText(value);
        });
    }

    public void SetInputFieldValue(string value)
    {
        floatingTextInput.text = value;
    }

    // Not notified, so the text shape that loses the selection keeps its text.
    public void ClearFloatingTextInput()
    {
        floatingTextInput.SetTextWithoutNotify("");
    }

    public string GetBottomText()
    {
        return bottomTextInput.text;
    }

    public void SetBottomInputFieldValue(string value)
    {
        bottomTextInput.text = value;
        bottomText.text = value;
    }
}

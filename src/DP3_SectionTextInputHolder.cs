using TMPro;
using UnityEngine;

/// <summary>
/// Text inputs of the DP3 section page: one bottom text input for the bottom text of the shown
/// section.
/// </summary>
public class DP3_SectionTextInputHolder : MonoBehaviour
{
    [SerializeField] private TMP_InputField bottomTextInput;
    [SerializeField] private TMP_Text frontBottomText;
    [SerializeField] private TMP_Text sideBottomText;

    // The shown section's bottom text is the active one.
    private TMP_Text CurrentBottomText => frontBottomText.gameObject.activeSelf ? frontBottomText : sideBottomText;

    private void Start()
    {
        bottomTextInput.onValueChanged.AddListener(value => CurrentBottomText.text = value);
    }

    public void ClearAllText()
    {
        frontBottomText.text = "";
        sideBottomText.text = "";
        bottomTextInput.SetTextWithoutNotify("");
    }

    public void UpdateBottomInputFiledText()
    {
        bottomTextInput.SetTextWithoutNotify(CurrentBottomText.text);
    }
}

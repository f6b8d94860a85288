using UnityEngine;

/// <summary>
/// The DP tab buttons.
/// </summary>
public class ButtonControllerDP : MonoBehaviour
{
    public void SaveTheLastTab(int tabIndex)
    {
        PlayerPrefs.SetInt("LastTabDP", tabIndex);
    }
}

using UnityEngine;

/// <summary>
/// A DP tab with additional pages.
/// </summary>
public class Tab_DpAdditionalPage : MonoBehaviour
{
    [SerializeField] private GameObject[] pages;

    public void ViewFirstPage()
    {
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i].SetActive(i == 0);
        }
    }
}

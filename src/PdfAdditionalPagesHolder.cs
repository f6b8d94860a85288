using UnityEngine;

/// <summary>
/// A DP page with up to three pages of its own.
/// </summary>
public class PdfAdditionalPagesHolder : MonoBehaviour
{
    [SerializeField] private GameObject[] pages;
    [SerializeField] private bool page2Enabled;
    [SerializeField] private bool page3Enabled;

    public bool Page2Enabled => page2Enabled;

    public bool Page3Enabled => page3Enabled;

    // Shows page pageIndex (1 to 3) alone.
    public void ActivatePage(int pageIndex)
    {
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i].SetActive(i == pageIndex - 1);
        }
    }
}

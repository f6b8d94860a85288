using UnityEngine;

/// <summary>
/// A DP page that can be exported blank.
/// </summary>
public class DPViergePage : MonoBehaviour
{
    [SerializeField] private GameObject[] items;

    // Hides what the user placed on the page.
    public void HideItems()
    {
        foreach (var item in items)
        {
            item.SetActive(false);
        }
    }
}

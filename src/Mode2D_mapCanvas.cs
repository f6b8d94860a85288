using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Mode 2D canvas and its DP tabs: one button and one page a tab, tab 0 the geolocation map.
/// </summary>
public class Mode2D_mapCanvas : MonoBehaviour
{
    [SerializeField] private Button[] tabButtons;
    [SerializeField] private GameObject[] tabPages;

    private int _lastTabOpened;

    private void Start()
    {
        for (int i = 0; i < tabButtons.Length; i++)
        {
            int tabIndex = i;
            tabButtons[i].onClick.AddListener(() => SwitchTab(tabIndex));
        }
    }

    public void SwitchTab(int tabIndex)
    {
        _lastTabOpened = tabIndex;
        for (int i = 0; i < tabPages.Length; i++)
        {
            tabPages[i].SetActive(i == tabIndex);
        }
    }

    public int GetLastTabOpened()
    {
        return _lastTabOpened;
    }

    public void InvokeDp0Button()
    {
        tabButtons[0].onClick.Invoke();
    }
}

using RentaRa.Mode2d.GeoLocation;
using UnityEngine;

/// <summary>
/// The scale bar of the DP2 site plan.
/// </summary>
public class MeterSizeIndicator : MonoBehaviour
{
    [SerializeField] private RectTransform bar;
    [SerializeField] private float meters = 10f;

    // The bar is as long as its metres at the DP2 scale, converted as the shapes measure. An export
    // may show the bar before the DP2 tab ever woke: the tab's instance is set up then.
    private void OnEnable()
    {
        if (Tab_DP2.Instance == null)
        {
            FindObjectOfType<Tab_DP2>(true).SetupInstance();
        }
        float scale = Tab_DP2.Instance.HundredValue / (GeoLocationView.Instance.GetDp2DropDownValue() / 100f);
        bar.sizeDelta = new Vector2(meters * scale / 0.99f, bar.sizeDelta.y);
    }
}

using UnityEngine;

/// <summary>
/// The scale bar of the DP2 site plan.
/// </summary>
public class MeterSizeIndicator : MonoBehaviour
{
}

using System;
using UnityEngine;

/// <summary>
/// Zoom of the map behind the DP2 site plan.
/// </summary>
public class DP2_MapController : MonoBehaviour
{
    public void ResetSize()
    {
        throw new NotImplementedException();
    }
}

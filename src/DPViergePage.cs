using System;
using UnityEngine;

/// <summary>
/// A blank DP page.
/// </summary>
public class DPViergePage : MonoBehaviour
{
    public void HideItems()
    {
        throw new NotImplementedException();
    }
}

using System;
using UnityEngine;

/// <summary>
/// A DP tab with additional pages.
/// </summary>
public class Tab_DpAdditionalPage : MonoBehaviour
{
    public void ViewFirstPage()
    {
        throw new NotImplementedException();
    }
}

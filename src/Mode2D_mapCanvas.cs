using System;
using UnityEngine;

/// <summary>
/// The Mode 2D canvas and its DP tabs.
/// </summary>
public class Mode2D_mapCanvas : MonoBehaviour
{
    public void SwitchTab(int tabIndex)
    {
        throw new NotImplementedException();
    }

    public int GetLastTabOpened()
    {
        throw new NotImplementedException();
    }

    public void InvokeDp0Button()
    {
        throw new NotImplementedException();
    }
}

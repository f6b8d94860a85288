using System;
using UnityEngine;

/// <summary>
/// The DP tab buttons.
/// </summary>
public class ButtonControllerDP : MonoBehaviour
{
    public void SaveTheLastTab(int tabIndex)
    {
        throw new NotImplementedException();
    }
}

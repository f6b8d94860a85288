using System;
using UnityEngine;

/// <summary>
/// Leaves Mode 2D.
/// </summary>
public class QuitButtonController : MonoBehaviour
{
    public static Action OnQuitMode2D;
}

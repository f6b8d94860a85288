using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Leaves Mode 2D.
/// </summary>
public class QuitButtonController : MonoBehaviour
{
    public static Action OnQuitMode2D;

    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => OnQuitMode2D?.Invoke());
    }
}

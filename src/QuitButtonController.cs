/*
 * Wires its own button to leave Mode 2D: listeners of OnQuitMode2D run first, then the Mode 2D
 * object is hidden and the montage shown again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Leaves Mode 2D: back to the montage.
/// </summary>
public class QuitButtonController : MonoBehaviour
{
    public static Action OnQuitMode2D;

    [SerializeField] private GameObject mode2D;
    [SerializeField] private GameObject montage;

    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            OnQuitMode2D?.Invoke();
            mode2D.SetActive(false);
            montage.SetActive(true);
        });
    }
}

using System;
using UnityEngine;
using Zalnorel.Global;

/// <summary>
/// Mouse and touch input of the montage.
/// </summary>
public class InputControl : MonoBehaviour
{
    private void Awake()
    {
        PC.In = this;
    }

    public bool Click1Down()
    {
        return Input.GetMouseButtonDown(0);
    }

    // The mouse wheel zooms; the two-finger drag and rotation have no mouse gesture.
    public void Zoom_n_drag2V_n_rotate2D(out float deltaScale, out float deltaHeight, out float deltaRotation)
    {
        deltaScale = Input.GetAxis("Mouse ScrollWheel");
        deltaHeight = 0f;
        deltaRotation = 0f;
    }
}

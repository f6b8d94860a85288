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

    // The wheel scales; a drag with the right button held moves up and down and turns.
    public void Zoom_n_drag2V_n_rotate2D(out float deltaScale, out float deltaHeight, out float deltaRotation)
    {
        bool drag = Input.GetMouseButton(1);
        deltaScale = Input.GetAxis("Mouse ScrollWheel");
        deltaHeight = drag ? Input.GetAxis("Mouse Y") : 0f;
        deltaRotation = drag ? Input.GetAxis("Mouse X") : 0f;
    }
}

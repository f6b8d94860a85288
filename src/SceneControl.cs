using UnityEngine;
using Zalnorel.Global;

public class SceneControl : MonoBehaviour
{
    // Set by GyroControl once the camera's pitch and roll come from the gyroscope.
    private bool _liph;

    private void Awake()
    {
        PC.objSceneControl = this;
    }

    public void setLIPH(bool value)
    {
        _liph = value;
    }
}

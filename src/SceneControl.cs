using System;
using UnityEngine;
using Zalnorel.Global;

public class SceneControl : MonoBehaviour
{
    private void Awake()
    {
        PC.objSceneControl = this;
    }

    public void setLIPH(bool value)
    {
        throw new NotImplementedException();
    }
}

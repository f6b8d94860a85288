using System;
using UnityEngine;
using Zalnorel.Global;

/// <summary>
/// The retouching eraser (gomme) that masks parts of the montage.
/// </summary>
public class GUISubTools : MonoBehaviour
{
    private void Awake()
    {
        PC.objGUISubTools = this;
    }

    public void Activate()
    {
        throw new NotImplementedException();
    }

    // hide: true paints the mask, false restores.
    public void StartGomme(bool hide)
    {
        throw new NotImplementedException();
    }

    public void resetEraserV2()
    {
        throw new NotImplementedException();
    }
}

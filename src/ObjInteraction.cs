using System;
using System.Collections.Generic;
using UnityEngine;
using Zalnorel.Global;

/// <summary>
/// Selection and handling of the objects placed in the montage.
/// </summary>
public class ObjInteraction : MonoBehaviour
{
    public bool isSwappingLastState;

    public bool Active { get; set; }

    public bool IsSwapping { get; set; }

    public bool IsConfiguring { get; private set; }

    public GameObject SelectedObject { get; private set; }

    public List<GameObject> ObjsSelection { get; } = new List<GameObject>();

    public Vector3 ReferenceObjectPos { get; private set; }

    private void Awake()
    {
        PC.objObjInteraction = this;
    }

    // b: select obj, or clear the selection.
    public void SetSelected(GameObject obj, bool b)
    {
        SelectedObject = b ? obj : null;
    }

    public void SelectAll()
    {
        throw new NotImplementedException();
    }

    public void RemoveSelectedObjects()
    {
        throw new NotImplementedException();
    }

    public void InitObjectFunctionsReferences(GameObject obj)
    {
        throw new NotImplementedException();
    }

    // A swap puts the new object where the selected one stands.
    public void SwappingMode(bool on)
    {
        IsSwapping = on;
        if (on)
        {
            ReferenceObjectPos = SelectedObject.transform.position;
        }
    }

    public void copyObj()
    {
        throw new NotImplementedException();
    }

    public void LockObject(bool isLocked)
    {
        throw new NotImplementedException();
    }

    public void ReInitObject()
    {
        throw new NotImplementedException();
    }

    public void EndConfiguring(bool b)
    {
        throw new NotImplementedException();
    }

    public void FireDeleteObject()
    {
        throw new NotImplementedException();
    }
}

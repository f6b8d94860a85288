using System;
using System.Collections;
using UnityEngine;
using Zalnorel.Global;

/// <summary>
/// Places catalogue objects in the montage.
/// </summary>
public class ObjInstanciation : MonoBehaviour
{
    // Raised with the number of placed objects.
    public Action<int> OnNumberOfInstantiatedObjectChange;

    private void Awake()
    {
        PC.objObjInstanciation = this;
    }

    // i0 to i3: the object's library path, -1 for unused levels.
    public void AddObject(OSLibObject obj, int i0, int i1, int i2, int i3)
    {
        throw new NotImplementedException();
    }

    public IEnumerator SwapObject(Vector3 referencePos, OSLibObject obj, GameObject selected, int i0, int i1, int i2, int i3, bool b)
    {
        throw new NotImplementedException();
    }
}

using System;
using System.Collections;
using UnityEngine;
using Zalnorel.Global;

/// <summary>
/// Places catalogue objects in the montage.
/// </summary>
public class ObjInstanciation : MonoBehaviour
{
    [SerializeField] private Transform objectsRoot;
    [SerializeField] private Camera montageCamera;
    [SerializeField] private float spawnDistance = 10;

    // Raised with the number of placed objects.
    public Action<int> OnNumberOfInstantiatedObjectChange;

    private void Awake()
    {
        PC.objObjInstanciation = this;
    }

    // i0 to i3: the object's library path, -1 for unused levels.
    public void AddObject(OSLibObject obj, int i0, int i1, int i2, int i3)
    {
        Transform cam = montageCamera.transform;
        Place(obj, cam.position + cam.forward * spawnDistance, i0, i1, i2, i3);
    }

    public IEnumerator SwapObject(Vector3 referencePos, OSLibObject obj, GameObject selected, int i0, int i1, int i2, int i3, bool b)
    {
        Destroy(selected);
        // The old object is gone at the end of the frame, so the count stays the same.
        yield return null;
        Place(obj, referencePos, i0, i1, i2, i3);
    }

    // Creates the object under the montage root, selects it and reports the new count.
    private void Place(OSLibObject obj, Vector3 position, int i0, int i1, int i2, int i3)
    {
        var go = new GameObject(obj.GetText("en"));
        go.transform.SetParent(objectsRoot, false);
        go.transform.position = position;
        var data = go.AddComponent<ObjData>();
        data.ObjectModel = obj;
        data.SelTyp = i0;
        data.SelFab1 = i1;
        data.SelFab2 = i2;
        data.SelObj = i3;
        go.AddComponent<ObjBehav>();
        // No model ships: a unit box stands for the object when it is picked.
        go.AddComponent<BoxCollider>();
        PC.objObjInteraction.SetSelected(go, true);
        OnNumberOfInstantiatedObjectChange?.Invoke(objectsRoot.childCount);
    }
}

using UnityEngine;

/// <summary>
/// Catalogue data of an object placed in the montage.
/// </summary>
public class ObjData : MonoBehaviour
{
    public OSLibObject ObjectModel;

    // The object's library path: root, sub-menu, sub-sub-menu, object.
    public int SelTyp;
    public int SelFab1;
    public int SelFab2;
    public int SelObj;
}

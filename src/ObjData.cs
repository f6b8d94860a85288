using System.Collections.Generic;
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

    // The choice made for each module type of the catalogue object (its place in the strip), -1 for none.
    public List<int> Choices = new List<int>();
}

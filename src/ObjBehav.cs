using UnityEngine;

/// <summary>
/// Behaviour of an object placed in the montage.
/// </summary>
public class ObjBehav : MonoBehaviour
{
    public bool Lock;
}

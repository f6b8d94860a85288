using System;
using UnityEngine;

/// <summary>
/// Saves and loads the DP2 site plan.
/// </summary>
public class SaveLoadDP2 : MonoBehaviour
{
    // Pool local position, pool Euler angles and a saved toggle state.
    public static Action<Vector3, Vector3, bool> OnLoadedPoolDP2;
}

using System;
using UnityEngine;

/// <summary>
/// The DP3 page: section of the pool.
/// </summary>
public class Tab_DP3 : MonoBehaviour
{
    // x is the length, y the depth and z the width, in metres.
    public Vector3 GetPoolBoundsInMeters()
    {
        throw new NotImplementedException();
    }
}

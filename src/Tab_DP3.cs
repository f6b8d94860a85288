using UnityEngine;

/// <summary>
/// The DP3 page: section of the pool.
/// </summary>
public class Tab_DP3 : MonoBehaviour
{
    // x is the length, y the depth and z the width, in metres, from the catalogue sizes of the
    // montage's pool (its objects may be hidden while Mode 2D shows); zero when there is none.
    public Vector3 GetPoolBoundsInMeters()
    {
        foreach (ObjData obj in FindObjectsOfType<ObjData>(true))
        {
            PoolInfoData size = obj.ObjectModel.GetSize();
            if (obj.ObjectModel.GetObjectType() == "pool" && size != null)
            {
                return new Vector3(size.Length, size.Depth, size.Width);
            }
        }
        Debug.Log("No pool with sizes in the montage");
        return Vector3.zero;
    }
}

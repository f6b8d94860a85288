using UnityEngine;

/// <summary>
/// Shared state of the DP export.
/// </summary>
public class ExportDPManager : MonoBehaviour
{
    public static ExportDPManager Instance;

    private PoolInfoData _poolInfoData;

    private void Awake()
    {
        Instance = this;
    }

    // Null until the export sets it; the DP3 page then falls back to the pool bounds.
    public PoolInfoData GetPoolInfoData()
    {
        return _poolInfoData;
    }

    public void SetPoolInfoData(PoolInfoData poolInfoData)
    {
        _poolInfoData = poolInfoData;
    }
}

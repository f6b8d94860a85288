/// <summary>
/// Pool sizes in metres.
/// </summary>
public class PoolInfoData
{
    public float Length;
    public float Width;
    public float Depth;
}

// Stand-in for Unity's Light component (UnityEngine core module): no renderer, only its intensity.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public float intensity = 1f;
    }
}

// Stand-in placeholders: namespaces that the scripts import without using anything from them.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On
    }
}

namespace UnityEngine.UIElements
{
    public class VisualElement
    {
    }
}

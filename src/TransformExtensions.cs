using UnityEngine;

public static class TransformExtensions
{
    // The next sibling under the same parent, or null for the last child or a root.
    public static Transform GetNextChild(this Transform transform)
    {
        Transform parent = transform.parent;
        if (parent == null)
        {
            return null;
        }

        int nextIndex = transform.GetSiblingIndex() + 1;
        return nextIndex < parent.childCount ? parent.GetChild(nextIndex) : null;
    }
}

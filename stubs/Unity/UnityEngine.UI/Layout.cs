// Stand-in for uGUI's auto layout and scroll view (UnityEngine.UI package): vertical and grid layout
// groups, LayoutElement and ScrollRect. Layout runs before each frame
// is drawn and on Canvas.ForceUpdateCanvases, placing children as uGUI does for the common settings.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Declared in UnityEngine.UI here, while Unity declares TextAnchor in the UnityEngine
    /// namespace.
    /// </summary>
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    [Serializable]
    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;

        public RectOffset() { }

        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }

        public int horizontal => left + right;
        public int vertical => top + bottom;
    }

    /// <summary>
    /// Only ignoreLayout and the preferred sizes are read; Unity's LayoutElement also has minimum
    /// and flexible sizes and a layout priority, which do not exist here.
    /// </summary>
    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout;
        public float preferredWidth = -1;
        public float preferredHeight = -1;
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
        public TextAnchor childAlignment = TextAnchor.UpperLeft;

        static LayoutGroup() => Canvas.preWillRenderCanvases += Run;

        protected RectTransform Rect => (RectTransform)transform;

        protected List<RectTransform> Children => Rect.Cast<Transform>()
            .Where(t => t.gameObject.activeSelf && t is RectTransform && !(t.GetComponent<LayoutElement>()?.ignoreLayout ?? false))
            .Cast<RectTransform>().ToList();

        protected float Align(int axis) => axis == 0 ? (int)childAlignment % 3 * 0.5f : (int)childAlignment / 3 * 0.5f;

        /// <summary>The size the group wants along an axis (0 horizontal, 1 vertical).</summary>
        public abstract float PreferredSize(int axis);

        protected abstract void Arrange();

        internal static float Preferred(RectTransform rt, int axis)
        {
            var le = rt.GetComponent<LayoutElement>();
            float p = le == null || !le.enabled ? -1 : axis == 0 ? le.preferredWidth : le.preferredHeight;
            if (p >= 0) return p;
            var g = rt.GetComponent<LayoutGroup>();
            return g != null && g.enabled ? g.PreferredSize(axis) : rt.rect.size[axis];
        }

        // Places a child with its top-left anchor at an inset from the parent's left or top edge.
        protected static void Place(RectTransform child, int axis, float inset, float size)
        {
            child.SetInsetAndSizeFromParentEdge(axis == 0 ? 0 : 2, inset, size);
        }

        /// <summary>
        /// Re-arranges every group found, twice and deepest first, each time canvases update,
        /// whether or not anything changed; Unity instead rebuilds only layouts marked dirty,
        /// through its layout rebuilder.
        /// </summary>
        static void Run()
        {
            var groups = FindObjectsOfType<LayoutGroup>().OrderByDescending(g => Depth(g.transform)).ToList();
            for (int pass = 0; pass < 2; pass++)
            {
                foreach (var g in groups)
                {
                    g.Arrange();
                }
            }
        }

        static int Depth(Transform t)
        {
            int d = 0;
            for (; t.parent != null; t = t.parent) d++;
            return d;
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
        public bool childForceExpandWidth = true;
        public bool childForceExpandHeight = true;
        public bool childControlWidth = true;
        public bool childControlHeight = true;

        protected abstract int Axis { get; }

        public override float PreferredSize(int axis)
        {
            var children = Children;
            float pad = axis == 0 ? padding.horizontal : padding.vertical;
            if (children.Count == 0) return pad;
            var sizes = children.Select(c => Preferred(c, axis)).ToList();
            return pad + (axis == Axis ? sizes.Sum() + spacing * (children.Count - 1) : sizes.Max());
        }

        protected override void Arrange()
        {
            var children = Children;
            int along = Axis, cross = 1 - Axis;
            var inner = Rect.rect.size - new Vector2(padding.horizontal, padding.vertical);
            bool controlAlong = along == 0 ? childControlWidth : childControlHeight;
            bool expandAlong = along == 0 ? childForceExpandWidth : childForceExpandHeight;
            bool controlCross = cross == 0 ? childControlWidth : childControlHeight;
            bool expandCross = cross == 0 ? childForceExpandWidth : childForceExpandHeight;
            var sizes = children.Select(c => controlAlong ? Preferred(c, along) : c.rect.size[along]).ToList();
            float total = sizes.Sum() + spacing * Math.Max(0, children.Count - 1);
            float free = inner[along] - total, extra = 0, pos = 0;
            if (free > 0 && expandAlong && children.Count > 0) extra = free / children.Count;
            else if (free > 0) pos = free * (along == 0 ? Align(0) : Align(1));
            float start = along == 0 ? padding.left : padding.top;
            for (int i = 0; i < children.Count; i++)
            {
                var c = children[i];
                float size = sizes[i] + (controlAlong ? extra : 0);
                float crossSize = controlCross ? (expandCross ? inner[cross] : Math.Min(Preferred(c, cross), inner[cross])) : c.rect.size[cross];
                float crossFree = inner[cross] - crossSize;
                float crossStart = (cross == 0 ? padding.left : padding.top) + crossFree * (cross == 0 ? Align(0) : Align(1));
                Place(c, along, start + pos + (controlAlong ? 0 : extra / 2), size);
                Place(c, cross, crossStart, crossSize);
                pos += size + spacing + (controlAlong ? 0 : extra);
            }
        }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override int Axis => 1;
    }

    /// <summary>
    /// Always fills rows from the upper-left corner with a flexible column count; Unity's
    /// GridLayoutGroup also has startCorner, startAxis and a fixed row or column constraint, none
    /// of which exist here.
    /// </summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        // As many columns as the width holds (the flexible constraint).
        int Columns(int n) => Math.Max(1, (int)Math.Floor((Rect.rect.width - padding.horizontal + spacing.x + 0.001f) / (cellSize.x + spacing.x)));

        public override float PreferredSize(int axis)
        {
            int n = Children.Count, cols = Columns(n), rows = n == 0 ? 0 : (n + cols - 1) / cols;
            int count = axis == 0 ? Math.Min(cols, Math.Max(n, 1)) : rows;
            float pad = axis == 0 ? padding.horizontal : padding.vertical;
            return pad + (count == 0 ? 0 : count * cellSize[axis] + (count - 1) * spacing[axis]);
        }

        protected override void Arrange()
        {
            var children = Children;
            int n = children.Count, cols = Columns(n), rows = n == 0 ? 0 : (n + cols - 1) / cols;
            var block = new Vector2(Math.Min(cols, n) * (cellSize.x + spacing.x) - spacing.x, rows * (cellSize.y + spacing.y) - spacing.y);
            var inner = Rect.rect.size - new Vector2(padding.horizontal, padding.vertical);
            float x0 = padding.left + Math.Max(0, inner.x - block.x) * Align(0);
            float y0 = padding.top + Math.Max(0, inner.y - block.y) * Align(1);
            for (int i = 0; i < n; i++)
            {
                Place(children[i], 0, x0 + i % cols * (cellSize.x + spacing.x), cellSize.x);
                Place(children[i], 1, y0 + i / cols * (cellSize.y + spacing.y), cellSize.y);
            }
        }
    }

    /// <summary>
    /// Only the normalized position is kept: there is no dragging, wheel scrolling, inertia,
    /// elasticity, scrollbars or onValueChanged as on Unity's ScrollRect, and the horizontal and
    /// vertical flags are never read.
    /// </summary>
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;

        RectTransform View => viewport != null ? viewport : (RectTransform)transform;

        // The content's bounds in the view's space.
        Bounds ContentBounds()
        {
            var corners = new Vector3[4];
            content.GetWorldCorners(corners);
            var b = new Bounds(View.InverseTransformPoint(corners[0]), Vector3.zero);
            for (int i = 1; i < 4; i++) b.Encapsulate(View.InverseTransformPoint(corners[i]));
            return b;
        }

        float GetNormalized(int axis)
        {
            if (content == null) return 0;
            var cb = ContentBounds();
            var vr = View.rect;
            float viewMin = vr.min[axis], viewSize = vr.size[axis];
            if (cb.size[axis] <= viewSize) return viewMin > cb.min[axis] ? 1 : 0;
            return (viewMin - cb.min[axis]) / (cb.size[axis] - viewSize);
        }

        void SetNormalized(float value, int axis)
        {
            if (content == null) return;
            var cb = ContentBounds();
            var vr = View.rect;
            float hidden = cb.size[axis] - vr.size[axis];
            float contentMin = vr.min[axis] - value * hidden;
            float offset = contentMin - cb.min[axis];
            if (Math.Abs(offset) < 0.01f) return;
            Vector3 shift = View.TransformVector(axis == 0 ? new Vector3(offset, 0, 0) : new Vector3(0, offset, 0));
            content.position += shift;
        }

        public float horizontalNormalizedPosition
        {
            get => GetNormalized(0);
            set => SetNormalized(value, 0);
        }

        public float verticalNormalizedPosition
        {
            get => GetNormalized(1);
            set => SetNormalized(value, 1);
        }

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set
            {
                SetNormalized(value.x, 0);
                SetNormalized(value.y, 1);
            }
        }
    }
}

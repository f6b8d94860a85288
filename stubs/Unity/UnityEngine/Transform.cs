// Stand-in for Unity's Transform and RectTransform (UnityEngine core module): the hierarchy, local
// and world position, rotation and scale, and the uGUI rect layout (anchors, pivot, sizeDelta,
// anchoredPosition, offsets, rect, world corners) computed as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal readonly List<Transform> _children = new List<Transform>();
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;

        public bool hasChanged { get; set; } = true;

        public virtual Vector3 localPosition
        {
            get => _localPosition;
            set { _localPosition = value; Changed(); }
        }

        public Quaternion localRotation
        {
            get => _localRotation;
            set { _localRotation = value.Normalized(); Changed(); }
        }

        public Vector3 localScale
        {
            get => _localScale;
            set { _localScale = value; Changed(); }
        }

        internal void Changed()
        {
            hasChanged = true;
        }

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => _localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        /// <summary>
        /// The scale is the component-wise product of the local scales and ignores the parents'
        /// rotations, so under a rotated, non-uniformly scaled parent it differs from Unity, which
        /// derives lossyScale from the full world matrix.
        /// </summary>
        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public Transform root
        {
            get
            {
                var t = this;
                while (t._parent != null) t = t._parent;
                return t;
            }
        }

        public int childCount => _children.Count;

        public Transform GetChild(int index) => _children[index];

        public int GetSiblingIndex() => _parent != null ? _parent._children.FindIndex(x => ReferenceEquals(x, this)) : Engine.RootIndex(this);

        public void SetSiblingIndex(int index)
        {
            var list = _parent != null ? _parent._children : Engine.Roots;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t._parent)
            {
                if (t == p) return true;
            }
            return false;
        }

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                Transform found = null;
                foreach (var c in t._children)
                {
                    if (c.name == part) { found = c; break; }
                }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            if (p != null && p.IsChildOf(this)) throw new InvalidOperationException("A transform cannot be parented under its own child.");
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool was = gameObject.activeInHierarchy;
            Engine.Reparent(this, p);
            if (worldPositionStays)
            {
                rotation = rot;
                position = pos;
                var ps = p == null ? Vector3.one : p.lossyScale;
                // Like lossyScale, the kept world scale is divided per axis and ignores the new
                // parent's rotation. Under a rotated, non-uniformly scaled parent the result
                // differs from Unity.
                _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Changed();
            bool now = gameObject.activeInHierarchy;
            if (was != now) Engine.OnActiveChanged(gameObject, now);
        }

        static float Div(float a, float b) => Math.Abs(b) < 1E-12f ? a : a / b;

        public void SetPositionAndRotation(Vector3 pos, Quaternion rot)
        {
            rotation = rot;
            position = pos;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPosition + _localRotation * Vector3.Scale(_localScale, p);
            return _parent == null ? local : _parent.TransformPoint(local);
        }

        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = _parent == null ? p : _parent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(_localRotation) * (inParent - localPosition);
            return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
        }

        public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));

        public Vector3 TransformVector(Vector3 v) => TransformPoint(v) - TransformPoint(Vector3.zero);

        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

        // Copies the local values of another transform (used when cloning).
        internal virtual void CopyLocal(Transform other)
        {
            _localPosition = other._localPosition;
            _localRotation = other._localRotation;
            _localScale = other._localScale;
        }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        Vector2 _pivot = new Vector2(0.5f, 0.5f);
        Vector2 _anchoredPosition;
        Vector2 _sizeDelta = new Vector2(100, 100);

        RectTransform ParentRect => _parent as RectTransform;

        public Vector2 anchorMin { get => _anchorMin; set { _anchorMin = value; Changed(); } }
        public Vector2 anchorMax { get => _anchorMax; set { _anchorMax = value; Changed(); } }
        public Vector2 pivot { get => _pivot; set { _pivot = value; Changed(); } }
        public Vector2 sizeDelta { get => _sizeDelta; set { _sizeDelta = value; Changed(); } }

        public Vector2 anchoredPosition
        {
            get => _anchoredPosition;
            set { _anchoredPosition = value; Changed(); }
        }

        // The point of the parent rect that anchoredPosition is measured from.
        Vector2 AnchorReference()
        {
            Rect pr = ParentRect.rect;
            Vector2 min = pr.position + Vector2.Scale(pr.size, _anchorMin);
            Vector2 max = pr.position + Vector2.Scale(pr.size, _anchorMax);
            return new Vector2(min.x + (max.x - min.x) * _pivot.x, min.y + (max.y - min.y) * _pivot.y);
        }

        // Without a RectTransform parent the anchors measure from the parent's origin.
        public override Vector3 localPosition
        {
            get
            {
                Vector2 p = (ParentRect == null ? Vector2.zero : AnchorReference()) + _anchoredPosition;
                return new Vector3(p.x, p.y, _localPosition.z);
            }
            set
            {
                _anchoredPosition = new Vector2(value.x, value.y) - (ParentRect == null ? Vector2.zero : AnchorReference());
                _localPosition.z = value.z;
                Changed();
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = _sizeDelta;
                var pr = ParentRect;
                if (pr != null)
                {
                    Vector2 ps = pr.rect.size;
                    size += Vector2.Scale(ps, _anchorMax - _anchorMin);
                }
                return new Rect(-Vector2.Scale(_pivot, size), size);
            }
        }

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(_sizeDelta, _pivot);
            set
            {
                Vector2 offset = value - offsetMin;
                _sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - _pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - _pivot);
            set
            {
                Vector2 offset = value - offsetMax;
                _sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, _pivot);
            }
        }

        public void SetInsetAndSizeFromParentEdge(int edge, float inset, float size)
        {
            int axis = edge == 2 || edge == 3 ? 1 : 0;
            bool end = edge == 1 || edge == 2; // Unity's edges: Left, Right, Top, Bottom
            Vector2 amin = _anchorMin, amax = _anchorMax;
            amin[axis] = end ? 1 : 0;
            amax[axis] = end ? 1 : 0;
            _anchorMin = amin;
            _anchorMax = amax;
            Vector2 sd = _sizeDelta;
            sd[axis] = size;
            _sizeDelta = sd;
            Vector2 ap = anchoredPosition;
            ap[axis] = end ? -inset - size * (1 - _pivot[axis]) : inset + size * _pivot[axis];
            anchoredPosition = ap;
        }

        public void GetLocalCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin, 0);
            corners[1] = new Vector3(r.xMin, r.yMax, 0);
            corners[2] = new Vector3(r.xMax, r.yMax, 0);
            corners[3] = new Vector3(r.xMax, r.yMin, 0);
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
        }

        internal override void CopyLocal(Transform other)
        {
            base.CopyLocal(other);
            if (other is RectTransform r)
            {
                _anchorMin = r._anchorMin;
                _anchorMax = r._anchorMax;
                _pivot = r._pivot;
                _anchoredPosition = r._anchoredPosition;
                _sizeDelta = r._sizeDelta;
            }
        }

        // Keeps the place of a transform that becomes a RectTransform (AddComponent<RectTransform>).
        internal void TakeOver(Transform old)
        {
            _parent = old._parent;
            _children.AddRange(old._children);
            foreach (var c in _children) c._parent = this;
            _localRotation = old._localRotation;
            _localScale = old._localScale;
            localPosition = old._localPosition;
        }
    }
}

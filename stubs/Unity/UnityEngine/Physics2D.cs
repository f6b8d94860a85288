// Stand-in for Unity's renderers and 2D physics (UnityEngine core and Physics2D modules): a
// LineRenderer keeps its positions and looks; PolygonCollider2D.OverlapPoint and
// Physics2D.GetRayIntersection test for real against the colliders' polygons. Of 3D physics, box
// colliders and Physics.Raycast, tested against the boxes' world bounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public Material sharedMaterial;
        [NonSerialized] Material _instance;

        /// <summary>The renderer's own copy of its material, made on first use, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (_instance == null)
                {
                    _instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material(Shader.Find("Default"));
                    sharedMaterial = _instance;
                }
                return _instance;
            }
            set
            {
                _instance = value;
                sharedMaterial = value;
            }
        }

        /// <summary>
        /// Bounds here are always an empty box at the transform's position, unlike Unity, where a
        /// renderer's bounds enclose the geometry it draws.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Collider : Component
    {
        public bool enabled = true;

        /// <summary>
        /// Any collider other than BoxCollider gets an empty box at its transform's position in
        /// this stub, while Unity gives bounds that enclose the collider's actual shape.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // The world box around the eight corners of the local box.
        public override Bounds bounds
        {
            get
            {
                var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                    b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(corner, size)));
                }
                return b;
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        /// <summary>The nearest enabled collider of an active object that the ray meets.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default;
            // Each box is tested through its world axis-aligned bounds, so a rotated box is hit
            // over a larger area than in Unity, which tests the oriented box itself.
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || !c.bounds.IntersectRay(ray, out float d) || d > maxDistance) continue;
                if (hitInfo.collider == null || d < hitInfo.distance) hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
            }
            return hitInfo.collider != null;
        }
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] _positions = Array.Empty<Vector3>();

        public bool loop;
        public float widthMultiplier = 1f;
        public Color startColor = Color.white;
        public Color endColor = Color.white;

        public int positionCount
        {
            get => _positions.Length;
            set
            {
                var p = _positions;
                Array.Resize(ref p, Math.Max(0, value));
                _positions = p;
            }
        }

        public void SetPosition(int index, Vector3 position) => _positions[index] = position;

        public Vector3 GetPosition(int index) => _positions[index];

        public void SetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, _positions.Length);
            Array.Copy(positions, _positions, n);
        }

        public int GetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, _positions.Length);
            Array.Copy(_positions, positions, n);
            return n;
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        /// <summary>
        /// Any 2D collider other than PolygonCollider2D never overlaps a point in this stub, unlike
        /// Unity, which tests the collider's shape.
        /// </summary>
        public virtual bool OverlapPoint(Vector2 point) => false;

        // Local point of the collider's plane under a world point.
        internal Vector2 ToLocal(Vector3 world) => (Vector2)transform.InverseTransformPoint(world) - offset;
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        List<Vector2[]> _paths = new List<Vector2[]> { Array.Empty<Vector2>() };

        public int pathCount
        {
            get => _paths.Count;
            set
            {
                while (_paths.Count < value) _paths.Add(Array.Empty<Vector2>());
                if (_paths.Count > value) _paths.RemoveRange(value, _paths.Count - value);
            }
        }

        public Vector2[] points
        {
            get => _paths.Count > 0 ? (Vector2[])_paths[0].Clone() : Array.Empty<Vector2>();
            set => SetPath(0, value);
        }

        public void SetPath(int index, Vector2[] path)
        {
            if (index >= _paths.Count) pathCount = index + 1;
            _paths[index] = (Vector2[])path.Clone();
        }

        public void SetPath(int index, List<Vector2> path) => SetPath(index, path.ToArray());

        /// <summary>Whether a world point lies inside the polygon (even-odd rule over all paths).</summary>
        public override bool OverlapPoint(Vector2 point)
        {
            return enabled && gameObject.activeInHierarchy && OverlapLocal(ToLocal(new Vector3(point.x, point.y, transform.position.z)));
        }

        internal bool OverlapLocal(Vector2 p)
        {
            bool inside = false;
            foreach (var path in _paths)
            {
                for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
                {
                    if ((path[i].y > p.y) != (path[j].y > p.y) &&
                        p.x < (path[j].x - path[i].x) * (p.y - path[i].y) / (path[j].y - path[i].y) + path[i].x)
                    {
                        inside = !inside;
                    }
                }
            }
            return inside;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public class Physics2D
    {
        /// <summary>The nearest enabled 2D collider whose polygon the ray crosses, on the collider's own plane.</summary>
        public static RaycastHit2D GetRayIntersection(Ray ray) => GetRayIntersection(ray, float.PositiveInfinity);

        public static RaycastHit2D GetRayIntersection(Ray ray, float distance)
        {
            var best = new RaycastHit2D();
            float bestDistance = float.PositiveInfinity;
            // Only polygon colliders can be hit here, while Unity's GetRayIntersection tests every
            // kind of 2D collider.
            foreach (var col in Object.FindObjectsOfType<PolygonCollider2D>())
            {
                if (!col.enabled) continue;
                var plane = new Plane(col.transform.rotation * Vector3.forward, col.transform.position);
                float vdot = Vector3.Dot(ray.direction, plane.normal);
                if (Math.Abs(vdot) < 1E-6f) continue;
                float enter = (-Vector3.Dot(ray.origin, plane.normal) - plane.distance) / vdot;
                if (enter < 0 || enter > distance || enter >= bestDistance) continue;
                Vector3 hit = ray.GetPoint(enter);
                if (!col.OverlapLocal(col.ToLocal(hit))) continue;
                bestDistance = enter;
                best = new RaycastHit2D { collider = col, point = hit, distance = enter };
            }
            return best;
        }

        public static Collider2D OverlapPoint(Vector2 point) =>
            Object.FindObjectsOfType<Collider2D>().FirstOrDefault(c => c.enabled && c.OverlapPoint(point));
    }
}

// Stand-in for Unity's Camera, Canvas, CanvasGroup and RectTransformUtility (UnityEngine core and
// UI modules). Projections are computed for real (orthographic and perspective); there is no
// renderer, so Camera.Render fills its target texture with the background colour.
using System;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public float depth;
        public int targetDisplay;
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0, 0, 1, 1);
        float _aspect = -1f;

        /// <summary>
        /// Enabled is not checked here, while Unity's Camera.main gives the first enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        Vector2 TargetSize => targetTexture != null ? new Vector2(targetTexture.width, targetTexture.height) : new Vector2(Screen.width, Screen.height);

        public Rect pixelRect
        {
            get
            {
                var s = TargetSize;
                return new Rect(rect.x * s.x, rect.y * s.y, rect.width * s.x, rect.height * s.y);
            }
            set
            {
                var s = TargetSize;
                rect = new Rect(value.x / s.x, value.y / s.y, value.width / s.x, value.height / s.y);
            }
        }

        public float aspect
        {
            get => _aspect > 0 ? _aspect : pixelRect.width / Math.Max(1f, pixelRect.height);
            set => _aspect = value;
        }

        Vector3 ToView(Vector3 world) => Quaternion.Inverse(transform.rotation) * (world - transform.position);

        Vector3 FromView(Vector3 view) => transform.position + transform.rotation * view;

        float HalfHeightAt(float distance) => orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToViewportPoint(Vector3 world)
        {
            var v = ToView(world);
            float hh = HalfHeightAt(v.z);
            if (Math.Abs(hh) < 1E-12f) hh = 1E-12f;
            return new Vector3((v.x / (hh * aspect) + 1f) * 0.5f, (v.y / hh + 1f) * 0.5f, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 viewport)
        {
            float hh = HalfHeightAt(viewport.z);
            return FromView(new Vector3((viewport.x * 2f - 1f) * hh * aspect, (viewport.y * 2f - 1f) * hh, viewport.z));
        }

        public Vector3 ViewportToScreenPoint(Vector3 viewport)
        {
            var r = pixelRect;
            return new Vector3(r.x + viewport.x * r.width, r.y + viewport.y * r.height, viewport.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 screen)
        {
            var r = pixelRect;
            return new Vector3((screen.x - r.x) / r.width, (screen.y - r.y) / r.height, screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world) => ViewportToScreenPoint(WorldToViewportPoint(world));

        public Vector3 ScreenToWorldPoint(Vector3 screen) => ViewportToWorldPoint(ScreenToViewportPoint(screen));

        public Ray ScreenPointToRay(Vector3 screen)
        {
            var near = ScreenToWorldPoint(new Vector3(screen.x, screen.y, nearClipPlane));
            if (orthographic) return new Ray(near, transform.forward);
            return new Ray(near, near - transform.position);
        }

        /// <summary>No renderer: the target texture (or nothing) gets the background colour.</summary>
        public void Render()
        {
            if (targetTexture != null) targetTexture.Fill(backgroundColor);
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] Camera m_Camera;
        public float planeDistance = 100f;
        public float scaleFactor = 1f;
        public int sortingOrder;
        public bool overrideSorting;
        public int targetDisplay;

        // A nested canvas draws with the render mode and camera of its root canvas.
        public RenderMode renderMode
        {
            get => rootCanvas.m_RenderMode;
            set => m_RenderMode = value;
        }

        public Camera worldCamera
        {
            get => rootCanvas.m_Camera;
            set => m_Camera = value;
        }

        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;

        public Canvas rootCanvas
        {
            get
            {
                var all = GetComponentsInParent<Canvas>(true);
                return all.Length == 0 ? this : all[all.Length - 1];
            }
        }

        public static event Action preWillRenderCanvases;

        /// <summary>Places every root canvas on its screen or camera, as Unity does before drawing.</summary>
        public static void ForceUpdateCanvases()
        {
            foreach (var c in Object.FindObjectsOfType<Canvas>()) c.UpdateRect();
            preWillRenderCanvases?.Invoke();
        }

        internal void UpdateRect()
        {
            if (!isRootCanvas || renderMode == RenderMode.WorldSpace) return;
            var rt = (RectTransform)transform;
            float sf = Math.Max(scaleFactor, 1E-4f);
            Vector2 size = new Vector2(Screen.width / sf, Screen.height / sf);
            rt.anchorMin = rt.anchorMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = size;
            if (renderMode == RenderMode.ScreenSpaceCamera && worldCamera != null)
            {
                var cam = worldCamera.transform;
                rt.rotation = cam.rotation;
                rt.position = cam.position + cam.rotation * Vector3.forward * planeDistance;
                float worldHeight = worldCamera.orthographic ? worldCamera.orthographicSize * 2f
                    : 2f * planeDistance * (float)Math.Tan(worldCamera.fieldOfView * 0.5f * Mathf.Deg2Rad);
                float s = worldHeight / size.y;
                rt.localScale = new Vector3(s, s, s);
            }
            else
            {
                rt.rotation = Quaternion.identity;
                rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
                rt.localScale = new Vector3(sf, sf, sf);
            }
        }

        void Awake() => UpdateRect();
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    public sealed class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector2.zero;
            Ray ray = cam != null ? cam.ScreenPointToRay(screenPoint) : new Ray(new Vector3(screenPoint.x, screenPoint.y, -10000f), Vector3.forward);
            var plane = new Plane(rect.rotation * Vector3.back, rect.position);
            float vdot = Vector3.Dot(ray.direction, plane.normal);
            if (Math.Abs(vdot) < 1E-6f) return false;
            float enter = (-Vector3.Dot(ray.origin, plane.normal) - plane.distance) / vdot;
            // A negative enter, with the plane behind the ray's origin, still gives a point and
            // true here; Unity reports no point in that case.
            worldPoint = ray.GetPoint(enter);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var world)) return false;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => RectangleContainsScreenPoint(rect, screenPoint, null);

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            if (!ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var local)) return false;
            var r = rect.rect;
            return local.x >= r.xMin && local.x <= r.xMax && local.y >= r.yMin && local.y <= r.yMax;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);

    }
}

// Stand-in for uGUI's graphics (UnityEngine.UI package): Graphic, Image, RawImage, masks and the
// GraphicRaycaster, which finds the graphics under a screen point, topmost first, as uGUI does.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        static Material s_defaultMaterial;

        [SerializeField] protected Material m_Material;
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform => (RectTransform)transform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public virtual Texture mainTexture => null;
        public static Material defaultGraphicMaterial => s_defaultMaterial ??= new Material(Shader.Find("UI/Default"));

        public virtual Material material
        {
            get => m_Material != null ? m_Material : defaultGraphicMaterial;
            set => m_Material = value;
        }

        /// <summary>
        /// Sets the alpha of color at once and ignores duration and ignoreTimeScale; Unity's
        /// CrossFadeAlpha instead tweens the CanvasRenderer's alpha over the duration and leaves
        /// color unchanged.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => color = new Color(color.r, color.g, color.b, alpha);
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;

        public override Texture mainTexture => sprite != null ? sprite.texture : null;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;

        public override Texture mainTexture => texture;
    }

    /// <summary>Clips raycasts to its rect (the children outside it cannot be hit).</summary>
    public class RectMask2D : UIBehaviour
    {
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {

        Canvas Canvas => GetComponent<Canvas>();

        /// <summary>
        /// A world-space canvas without a worldCamera gives null here, where Unity's
        /// GraphicRaycaster falls back to Camera.main.
        /// </summary>
        public override Camera eventCamera
        {
            get
            {
                var c = Canvas;
                return c != null && c.renderMode != RenderMode.ScreenSpaceOverlay ? c.worldCamera : null;
            }
        }

        /// <summary>Adds the graphics of this canvas under the pointer, topmost first.</summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var canvas = Canvas;
            if (canvas == null || !canvas.isActiveAndEnabled) return;
            var cam = eventCamera;
            var hits = new List<(Graphic g, int order)>();
            int order = 0;
            // Counted over the root canvas, so the depth is the draw order across nested canvases.
            foreach (var g in canvas.rootCanvas.GetComponentsInChildren<Graphic>())
            {
                order++;
                if (!g.raycastTarget || !g.enabled || g.GetComponentInParent<Canvas>() != canvas) continue;
                if (!Hit(g.rectTransform, eventData.position, cam) || !RaycastAllowed(g, eventData.position, cam)) continue;
                hits.Add((g, order));
            }
            foreach (var (g, o) in hits.OrderByDescending(h => h.order))
            {
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = g.gameObject,
                    module = this,
                    depth = o,
                    sortingOrder = canvas.sortingOrder,
                    screenPosition = eventData.position,
                    index = resultAppendList.Count
                });
            }
        }

        static bool Hit(RectTransform rt, Vector2 screen, Camera cam) => RectTransformUtility.RectangleContainsScreenPoint(rt, screen, cam);

        // Canvas groups that block raycasts and rect masks that clip the point exclude a graphic.
        static bool RaycastAllowed(Graphic g, Vector2 screen, Camera cam)
        {
            bool ignoreGroups = false;
            for (var t = g.transform; t != null; t = t.parent)
            {
                if (!ignoreGroups)
                {
                    var group = t.GetComponent<CanvasGroup>();
                    if (group != null && group.enabled)
                    {
                        if (!group.blocksRaycasts) return false;
                        ignoreGroups = group.ignoreParentGroups;
                    }
                }
                if (t != g.transform && t.GetComponent<RectMask2D>() != null && !Hit((RectTransform)t, screen, cam)) return false;
            }
            return true;
        }
    }
}

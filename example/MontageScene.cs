/*
 * Builds the montage screen as a scene tree and returns its root. The root holds a tagged camera,
 * an objects parent, an inactive avatar, inactive destroy particles and an overlay canvas carrying
 * a library button, the library side menu and the top objects strip. The root then gets the
 * montage components, each wired to those parts. The shared Settings and Icons are created first,
 * because every menu builder reads them. Helper scenes add the interaction layer and the menus
 * around these pieces.
 */
using RentaRa.Managers;
using RentaRa.Scriptables;
using RentaRa.UI;
using RentaRa.UI.Montage;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The montage: its managers, camera, the root the objects go under and the montage canvas.
    /// Each area of the canvas is built by its own method.
    /// </summary>
    public static class MontageScene
    {
        public static UISettings Settings;
        public static IconsData Icons;

        public static GameObject Build()
        {
            // These must exist before LeftMenu, SideMenuPrefab and ObjectsMenu run, because each
            // passes Settings (and LeftMenu passes Icons) into the components it builds.
            Settings = ScriptableObject.CreateInstance<UISettings>();
            Settings.AnimeTime = 0.3f;
            // The chained assignment gives both side button sizes the same value, 50.
            Settings.SideButtonSize = Settings.SideMontageButtonSize = 50;
            Icons = ScriptableObject.CreateInstance<IconsData>();

            var root = Kit.Go("Montage");
            var cam = Kit.Go("MainCamera", root.transform).AddComponent<Camera>();
            // The tag lets Camera.main find this camera.
            cam.tag = "MainCamera";
            // The camera stands 1.6 units up and 10 units back from the root.
            cam.transform.localPosition = new Vector3(0, 1.6f, -10);
            var objects = Kit.Go("Objects", root.transform);
            var avatar = Kit.Go("Avatar", root.transform);
            // The avatar and the particles start inactive; MontageManager receives them below.
            avatar.SetActive(false);
            var particles = Kit.Go("DestroyParticles", root.transform);
            particles.SetActive(false);

            var canvas = Kit.Canvas("MontageCanvas", root.transform, RenderMode.ScreenSpaceOverlay).transform;
            var buttons = Kit.Fill("ButtonsHolder", canvas);
            var libraryButton = Kit.Button("LibraryButton", buttons, 20, -20, 200, 60, "Bibliothèque");
            // Anchoring at (0, 1) measures x = 20 and y = -20 from the canvas's top-left corner,
            // placing the button 20 units in from the left and 20 down.
            Anchor(libraryButton.transform, 0, 1);
            // Calling LeftMenu and ObjectsMenu here builds both panels under the canvas, and
            // CanvasMontage gets them together with the library button and the holder.
            var canvasMontage = canvas.Add<CanvasMontage>()
                .Set("leftMenuHolderMontage", LeftMenu(canvas))
                .Set("objectsMenuMontage", ObjectsMenu(canvas))
                .Set("leftMenuButton", libraryButton)
                .Set("buttonsHolder", buttons.gameObject);
            // Called only after canvasMontage exists, since the interaction scene is handed it.
            MontageInteractionScene.Build(root, canvas, canvasMontage);

            var gameManager = root.AddComponent<GameManager>();
            gameManager.Set("objLibManager", root.AddComponent<ObjLibManager>());
            root.AddComponent<MontageController>();
            root.AddComponent<ObjInteraction>();
            root.AddComponent<InputControl>();
            // Kept in a variable because MontageManager below needs the same instance.
            var instanciation = root.AddComponent<ObjInstanciation>()
                .Set("objectsRoot", objects.transform)
                .Set("montageCamera", cam);
            root.AddComponent<MontageManager>()
                .Set("canvasMontage", canvasMontage)
                .Set("objInstanciation", instanciation)
                .Set("avatar", avatar)
                .Set("destroyParticles", particles);
            // Runs last, once every component on the root has been added.
            MontageMenusScene.Build(root);
            return root;
        }

        // Sets a rect's anchors and pivot to one point of its parent, keeping its place values.
        static void Anchor(Transform t, float ax, float ay)
        {
            var rt = (RectTransform)t;
            rt.anchorMin = rt.anchorMax = rt.pivot = new Vector2(ax, ay);
        }

        /// <summary>
        /// Deactivates the component's object and returns the same component, so it fits inside a
        /// Set chain.
        /// </summary>
        static T Hidden<T>(T c) where T : Component
        {
            c.gameObject.SetActive(false);
            return c;
        }

        /// <summary>
        /// A hidden group has alpha 0 and cannot be interacted with; a shown one has alpha 1.
        /// </summary>
        static CanvasGroup Group(Component c, bool shown)
        {
            var g = c.Add<CanvasGroup>();
            g.alpha = shown ? 1 : 0;
            g.interactable = shown;
            return g;
        }

        /// <summary>
        /// Turning off forced height expansion lets each child keep its own height instead of
        /// sharing the column's height.
        /// </summary>
        static VerticalLayoutGroup Column(Component c)
        {
            var v = c.Add<VerticalLayoutGroup>();
            v.childForceExpandHeight = false;
            return v;
        }

        /// <summary>The library: category buttons, each followed by its side menu, then select all.</summary>
        static LeftMenuHolderMontage LeftMenu(Transform canvas)
        {
            var rt = Kit.Ui("LeftMenu", canvas, -250, 0, 250, 1080, 0, 0.5f);
            rt.Add<Image>().color = new Color(0.15f, 0.15f, 0.2f);
            // A zero scale makes the menu start collapsed, on top of its hidden canvas group.
            rt.localScale = Vector3.zero;
            var categories = Kit.Fill("Categories", rt);
            Column(categories);
            // Built first so the category side menu can nest it. The same prefab also becomes the
            // holder's own objects side menu.
            var objectsMenu = SideMenuPrefab("LibraryObjectsSideMenu", null);
            return rt.Add<LeftMenuHolderMontage>()
                .Set("canvasGroup", Group(rt, false))
                .Set("rectTransform", rt)
                .Set("uISettings", Settings)
                .Set("spawnParent", categories)
                .Set("categoryButtonPrefab", ButtonPrefab("CategoryButton", 60))
                .Set("libraryCategorySideMenuPrefab", SideMenuPrefab("LibraryCategorySideMenu", objectsMenu))
                .Set("libraryObjectsSideMenuPrefab", objectsMenu)
                .Set("selectAllButton", Hidden(Kit.Button("SelectAll", categories, 0, 0, 250, 50, "Tout sélectionner")))
                .Set("iconsData", Icons);
        }

        /// <summary>A library button: icon, label, the arrow of its sub-menu and its selection frame.</summary>
        static ButtonInfo ButtonPrefab(string name, float height)
        {
            // A null parent and an empty label give a bare template that the Kit.Prefab call below
            // receives.
            var b = Kit.Button(name, null, 0, 0, 250, height, "");
            var icon = Kit.Image("Icon", b.transform, -105, 0, 30, 30);
            var arrow = Kit.Image("Arrow", b.transform, 110, 0, 20, 20);
            // The frame matches the button's full size and is a 40% opaque blue.
            var frame = Kit.Image("Selected", b.transform, 0, 0, 250, height, new Color(0.3f, 0.6f, 1f, 0.4f));
            // None of these images catches raycasts, so a click on any of them reaches the button.
            icon.raycastTarget = arrow.raycastTarget = frame.raycastTarget = false;
            return Kit.Prefab(b.Add<ButtonInfo>()
                .Set("button", b)
                .Set("label", b.GetComponentInChildren<TMP_Text>())
                .Set("icon", icon)
                .Set("arrow", arrow.transform)
                .Set("selectedFrame", Hidden(frame).gameObject));
        }

        /// <summary>A folding side menu: its buttons (and their own menus) in a clipped column.</summary>
        static LibrarySideMenu SideMenuPrefab(string name, LibrarySideMenu objectsMenu)
        {
            // Its height starts at 0, and RectMask2D clips whatever its column holds beyond that
            // height.
            var rt = Kit.Ui(name, null, 0, 0, 250, 0);
            rt.Add<RectMask2D>();
            var layout = rt.Add<LayoutElement>();
            // A preferred height of 0 keeps the menu from taking space in the parent column until
            // that height is changed.
            layout.preferredHeight = 0;
            var holder = Kit.Fill("Holder", rt);
            // The 15-unit left padding indents each nested level further than the one above.
            Column(holder).padding.left = 15;
            // The category menu is given the objects menu to nest, while the objects menu is given
            // null, so nesting stops at two levels.
            return Kit.Prefab(rt.Add<LibrarySideMenu>()
                .Set("canvasGroup", Group(holder, false))
                .Set("layoutElement", layout)
                .Set("settings", Settings)
                .Set("rectTransform", rt)
                .Set("buttonPrefab", ButtonPrefab("LibraryButtonItem", 50))
                .Set("holder", holder)
                .Set("spawnParent", holder)
                .Set("libraryObjectsSideMenuPrefab", objectsMenu));
        }

        /// <summary>The objects strip along the top: a scrolled grid of thumbnails, OK, up and down.</summary>
        static ObjectsMenuMontage ObjectsMenu(Transform canvas)
        {
            var rt = Kit.Ui("ObjectsMenu", canvas, 0, 260, 0, 222, 0.5f, 1);
            rt.anchorMin = new Vector2(0, 1);
            rt.anchorMax = Vector2.one;
            // The strip stretches across the top, leaving 250 units on the left (the library
            // menu's width) and 140 on the right.
            rt.offsetMin = new Vector2(250, rt.offsetMin.y);
            rt.offsetMax = new Vector2(-140, rt.offsetMax.y);
            rt.Add<Image>().color = new Color(0.15f, 0.15f, 0.2f);
            var view = Kit.Ui("ScrollView", rt, -50, -10, -120, 202, 0.5f, 1);
            view.anchorMin = new Vector2(0, 1);
            view.anchorMax = Vector2.one;
            var viewport = Kit.Fill("Viewport", view);
            viewport.Add<RectMask2D>();
            var content = Kit.Ui("Content", viewport, 0, 0, 0, 0, 0, 1);
            content.anchorMin = Vector2.zero;
            var grid = content.Add<GridLayoutGroup>();
            // The cell size matches the 175 by 202 thumbnails that HolderPrefab builds, so each
            // thumbnail fills exactly one cell.
            grid.cellSize = new Vector2(175, 202);
            grid.spacing = new Vector2(5, 5);
            // The holders' sibling index less one is their place in the strip.
            Hidden(Kit.Ui("Template", content, 0, 0, 175, 202));
            var scroll = view.Add<ScrollRect>();
            scroll.content = content;
            scroll.viewport = viewport;
            var ok = Kit.Button("OK", rt, -10, 0, 90, 90, "OK");
            // Anchored at the right middle, the OK button sits 10 units in from the strip's right
            // edge.
            Anchor(ok.transform, 1, 0.5f);
            // At (70, 85) inside a 175 by 202 thumbnail, whose half sizes are 87.5 and 101, this
            // 30-unit button sits in the top-right corner.
            var custom = Kit.Button("Delete", null, 70, 85, 30, 30, "X");
            var customHolder = HolderPrefab<CustomPoolObjectHolder>("CustomPoolHolder", custom.transform).Set("deleteButton", custom);
            return rt.Add<ObjectsMenuMontage>()
                .Set("uISettings", Settings)
                .Set("canvasGroup", Group(rt, false))
                .Set("rectTransform", rt)
                .Set("scrollRect", scroll)
                .Set("okButton", ok)
                .Set("objectsHolderParent", content)
                .Set("objectHolderPrefab", HolderPrefab<ObjectHolder>("ObjectHolder", null))
                .Set("customPoolObjectHolderPrefab", customHolder)
                .Set("holderRect", rt)
                .Set("scrollViewRect", view)
                .Set("downButton", StripButton("Down", rt, 40, out var downRect))
                .Set("downButtonRect", downRect)
                .Set("upButton", StripButton("Up", rt, -40, out var upRect))
                .Set("upButtonRect", upRect)
                .Set("gridLayoutGroup", grid);
        }

        /// <summary>A thumbnail: picture, name and selection frame; extra is put inside it.</summary>
        static T HolderPrefab<T>(string name, Transform extra) where T : ObjectHolder
        {
            var b = Kit.Button(name, null, 0, 0, 175, 202);
            // The picture is raised 15 units, leaving room for the name that sits 85 units below
            // the centre.
            var picture = Kit.RawImage("Thumbnail", b.transform, 0, 15, 165, 165);
            var frame = Kit.Image("Selected", b.transform, 0, 0, 175, 202, new Color(0.3f, 0.6f, 1f, 0.4f));
            picture.raycastTarget = frame.raycastTarget = false;
            // extra is null for the plain ObjectHolder, and only the custom holder gets its delete
            // button.
            extra?.SetParent(b.transform, false);
            return Kit.Prefab(b.Add<T>()
                .Set("itemImage", picture)
                .Set("nameText", Kit.Text("Name", b.transform, 0, -85, 165, 30))
                .Set("selectedFrame", Hidden(frame).gameObject)
                .Set("button", b)
                .Set("rectTransform", b.transform));
        }

        /// <summary>Up or down: hangs under the strip's bottom edge and moves with it.</summary>
        static UiButton StripButton(string name, RectTransform strip, float x, out RectTransform rect)
        {
            // The pivot sits at the bottom, so y = -40 puts the button's bottom edge 40 below the
            // strip and its top edge on the strip's edge. x = 40 (down) and -40 (up) place the two
            // buttons side by side.
            var b = Kit.Button(name, strip, x, -40, 60, 40, name == "Up" ? "▲" : "▼");
            Anchor(b.transform, 0.5f, 0);
            rect = (RectTransform)b.transform;
            // Both buttons start hidden.
            return Hidden(b.Add<UiButton>().Set("button", b));
        }
    }
}

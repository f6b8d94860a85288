using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds the scene and plays the user's commands (one a line) as mouse and keyboard input,
    /// running frames in between, as the engine's player loop would.
    /// </summary>
    public class Host
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        readonly TextReader _in;
        readonly TextWriter _out;

        public Host(TextReader input, TextWriter output)
        {
            _in = input;
            _out = output;
        }

        /// <summary>Resets the engine, loads the scene with the given screen open and runs its first frame.</summary>
        public void Start(string screen, string persistentDataPath)
        {
            Directory.CreateDirectory(persistentDataPath);
            EngineHost.Reset();
            EngineHost.DialogInput = _in;
            EngineHost.SetDataFolders(Path.Combine(AppContext.BaseDirectory, "Assets"), persistentDataPath);
            EngineHost.LoadScene(() => Scene.Build(screen));
            EngineHost.Step();
        }

        public void Run()
        {
            string line;
            while ((line = _in.ReadLine()) != null && Execute(line))
            {
            }
        }

        /// <summary>Runs one command; false on quit.</summary>
        public bool Execute(string line)
        {
            var parts = line.Trim().Split(' ', 2);
            string cmd = parts[0].ToLowerInvariant(), rest = parts.Length > 1 ? parts[1] : "";
            var args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (cmd)
                {
                    case "":
                    case "#":
                        break;
                    case "quit":
                        return false;
                    case "click":
                        var target = Find(rest);
                        if (target == null) break;
                        Vector2 p = ScreenPoint(target);
                        Input.SetMousePosition(p.x, p.y);
                        Mouse(0, true);
                        EngineHost.Step();
                        Mouse(0, false);
                        break;
                    case "press":
                        Input.SetMousePosition(F(args[0]), F(args[1]));
                        Mouse(Button(args, 2), true);
                        break;
                    case "move":
                        Input.SetMousePosition(F(args[0]), F(args[1]));
                        EngineHost.Step();
                        break;
                    case "release":
                        Mouse(Button(args, 0), false);
                        break;
                    case "key":
                        Key(args[0], true);
                        Key(args[0], false);
                        break;
                    case "hold":
                        Key(args[0], true);
                        break;
                    case "let":
                        Key(args[0], false);
                        break;
                    case "type":
                        Type(rest);
                        break;
                    case "choose":
                        var dropdown = Find(args[0])?.GetComponentInChildren<TMP_Dropdown>();
                        if (dropdown == null) _out.WriteLine($"no dropdown {args[0]}");
                        else
                        {
                            dropdown.value = int.Parse(args[1], Inv);
                            EngineHost.Step();
                        }
                        break;
                    case "scroll":
                        Input.Scroll(F(args[0]));
                        EngineHost.Step();
                        break;
                    case "frames":
                        EngineHost.Step(int.Parse(args[0], Inv));
                        break;
                    case "wait":
                        EngineHost.Step((int)Math.Ceiling(F(args[0]) / Time.FrameDuration - 1E-3));
                        break;
                    case "show":
                        var shown = Find(rest);
                        if (shown != null) Show(shown.transform, 0);
                        break;
                    default:
                        _out.WriteLine($"unknown command: {cmd}");
                        break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                _out.WriteLine($"bad command: {line.Trim()} ({e.Message})");
            }
            return true;
        }

        static float F(string s) => float.Parse(s, Inv);

        static int Button(string[] args, int index) => args.Length > index && args[index] == "right" ? 1 : 0;

        static void Mouse(int button, bool down)
        {
            Input.SetMouseButton(button, down);
            EngineHost.Step();
        }

        void Key(string name, bool down)
        {
            if (!Enum.TryParse(name, true, out KeyCode key)) throw new ArgumentException($"no key {name}");
            Input.SetKey(key, down);
            EngineHost.Step();
        }

        void Type(string rest)
        {
            var parts = rest.Split(' ', 2);
            var field = Find(parts[0])?.GetComponentInChildren<TMP_InputField>();
            if (field == null)
            {
                if (parts[0].Length > 0) _out.WriteLine($"no input field {parts[0]}");
                return;
            }
            if (!field.IsInteractable() || field.readOnly)
            {
                _out.WriteLine($"{parts[0]} is not interactable");
                return;
            }
            string text = parts.Length > 1 ? parts[1] : "";
            // The field has the focus, as the click into it that typing starts with gives it.
            UnityEngine.EventSystems.EventSystem.current?.SetSelectedGameObject(field.gameObject);
            field.text = text;
            field.onEndEdit.Invoke(field.text);
            EngineHost.Step();
        }

        /// <summary>The first active object of that name, depth first.</summary>
        GameObject Find(string name)
        {
            var go = EngineHost.AllObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
            if (go == null) _out.WriteLine($"no active object {name}");
            return go;
        }

        /// <summary>The screen point at the centre of an object: its rect on its canvas, or its position seen by the main camera.</summary>
        public static Vector2 ScreenPoint(GameObject go)
        {
            if (go.transform is RectTransform rt)
            {
                var canvas = go.GetComponentInParent<Canvas>(true);
                canvas = canvas != null ? canvas.rootCanvas : null;
                Camera cam = canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay ? canvas.worldCamera : null;
                return RectTransformUtility.WorldToScreenPoint(cam, rt.TransformPoint(rt.rect.center));
            }
            return Camera.main.WorldToScreenPoint(go.transform.position);
        }

        void Show(Transform t, int depth)
        {
            var go = t.gameObject;
            var sb = new StringBuilder(new string(' ', depth * 2)).Append(go.name);
            sb.Append(go.activeInHierarchy ? "" : go.activeSelf ? " (hidden by parent)" : " (inactive)");
            if (t is RectTransform rt)
            {
                sb.Append($" pos={rt.anchoredPosition.ToString("F1")} size={rt.rect.size.ToString("F1")}");
                Vector2 sp = ScreenPoint(go);
                sb.Append($" screen=({sp.x.ToString("F0", Inv)}, {sp.y.ToString("F0", Inv)})");
            }
            else sb.Append($" pos={t.localPosition.ToString("F2")}");
            float rz = t.localEulerAngles.z;
            if (Math.Abs(rz) > 0.01f && Math.Abs(rz - 360) > 0.01f) sb.Append($" rot={rz.ToString("F1", Inv)}");
            if (t.localScale != Vector3.one) sb.Append($" scale={t.localScale.ToString("F2")}");
            var input = go.GetComponent<TMP_InputField>();
            if (input != null) sb.Append($" input=\"{input.text}\"");
            else if (go.GetComponent<TMP_Text>() is TMP_Text text) sb.Append($" text=\"{text.text.Replace("\r", "").Replace("\n", "\\n")}\"");
            if (go.GetComponent<Graphic>() is Graphic g && !(g is TMP_Text)) sb.Append($" color={g.color}");
            if (go.GetComponent<Image>() is Image img && !string.IsNullOrEmpty(img.sprite?.name)) sb.Append($" sprite={img.sprite.name}");
            if (go.GetComponent<Light>() is Light light) sb.Append($" intensity={light.intensity.ToString("0.##", Inv)} rotation={t.eulerAngles.ToString("F0")}");
            if (go.GetComponent<RawImage>() is RawImage raw && raw.texture != null) sb.Append($" texture={raw.texture.width}x{raw.texture.height}");
            if (go.GetComponent<Toggle>() is Toggle toggle) sb.Append($" isOn={toggle.isOn}");
            if (go.GetComponent<Slider>() is Slider slider) sb.Append($" value={slider.value.ToString("0.###", Inv)}");
            if (go.GetComponent<TMP_Dropdown>() is TMP_Dropdown dd)
                sb.Append($" value={dd.value} options=[{string.Join(", ", dd.options.Select(o => o.text))}]");
            if (go.GetComponent<Selectable>() is Selectable s && !s.IsInteractable()) sb.Append(" not-interactable");
            if (go.GetComponent<LineRenderer>() is LineRenderer lr) sb.Append($" points={lr.positionCount} width={lr.widthMultiplier.ToString("0.##", Inv)}");
            if (go.GetComponent<CanvasGroup>() is CanvasGroup cg && cg.alpha < 1) sb.Append($" alpha={cg.alpha.ToString("0.##", Inv)}");
            _out.WriteLine(sb.ToString());
            foreach (Transform child in t) Show(child, depth + 1);
        }
    }
}

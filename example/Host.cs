/*
 * Host turns typed lines into frames of a headless game. The constructor parses the command-line
 * overrides and registers the scene builders, and Start loads the menu. Execute then maps each
 * command onto input state and a number of frames. The builder helpers queue each component they
 * add in built. Wire runs after every scene build: it applies the overrides to the queued
 * components, fills their still-empty fields and then empties the queue. lastPinch carries finger
 * positions from one pinch command to the next.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds each scene's objects in code and wires their fields as a scene file
/// would (Scenes.cs), runs the frames and takes the typed commands.
/// </summary>
public partial class Host
{
    static readonly CultureInfo invariant = CultureInfo.InvariantCulture;

    /// <summary>
    /// Each entry holds the type name, the field name and the raw value text, in argument order.
    /// Wire applies them in that order, so a later override of the same field wins.
    /// </summary>
    readonly List<string[]> overrides = new List<string[]>();
    /// <summary>
    /// Components waiting for Wire. Add with fill false keeps a component out of this list, so it
    /// gets neither overrides nor filled fields.
    /// </summary>
    readonly List<Component> built = new List<Component>();
    /// <summary>
    /// Finger positions after the last pinch command. The value is null while no pinch is in
    /// progress.
    /// </summary>
    Vector2[] lastPinch;

    /// <summary>Arguments Type.field=value set that field on every such component as each scene is built.</summary>
    public Host(params string[] args)
    {
        foreach (var arg in args)
        {
            // A split count of 2 keeps any further '=' in the value, so "A.b=x=y" sets b to "x=y".
            var parts = arg.Split('=', 2);
            // "A.b.c" gives the field name "b.c". GetField finds no such field, so Wire prints "No
            // field".
            var target = parts[0].Split('.', 2);
            if (parts.Length == 2 && target.Length == 2) overrides.Add(new[] { target[0], target[1], parts[1] });
            else Console.WriteLine("Ignored argument (not Type.field=value): " + arg);
        }
        RegisterScenes();
    }

    /// <summary>Loads the menu and runs its first frame.</summary>
    public void Start()
    {
        SceneManager.LoadScene("menu");
        Headless.Frame();
    }

    public void Execute(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // Any other command ends a pinch. The touches are emptied and lastPinch is cleared, so the
        // next pinch starts again with Began.
        if (words[0] != "pinch" && lastPinch != null)
        {
            lastPinch = null;
            UnityEngine.Input.SetTouches();
        }
        // Only FormatException (bad numbers, unknown commands or keys) and
        // IndexOutOfRangeException (missing words) are reported here. Anything else thrown while
        // frames run reaches the caller.
        try
        {
            switch (words[0])
            {
                case "click":
                    // Object names may contain spaces, so "click Open About" looks for "Open
                    // About".
                    var name = string.Join(" ", words.Skip(1));
                    // The click is still attempted when nothing is found; only a message is
                    // printed.
                    if (GameObject.Find(name) == null) Console.WriteLine("No active object named " + name);
                    Headless.Click(name);
                    Frames(1);
                    break;
                case "key":
                    // KeyCode names are matched case-sensitively; "Pause" is also accepted.
                    if (words[1] != "Pause" && !Enum.TryParse(words[1], out KeyCode _)) throw new FormatException("unknown key " + words[1]);
                    UnityEngine.Input.SetHeld(words[1], true);
                    // The key stays held for the given seconds, or for one frame, and is released
                    // afterwards.
                    Frames(words.Length > 2 ? Seconds(words[2]) : 1);
                    UnityEngine.Input.SetHeld(words[1], false);
                    break;
                case "mouse":
                    if (words[1] != "down" && words[1] != "move" && words[1] != "up") throw new FormatException("down, move or up");
                    UnityEngine.Input.SetMousePosition(Number(words[2]), Number(words[3]));
                    // "move" only changes the position; "down" and "up" also press or release
                    // mouse0.
                    if (words[1] != "move") UnityEngine.Input.SetHeld("mouse0", words[1] == "down");
                    Frames(1);
                    break;
                case "scroll":
                    UnityEngine.Input.Scroll(Number(words[1]), Number(words[2]));
                    Frames(1);
                    break;
                case "pinch":
                    Pinch(new Vector2(Number(words[1]), Number(words[2])), new Vector2(Number(words[3]), Number(words[4])));
                    Frames(1);
                    break;
                case "wait":
                    Frames(Seconds(words[1]));
                    break;
                case "look":
                    Console.Write(Look());
                    break;
                default:
                    throw new FormatException("unknown command");
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine("Not understood: " + line + " (" + e.Message + ")");
        }
    }

    /// <summary>
    /// Invariant culture makes "1.5" parse as one and a half whatever the system locale.
    /// </summary>
    static float Number(string word) { return float.Parse(word, invariant); }

    /// <summary>
    /// Seconds become frames at 30 a second, with at least one: "0.5" gives 15 and "0.01" gives 0,
    /// raised to 1.
    /// </summary>
    static int Seconds(string word) { return Math.Max(1, (int)Math.Round(Number(word) * 30)); }

    static void Frames(int count)
    {
        // The loop stops early once the game has quit, so a long wait ends with it.
        for (int i = 0; i < count && !Headless.quit; i++) Headless.Frame();
    }

    void Pinch(Vector2 first, Vector2 second)
    {
        // The first pinch reports Began with zero deltas, because previous equals the new points.
        // Later pinches report Moved: after "pinch 0 0 10 0", "pinch 0 0 20 0" gives finger 1 a
        // delta of (10, 0).
        var phase = lastPinch == null ? TouchPhase.Began : TouchPhase.Moved;
        var previous = lastPinch ?? new[] { first, second };
        UnityEngine.Input.SetTouches(
            new Touch { fingerId = 0, position = first, deltaPosition = first - previous[0], phase = phase },
            new Touch { fingerId = 1, position = second, deltaPosition = second - previous[1], phase = phase });
        lastPinch = new[] { first, second };
    }

    /// <summary>The screen: the scene, the camera, then a line per active object with what it shows.</summary>
    public string Look()
    {
        var sb = new StringBuilder();
        sb.AppendLine("scene " + SceneManager.GetActiveScene().name);
        var camera = ProCamera2D.Instance;
        // The camera line appears only when a ProCamera2D exists, and the panel index only when a
        // GameController does.
        if (camera != null)
        {
            sb.Append("camera");
            if (GameController.Instance != null) sb.Append(" panel " + GameController.Instance.cameraIndex);
            sb.AppendLine(" at " + (Vector2)camera.transform.position + " size " + camera.GameCamera.orthographicSize.ToString("0.00", invariant));
        }
        foreach (var (go, depth) in Headless.Hierarchy())
        {
            // Two spaces of indent for each level of depth.
            sb.Append(new string(' ', depth * 2)).Append(go.name);
            // Text wins over TextMesh, and empty text is left out.
            var text = go.GetComponent<Text>()?.text ?? go.GetComponent<TextMesh>()?.text;
            if (!string.IsNullOrEmpty(text)) sb.Append(" \"" + text + "\"");
            if (Headless.Clickable(go)) sb.Append(" clickable at " + (Vector2)go.transform.position);
            var scale = go.transform.localScale;
            // The whole scale vector is compared with one, but only x is printed.
            if (scale != Vector3.one) sb.Append(" scale " + scale.x.ToString("0.00", invariant));
            var rotation = go.transform.localRotation.eulerAngles.z;
            // eulerAngles gives z in 0 to 360, and angles above 180 are printed as negatives, so
            // 350 shows as -10.0.
            if (Math.Abs(rotation) > 0.01f) sb.Append(" rotation " + (rotation > 180f ? rotation - 360f : rotation).ToString("0.0", invariant));
            var alpha = Alpha(go);
            if (alpha < 1f) sb.Append(" alpha " + alpha.ToString("0.00", invariant));
            foreach (var source in go.GetComponents<AudioSource>().Where(s => s.isPlaying)) sb.Append(" playing " + source.clip.name);
            var animator = go.GetComponent<Animator>();
            if (animator?.lastTrigger != null) sb.Append(" trigger " + animator.lastTrigger);
            if (animator?.lastState != null) sb.Append(" state " + animator.lastState);
            sb.AppendLine();
        }
        return sb.ToString();
    }

    static float Alpha(GameObject go)
    {
        var alphas = new List<float>();
        var sprite = go.GetComponent<SpriteRenderer>();
        if (sprite != null) alphas.Add(sprite.color.a);
        var mesh = go.GetComponent<TextMesh>();
        if (mesh != null) alphas.Add(mesh.color.a);
        var image = go.GetComponent<Image>();
        if (image != null) alphas.Add(image.alpha);
        var group = go.GetComponent<CanvasGroup>();
        if (group != null) alphas.Add(group.alpha);
        // Gives the lowest alpha among this object's own sprite, text mesh, image and canvas
        // group, or 1 if it has none of them. Parent canvas groups are not included.
        return alphas.Count == 0 ? 1f : alphas.Min();
    }

    // Building helpers.

    GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        // worldPositionStays false makes the following position local to the parent; with no
        // parent, the object sits at the scene root.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>Adds a component; with fill, the fields the builder leaves empty get a child named after the field.</summary>
    T Add<T>(GameObject go, bool fill = true) where T : Component
    {
        var component = go.AddComponent<T>();
        if (fill) built.Add(component);
        return component;
    }

    T Make<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component
    {
        return Add<T>(Obj(name, parent, x, y));
    }

    Button Btn(string name, Transform parent, UnityAction onClick = null, float x = 0, float y = 0)
    {
        var go = Obj(name, parent, x, y);
        Add<Image>(go);
        Add<Animator>(go);
        var button = Add<Button>(go);
        // Without an action the button has no listener, and the caller can add one later.
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    AudioSource Sound(string name, Transform parent, string clip)
    {
        var source = Add<AudioSource>(Obj(name, parent));
        source.playOnAwake = false;
        // A null clip name leaves the source without a clip.
        source.clip = clip == null ? null : Resources.Load<AudioClip>(clip);
        return source;
    }

    /// <summary>
    /// Ends a scene's building, as the scene file's values would: the command line's overrides,
    /// then a child for each component or GameObject field left empty, a placeholder for each
    /// clip or animator controller left empty.
    /// </summary>
    void Wire()
    {
        // The loop runs by index because Btn, Add and AddByType append to built during the pass.
        // Components created to fill a field are wired in this same pass, and their own empty
        // fields get filled too.
        for (int i = 0; i < built.Count; i++)
        {
            var component = built[i];
            // Overrides match the exact class name, not base classes. Convert.ChangeType only
            // converts the text to types such as numbers, bools and strings.
            foreach (var o in overrides.Where(o => o[0] == component.GetType().Name))
            {
                var field = component.GetType().GetField(o[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field == null) Console.WriteLine("No field " + o[0] + "." + o[1]);
                else field.SetValue(component, Convert.ChangeType(o[2], field.FieldType, invariant));
            }
            // Classes inside any namespace, such as Unity's or the plug-ins', get overrides but no
            // filling.
            if (component.GetType().Namespace != null) continue;
            foreach (var field in Serializer.Fields(component.GetType()).Where(f => f.DeclaringType.Namespace == null && f.GetValue(component) == null))
            {
                var type = field.FieldType;
                // A GameObject field gets a new child named after the field. A Button field gets a
                // full Btn, and other component types get a child carrying that component, queued
                // in turn. Clips and controllers are loaded from Resources under the field's name.
                if (type == typeof(GameObject)) field.SetValue(component, Obj(field.Name, component.transform));
                else if (type == typeof(Transform)) field.SetValue(component, Obj(field.Name, component.transform).transform);
                else if (type == typeof(Button)) field.SetValue(component, Btn(field.Name, component.transform));
                else if (typeof(Component).IsAssignableFrom(type)) field.SetValue(component, AddByType(Obj(field.Name, component.transform), type));
                else if (type == typeof(AudioClip) || type == typeof(RuntimeAnimatorController))
                    field.SetValue(component, Resources.Load(field.Name, type));
            }
        }
        // Emptied so the next scene's build starts with no leftovers.
        built.Clear();
    }

    Component AddByType(GameObject go, Type type)
    {
        var component = go.AddComponent(type);
        built.Add(component);
        return component;
    }
}

/*
 * Prepares the engine host as the built player would be (data paths, screen size, Resources
 * prefabs and the three scenes), then loads scene 0. Script lines then drive it through Command:
 * "wait" runs frames, "key" presses a key, "drag", "scroll" and "pinch" send pointer or touch
 * input, and "<object> <method> [args]" or "<object> = <text>" act on a named scene object.
 * Objects are found by name or by a path with a "#n" index. Methods are called by reflection with
 * their arguments converted from the line's words, and an IEnumerator result is started as a
 * coroutine. Setup must run before Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host: sets the engine up as the built player would be, registers the prefabs and scenes,
// and turns input lines into taps, typing, key presses and waits.
public static class Game
{
    /// <summary>
    /// This rate turns waits in seconds into frames; for example, "wait 2" runs 60 frames.
    /// </summary>
    public const int FramesPerSecond = 30;

    /// <summary>
    /// The persistent folder is created under dataDir and prefs live beside it. The prefab fields
    /// DesignerScene.Build reads are filled here by RegisterPrefabs, before any scene can load.
    /// </summary>
    public static void Setup(string dataDir)
    {
        EngineHost.Reset();
        // Resolving the path once keeps the data location fixed even if the current directory
        // changes later.
        dataDir = Path.GetFullPath(dataDir);
        EngineHost.dataPath = Path.Combine(dataDir, "persistent");
        Directory.CreateDirectory(EngineHost.dataPath);
        EngineHost.prefsFile = Path.Combine(dataDir, "prefs.json");
        EngineHost.resourcesRoot = FindResources();
        EngineHost.SetScreen(1280, 720);

        // The persistent objects the login scene instantiates through Resources.Load.
        Prefab("DataFetcher", typeof(DataFetcher));
        Prefab("DataManager", typeof(DataManager));
        // With throwOnError set to true, a missing LanguageManager type makes Setup throw instead
        // of registering a prefab with no component.
        Prefab("LanguageManager", typeof(ZenvirixCMS).Assembly.GetType("LanguageManager", true));
        Prefab("EncryptPrefs", typeof(EncryptedPlayerPrefs));
        DesignerScene.RegisterPrefabs();

        Scene(0, "login", LoginScene.Build);
        Scene(1, "designer", DesignerScene.Build);
        Scene(2, "loading", LoadingScene.Build);
    }

    public static void Start()
    {
        SceneManager.LoadScene(0);
        EngineHost.Frame();
    }

    /// <summary>A new object, switched off when it is a root, with its components added (not woken).</summary>
    public static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name);
        // Unlike DesignerScene's Place, this never adds the root to a scene's list of roots to
        // wake.
        if (parent == null)
        {
            go.SetActive(false);
        }
        else
        {
            go.transform.SetParent(parent, false);
        }
        foreach (var type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    /// <summary>The frames a "wait &lt;seconds&gt;" line holds the input for, or -1 for any other line.</summary>
    public static int WaitFrames(string line)
    {
        // "wait 1.5" gives 45 frames, and negative times give 0. A missing or unreadable number
        // logs a hint and returns 0, which is kept distinct from the -1 that marks a non-wait
        // line.
        var parts = Split(line);
        if (parts.Length == 0 || parts[0] != "wait")
        {
            return -1;
        }
        float seconds;
        if (parts.Length < 2 || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
        {
            Debug.Log("wait: give the seconds, e.g. wait 2");
            return 0;
        }
        return Math.Max(0, (int)Math.Round(seconds * FramesPerSecond));
    }

    public static void Command(string line)
    {
        var parts = Split(line);
        if (parts.Length == 0)
        {
            return;
        }

        if (parts[0] == "wait")
        {
            EngineHost.Frames(WaitFrames(line));
            return;
        }

        if (parts[0] == "key")
        {
            KeyCode key;
            // Enum.TryParse ignores case and also accepts a numeric key value.
            if (parts.Length < 2 || !Enum.TryParse(parts[1], true, out key))
            {
                Debug.Log("key: unknown key " + (parts.Length < 2 ? "" : parts[1]));
            }
            else
            {
                // Mouse0..Mouse6 are the mouse buttons, as in Unity.
                EngineHost.PressKey(key);
            }
            return;
        }

        if (parts[0] == "drag" || parts[0] == "scroll" || parts[0] == "pinch")
        {
            try
            {
                // Split stops at three parts, so the rest of the line is rejoined and split again
                // into separate words.
                Pointer(parts[0], string.Join(" ", parts.Skip(1)).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return;
        }

        // Any other line names an object first.
        var go = FindObject(parts[0]);
        if (go == null)
        {
            Debug.Log("No object named " + parts[0]);
            return;
        }
        if (parts.Length < 2)
        {
            Debug.Log("Give a method to send to " + parts[0]);
            return;
        }
        try
        {
            if (parts[1] == "=")
            {
                TypeInto(go, parts.Length > 2 ? parts[2] : string.Empty);
                return;
            }
            // The argument is the whole rest of the line, spaces included.
            Send(go, parts[1], parts.Length > 2 ? parts[2] : null);
        }
        catch (Exception e)
        {
            // As in Unity, a failing handler is logged and the game goes on.
            Debug.LogException(e);
        }
    }

    // "<first> <second> <rest of the line>"
    static string[] Split(string line)
    {
        // The line splits into at most three parts, and the third keeps its inner spaces. For
        // example, "Name = John Smith" gives "Name", "=" and "John Smith".
        return (line ?? string.Empty).Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries)
            .Select((p, i) => i < 2 ? p : p.Trim()).ToArray();
    }

    // "<name>#<n>" is the n-th object of that name (1-based), e.g. one of a list's clones.
    static GameObject FindObject(string name)
    {
        // The '#' must come after at least one character and be followed by an integer. Otherwise
        // the whole text is looked up as a plain name. The path part only needs to end the
        // object's full path.
        int hash = name.LastIndexOf('#');
        int n;
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n))
        {
            string path = name.Substring(0, hash);
            string last = path.Substring(path.LastIndexOf('/') + 1);
            return Resources.FindObjectsOfTypeAll<GameObject>()
                .Where(g => g != null && g.scene.IsValid() && g.name == last && PathOf(g).EndsWith(path))
                .Skip(n - 1).FirstOrDefault();
        }
        // GameObject.Find sees only active objects. The fallback also finds inactive ones, and the
        // scene check leaves out prefabs and other assets.
        var go = GameObject.Find(name);
        if (go != null)
        {
            return go;
        }
        return Resources.FindObjectsOfTypeAll<GameObject>().FirstOrDefault(g => g != null && g.scene.IsValid() && g.name == name);
    }

    static string PathOf(GameObject go)
    {
        return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
    }

    // As a button's click would: the method of one of the object's scripts, private ones too (the
    // Android activity's answers arrive the same way, as Unity's SendMessage).
    static void Send(GameObject go, string methodName, string argument)
    {
        // This flag records whether any component had a method of that name, which decides the log
        // message at the end.
        bool named = false;
        foreach (var component in go.GetComponents<MonoBehaviour>())
        {
            var methods = new List<MethodInfo>();
            // Walking the base types with DeclaredOnly also finds private methods declared in base
            // classes, which a single GetMethods call on the derived type would miss.
            for (var type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                methods.AddRange(type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == methodName));
            }
            named |= methods.Count > 0;

            // OrderBy is stable and puts single-string methods first, so a string overload is
            // tried before an int or float one.
            foreach (var method in methods.OrderBy(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(string) ? 0 : 1))
            {
                var parameters = method.GetParameters();
                object[] args;
                if (argument == null)
                {
                    if (parameters.Length != 0)
                    {
                        continue;
                    }
                    args = new object[0];
                }
                else
                {
                    // One parameter takes the rest of the line; more take its words in turn.
                    var words = parameters.Length == 1 ? new[] { argument } : argument.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // With several parameters, each word fills one in turn. For example, "3 1.5"
                    // fills an (int, float) method.
                    if (parameters.Length == 0 || words.Length != parameters.Length)
                    {
                        continue;
                    }
                    args = new object[words.Length];
                    bool converted = true;
                    for (int i = 0; i < words.Length && converted; i++)
                    {
                        converted = ConvertArgument(words[i], parameters[i].ParameterType, out args[i]);
                    }
                    if (!converted)
                    {
                        continue;
                    }
                }

                try
                {
                    var result = method.Invoke(component, args);
                    // A returned IEnumerator is started as a coroutine on the component that owns
                    // the method.
                    if (result is IEnumerator routine)
                    {
                        component.StartCoroutine(routine);
                    }
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
                // Only the first method that accepts the arguments is invoked, and it ends the
                // search even if it threw.
                return;
            }
        }
        Debug.Log(named
            ? go.name + "." + methodName + " does not take " + (argument == null ? "no argument" : "the argument " + argument)
            : go.name + " has no method " + methodName);
    }

    // "drag <GameObject> <dx> <dy>" and "scroll <GameObject> <amount>" reach the object's handlers as the EventSystem
    // sends them (the wheel's amount is the "Mouse ScrollWheel" axis meanwhile); "pinch <pixels>" holds two touches for
    // one frame, that many pixels further apart than in the frame before (closer when negative).
    static void Pointer(string kind, string[] words)
    {
        // Pinch's number is its first word, while drag and scroll skip the object name.
        var numbers = words.Skip(kind == "pinch" ? 0 : 1)
            .Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
        // Drag needs two numbers, and scroll and pinch need one.
        if (numbers.Length != (kind == "drag" ? 2 : 1) || numbers.Any(float.IsNaN))
        {
            Debug.Log(kind + ": e.g. drag TouchArea 40 0, scroll TouchArea 0.2, pinch 100");
            return;
        }
        if (kind == "pinch")
        {
            float pixels = numbers[0];
            // For "pinch 100", half is 150, so the touches are 300 apart, and their deltas of
            // minus and plus 50 put them 200 apart before. For "pinch -100", half is 100: the
            // touches are 200 apart now and 300 apart before.
            float half = 100 + Math.Max(pixels, 0) / 2;
            // With the 1280x720 screen from Setup, the centre is (640, 360).
            var center = new Vector2(Screen.width / 2, Screen.height / 2);
            EngineHost.SetTouches(new Touch { fingerId = 0, position = center - new Vector2(half, 0), deltaPosition = new Vector2(-pixels / 2, 0) },
                new Touch { fingerId = 1, position = center + new Vector2(half, 0), deltaPosition = new Vector2(pixels / 2, 0) });
            EngineHost.Frame();
            // The touches are cleared after the one frame, so the pinch lasts exactly one frame.
            EngineHost.SetTouches();
            return;
        }
        var go = FindObject(words[0]);
        if (go == null)
        {
            Debug.Log("No object named " + words[0]);
            return;
        }
        // The event carries only a delta; no position is set.
        var data = new PointerEventData(EventSystem.current);
        if (kind == "drag")
        {
            data.delta = new Vector2(numbers[0], numbers[1]);
            ExecuteEvents.Execute(go, data, ExecuteEvents.dragHandler);
            return;
        }
        EngineHost.SetAxis("Mouse ScrollWheel", numbers[0]);
        ExecuteEvents.Execute(go, data, ExecuteEvents.scrollHandler);
        // The axis is reset right after the handlers run, since they read it only while Execute is
        // in progress.
        EngineHost.SetAxis("Mouse ScrollWheel", 0);
    }

    /// <summary>
    /// Only string, int, float and bool parameters can be filled. Numbers use the invariant
    /// culture, so "1.5" is always read with a decimal point.
    /// </summary>
    static bool ConvertArgument(string text, Type type, out object value)
    {
        value = null;
        if (type == typeof(string))
        {
            value = text;
        }
        else if (type == typeof(int) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
        {
            value = i;
        }
        else if (type == typeof(float) && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
        {
            value = f;
        }
        else if (type == typeof(bool) && bool.TryParse(text, out bool b))
        {
            value = b;
        }
        return value != null;
    }

    // Typing: a slider or toggle takes the value; an input field is selected, takes the text (each character through its validation, with
    // onValueChanged) and ends the edit (onEndEdit), as after Enter.
    static void TypeInto(GameObject go, string text)
    {
        var field = go.GetComponent<InputField>();
        var tmpField = go.GetComponent<TMP_InputField>();
        var slider = go.GetComponent<Slider>();
        var toggle = go.GetComponent<Toggle>();
        // A slider wins over a toggle, and both win over input fields. A bad number or bool makes
        // Parse throw, which Command's catch logs.
        if (slider != null)
        {
            slider.value = float.Parse(text, CultureInfo.InvariantCulture);
            return;
        }
        if (toggle != null)
        {
            toggle.isOn = bool.Parse(text);
            return;
        }
        if (field == null && tmpField == null)
        {
            Debug.Log(go.name + " has no input field");
            return;
        }
        if (EventSystem.current != null)
        {
            // Selecting the field first is what a tap would do before typing.
            EventSystem.current.SetSelectedGameObject(go);
        }
        if (field != null)
        {
            field.ActivateInputField();
            field.text = text;
            field.DeactivateInputField();
        }
        else
        {
            tmpField.ActivateInputField();
            tmpField.text = text;
            tmpField.DeactivateInputField();
        }
    }

    static void Prefab(string name, Type component)
    {
        // Make leaves the prefab's root switched off.
        Resources.RegisterPrefab(name, Make(name, null, component));
    }

    static void Scene(int index, string name, Action build)
    {
        SceneManager.RegisterScene(index, name, () =>
        {
            // The log line is written only after the scene's build has finished.
            build();
            Debug.Log("Scene loaded: " + name);
        });
    }

    static string FindResources()
    {
        // The search climbs from the program's folder through its parents to the first one holding
        // Assets/Resources. If none has it, the path under the current directory is returned even
        // though it may not exist.
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            string path = Path.Combine(dir.FullName, "Assets", "Resources");
            if (Directory.Exists(path))
            {
                return path;
            }
        }
        return Path.Combine(Directory.GetCurrentDirectory(), "Assets", "Resources");
    }
}

// Host: does Unity's part for the project's code: loads the main scene, runs frames, and passes a user's commands on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the engine in fixed steps of FrameTime and reaches scene objects through text paths by
/// reflection. The constructor has to finish before Run is called, and Run always ends with a
/// Settle, so every command's effects have played out before its output is returned.
/// </summary>
public class Host
{
    /// <summary>
    /// Each Frame advances the engine loop by this step, and "wait" turns seconds into frames with
    /// it: "wait 1" gives round(1 / (1/30)) = 30 frames.
    /// </summary>
    public const float FrameTime = 1f / 30f;
    /// <summary>
    /// Caps Settle at 180 counted frames, which is 6 s at 30 frames a second. IsBusy reuses the
    /// same 180 × 1/30 = 6 s as its tween length limit.
    /// </summary>
    private const int MaxFrames = 180;
    /// <summary>
    /// DeclaredOnly limits each lookup to what one type declares itself, so FindMember walks the
    /// base types to find inherited members, private ones included.
    /// </summary>
    private const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;

    /// <summary>
    /// Maps simple type names to types and is filled once, on the first TypeOf call. The dictionary
    /// is static, so every Host shares it. When two types share a name, the one read last wins.
    /// </summary>
    private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

    public Host(string apiUrl, string prefsPath)
    {
        // Static state is reset before anything loads, so a second Host starts from the same
        // defaults as the first.
        EngineLoop.Reset();
        WaitForGameSeconds.isPaused = false;
        Credits.isOverlay = false;
        SeahorseEvent.isTutorialEnabled = false;
        // The prefs path and the API URL are stored before the scene load begins, so code that
        // runs while loading already sees them.
        PlayerPrefs.FilePath = prefsPath;
        MainScene.ApiUrl = apiUrl;
        Scenes.Register();
        SceneManager.LoadSceneAsync("Main", LoadSceneMode.Additive);
        // The load is asynchronous, so one frame runs before the scene can be looked up by name
        // and made active.
        Frame();
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("Main"));
        // Lets the requests, tweens and waits started by the scene's start-up finish before the
        // first command.
        Settle();
    }

    public string ActiveScene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    // Runs one command, then frames until the requests, tweens and waits it started are over; returns what it printed.
    public string Run(string command)
    {
        // The previous writers are kept and restored at the end. Meanwhile standard output
        // collects the result, and the error stream collects the engine's log, which is filtered
        // below.
        var console = Console.Out;
        var errorConsole = Console.Error;
        var output = new StringWriter();
        var log = new StringWriter();
        Console.SetOut(output);
        Console.SetError(log);
        try
        {
            // Exceptions from parsing or lookups become one "error:" line, and Settle still runs
            // afterwards.
            Execute(command.Trim());
        }
        catch (Exception e)
        {
            Error(e);
        }
        Settle();
        // the engine's log, less the exceptions' traces: each exception is one line
        bool trace = false;
        foreach (var line in log.ToString().Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0))
        {
            // Both the "Exception: " line and the indented lines after it are dropped, because
            // exceptions are printed from EngineLoop.Exceptions below. For the lines "Exception:
            // X", "  at A", "Done", only "Done" is printed.
            trace = line.StartsWith("Exception: ") || (trace && char.IsWhiteSpace(line[0]));
            if (!trace)
                Console.WriteLine(line);
        }
        // Duplicates with the same type, message and stack trace are printed once. For example,
        // the same throw repeated in 30 frames gives a single error line.
        foreach (var exception in EngineLoop.Exceptions.GroupBy(e => e.GetType().Name + e.Message + e.StackTrace).Select(g => g.First()))
            Error(exception);
        // Cleared so the next Run doesn't report these exceptions again.
        EngineLoop.Exceptions.Clear();
        // Every output ends with the active scene's name.
        Console.WriteLine("> " + ActiveScene);
        Console.SetOut(console);
        Console.SetError(errorConsole);
        return output.ToString();
    }

    private void Execute(string command)
    {
        // The first word is the command, and the rest splits once more into a path and a value.
        // "set Profile.firstName.text Ann Lee" gives path "Profile.firstName.text" and value "Ann
        // Lee".
        var parts = command.Split(new[] { ' ' }, 2);
        var rest = parts.Length > 1 ? parts[1].Trim() : string.Empty;
        var pathAndValue = rest.Split(new[] { ' ' }, 2);
        var value = pathAndValue.Length > 1 ? pathAndValue[1] : string.Empty;
        switch (parts[0])
        {
            // "#" counts only as a word of its own: "# note" is skipped, while "#note" is reported
            // as an unknown command. "quit" does nothing here.
            case "":
            case "#":
            case "quit":
                break;
            case "call":
                Call(pathAndValue[0], value);
                break;
            case "click":
                Click(pathAndValue[0]);
                break;
            case "type":
                Type(pathAndValue[0], value);
                break;
            case "set":
                Set(pathAndValue[0], value);
                break;
            case "wait":
                // The seconds are parsed with the invariant culture and rounded to frames. "wait
                // 0.5" runs 15 frames, while "wait 0.01" rounds to 0 and runs none.
                for (int i = Mathf.RoundToInt(float.Parse(rest, CultureInfo.InvariantCulture) / FrameTime); i > 0; i--)
                    Frame();
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("unknown command: " + parts[0] + " (call, click, type, set, wait, show, quit)");
                break;
        }
    }

    private void Call(string path, string arguments)
    {
        // The last dot separates the target path from the method name. A path without a dot makes
        // Substring throw, which Run prints as an error.
        int dot = path.LastIndexOf('.');
        var target = Get(path.Substring(0, dot));
        var name = path.Substring(dot + 1);
        // Empty entries are dropped, so two spaces in a row still split into single words. Only a
        // last string parameter can receive text that contains spaces.
        var values = arguments.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // GetMethods includes public inherited and static methods. The first overload whose
        // parameters fit the word count is taken.
        var method = target.GetType().GetMethods().FirstOrDefault(m => m.Name == name && Fits(m.GetParameters(), values.Length));
        if (method == null)
            throw new ArgumentException("no method " + name + " with " + values.Length + " arguments on " + target.GetType().Name);
        var parameters = method.GetParameters();
        var args = new object[parameters.Length];
        for (int i = 0; i < parameters.Length; i++)
        {
            var type = parameters[i].ParameterType;
            // A last string parameter collects the surplus words, joined by single spaces: for
            // M(int, string), "3 a b" gives 3 and "a b".
            if (i == parameters.Length - 1 && type == typeof(string) && values.Length > parameters.Length)
                args[i] = string.Join(" ", values.Skip(i));
            else if (i < values.Length)
                args[i] = Convert(values[i], type);
            else if (typeof(BaseEventData).IsAssignableFrom(type))
                args[i] = new PointerEventData(EventSystem.current);
            else
                args[i] = parameters[i].DefaultValue;
        }
        // An exception inside the method is printed by Invoke and leaves result null.
        var result = Invoke(() => method.Invoke(target, args));
        // Coroutines are started on the target so that the frames of Settle run them. Only
        // strings, primitives and enums are printed, as "= value".
        if (result is IEnumerator && target is MonoBehaviour)
            ((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
        else if (result is string || (result != null && (result.GetType().IsPrimitive || result.GetType().IsEnum)))
            Console.WriteLine("= " + result);
    }

    private static bool Fits(ParameterInfo[] parameters, int count)
    {
        // Every parameter that is neither optional nor event data needs a word. More words than
        // parameters fit only when the last parameter is a string. So F(int, int b = 0) fits 1 or
        // 2 words, and OnClick(BaseEventData) fits 0.
        int required = parameters.Count(p => !p.IsOptional && !typeof(BaseEventData).IsAssignableFrom(p.ParameterType));
        return count >= required && (count <= parameters.Length || (parameters.Length > 0 && parameters.Last().ParameterType == typeof(string)));
    }

    // A click as a user's tap: a Button's onClick, a Toggle flips, else the object's select or pointer-click handlers.
    private void Click(string path)
    {
        var target = Get(path);
        var gameObject = GameObjectOf(target);
        // The target's own Selectable, or else its object's, decides interactability. A refused
        // click prints its reason and changes nothing.
        if (!IsClickable(gameObject, target as Selectable ?? gameObject.GetComponent<Selectable>()))
            return;
        var button = target as Button ?? gameObject.GetComponent<Button>();
        var toggle = target as Toggle ?? gameObject.GetComponent<Toggle>();
        // Only one branch runs. A Button wins over a Toggle, and a Toggle wins over the object's
        // handlers.
        if (button != null)
            Invoke(() => button.onClick.Invoke());
        else if (toggle != null)
            Invoke(() => toggle.isOn = !toggle.isOn);
        else if (!Select(gameObject))
        {
            var handlers = gameObject.GetComponents<Component>().OfType<IPointerClickHandler>().ToList();
            foreach (var handler in handlers)
                Invoke(() => handler.OnPointerClick(new PointerEventData(EventSystem.current)));
            if (handlers.Count == 0)
                Console.WriteLine("nothing to click on " + path);
        }
    }

    /// <summary>
    /// Calls OnSelect on each select handler of the object and reports whether there was any.
    /// </summary>
    private bool Select(GameObject gameObject)
    {
        var handlers = gameObject.GetComponents<Component>().OfType<ISelectHandler>().ToList();
        foreach (var handler in handlers)
            Invoke(() => handler.OnSelect(new BaseEventData(EventSystem.current)));
        return handlers.Count > 0;
    }

    // Typing into an input field: it is selected, gets the text, and ends its edit.
    private void Type(string path, string text)
    {
        var target = Get(path);
        // The field is looked up on the target itself, then on the target's object, then in a
        // member named "inputField". Member throws when no such member exists.
        var inputField = target as InputField ?? GameObjectOf(target).GetComponent<InputField>() ?? (InputField)Member(target, "inputField");
        if (!IsClickable(inputField.gameObject, inputField))
            return;
        Select(inputField.gameObject);
        // Setting the text and firing onEndEdit share one Invoke, so a failure in either prints
        // one error and stops the rest.
        Invoke(() =>
        {
            inputField.text = text;
            inputField.onEndEdit.Invoke(inputField.text);
        });
    }

    private bool IsClickable(GameObject gameObject, Selectable selectable)
    {
        // An inactive object is reported before a non-interactable one. The loop then checks the
        // object and each of its parents for a CanvasGroup that is non-interactable or lets
        // raycasts through, and it names the nearest one found.
        var reason = !gameObject.activeInHierarchy ? "inactive" : selectable != null && !selectable.interactable ? "not interactable" : null;
        for (var transform = gameObject.transform; transform != null && reason == null; transform = transform.parent)
        {
            var canvasGroup = transform.GetComponent<CanvasGroup>();
            if (canvasGroup != null && (!canvasGroup.interactable || !canvasGroup.blocksRaycasts))
                reason = "not interactable (" + transform.name + ")";
        }
        if (reason != null)
            Console.WriteLine("cannot use " + gameObject.name + ": " + reason);
        return reason == null;
    }

    private void Set(string path, string value)
    {
        // The split is taken at whichever of the last '.' and the last '[' lies further right.
        // "Profile.list[2]" gives target "Profile.list" and name "2". "Profile.firstName.text"
        // gives "Profile.firstName" and "text".
        int split = Math.Max(path.LastIndexOf('.'), path.LastIndexOf('['));
        var target = Get(path.Substring(0, split));
        var name = path.Substring(split).Trim('.', '[', ']');
        if (target is IList && char.IsDigit(name[0]))
        {
            var list = (IList)target;
            // The element type comes from the array or from the list's first generic argument. A
            // bad index throws, and Run prints it.
            list[int.Parse(name)] = Convert(value, list.GetType().IsArray ? list.GetType().GetElementType() : list.GetType().GetGenericArguments()[0]);
            return;
        }
        var field = FindMember(target.GetType(), t => t.GetField(name, Members));
        if (field != null)
            field.SetValue(target, Convert(value, field.FieldType));
        else
        {
            var property = FindMember(target.GetType(), t => t.GetProperty(name, Members));
            if (property == null)
                throw new ArgumentException("no field " + name + " on " + target.GetType().Name);
            Invoke(() => property.SetValue(target, Convert(value, property.PropertyType)));
        }
    }

    // Prints the loaded scenes, then every visible object (active, no CanvasGroup above at alpha 0, not scaled to 0).
    private void Show()
    {
        // Scenes are listed in their load order, with the active one marked.
        var scenes = Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i)).ToList();
        Console.WriteLine("scenes: " + string.Join(", ", scenes.Select(s => s.name + (s == SceneManager.GetActiveScene() ? " (active)" : ""))));
        foreach (var scene in scenes)
        {
            foreach (var root in scene.GetRootGameObjects())
                Show(root.transform, root.name);
        }
    }

    private void Show(Transform transform, string path)
    {
        var canvasGroup = transform.GetComponent<CanvasGroup>();
        // Returning here also skips the whole subtree. An inactive or invisible parent therefore
        // hides its children without them being checked.
        if (!transform.gameObject.activeSelf || (canvasGroup != null && canvasGroup.alpha <= 0f) || transform.localScale.x == 0f || transform.localScale.y == 0f)
            return;
        var inputField = transform.GetComponent<InputField>();
        var toggle = transform.GetComponent<Toggle>();
        var text = transform.GetComponent<Text>();
        var line = inputField != null ? " [input \"" + inputField.text + "\"]" : toggle != null ? (toggle.isOn ? " [on]" : " [off]") : "";
        if (transform.GetComponent<Button>() != null)
            line += " [button]";
        // A Text is shown only if it is visible, not empty, and not the text component of its
        // parent InputField, so that an input's text isn't printed twice. Newlines are escaped so
        // that each object stays on one line.
        if (text != null && text.color.a > 0f && !string.IsNullOrEmpty(text.text) && (transform.parent == null || transform.parent.GetComponent<InputField>() == null || transform.parent.GetComponent<InputField>().textComponent != text))
            line += " \"" + text.text.Replace("\n", "\\n") + "\"";
        // An object with nothing to show prints no line, but its children are still walked.
        if (line.Length > 0)
            Console.WriteLine(path + line);
        int same = 0;
        Transform previous = null;
        foreach (Transform child in transform)
        {
            // Counts the consecutive siblings with the same name. Of ten children named "item",
            // the first five are shown, the sixth prints "...", the seventh to ninth are skipped,
            // and the tenth is shown as the last child.
            same = previous != null && previous.name == child.name ? same + 1 : 0;
            previous = child;
            if (same < 5 || child == transform.GetChild(transform.childCount - 1))
                Show(child, path + "/" + child.name);
            else if (same == 5)
                Console.WriteLine(path + "/" + child.name + " ...");
        }
    }

    // Frames until no web request is pending, no tween of at most 6 s plays and no coroutine waits (at most 6 s more).
    private void Settle()
    {
        int idle = 0;
        int frames = 0;
        var watch = Stopwatch.StartNew();
        while (idle < 5 && frames < MaxFrames && watch.Elapsed.TotalSeconds < 60)
        {
            // Frames spent waiting for a web request sleep 5 ms and don't count toward MaxFrames,
            // so a slow request can hold Settle until the 60 s clock runs out.
            if (EngineLoop.PendingRequests > 0)
                Thread.Sleep(5);
            else
                frames++;
            Frame();
            // A busy frame resets the count, so five quiet frames in a row are needed to stop.
            idle = IsBusy() ? 0 : idle + 1;
        }
    }

    private static bool IsBusy()
    {
        var tweens = DOTween.PlayingTweens();
        return EngineLoop.PendingRequests > 0 || EngineLoop.WaitingCoroutines > 0 ||
            (tweens != null && tweens.Any(t => t.Loops() != -1 && t.Duration() <= MaxFrames * FrameTime));
    }

    private void Frame()
    {
        // Runs each frame through Invoke, so an exception from the loop is printed and the next
        // frame still runs.
        Invoke(() => EngineLoop.RunFrame(FrameTime));
    }

    /// <summary>
    /// Every exception is printed and turned into null, so callers can't tell a failed call from a
    /// null result.
    /// </summary>
    private object Invoke(Func<object> action)
    {
        try
        {
            return action();
        }
        catch (Exception e)
        {
            Error(e);
            return null;
        }
    }

    private void Invoke(Action action)
    {
        Invoke(() =>
        {
            action();
            return null;
        });
    }

    private static void Error(Exception e)
    {
        // Reflection wraps a called method's exception in TargetInvocationException. Unwrapping it
        // prints the real type and message.
        while (e is TargetInvocationException && e.InnerException != null)
            e = e.InnerException;
        var at = (e.StackTrace ?? "").Split('\n')[0].Trim();
        // Appends the innermost frame of the stack trace. ArgumentException and its subclasses,
        // which Host throws for unknown names, are printed without it.
        Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message + (at.Length > 0 && !(e is ArgumentException) ? " (" + at + ")" : ""));
    }

    // A path: a type's active component, then fields, properties and [index]es, e.g. PlayerSetup.characterToggles[0].button.
    public object Get(string path)
    {
        // The path splits into names and bracketed numbers:
        // "PlayerSetup.characterToggles[0].button" gives "PlayerSetup", "characterToggles", "[0]"
        // and "button". A '/' stays inside a name.
        var parts = Regex.Matches(path, @"[^.\[\]]+|\[\d+\]").Cast<Match>().Select(m => m.Value).ToList();
        // The first token is always a component type name.
        object value = Find(parts[0]);
        for (int i = 1; i < parts.Count; i++)
        {
            var part = parts[i];
            if (value == null)
                throw new NullReferenceException(path + ": null before " + part);
            if (part.StartsWith("["))
                value = ((IList)value)[int.Parse(part.Trim('[', ']'))];
            else if (FindMember(value.GetType(), t => (MemberInfo)t.GetField(part, Members) ?? t.GetProperty(part, Members)) != null || !(value is Component))
                value = Member(value, part);
            else
            {
                // a child object the scene holds without a field, e.g. AnchorEvent.steps[1].doneButton
                var child = i + 1 < parts.Count && parts[i + 1].StartsWith("[") ? ((Component)value).transform.Find(part + parts[i + 1]) : null;
                if (child != null)
                    i++;
                // Transform.Find searches only direct children unless the name holds '/', in which
                // case it follows the path. The Transform found becomes the value for the next
                // token.
                value = child ?? ((Component)value).transform.Find(part);
                if (value == null)
                    throw new ArgumentException("no field or child " + part + " on " + path);
            }
        }
        return value;
    }

    /// <summary>
    /// Looks for a field before a property, each up the base chain. A getter's exception isn't
    /// caught here.
    /// </summary>
    private static object Member(object target, string name)
    {
        var field = FindMember(target.GetType(), t => t.GetField(name, Members));
        if (field != null)
            return field.GetValue(target);
        var property = FindMember(target.GetType(), t => t.GetProperty(name, Members));
        if (property == null)
            throw new ArgumentException("no field " + name + " on " + target.GetType().Name);
        return property.GetValue(target);
    }

    /// <summary>
    /// The most derived type that declares the member wins, so a derived member hides a base member
    /// of the same name.
    /// </summary>
    private static T FindMember<T>(Type type, Func<Type, T> find) where T : class
    {
        for (; type != null; type = type.BaseType)
        {
            var member = find(type);
            if (member != null)
                return member;
        }
        return null;
    }

    // The component of that type, active ones first, then the active scene's.
    public static Component Find(string typeName)
    {
        // Inactive objects are collected too. The stable ordering keeps scene order, then
        // depth-first hierarchy order, among ties. An active component in another scene is chosen
        // before an inactive one in the active scene.
        var type = TypeOf(typeName);
        var components = new List<Component>();
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            foreach (var root in SceneManager.GetSceneAt(i).GetRootGameObjects())
                Collect(root.transform, type, components);
        }
        var found = components.OrderBy(c => c.gameObject.activeInHierarchy ? 0 : 1)
            .ThenBy(c => c.gameObject.scene == SceneManager.GetActiveScene() ? 0 : 1).FirstOrDefault();
        if (found == null)
            throw new ArgumentException("no " + typeName + " in the loaded scenes");
        return found;
    }

    private static void Collect(Transform transform, Type type, List<Component> components)
    {
        // IsInstanceOfType also matches subclasses of the requested type.
        components.AddRange(transform.GetComponents<Component>().Where(type.IsInstanceOfType));
        foreach (Transform child in transform)
            Collect(child, type, components);
    }

    private static Type TypeOf(string name)
    {
        if (types.Count == 0)
        {
            foreach (var assembly in new[] { typeof(GameObject).Assembly, typeof(Button).Assembly, typeof(Host).Assembly, typeof(GameManager).Assembly })
            {
                foreach (var type in assembly.GetTypes())
                    types[type.Name] = type;
            }
        }
        Type found;
        // Names are matched exactly, including case. Only Component types are accepted, so a name
        // like "GameObject" is rejected.
        if (!types.TryGetValue(name, out found) || !typeof(Component).IsAssignableFrom(found))
            throw new ArgumentException("unknown component type " + name);
        return found;
    }

    private object Convert(string value, Type type)
    {
        if (type == typeof(string))
            return value;
        if (type == typeof(bool))
            return value == "1" || value.ToLowerInvariant() == "true" || value.ToLowerInvariant() == "on";
        if (type.IsEnum)
            return Enum.Parse(type, value, true);
        if (type.IsPrimitive)
            return System.Convert.ChangeType(value == "max" ? int.MaxValue.ToString() : value, type, CultureInfo.InvariantCulture);
        if (type.IsArray)
            return ToArray(value.Split(','), type.GetElementType());
        // A reference takes either "null" or a path resolved by Get, so one scene object can be
        // assigned to another's field.
        return value == "null" ? null : Get(value);
    }

    private Array ToArray(string[] values, Type elementType)
    {
        var array = Array.CreateInstance(elementType, values.Length);
        for (int i = 0; i < values.Length; i++)
            array.SetValue(Convert(values[i].Trim(), elementType), i);
        return array;
    }

    private static GameObject GameObjectOf(object target)
    {
        // Anything that is neither a GameObject nor a Component makes the cast throw.
        return target as GameObject ?? ((Component)target).gameObject;
    }
}

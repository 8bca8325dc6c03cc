// The host's commands, one a line: call, set, get, key, click, move, drag, wait, screen, quit (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Runs one text command at a time against the loaded objects, reaching their fields, properties
/// and methods by reflection. A target written as "Name/Type.member" picks the GameObject with that
/// name; without a name, the first object that carries the type is used.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Returns false only for "quit". Every other line returns true, so the read loop goes on:
    /// blank lines, lines starting with "#", unknown commands and failed commands alike.
    /// </summary>
    public static bool Execute(string line)
    {
        // The split count of 2 keeps everything after the first word in one piece. For "set
        // Main.Name a b", rest is "Main.Name a b".
        var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return true;
        }

        string rest = words.Length > 1 ? words[1] : "";
        try
        {
            switch (words[0])
            {
                case "call":
                    Call(rest);
                    break;
                case "set":
                    Set(rest);
                    break;
                case "get":
                    // Prints the value's ToString, for example "Main.Config.Speed = 3". A null
                    // value prints nothing after "= ".
                    Console.WriteLine(rest + " = " + Get(rest));
                    break;
                case "key":
                    // Every listed key is pressed before the single Step, so "key LeftShift A"
                    // presses both keys in the same frame. The name match ignores case, so
                    // "escape" matches Escape.
                    foreach (var key in rest.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                    {
                        Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), key, true));
                    }

                    Engine.Step();
                    break;
                case "click":
                    // Only the first two words are read. With fewer than two words, the index
                    // throws, and the catch below reports it as a failed command.
                    var xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    Engine.Click(Number(xy[0]), Number(xy[1]));
                    Engine.Step();
                    Engine.Step();
                    break;
                case "move":
                    var to = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    Engine.MoveMouse(Number(to[0]), Number(to[1]));
                    Engine.Step();
                    break;
                case "drag":
                    Drag(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                    break;
                case "wait":
                    // Number parses with the invariant culture, so "0.5" works on any machine
                    // locale.
                    Engine.Run(Number(rest));
                    break;
                case "screen":
                    Console.Write(Screen());
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("Unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            // Reflection wraps an exception thrown inside an invoked method in a
            // TargetInvocationException. Unwrapping it prints the game's own message instead of
            // the wrapper's.
            Console.WriteLine("Command failed: " + (e is TargetInvocationException ? e.InnerException : e).Message);
        }

        return true;
    }

    public static void Quit()
    {
        // ToList takes a fixed list of roots first, so the loop does not walk a collection that a
        // receiver of the message might change.
        foreach (var root in Engine.Roots().ToList())
        {
            Engine.Send(root, "OnApplicationFocus", false);
        }
    }

    // The mouse pressed at one point, moved to another over a few frames and released; the given keys are held
    // until the frame before the release.
    static void MouseDrag(string[] args)
    {
        // Words 0 to 3 are the start and end points. Any words after them are key names, matched
        // ignoring case.
        var keys = args.Skip(4).Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true)).ToList();
        // Eleven frames, i = 0 to 10. In the tenth and last frame, i = 10, no keys are pressed.
        for (int i = 0; i <= 10; i++)
        {
            if (i < 10)
            {
                keys.ForEach(Engine.PressKey);
            }

            // The point moves in straight steps of a tenth. From (0,0) to (100,50), frame i=3
            // holds (30,15), and i=10 lands exactly on (100,50).
            Engine.Hold(Number(args[0]) + (Number(args[2]) - Number(args[0])) * i / 10, Number(args[1]) + (Number(args[3]) - Number(args[1])) * i / 10);
            Engine.Step();
        }

        // One more frame runs, with no Hold call, after the eleven held ones.
        Engine.Step();
    }

    /// <summary>
    /// Finds the first method with that name whose parameter count fits: required parameters ≤
    /// given words ≤ all parameters. For M(int a, int b = 2), "call T.M 5" invokes M(5, 2). If
    /// several overloads fit, the first one reflection lists wins.
    /// </summary>
    static void Call(string text)
    {
        var parts = text.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        var target = parts[0].Split('/'); // [object name/]Type.Method
        var (type, name) = Member(target[target.Length - 1]);
        var args = parts.Length > 1 ? parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0];
        // First throws when no overload fits; Execute reports that as a failed command.
        var method = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
            .First(m => m.Name == name && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length);
        var parameters = method.GetParameters();
        var values = parameters.Select((p, i) => i < args.Length ? Parse(args[i], p.ParameterType) : p.DefaultValue).ToArray();
        // Static methods get a null target. Instance methods run on the component found by
        // Instance, restricted to the named object when the target has a "Name/" prefix.
        method.Invoke(method.IsStatic ? null : Instance(type, target.Length > 1 ? target[0] : null), values);
    }

    // "drag x1 y1 x2 y2 [KeyCode...]" is a mouse drag across the world; "drag Name x y" a mouse drag of the named object
    // to that world point: it begins on the object, moves, stays while the physics steps, and ends there.
    static void Drag(string[] words)
    {
        // A numeric first word selects the coordinate form. Anything else is taken as a GameObject
        // name.
        if (float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out _))
        {
            MouseDrag(words);
            return;
        }

        // Parse finds the object by name and throws if no loaded object has that name.
        var dragged = (GameObject)Parse(words[0], typeof(GameObject));
        var to = new PointerEventData { position = new Vector2(Number(words[1]), Number(words[2])) };
        // The begin event carries the object's own transform position, so the drag starts on the
        // object.
        Engine.Send(dragged, "OnBeginDrag", new PointerEventData { position = dragged.transform.position });
        Engine.Send(dragged, "OnDrag", to);
        Engine.Run(0.1f);
        Engine.Send(dragged, "OnEndDrag", to);
        Engine.Step();
    }

    /// <summary>
    /// The value is everything after the first space, so string values may contain spaces. With no
    /// value, the empty string is parsed: a string field gets "", while numeric types throw.
    /// </summary>
    static void Set(string text)
    {
        var parts = text.Split(' ', 2);
        var (target, type, last) = Path(parts[0]);
        var value = parts.Length > 1 ? parts[1] : "";
        // The check is on the object that holds the member. So "Main.Config.Speed", whose holder
        // is the GameConfig, is refused.
        if (target is GameConfig)
        {
            Console.WriteLine("Refused: " + parts[0] + " is the build's config, set in GameConfig.json before building");
            return;
        }

        // Fields are tried first, including private and static ones. Properties are then looked up
        // with the default flags, which cover public ones only. A name that matches neither leaves
        // property null, and the call fails.
        var field = type.GetField(last, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
        if (field != null)
        {
            field.SetValue(target, Parse(value, field.FieldType));
            return;
        }

        var property = type.GetProperty(last);
        property.SetValue(target, Parse(value, property.PropertyType));
    }

    static object Get(string text)
    {
        var (target, type, last) = Path(text);
        return Get(target, type, last);
    }

    // The object that holds the last member of Type.member.member...; a static class holds its members itself.
    static (object, Type, string) Path(string text)
    {
        var named = text.Split('/'); // [object name/]Type.field...
        var path = named[named.Length - 1].Split('.');
        var type = GameType(path[0]);
        // Reflection shows a C# static class as both abstract and sealed. Such a class has no
        // instance, so target stays null and static members are read with null.
        object target = type.IsAbstract && type.IsSealed ? null : Instance(type, named.Length > 1 ? named[0] : null);
        for (int i = 1; i < path.Length - 1; i++)
        {
            target = Get(target, type, path[i]);
            // GetType gives the value's runtime type, so members declared by a subclass are found.
            // A null value partway along the path throws here.
            type = target.GetType();
        }

        return (target, type, path[path.Length - 1]);
    }

    static object Get(object target, Type type, string name)
    {
        var field = type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
        // A field wins over a property of the same name. If neither exists, GetProperty returns
        // null and GetValue throws.
        return field != null ? field.GetValue(target) : type.GetProperty(name).GetValue(target);
    }

    static (Type, string) Member(string text)
    {
        // Splitting at the last dot keeps namespaced types whole: "A.B.Type.Method" gives type
        // "A.B.Type" and method "Method". Text with no dot makes Substring throw.
        int dot = text.LastIndexOf('.');
        return (GameType(text.Substring(0, dot)), text.Substring(dot + 1));
    }

    static Type GameType(string name)
    {
        // First tries the full name in the assembly that holds Main. Failing that, it matches the
        // plain name against Unity's engine types, such as "Camera". If neither finds the type,
        // First throws.
        return typeof(Main).Assembly.GetType(name) ?? typeof(GameObject).Assembly.GetTypes().First(t => t.Name == name);
    }

    static object Instance(Type type, string name = null)
    {
        // Goes through the objects in the order Objects gives, active ones first. When a name is
        // given, only objects with that exact name count. Throws, naming the type, when no object
        // carries the component.
        return Objects().Where(go => name == null || go.name == name).Select(go => go.GetComponent(type)).FirstOrDefault(c => c != null)
               ?? throw new InvalidOperationException("No loaded " + type.Name);
    }

    static IEnumerable<GameObject> Objects()
    {
        // The true flag includes inactive objects. Active objects are listed before inactive ones,
        // so an active object wins over an inactive one with the same name.
        var all = Engine.Roots().SelectMany(root => root.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject).ToList();
        return all.Where(go => go.activeInHierarchy).Concat(all.Where(go => !go.activeInHierarchy));
    }

    /// <summary>
    /// GameObject and component arguments are given by object name. A component is taken from the
    /// first object with that name, giving null if that object lacks it. Enums match ignoring case.
    /// Everything else goes through Convert.ChangeType, so "1.5" becomes a float and "true" a bool.
    /// </summary>
    static object Parse(string text, Type type)
    {
        if (type == typeof(string))
        {
            return text;
        }

        if (type.IsEnum)
        {
            return Enum.Parse(type, text, true);
        }

        if (type == typeof(GameObject))
        {
            return Objects().First(go => go.name == text);
        }

        if (typeof(Component).IsAssignableFrom(type))
        {
            return Objects().First(go => go.name == text).GetComponent(type);
        }

        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    public static string Screen()
    {
        var text = new System.Text.StringBuilder("Screen (" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "):\n");
        foreach (var root in Engine.Roots())
        {
            Print(root.transform, 0, text);
        }

        return text.AppendLine().ToString();
    }

    static void Print(Transform t, int depth, System.Text.StringBuilder text)
    {
        // The check is on activeSelf, and the method returns before recursing. So an inactive
        // object and all its children are left out.
        if (!t.gameObject.activeSelf)
        {
            return;
        }

        var label = t.GetComponent<TMP_Text>();
        // Each level of depth indents the line by two spaces.
        text.Append(new string(' ', depth * 2)).Append(t.name);
        // Label text is shown only when the TMP_Text component is enabled and its text is not
        // empty.
        if (label != null && label.enabled && label.text != "")
        {
            text.Append(": ").Append(label.text);
        }

        var animator = t.GetComponent<Animator>();
        var parameters = animator != null ? Engine.Parameters(animator) : "";
        if (parameters != "")
        {
            text.Append(" [").Append(parameters).Append(']');
        }

        var scroll = t.GetComponent<UnityEngine.UI.ScrollRect>();
        if (scroll != null)
        {
            // The positions print with up to four decimals and the invariant culture: 0.5 gives
            // "0.5" and 1 gives "1".
            text.Append(string.Format(CultureInfo.InvariantCulture, " [scrolled {0:0.####}, {1:0.####}]", scroll.horizontalNormalizedPosition, scroll.verticalNormalizedPosition));
        }

        text.AppendLine();
        for (int i = 0; i < t.childCount; i++)
        {
            Print(t.GetChild(i), depth + 1, text);
        }
    }
}

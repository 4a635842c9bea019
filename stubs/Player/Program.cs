// Stand-in for Unity's player: it does the engine's part and no more. Scenes are not files here: a
// script builds the objects a scene holds, with the names and tags the game's scripts look up, and
// plays it. Usage: dotnet run --project stubs/Player -- FILE (or - for standard input).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reads a script line by line, skips blanks and # lines, and runs each line as a command against
/// Host: it builds objects and components by type name, sets members by reflection, drives frames,
/// input and scene loads, and prints objects or PlayerPrefs. An error ends only its own line, which
/// is reported by number, and PlayerPrefs are saved once the script ends.
/// </summary>
public static class Program {
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    static readonly Type[] types = typeof(GameObject).Assembly.GetTypes().Concat(typeof(MenuControl).Assembly.GetTypes()).ToArray();

    public static int Main(string[] args) {
        if (args.Length != 1) {
            Console.Error.WriteLine("usage: Player FILE (or - for standard input)");
            return 2;
        }
        TextReader script = args[0] == "-" ? Console.In : new StreamReader(args[0]);
        string line;
        for (int number = 1; (line = script.ReadLine()) != null; number++) {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) {
                continue;
            }
            try {
                Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            } catch (Exception e) {
                Console.WriteLine("line " + number + ": " + (e is TargetInvocationException ? e.InnerException : e).Message);
            }
        }
        PlayerPrefs.Save();
        return 0;
    }

    /// <summary>The words from index on, as written.</summary>
    static string Rest(string[] words, int index) => string.Join(" ", words.Skip(index));

    static void Run(string[] words) {
        switch (words[0]) {
            case "build":
                Host.buildScenes.Clear();
                Host.buildScenes.AddRange(words.Skip(1));
                break;
            case "scene":
                Host.LoadScene(words[1]);
                break;
            case "object":
                Build(words);
                break;
            case "set":
                Set(words[1], words[2], Rest(words, 3));
                break;
            case "frames":
                Host.Frames(int.Parse(words[1]));
                break;
            case "wait":
                Host.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "click":
                Host.Click(Find(words[1]));
                break;
            case "drag":
                Host.Drag(Find(words[1]), Find(words[2]));
                break;
            case "key":
                Host.PressKey(Enum.Parse<KeyCode>(words[1]));
                break;
            case "type":
                Find(words[1]).GetComponent<InputField>().text = Rest(words, 2);
                break;
            case "call":
                Find(words[1]).SendMessage(words[2], words.Length > 3 ? Rest(words, 3) : null);
                break;
            case "show":
                Show(Find(words[1]).transform, "");
                break;
            case "prefs":
                foreach (KeyValuePair<string, string> pref in PlayerPrefs.All.OrderBy(p => p.Key)) {
                    Console.WriteLine(pref.Key + " = " + pref.Value);
                }
                break;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
    }

    static Type TypeNamed(string name) => types.FirstOrDefault(t => t.Name == name) ?? throw new ArgumentException("no type " + name);

    /// <summary>object PATH [tag=TAG] [inactive] TYPE...</summary>
    static void Build(string[] words) {
        string path = words[1];
        int slash = path.LastIndexOf('/');
        GameObject gameObject = new GameObject(path.Substring(slash + 1));
        if (slash > 0) {
            gameObject.transform.SetParent(Find(path.Substring(0, slash)).transform);
        }
        foreach (string word in words.Skip(2)) {
            if (word.StartsWith("tag=")) {
                gameObject.tag = word.Substring(4);
            } else if (word == "inactive") {
                gameObject.SetActive(false);
            } else {
                gameObject.AddComponent(TypeNamed(word));
            }
        }
    }

    /// <summary>A name, or a path of names from a root, where #N is the N-th child.</summary>
    static GameObject Find(string path) {
        string[] parts = path.Split('/');
        GameObject found = Host.objects.Where(o => o.name == parts[0]).OrderBy(o => o.transform.parent != null).FirstOrDefault();
        foreach (string part in parts.Skip(1)) {
            Transform child = found == null ? null : part.StartsWith("#") ? found.transform.GetChild(int.Parse(part.Substring(1))) : found.transform.FindChild(part);
            found = child?.gameObject;
        }
        return found ?? throw new ArgumentException("no object " + path);
    }

    static Component ComponentOf(GameObject gameObject, Type type) {
        return gameObject.components.FirstOrDefault(type.IsInstanceOfType) ?? throw new ArgumentException(gameObject.name + " has no " + type.Name);
    }

    /// <summary>set OBJECT TYPE.MEMBER VALUE: a field or property of any visibility, as the inspector sets it.</summary>
    static void Set(string objectPath, string member, string value) {
        string[] parts = member.Split('.');
        object target = ComponentOf(Find(objectPath), TypeNamed(parts[0]));
        for (Type type = target.GetType(); type != null; type = type.BaseType) {
            FieldInfo field = type.GetField(parts[1], Members);
            PropertyInfo property = type.GetProperty(parts[1], Members);
            if (field != null) {
                field.SetValue(target, Value(value, field.FieldType));
                return;
            } else if (property != null) {
                property.SetValue(target, Value(value, property.PropertyType));
                return;
            }
        }
        throw new ArgumentException("no member " + member);
    }

    static object Value(string text, Type type) {
        if (type.IsArray) {
            string[] items = text.Split(',');
            Array array = Array.CreateInstance(type.GetElementType(), items.Length);
            for (int i = 0; i < items.Length; i++) {
                array.SetValue(Value(items[i].Trim(), type.GetElementType()), i);
            }
            return array;
        }
        if (type == typeof(Vector2) || type == typeof(Vector3)) {
            float[] v = text.Split(',').Select(n => float.Parse(n, CultureInfo.InvariantCulture)).Concat(new float[] { 0 }).ToArray();
            return type == typeof(Vector2) ? new Vector2(v[0], v[1]) : new Vector3(v[0], v[1], v[2]);
        }
        if (text.StartsWith("@")) {
            GameObject gameObject = Find(text.Substring(1));
            return type == typeof(GameObject) ? gameObject : ComponentOf(gameObject, type);
        }
        if (typeof(UnityEngine.Object).IsAssignableFrom(type)) {
            UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type);
            asset.name = text;
            return asset;
        }
        return type == typeof(string) ? text : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    /// <summary>The object, active or not, its components' state and its children, indented.</summary>
    static void Show(Transform transform, string indent) {
        GameObject gameObject = transform.gameObject;
        Console.WriteLine(indent + gameObject.name + (gameObject.activeSelf ? "" : " (inactive)") + (gameObject.tag == "Untagged" ? "" : " tag=" + gameObject.tag));
        foreach (Component component in gameObject.components) {
            string state = Describe(component);
            if (state != null) {
                Console.WriteLine(indent + "  " + component.GetType().Name + ": " + state);
            }
        }
        foreach (Transform child in transform) {
            Show(child, indent + "  ");
        }
    }

    static string Describe(Component component) {
        switch (component) {
            case Transform transform:
                return transform.position.Equals(Vector3.zero) ? null : "position " + transform.position;
            case Animator animator:
                return string.Concat(animator.integers.Select(p => p.Key + "=" + p.Value + " ").Concat(animator.bools.Select(p => p.Key + "=" + p.Value + " ")))
                    + "triggers [" + string.Join(", ", animator.triggers) + "] state " + (animator.state ?? "-") + (animator.stopped ? " (stopped)" : "");
            case Text text:
                return "\"" + text.text + "\"" + (text.enabled ? "" : " (disabled)");
            case Button button:
                return "interactable " + button.interactable + ", enabled " + button.enabled;
            case Image image:
                return "sprite " + (image.sprite == null ? "-" : image.sprite.name) + (image.enabled ? "" : " (disabled)");
            case InputField inputField:
                return "\"" + inputField.text + "\"" + (inputField.enabled ? "" : " (disabled)");
            case CanvasGroup group:
                return "alpha " + group.alpha + ", blocksRaycasts " + group.blocksRaycasts + ", interactable " + group.interactable;
            case Slider slider:
                return "value " + slider.value;
            case SpriteRenderer spriteRenderer:
                return "color " + spriteRenderer.color;
            default:
                return null;
        }
    }
}

/*
 * Drives the game from standard input as a text script. Main starts the engine, then hands each
 * line to Do until input ends or a quit is requested. Do splits the line into a verb and its
 * remainder and acts on UI objects found through Engine.Find. It then runs one frame so the
 * command takes effect; key and wait run their own frames and return early. Dialogs are answered
 * from the same input through DialogAnswer, so a dialog's reply is the next line read.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The user's input as typed commands, one a line; after each, at least one frame runs.
/// </summary>
public static class Host
{
    /// <summary>Answers a file or folder dialog: prints its title and takes the next input line.</summary>
    public static Func<string, string> DialogAnswer = title =>
    {
        Console.WriteLine(title);
        // At the end of input ReadLine gives null, which becomes an empty answer.
        return Console.ReadLine() ?? "";
    };

    /// <summary>Registers the scenes and loads the first, as the player does at its start.</summary>
    public static void Start()
    {
        Engine.Reset();
        Version v = typeof(Host).Assembly.GetName().Version;
        Application.version = v.Major + "." + v.Minor + "." + v.Build;
        Scenes.Register();
        Dialogs.Install();
        Engine.Start();
        // One frame runs before the first command is read, so the first scene is in place when the
        // script starts.
        Engine.Frame();
    }

    public static void Main(string[] args)
    {
        // Numbers in the script are parsed, and in output formatted, the same way on every
        // machine: "0.5" is always one half.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Start();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            Do(line);
        // Quits when input runs out, unless a command has already quit.
        if (!Engine.QuitRequested)
            Application.Quit();
    }

    public static void Do(string line)
    {
        line = line.Trim();
        int space = line.IndexOf(' ');
        string verb = space < 0 ? line : line.Substring(0, space);
        // "  click   creatok " gives the verb "click" and the remainder "creatok".
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        switch (verb)
        {
            case "click":
                Click(rest);
                break;
            case "set":
                Set(rest);
                break;
            case "key":
                Key(rest);
                // Key runs its own three frames, so Do's closing frame is skipped.
                return;
            case "mouse":
                string[] xy = rest.Split(' ');
                // "mouse 100 200" holds the button down at (100, 200) for one frame and then
                // releases it where the pointer is; Do's closing frame then runs with the button
                // up.
                Input.Mouse(true, float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
                Engine.Frame();
                Input.Mouse(false, Input.mousePosition.x, Input.mousePosition.y);
                break;
            case "gui":
                Engine.GuiClick = rest;
                break;
            case "wait":
                // Engine.Run covers the waiting, so no extra frame follows.
                Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                return;
            case "show":
                Show(Find(rest, false), "");
                break;
            case "list":
                // Lists only objects that are active in the hierarchy and would react to a click,
                // as full paths from the root.
                foreach (GameObject go in Engine.Objects().Where(g => g.activeInHierarchy && TakesInput(g)))
                    Console.WriteLine(PathOf(go));
                break;
            case "quit":
                Application.Quit();
                return;
            case "":
                break;
            default:
                Console.WriteLine("unknown command: " + verb);
                break;
        }
        // After a quit no further frame runs.
        if (!Engine.QuitRequested)
            Engine.Frame();
    }

    static GameObject Find(string name, bool activeOnly)
    {
        GameObject go = Engine.Find(name, activeOnly);
        if (go == null)
            Console.WriteLine("no such object: " + name);
        return go;
    }

    static void Click(string name)
    {
        GameObject go = Find(name, true);
        if (go == null)
            return;
        Button b = go.GetComponent<Button>();
        if (b != null)
        {
            // A disabled or non-interactable button is reported and not pressed.
            if (b.interactable && b.enabled)
                b.onClick.Invoke();
            else
                Console.WriteLine("not interactable: " + name);
            return;
        }
        // An object with no Button is clicked by calling OnMouseUpAsButton, public or private, on
        // each of its MonoBehaviours that declares one.
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = mb.GetType().GetMethod("OnMouseUpAsButton", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null)
                m.Invoke(mb, null);
        }
    }

    static void Set(string rest)
    {
        // The name is the shortest start of the line that names an object; the rest is the value.
        string name = rest, value = "";
        // "set inputname My film" tries "inputname" first; if an active object has that name, the
        // value is "My film". If no start of the line matches, the whole line is the name and the
        // value is empty.
        for (int split = rest.IndexOf(' '); split >= 0; split = rest.IndexOf(' ', split + 1))
        {
            if (Engine.Find(rest.Substring(0, split), true) != null)
            {
                name = rest.Substring(0, split);
                value = rest.Substring(split + 1);
                break;
            }
        }
        GameObject go = Find(name, true);
        if (go == null)
            return;
        // Only the first of these component kinds found is set. An InputField also fires
        // onEndEdit, as if typing had finished.
        if (go.GetComponent<InputField>() is InputField field)
        {
            field.text = value;
            field.onEndEdit.Invoke(value);
        }
        else if (go.GetComponent<Dropdown>() is Dropdown drop)
            drop.value = int.Parse(value);
        else if (go.GetComponent<Slider>() is Slider slider)
            slider.value = float.Parse(value, CultureInfo.InvariantCulture);
        else if (go.GetComponent<Toggle>() is Toggle toggle)
            toggle.isOn = value == "on";
        else if (go.GetComponent<Text>() is Text text)
            text.text = value;
    }

    static void Key(string keys)
    {
        // Key names are matched without regard to case: "leftcontrol+s" presses LeftControl and S.
        KeyCode[] codes = keys.Split('+').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k.Trim(), true)).ToArray();
        foreach (KeyCode k in codes)
            Input.Press(k);
        Engine.Frame();
        // The last key is released first while the others stay held, one frame apart: press all,
        // frame, release S, frame, release LeftControl, frame.
        Input.Release(codes[codes.Length - 1]);
        Engine.Frame();
        foreach (KeyCode k in codes.Take(codes.Length - 1))
            Input.Release(k);
        Engine.Frame();
    }

    static bool TakesInput(GameObject go)
    {
        return go.GetComponent<Selectable>() != null
            || go.GetComponents<MonoBehaviour>().Any(m => m.GetType().GetMethod("OnMouseUpAsButton", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null);
    }

    static string PathOf(GameObject go)
    {
        // Builds the path from the root down, for example "Startuimanger/creatproui/inputname".
        return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
    }

    /// <summary>Prints the texts, values and states of an object and its children.</summary>
    static void Show(GameObject go, string indent)
    {
        if (go == null)
            return;
        // Inactive objects are printed too, marked as hidden.
        string state = go.activeInHierarchy ? "" : " (hidden)";
        foreach (Component c in go.GetComponents<Component>())
        {
            switch (c)
            {
                case Text t:
                    state += " text=\"" + t.text + "\"" + (t.font != null ? " font=" + t.font.name : "");
                    break;
                case InputField f:
                    state += " input=\"" + f.text + "\"";
                    break;
                case Dropdown d:
                    state += " index=" + d.value;
                    break;
                case Slider s:
                    state += " value=" + s.value.ToString(CultureInfo.InvariantCulture) + "/" + s.maxValue.ToString(CultureInfo.InvariantCulture);
                    break;
                case Toggle tg:
                    state += tg.isOn ? " on" : " off";
                    break;
                case Button b:
                    state += b.interactable ? " button" : " button (off)";
                    break;
                case RawImage r:
                    // A texture without a name is shown by its size, such as "2x2".
                    state += " texture=" + (r.texture == null ? "none" : r.texture.name ?? (r.texture.width + "x" + r.texture.height));
                    break;
                case Image i:
                    state += " fill=" + i.fillAmount.ToString(CultureInfo.InvariantCulture) + (i.sprite != null ? " sprite=" + i.sprite.name : "");
                    break;
            }
        }
        Console.WriteLine(indent + go.name + state);
        // Children are printed two spaces deeper than their parent.
        foreach (Transform child in go.transform)
            Show(child.gameObject, indent + "  ");
    }
}

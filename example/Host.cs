// The host: plays Unity's part for the game. It builds the scene the code loads (from Scenes' table), steps frames
// and carries out a player's typed commands, printing what a player would see.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class Host
{
    static readonly Assembly game = typeof(MainMenuManager).Assembly;
    int errorsShown;

    public Host(string firstScene = "mainMenu")
    {
        Engine.Reset();
        Engine.SceneBuilder ??= Scenes.Build; // unless the tests set their own
        UnityEngine.SceneManagement.SceneManager.LoadScene(firstScene);
        Engine.Step();
        Engine.Step();
    }

    public static Type Find(string name) => game.GetType(name) ?? typeof(Object).Assembly.GetTypes().FirstOrDefault(t => t.Name == name);

    // Carries out one command line and returns what it prints.
    public string Do(string line)
    {
        var w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return "";
        var o = new StringBuilder();
        try
        {
            switch (w[0])
            {
                case "press": Press(w, o); Engine.Step(); break;
                case "wait": Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
                case "key":
                    var k = Enum.Parse<KeyCode>(w[1]);
                    Input.SetKey(k, true); Engine.Step(); Input.SetKey(k, false); Engine.Step(); break;
                case "axis":
                    Input.SetAxis("Horizontal", float.Parse(w[1], CultureInfo.InvariantCulture));
                    Input.SetAxis("Vertical", float.Parse(w[2], CultureInfo.InvariantCulture));
                    Engine.Step(); break;
                case "screen": Screen(o); break;
                case "pref":
                    o.AppendLine(w[1] + " = " + (!PlayerPrefs.HasKey(w[1]) ? "(none)" : PlayerPrefs.GetString(w[1], null)
                        ?? (PlayerPrefs.GetFloat(w[1], float.NaN) is float f && !float.IsNaN(f) ? f.ToString(CultureInfo.InvariantCulture) : PlayerPrefs.GetInt(w[1]).ToString())));
                    break;
                case "find":
                    foreach (var c in Object.FindObjectsOfType(Find(w[1])).Cast<Component>())
                        o.AppendLine(c.name + " " + c.transform.position);
                    break;
                case "quit": Application.Quit(); break;
                default: o.AppendLine("unknown command: " + w[0]); break;
            }
        }
        catch (Exception e) { o.AppendLine("error: " + (e is TargetInvocationException t ? t.InnerException : e).Message); }
        for (; errorsShown < Engine.Errors.Count; errorsShown++) o.AppendLine("exception: " + Engine.Errors[errorsShown]);
        return o.ToString();
    }

    // press <Component>.<Method> [arg] [@objectName]
    static void Press(string[] w, StringBuilder o)
    {
        var dot = w[1].LastIndexOf('.');
        var type = Find(w[1].Substring(0, dot));
        var at = w.FirstOrDefault(a => a.StartsWith("@"));
        GameObject pressed = null;
        if (at != null)
        {
            // A player can't press a hidden or greyed-out button.
            pressed = GameObject.Find(at.Substring(1));
            if (!pressed || pressed.GetComponent<Selectable>() is Selectable b && !b.interactable) { o.AppendLine(at.Substring(1) + " can't be pressed"); return; }
            EventSystem.current.SetSelectedGameObject(pressed);
        }
        // The handler's object: the pressed one's own (a row's button under its row), else the first active one.
        Object target = null;
        for (var t = pressed ? pressed.transform : null; type != null && t && !target; t = t.parent) target = t.GetComponent(type);
        if (type != null && !target) target = Object.FindObjectOfType(type);
        if (!target) { o.AppendLine("no active " + w[1].Substring(0, dot)); return; }
        var args = w.Skip(2).Where(a => !a.StartsWith("@")).ToArray();
        var m = type.GetMethods().FirstOrDefault(x => x.Name == w[1].Substring(dot + 1) && x.GetParameters().Length == args.Length);
        if (m == null) { o.AppendLine("no handler " + w[1]); return; }
        var ps = m.GetParameters();
        m.Invoke(target, args.Select((a, i) => ps[i].ParameterType == typeof(string) ? a : Convert.ChangeType(a, ps[i].ParameterType, CultureInfo.InvariantCulture)).ToArray());
    }

    static void Screen(StringBuilder o)
    {
        o.AppendLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        foreach (var t in Object.FindObjectsOfType<Text>())
            if (!string.IsNullOrEmpty(t.text)) o.AppendLine("  " + t.name + ": " + t.text.Replace("\n", " / "));
    }
}

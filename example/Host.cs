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
                    // A key, or one of the virtual buttons ("Cancel", "Jump") the code reads with Input.GetButtonDown:
                    // "down" holds it until "up", none taps it.
                    bool isKey = Enum.TryParse<KeyCode>(w[1], out var k);
                    foreach (bool down in w.Length > 2 ? new[] { w[2] == "down" } : new[] { true, false })
                    {
                        if (isKey) Input.SetKey(k, down); else Input.SetButton(w[1], down);
                        Engine.Step();
                    }
                    break;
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

    // press <control> [value]: what a player touches, when it is shown and not greyed out: a Button runs its onClick, a
    // Toggle or Slider takes the value (a toggle without one flips) and runs its onValueChanged.
    static void Press(string[] w, StringBuilder o)
    {
        var named = Object.FindObjectsOfType<Selectable>(true).Where(s => s.name == w[1]).ToArray();
        var c = named.FirstOrDefault(s => s.IsActive() && s.interactable) ?? named.FirstOrDefault(s => s.IsActive()) ?? named.FirstOrDefault();
        if (!c) o.AppendLine("no control " + w[1]);
        else if (!c.IsActive()) o.AppendLine(w[1] + " is hidden");
        else if (!c.interactable) o.AppendLine(w[1] + " is greyed out");
        else
        {
            EventSystem.current.SetSelectedGameObject(c.gameObject);
            if (c is Toggle t) t.isOn = w.Length > 2 ? bool.Parse(w[2]) : !t.isOn;
            else if (c is Slider s) s.value = float.Parse(w[2], CultureInfo.InvariantCulture);
            else ((Button)c).onClick.Invoke();
        }
    }

    static void Screen(StringBuilder o)
    {
        o.AppendLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        foreach (var t in Object.FindObjectsOfType<Text>())
            if (!string.IsNullOrEmpty(t.text)) o.AppendLine("  " + t.name + ": " + t.text.Replace("\n", " / "));
        // What can be pressed, greyed-out controls in brackets.
        o.AppendLine("  controls: " + string.Join(" ", Object.FindObjectsOfType<Selectable>().Select(c => c.interactable ? c.name : "(" + c.name + ")")));
    }
}

// The start: does Unity's part for the scripts. Loads a placeholder scene, then reads commands,
// one a line, until `quit` or the end of its input (see README.md).
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Player
{
    public static void Main(string[] args)
    {
        // Runs before the first scene is loaded, so the prefs file is set before any scene script
        // can read PlayerPrefs.
        Host.SetPrefsFile("playerprefs.txt");
        Scenes.Load(args.Length > 0 ? args[0] : "UI-Scene");
        string line;
        // QuitRequested is checked before each read, so a quit raised during the previous command
        // ends the loop without waiting for another line.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Only spaces separate words, and empty entries are dropped, so "mouse  10   20" gives
            // the three words mouse, 10 and 20. A tab is not a separator.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            try
            {
                // Sits inside the try only to leave the loop. Any other first word goes to
                // Execute.
                if (words[0] == "quit") break;
                Execute(words);
            }
            catch (Exception e)
            {
                // The command is abandoned and the loop reads on. For example, "mouse 10" with no
                // second number prints an IndexOutOfRangeException.
                Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
            }
        }
    }

    /// <summary>
    /// Dispatches on the first word. A word a case needs but that is missing throws
    /// IndexOutOfRangeException, which Main reports.
    /// </summary>
    static void Execute(string[] w)
    {
        // Invariant culture means "0.5" parses the same on every machine locale, while "0,5"
        // throws FormatException.
        float Num(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w[0])
        {
            // Enum.Parse takes a KeyCode member name, case-sensitively, such as "Space", and also
            // accepts a numeric string.
            case "key": Host.PressKey(Enum.Parse<KeyCode>(w[1])); break;
            case "keyup": Host.ReleaseKey(Enum.Parse<KeyCode>(w[1])); break;
            case "mouse": Host.MoveMouse(Num(1), Num(2)); break;
            case "mousedown": Host.MouseDown(); break;
            case "mouseup": Host.MouseUp(); break;
            case "wait": Host.Run(Num(1)); break;
            case "load": Scenes.Load(w[1]); break;
            case "show": Show(Find(w[1])); break;
            // Each call appends a new product, and an SKU already in the list is added again.
            case "product": AndroidInAppPurchaseManager.Client.Inventory.Products.Add(new GoogleProductTemplate { SKU = w[1], LocalizedPrice = w[2] }); break;
            // The score must parse as a long. It is reported under the fixed id string with no
            // callback.
            case "score": Social.ReportScore(long.Parse(w[1], CultureInfo.InvariantCulture), "LEADERBOARD_ID", null); break;
            // Any other first word is taken as an object name, the second as a method and the
            // third as an optional argument. Words after the third are ignored.
            default: Call(Find(w[0]), w[1], w.Length > 2 ? w[2] : null); break;
        }
    }

    /// <summary>
    /// Turns a missing object into an exception, so Main prints its message instead of a later
    /// NullReferenceException.
    /// </summary>
    static GameObject Find(string name) => Host.Find(name) ?? throw new ArgumentException("no object named " + name);

    /// <summary>Calls METHOD on the GameObject itself, else on its scripts, as a UI button or an animation event does.</summary>
    static void Call(GameObject g, string method, string arg)
    {
        // Takes the first public GameObject method whose name and parameter count match. For
        // example, "Door SetActive false" finds SetActive(bool), and ChangeType turns "false" into
        // a bool.
        var m = typeof(GameObject).GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
        if (m != null) m.Invoke(g, arg == null ? null : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) });
        else g.SendMessage(method, arg);
    }

    static void Show(GameObject g)
    {
        Console.WriteLine(g.name + " active " + g.activeSelf + " (in hierarchy " + g.activeInHierarchy + ") position " + g.transform.position + " rotation " + g.transform.eulerAngles);
        // The Transform is skipped because position and rotation are already on the first line.
        foreach (var c in g.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            Console.WriteLine("  " + c.GetType().Name);
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
            foreach (var f in c.GetType().GetFields(flags))
                Console.WriteLine("    " + f.Name + " = " + Describe(f.GetValue(c)));
            // Properties with index parameters are left out, as they cannot be read without an
            // index, and so are those declared by Component or UnityEngine.Object themselves.
            foreach (var p in c.GetType().GetProperties(flags).Where(p => p.GetIndexParameters().Length == 0 && p.DeclaringType != typeof(Component) && p.DeclaringType != typeof(UnityEngine.Object)))
                Console.WriteLine("    " + p.Name + " = " + Describe(p.GetValue(c)));
        }
    }

    /// <summary>
    /// A collection such as an array prints only its count, so an array of 11 sprites prints
    /// "[11]". A Unity object that compares equal to null through Unity's own == prints "null".
    /// </summary>
    static string Describe(object v) => v is ICollection list && !(v is string) ? "[" + list.Count + "]" : v is UnityEngine.Object o && o == null ? "null" : v?.ToString() ?? "null";
}

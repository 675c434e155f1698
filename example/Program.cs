// The host: does what the Unity player does around the scripts. It registers the scenes, loads the menu,
// steps the frames and turns typed commands (one a line on standard input) into what a player would do:
//   show            print the screen: the active objects as an indented tree
//   tap PATH        tap a button, e.g. `tap btnPlay`, `tap pShop/pContain/btnPlay`, `tap line(Clone)[3]`
//   wait SECONDS    let the game run that long
//   offline/online  cut or restore the internet connection
//   add COMPONENT   drop a script of the game on a new object, e.g. `add ExportData`
//   quit            end (also at end of input); PlayerPrefs are saved as Unity does at quit
// Usage: Example [--prefs DIR]   (DIR keeps the PlayerPrefs; default: "prefs" beside the binaries)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    static int Main(string[] args)
    {
        string prefs = Path.Combine(AppContext.BaseDirectory, "prefs");
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
            else
            {
                Console.Error.WriteLine("usage: Example [--prefs DIR]");
                return 2;
            }
        }
        EngineHost.PersistentDataPath = prefs;

        Scenes.Register();
        EngineHost.LoadScene("MenuScene");
        EngineHost.Step();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (line == "quit") break;
            Run(line);
        }
        EngineHost.Quit();
        return 0;
    }

    public static void Run(string line)
    {
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
        switch (command)
        {
            case "show": Show(); break;
            case "tap": Tap(arg); break;
            case "wait":
                float seconds;
                if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) EngineHost.Wait(seconds);
                else Console.WriteLine("usage: wait SECONDS");
                break;
            case "offline": EngineHost.Online = false; break;
            case "online": EngineHost.Online = true; break;
            case "add": Add(arg); break;
            default: Console.WriteLine("unknown command: " + command); break;
        }
    }

    // ---------------- show ----------------

    static void Show()
    {
        foreach (var root in Scenes.Roots.ToArray())
            if (root != null) Print(root, 0);
    }

    static void Print(GameObject go, int depth)
    {
        // A stick's own image is told by the stick's 1/0.
        if (!go.activeSelf || (go.transform.parent != null && go.transform.parent.GetComponent<LineController>() != null)) return;
        var line = new StringBuilder(new string(' ', 2 * depth)).Append(go.name);
        var text = go.GetComponent<Text>();
        if (text != null) line.Append(" \"").Append((text.text ?? "").Replace("\n", "\\n")).Append('"');
        var image = go.GetComponent<Image>();
        if (image != null && image.color.a > 0 && image.sprite != null && !string.IsNullOrEmpty(image.sprite.name))
            line.Append(' ').Append(image.sprite.name);
        var stick = go.GetComponent<LineController>();
        var button = go.GetComponent<Button>();
        if (button != null && (stick != null || go.name.StartsWith("btn")))
            line.Append(button.interactable ? " [button]" : " [button off]");
        if (stick != null) line.Append(stick.Active ? " 1" : " 0");
        Console.WriteLine(line);
        foreach (Transform child in go.transform) Print(child.gameObject, depth + 1);
    }

    // ---------------- tap ----------------

    static void Tap(string path)
    {
        if (path.Length == 0)
        {
            Console.WriteLine("usage: tap PATH");
            return;
        }
        // Looked for among the active objects; if only an inactive one has that path, the tap misses it.
        var target = Resolve(path, true) ?? Resolve(path, false);
        if (target == null) { Console.WriteLine("ignored: not found"); return; }
        var button = target.GetComponent<Button>();
        if (!target.activeInHierarchy) { Console.WriteLine("ignored: inactive"); return; }
        if (button == null) { Console.WriteLine("ignored: not a button"); return; }
        if (!button.interactable) { Console.WriteLine("ignored: not interactable"); return; }
        var events = UnityEngine.Object.FindObjectOfType<EventSystem>();
        if (events == null || !events.enabled) { Console.WriteLine("ignored: input blocked"); return; }
        button.onClick.Invoke();
        EngineHost.Step();
    }

    /// <summary>
    /// PATH is names joined by '/': the first is looked for anywhere (depth first, in drawing order), each
    /// next one among the children of the previous. NAME[n] takes the n-th (from 0) sibling of that name.
    /// </summary>
    static GameObject Resolve(string path, bool activeOnly)
    {
        GameObject current = null;
        foreach (string segment in path.Split('/'))
        {
            string name = segment;
            int index = 0;
            int open = segment.LastIndexOf('[');
            if (open > 0 && segment.EndsWith("]") && int.TryParse(segment.Substring(open + 1, segment.Length - open - 2), out index))
                name = segment.Substring(0, open);
            else index = 0;

            IEnumerable<GameObject> siblings;
            if (current == null)
            {
                var first = Scenes.Roots.Where(r => r != null).SelectMany(r => Walk(r, activeOnly)).FirstOrDefault(g => g.name == name);
                if (first == null) return null;
                var parent = first.transform.parent;
                siblings = parent == null ? Scenes.Roots.Where(r => r != null) : Children(parent);
            }
            else siblings = Children(current.transform);

            current = siblings.Where(g => g.name == name && (!activeOnly || g.activeSelf)).ElementAtOrDefault(index);
            if (current == null) return null;
        }
        return current;
    }

    static IEnumerable<GameObject> Children(Transform parent)
    {
        foreach (Transform child in parent) yield return child.gameObject;
    }

    static IEnumerable<GameObject> Walk(GameObject go, bool activeOnly)
    {
        if (activeOnly && !go.activeSelf) yield break;
        yield return go;
        foreach (var child in Children(go.transform).ToList())
            foreach (var g in Walk(child, activeOnly)) yield return g;
    }

    // ---------------- add ----------------

    static void Add(string name)
    {
        var type = typeof(ContainerController).Assembly.GetTypes().FirstOrDefault(t =>
            (t.Name == name || t.FullName == name) && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition);
        if (type == null)
        {
            Console.WriteLine("unknown component: " + name);
            return;
        }
        var go = new GameObject(type.Name);
        Scenes.Roots.Add(go);
        go.AddComponent(type);
        EngineHost.Step();
    }
}

/*
 * Turns text commands into the actions a person would take on the built scene and prints what
 * results. Execute splits a line into a verb and its argument and looks objects up by the tail of
 * their hierarchy path through Find. Clicks, drags and typing first pass through Refused, so a
 * blocked control prints a reason instead of acting. Time moves only through Wait, which advances
 * SceneRunner one frame at a time and sleeps 16 ms per frame in real-time mode.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The commands a run is driven by (click, drag, type, key, wait, call, show, screen, prefs, quit),
/// as a person would use the scene. The example paces frames at real time; tests don't wait.
/// </summary>
public class Host
{
    public readonly Ui_Manager Ui;
    readonly TextWriter output;
    readonly bool realTime;

    public Host(Ui_Manager ui, TextWriter output, bool realTime)
    {
        Ui = ui;
        this.output = output;
        this.realTime = realTime;
    }

    /// <summary>Runs one command line; false once the program should end.</summary>
    public bool Execute(string line)
    {
        // Split(' ', 2) keeps everything after the first space as a single argument, so "type Name
        // some text" keeps its spaces; an empty line gives an empty verb and does nothing.
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
        switch (words[0])
        {
            case "": break;
            // Click uses only the first path even when several are given; drag keeps them all and
            // sends enter events over the later ones.
            case "click": Press(rest.Split('|').Select(p => p.Trim()).Take(1).ToArray(), true); break;
            case "drag": Press(rest.Split('|').Select(p => p.Trim()).ToArray(), false); break;
            case "type":
                string[] parts = rest.Split(' ', 2);
                GameObject field = Find(parts[0]);
                if (Refused(field)) break;
                // Typing replaces the whole text, and a field name with no text after it clears
                // the field.
                field.GetComponent<InputField>().text = parts.Length > 1 ? parts[1] : string.Empty;
                break;
            case "key":
                // Key names are parsed as KeyCode members with case-sensitive matching, and then
                // one frame runs.
                SceneRunner.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest));
                Wait(1);
                break;
            // Seconds become frames at 60 per second: "wait 0.5" runs 30 frames, and "wait 0.01"
            // rounds 0.6 up to 1 frame.
            case "wait": Wait((int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) * 60)); break;
            case "call": Call(rest); break;
            case "show": output.WriteLine(Show(Find(rest))); break;
            case "screen": Screen(); break;
            case "prefs":
                foreach (KeyValuePair<string, string> kv in PlayerPrefs.All) output.WriteLine(kv.Key + " = " + kv.Value);
                break;
            // Quit saves the prefs and returns false at once; every other command returns false
            // only when SceneRunner has recorded a quit.
            case "quit": PlayerPrefs.Save(); return false;
            default: output.WriteLine("unknown command: " + words[0]); break;
        }
        return !SceneRunner.QuitRequested;
    }

    public void Wait(int frames)
    {
        // Stops early once a quit is requested, so a long wait ends together with the program.
        for (int i = 0; i < frames && !SceneRunner.QuitRequested; i++)
        {
            SceneRunner.Frame();
            if (realTime) Thread.Sleep(16);
        }
    }

    /// <summary>The object whose path in the hierarchy ends with the given path.</summary>
    public GameObject Find(string path)
    {
        // Roots are searched in order and their children depth-first, so the first match wins:
        // "Label" returns the first object named Label anywhere. When nothing matches, an
        // ArgumentException is thrown.
        foreach (GameObject root in SceneRunner.Roots.ToList())
        {
            GameObject found = Find(root.transform, root.name, path);
            if (found != null) return found;
        }
        throw new ArgumentException("no object at " + path);
    }

    static GameObject Find(Transform t, string full, string path)
    {
        // A match is either the whole path or a tail of it that starts at a slash: "Panel/Title"
        // matches "Canvas/Panel/Title" but not "Canvas/SubPanel/Title".
        if (full == path || full.EndsWith("/" + path)) return t.gameObject;
        foreach (Transform child in t)
        {
            GameObject found = Find(child, full + "/" + child.name, path);
            if (found != null) return found;
        }
        return null;
    }

    // What stops a tap: an inactive object, a disabled canvas, a canvas group that takes no
    // input, or a control that is not interactable.
    bool Refused(GameObject go)
    {
        // Checks the object itself, then walks up through each ancestor, and finally checks the
        // control's own interactable flag. The first reason found stops the walk, is printed, and
        // makes the method return true.
        string reason = null;
        if (!go.activeInHierarchy) reason = go.name + " is inactive";
        bool groups = true;
        for (Transform t = go.transform; reason == null && t != null; t = t.parent)
        {
            Canvas canvas = t.GetComponent<Canvas>();
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (canvas != null && !canvas.enabled) reason = "canvas " + t.name + " is disabled";
            else if (groups && group != null && (!group.interactable || !group.blocksRaycasts)) reason = "canvas group " + t.name + " takes no input";
            // Above a group that ignores parent groups, CanvasGroups no longer block, but disabled
            // canvases still do; the ignoring group itself has already been checked.
            if (group != null && group.ignoreParentGroups) groups = false;
        }
        Selectable selectable = go.GetComponent<Selectable>();
        if (reason == null && selectable != null && !selectable.interactable) reason = go.name + " is not interactable";
        if (reason != null) output.WriteLine("refused: " + reason);
        return reason != null;
    }

    void Press(string[] paths, bool click)
    {
        // Every target is checked first, and if any one is refused, no event is sent at all.
        GameObject[] targets = paths.Select(Find).ToArray();
        if (targets.Any(Refused)) return;
        var data = new PointerEventData();
        // Pointer down on the first target, then enter on each later target in order, then up on
        // the first target again; a drag therefore passes over the squares in the order given.
        foreach (IPointerDownHandler h in targets[0].GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
        foreach (GameObject next in targets.Skip(1))
            foreach (IPointerEnterHandler h in next.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(data);
        foreach (IPointerUpHandler h in targets[0].GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
        if (!click) return;
        // Only a click invokes onClick and turns a Toggle on; a click never turns a toggle off.
        targets[0].GetComponent<Button>()?.onClick.Invoke();
        Toggle toggle = targets[0].GetComponent<Toggle>();
        if (toggle != null) toggle.isOn = true;
    }

    void Call(string rest)
    {
        // Picks the first public instance method of Ui_Manager with that name whose parameter
        // count fits the words given; a parameterless method is chosen only when no arguments
        // follow. The last parameter takes all remaining words joined by spaces, so "call Foo 3
        // some text" passes 3 and "some text". When no method matches, First throws.
        string[] words = rest.Split(' ');
        MethodInfo method = typeof(Ui_Manager).GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .First(m => m.Name == words[0] && m.GetParameters().Length <= words.Length - 1 && (m.GetParameters().Length > 0 || words.Length == 1));
        ParameterInfo[] ps = method.GetParameters();
        object[] args = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
        {
            string word = i == ps.Length - 1 ? string.Join(" ", words.Skip(i + 1)) : words[i + 1];
            Type type = ps[i].ParameterType;
            // Enums are parsed by member name; every other type is converted with the invariant
            // culture, so decimals use a dot.
            args[i] = type.IsEnum ? Enum.Parse(type, word) : Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
        }
        object result = method.Invoke(Ui, args);
        // Only non-void results are printed, and a null result prints an empty line.
        if (method.ReturnType != typeof(void)) output.WriteLine(result);
    }

    /// <summary>
    /// Builds one line for an object: its name and active state, then one part for each UI
    /// component it carries. Alpha prints with at most two decimals, so a value of 0.5 shows as 0.5
    /// and 1 shows as 1.
    /// </summary>
    public static string Show(GameObject go)
    {
        var parts = new List<string> { go.name + ":", "active=" + go.activeInHierarchy };
        Text text = go.GetComponent<Text>();
        Image image = go.GetComponent<Image>();
        Selectable selectable = go.GetComponent<Selectable>();
        CanvasGroup group = go.GetComponent<CanvasGroup>();
        if (text != null) parts.Add("text=\"" + text.text + "\" color=" + text.color);
        if (image != null) parts.Add("sprite=" + (image.sprite != null ? image.sprite.name : "none") + " color=" + image.color);
        if (selectable != null) parts.Add("interactable=" + selectable.interactable);
        if (selectable is Toggle toggle) parts.Add("on=" + toggle.isOn);
        if (selectable is InputField field) parts.Add("text=\"" + field.text + "\"");
        if (group != null) parts.Add("alpha=" + group.alpha.ToString("0.##", CultureInfo.InvariantCulture) + " groupInteractable=" + group.interactable);
        return string.Join(" ", parts);
    }

    /// <summary>Which screen is open, then each enabled canvas with the texts it shows.</summary>
    void Screen()
    {
        output.WriteLine("screen: " + Ui.whichGuiIsOpen);
        // Each text is listed only under its nearest Canvas, so nested canvases do not repeat it;
        // empty texts, and texts under a zero-alpha group or a disabled canvas, are skipped.
        foreach (Canvas canvas in SceneRunner.Roots.SelectMany(r => r.GetComponentsInChildren<Canvas>()).Where(c => c.enabled))
        {
            IEnumerable<string> texts = canvas.gameObject.GetComponentsInChildren<Text>()
                .Where(t => t.text != string.Empty && NearestCanvas(t.transform) == canvas && Visible(t.transform))
                .Select(t => t.text);
            output.WriteLine("[" + canvas.name + "] " + string.Join(" | ", texts));
        }
    }

    static Canvas NearestCanvas(Transform t)
    {
        while (t.GetComponent<Canvas>() == null) t = t.parent;
        return t.GetComponent<Canvas>();
    }

    /// <summary>
    /// Walks up to the root; any CanvasGroup with alpha at or below zero, or any disabled Canvas,
    /// hides the text.
    /// </summary>
    static bool Visible(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0) return false;
            if (t.GetComponent<Canvas>() != null && !t.GetComponent<Canvas>().enabled) return false;
        }
        return true;
    }
}

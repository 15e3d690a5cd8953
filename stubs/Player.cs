// Stand-in for the Unity player: wakes the scene the start built, then takes a player's commands (one a
// line) from a text stream, drives the pointer, keys and controls, runs the frames and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class UnityPlayer
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static void Run(TextReader input, TextWriter output)
        {
            Guard(Engine.Boot, output);
            Guard(Engine.Frame, output); // the first frame (each Start) runs before the player can act, as in Unity
            string line;
            while (!Engine.QuitRequested && (line = input.ReadLine()) != null) Execute(line, output);
            if (!Engine.QuitRequested) Guard(Application.Quit, output);
        }

        public static void Execute(string commandLine, TextWriter output)
        {
            string[] words = StripComment(commandLine).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            string why = null;
            Guard(() => why = Command(words[0].ToLowerInvariant(), words.Skip(1).ToArray(), output), output);
            if (why != null) output.WriteLine(why);
        }

        public static GameObject Resolve(string target)
        {
            string why;
            return Find(target, out why);
        }

        // Runs game code; an exception it throws becomes one "error: ..." line.
        static void Guard(Action action, TextWriter output)
        {
            try { action(); }
            catch (Exception e)
            {
                while ((e is TargetInvocationException || e is TypeInitializationException) && e.InnerException != null) e = e.InnerException;
                output.WriteLine("error: " + e.GetType().Name + ": " + e.Message.Replace('\n', ' '));
            }
        }

        // '#' starts a comment, except in "#123" (an object id) after the command word.
        static string StripComment(string line)
        {
            line = line.Trim();
            for (int i = 0; i < line.Length; i++)
                if (line[i] == '#' && !(i > 0 && i + 1 < line.Length && (char.IsDigit(line[i + 1]) || line[i + 1] == '-')))
                    return line.Substring(0, i);
            return line;
        }

        // Does one command; returns the line saying why it could not be done, or null.
        static string Command(string cmd, string[] a, TextWriter output)
        {
            string rest = string.Join(" ", a), why;
            GameObject go;
            KeyCode key;
            switch (cmd)
            {
                case "wait":
                    float seconds;
                    if (a.Length != 1 || !float.TryParse(a[0], NumberStyles.Float, Inv, out seconds) || !(seconds >= 0 && seconds < 1e6f))
                        return "bad number: wait SECONDS";
                    Engine.RunFor(seconds);
                    return null;
                case "click":
                    return Click(a, output);
                case "lclick":
                case "rclick":
                case "hover":
                    if ((go = Live(rest, out why)) == null) return why;
                    Engine.Pointer = go;
                    if (cmd != "hover") Input.SetMouseButtonDown(cmd == "lclick" ? 0 : 1);
                    Engine.Frame();
                    return null;
                case "unhover":
                    Engine.Pointer = null;
                    Engine.Frame();
                    return null;
                case "key":
                case "hold":
                case "release":
                    if (rest.Length == 0 || char.IsDigit(rest[0]) || rest[0] == '-' || !Enum.TryParse(rest, true, out key) || !Enum.IsDefined(typeof(KeyCode), key))
                        return "no such key: " + rest;
                    if (cmd == "hold") Input.Hold(key);
                    else if (cmd == "release") Input.Release(key);
                    else { Input.SetKeyDown(key); Engine.Frame(); }
                    return null;
                case "set":
                    return Set(a, output);
                case "show":
                    return Show(rest, output);
                case "quit":
                    Application.Quit();
                    return null;
                default:
                    return "unknown command: " + cmd + " (wait, click, lclick, rclick, hover, unhover, key, hold, release, set, show, quit)";
            }
        }

        // click TARGET [N]: the pointer on TARGET, the left button down and its control's click, one frame; N times.
        static string Click(string[] a, TextWriter output)
        {
            string why;
            int n = 1, last;
            GameObject go = Live(string.Join(" ", a), out why);
            if (go == null && a.Length > 1 && int.TryParse(a[a.Length - 1], NumberStyles.Integer, Inv, out last))
            {
                n = last;
                go = Live(string.Join(" ", a, 0, a.Length - 1), out why);
            }
            if (go == null) return why;
            if (n < 1) return "bad number: " + n;
            // Each click reaches TARGET directly, with nothing raycast, so an overlapping panel or
            // a graphic with raycasting off does not block it. The handlers below are called by
            // this code, not by an event system, unlike a real pointer click in Unity.
            for (int i = 0; i < n; i++)
            {
                if ((why = Unclickable(go)) != null) return i == 0 ? why : "stopped after " + i + " of " + n + " clicks: " + why;
                Engine.Pointer = go;
                Input.SetMouseButtonDown(0);
                Button button = On<Button>(go);
                Toggle toggle = On<Toggle>(go);
                EventTrigger trigger = On<EventTrigger>(go);
                if (button != null && button.interactable) Guard(button.onClick.Invoke, output);
                if (toggle != null && toggle.interactable) Guard(() => toggle.isOn = !toggle.isOn, output);
                // The pointer data given to the trigger carries no event system, position or
                // button, unlike the data Unity's input module fills in for a click.
                if (trigger != null) Guard(() => trigger.OnPointerClick(new PointerEventData(null)), output);
                Engine.Frame();
            }
            return null;
        }

        static string Unclickable(GameObject go)
        {
            if (go == null) return "the target is gone";
            if (!go.activeInHierarchy) return Path(go) + " is inactive";
            Selectable control = (Selectable)On<Button>(go) ?? On<Toggle>(go);
            EventTrigger trigger = On<EventTrigger>(go);
            bool onClick = trigger != null && trigger.triggers.Any(e => e.eventID == EventTriggerType.PointerClick);
            if (control == null && !onClick) return "nothing clickable on " + Path(go);
            if (control != null && !control.interactable && !onClick) return Path(go) + " is not interactable";
            return null;
        }

        // set TARGET VALUE: a toggle on/off, a slider number or a dropdown index, through its handler; one frame.
        static string Set(string[] a, TextWriter output)
        {
            if (a.Length < 2) return "usage: set TARGET VALUE";
            string v = a[a.Length - 1].ToLowerInvariant(), why;
            GameObject go = Live(string.Join(" ", a, 0, a.Length - 1), out why);
            if (go == null) return why;
            Toggle toggle = On<Toggle>(go);
            Slider slider = On<Slider>(go);
            Dropdown dropdown = On<Dropdown>(go);
            Selectable control = (Selectable)toggle ?? (Selectable)slider ?? dropdown;
            if (control == null) return "nothing to set on " + Path(go) + " (a toggle, slider or dropdown)";
            if (!control.interactable) return Path(go) + " is not interactable";
            float number;
            int index;
            if (toggle != null)
            {
                bool on = v == "on" || v == "true" || v == "1";
                if (!on && v != "off" && v != "false" && v != "0") return "bad value: " + v + " (on or off)";
                Guard(() => toggle.isOn = on, output);
            }
            else if (slider != null)
            {
                if (!float.TryParse(v, NumberStyles.Float, Inv, out number) || float.IsNaN(number)) return "bad number: " + v;
                Guard(() => slider.value = number, output);
            }
            else
            {
                if (!int.TryParse(v, NumberStyles.Integer, Inv, out index) || index < 0 || index >= dropdown.options.Count)
                    return "bad index: " + v + " (0 to " + (dropdown.options.Count - 1) + ")";
                Guard(() => dropdown.value = index, output);
            }
            Engine.Frame();
            return null;
        }

        // show [PATH]: one line per active object that shows something: id, path, (x,y), then what it shows.
        static string Show(string path, TextWriter output)
        {
            List<GameObject> scope;
            if (path.Length == 0) scope = All(true);
            else
            {
                string why;
                GameObject go = Find(path, out why);
                if (go == null) return why;
                if (!go.activeInHierarchy) return Path(go) + " is inactive";
                scope = Tree(go, true, new List<GameObject>());
            }
            foreach (GameObject g in scope)
            {
                string what = Shows(g);
                if (what == null) continue;
                Vector3 p = g.transform.position;
                output.WriteLine("#" + g.GetInstanceID() + " " + Path(g) + " (" + (int)Math.Round(p.x) + "," + (int)Math.Round(p.y) + ")" + what);
            }
            return null;
        }

        static string Shows(GameObject g)
        {
            var parts = new List<string>();
            Text text = On<Text>(g);
            TMPro.TextMeshProUGUI tmp = On<TMPro.TextMeshProUGUI>(g);
            Image image = On<Image>(g);
            SpriteRenderer sr = g.GetComponent<SpriteRenderer>();
            if (image != null && image.color.a <= 0) image = null; // fully transparent: shows nothing
            if (sr != null && sr.color.a <= 0) sr = null;
            Selectable control = On<Selectable>(g);
            if (text == null && tmp == null && image == null && sr == null && control == null) return null;
            if (text != null) parts.Add(Quote(text.text));
            if (tmp != null) parts.Add(Quote(tmp.text));
            Sprite sprite = image != null ? image.sprite : sr != null ? sr.sprite : null;
            if (sprite != null) parts.Add("sprite=" + sprite.name);
            if (image != null && image.fillAmount < 1) parts.Add("fill=" + image.fillAmount.ToString("0.##", Inv));
            if (control is Button) parts.Add("button");
            if (control is Toggle) parts.Add("toggle=" + (((Toggle)control).isOn ? "on" : "off"));
            if (control is Slider) parts.Add("slider=" + ((Slider)control).value.ToString("0.###", Inv));
            if (control is Scrollbar) parts.Add("scrollbar=" + ((Scrollbar)control).size.ToString("0.###", Inv));
            Dropdown dropdown = control as Dropdown;
            if (dropdown != null)
                parts.Add("dropdown=" + dropdown.value + (dropdown.value < dropdown.options.Count ? " " + Quote(dropdown.options[dropdown.value].text) : ""));
            if (control != null && !control.interactable) parts.Add("(not interactable)");
            return parts.Count == 0 ? "" : " " + string.Join(" ", parts);
        }

        // Text as one line: newlines as \n, rich-text tags left out (sprite tags kept).
        static string Quote(string s)
        {
            return "\"" + TMPro.TextMeshProUGUI.StripTags(s, true).Replace("\r", "").Replace("\n", "\\n") + "\"";
        }

        // TARGET: "#id" as show prints it, a path from a root ("Canvas/Panel/Button"), or a unique name.
        static GameObject Find(string target, out string why)
        {
            why = null;
            target = (target ?? "").Trim();
            List<GameObject> found;
            int id;
            if (target.Length == 0) { why = "missing TARGET"; return null; }
            if (target[0] == '#' && int.TryParse(target.Substring(1), NumberStyles.Integer, Inv, out id))
                found = All(false).Where(g => g.GetInstanceID() == id).ToList();
            else if (target.Contains('/'))
            {
                string p = target.Trim('/');
                int cut = p.IndexOf('/');
                string rootName = cut < 0 ? p : p.Substring(0, cut);
                found = Engine.Roots.Where(r => r != null && r.name == rootName)
                    .Select(r => cut < 0 ? r.transform : r.transform.Find(p.Substring(cut + 1)))
                    .Where(t => t != null).Select(t => t.gameObject).ToList();
            }
            else found = All(false).Where(g => g.name == target).ToList();
            if (found.Count == 1) return found[0];
            why = found.Count == 0 ? "no such target: " + target
                : "ambiguous: " + found.Count + " objects are " + target + ": "
                  + string.Join(", ", found.Take(4).Select(g => "#" + g.GetInstanceID() + " " + Path(g))) + (found.Count > 4 ? ", ..." : "");
            return null;
        }

        // The target, if it exists and is active.
        static GameObject Live(string target, out string why)
        {
            GameObject go = Find(target, out why);
            if (go != null && !go.activeInHierarchy) { why = Path(go) + " is inactive"; return null; }
            return go;
        }

        static List<GameObject> All(bool activeOnly)
        {
            var all = new List<GameObject>();
            foreach (GameObject root in Engine.Roots.ToList()) if (root != null) Tree(root, activeOnly, all);
            return all;
        }

        static List<GameObject> Tree(GameObject g, bool activeOnly, List<GameObject> into)
        {
            if (activeOnly && !g.activeInHierarchy) return into;
            into.Add(g);
            for (int i = 0; i < g.transform.childCount; i++) Tree(g.transform.GetChild(i).gameObject, activeOnly, into);
            return into;
        }

        // The component, if the object has it enabled.
        static T On<T>(GameObject g) where T : Behaviour
        {
            T c = g.GetComponent<T>();
            return c != null && c.enabled ? c : null;
        }

        static string Path(GameObject g)
        {
            string path = g.name;
            for (Transform t = g.transform.parent; t != null; t = t.parent) path = t.gameObject.name + "/" + path;
            return path;
        }
    }
}

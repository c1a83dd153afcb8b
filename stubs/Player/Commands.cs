// The host's part, standing in for the Unity player: the screen and the touch. Each command line acts on
// the live objects; paths are object names joined by '/' from a root object's name, as Transform.Find
// takes them (a path with spaces is quoted: "Canvas (System-Overlay)/MoreSceneUI(Clone)").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace UnityPlayer
{
    /// <summary>
    /// Splits each line into quote-aware words with SkipWord and acts on the first word. Every
    /// command that names an object resolves its path with Find, starting from a parentless
    /// Transform and going down by child names. Show prints the active tree through Describe,
    /// leaving out leaves that show nothing. Click, type and call act on the components of the
    /// object that is found. Guard sends exceptions from the game's handlers to Debug.LogException,
    /// so a failing handler is logged and does not reach Program's catch as a command error.
    /// </summary>
    public static class Commands
    {
        /// <summary>Runs one command line; false on quit.</summary>
        public static bool Run(string line)
        {
            var words = Split(line);
            if (words.Count == 0 || words[0].StartsWith("#")) return true;
            switch (words[0])
            {
                case "quit": return false;
                case "show": Show(words.Count > 1 ? words[1] : null); break;
                case "wait": Program.Wait(float.Parse(Arg(words, 1), CultureInfo.InvariantCulture)); break;
                case "click": Click(Arg(words, 1)); break;
                case "type": Type(Arg(words, 1), Rest(line, 2)); break;
                case "call": Call(Arg(words, 1), Arg(words, 2), words.Skip(3).ToArray()); break;
                default: Console.WriteLine("unknown command: " + words[0] + " (show, click, call, type, wait, quit)"); break;
            }
            return true;
        }

        static void Show(string path)
        {
            IEnumerable<Transform> tops;
            if (path == null) tops = Roots();
            else
            {
                var t = Find(path);
                if (t == null) return;
                tops = new[] { t };
            }
            foreach (var t in tops)
            {
                var lines = new List<string>();
                Describe(t, 0, lines);
                foreach (var l in lines) Console.WriteLine(l);
            }
        }

        /// <summary>Adds the object's line and its children's; an object with nothing to show only when a child shows something.</summary>
        static void Describe(Transform t, int depth, List<string> lines)
        {
            if (!t.gameObject.activeInHierarchy) return;
            int at = lines.Count;
            string shows = Shows(t.gameObject);
            lines.Add(new string(' ', depth * 2) + t.name + (shows.Length > 0 ? ": " + shows : ""));
            for (int i = 0; i < t.childCount; i++) Describe(t.GetChild(i), depth + 1, lines);
            if (shows.Length == 0 && lines.Count == at + 1 && depth > 0) lines.RemoveAt(at);
        }

        static string Shows(GameObject go)
        {
            var parts = new List<string>();
            foreach (var c in go.GetComponents<Component>())
            {
                if (c is Behaviour b && !b.enabled) continue;
                switch (c)
                {
                    case Text x: parts.Add(Quote(x.text)); break;
                    case Button x: parts.Add(x.interactable ? "[button]" : "[button, not interactable]"); break;
                    case Toggle x: parts.Add(x.isOn ? "[toggle on]" : "[toggle off]"); break;
                    case Slider x: parts.Add("[slider " + x.value.ToString("0.##", CultureInfo.InvariantCulture) + "]"); break;
                    case InputField x: parts.Add("[input " + Quote(x.text) + "]"); break;
                }
            }
            return string.Join(" ", parts);
        }

        static void Click(string path)
        {
            var t = Find(path);
            if (t == null) return;
            if (!t.gameObject.activeInHierarchy) { Console.WriteLine("not active: " + path); return; }
            var button = Get<Button>(t);
            var toggle = Get<Toggle>(t);
            if (button != null && button.enabled)
            {
                if (!button.interactable) { Console.WriteLine("not interactable: " + path); return; }
                Guard(() => button.onClick.Invoke());
            }
            else if (toggle != null && toggle.enabled)
            {
                if (!toggle.interactable) { Console.WriteLine("not interactable: " + path); return; }
                Guard(() => toggle.isOn = !toggle.isOn);
            }
            else Console.WriteLine("no button or toggle: " + path);
        }

        static void Type(string path, string text)
        {
            var t = Find(path);
            if (t == null) return;
            var input = Get<InputField>(t);
            if (input == null) { Console.WriteLine("no input field: " + path); return; }
            input.text = text;
            Guard(() => input.onEndEdit.Invoke(input.text));
        }

        /// <summary>A public method of a component on the object, its arguments converted to the parameter types.</summary>
        static void Call(string path, string method, string[] args)
        {
            var t = Find(path);
            if (t == null) return;
            if (!t.gameObject.activeInHierarchy) { Console.WriteLine("not active: " + path); return; }
            foreach (var c in t.GetComponents<Component>())
                foreach (var m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(x => x.Name == method))
                {
                    var ps = m.GetParameters();
                    if (args.Length > ps.Length || args.Length < ps.Count(p => !p.IsOptional)) continue;
                    object[] values;
                    try { values = ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray(); }
                    catch (Exception) { continue; }
                    Guard(() =>
                    {
                        object result = m.Invoke(c, values);
                        if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
                        else if (m.ReturnType != typeof(void)) Console.WriteLine("= " + (result ?? "null"));
                    });
                    return;
                }
            Console.WriteLine("no public method " + method + " taking " + args.Length + " argument(s) on " + path);
        }

        static object Convert(string value, System.Type type)
        {
            if (type == typeof(string)) return value;
            if (type.IsEnum) return Enum.Parse(type, value, true);
            if (type == typeof(bool)) return bool.Parse(value);
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        static void Guard(Action action)
        {
            try { action(); }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            catch (Exception ex) { Debug.LogException(ex); }
        }

        /// <summary>The object's component of type T, without adding one (GetComponent adds what a blank object lacks).</summary>
        static T Get<T>(Transform t) where T : Component => t.GetComponents<T>().FirstOrDefault();

        static IEnumerable<Transform> Roots() =>
            UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null);

        /// <summary>
        /// The object at the path, without making missing ones (Transform.Find makes them under blank objects).
        /// A name ending in [n] is the n-th (from 1) of the active children of that name, as show lists them.
        /// </summary>
        static Transform Find(string path)
        {
            var names = path.Split('/').Where(n => n.Length > 0).ToArray();
            var t = Roots().FirstOrDefault(r => r.name == names[0]);
            for (int i = 1; i < names.Length && t != null; i++)
            {
                var nth = System.Text.RegularExpressions.Regex.Match(names[i], @"^(.*)\[([0-9]+)\]$");
                string name = nth.Success ? nth.Groups[1].Value : names[i];
                int n = nth.Success ? int.Parse(nth.Groups[2].Value) : 1;
                var named = Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.name == name).ToList();
                var active = named.Where(c => c.gameObject.activeInHierarchy).ToList();
                // Without [n], a hidden child of the name is taken when no active one is there.
                t = n >= 1 && n <= active.Count ? active[n - 1] : nth.Success ? null : named.FirstOrDefault();
            }
            if (t == null) Console.WriteLine("not found: " + path);
            return t;
        }

        static string Quote(string s) => "\"" + (s ?? "").Replace("\n", "\\n") + "\"";

        static string Arg(List<string> words, int i) =>
            i < words.Count ? words[i] : throw new ArgumentException("missing argument " + i + " of " + words[0]);

        /// <summary>The line after its first n words, as written (unquoted when quoted as a whole).</summary>
        static string Rest(string line, int n)
        {
            int pos = 0;
            for (int w = 0; w < n; w++) pos = SkipWord(line, pos);
            string rest = line.Substring(pos).Trim();
            return rest.Length > 1 && rest[0] == '"' && rest[rest.Length - 1] == '"' ? rest.Substring(1, rest.Length - 2) : rest;
        }

        static int SkipWord(string s, int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
            bool quoted = false;
            for (; i < s.Length && (quoted || !char.IsWhiteSpace(s[i])); i++)
                if (s[i] == '"') quoted = !quoted;
            return i;
        }

        static List<string> Split(string line)
        {
            var words = new List<string>();
            for (int i = 0; ;)
            {
                int end = SkipWord(line, i);
                string w = line.Substring(i, end - i).Trim().Replace("\"", "");
                if (w.Length == 0) break;
                words.Add(w);
                i = end;
            }
            return words;
        }
    }
}

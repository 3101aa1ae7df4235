using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// The typed commands of the host: "Type.Method args" or "Type#n.Method args" calls a public method on
/// the first (n-th) active component of that type, as a button's OnClick would; "wait SECONDS" runs the
/// clock; "screen" prints every active text; "click PATH" clicks a button; "pointer on|off" says whether the pointer is
/// over the UI when a drag is released; "quit" pauses the app and asks it to quit.
/// </summary>
public static class Commands
{
    public static string Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        try
        {
            if (words[0] == "screen") return Screen();
            // The app leaves the screen before it ends, as a phone's would (the game saves on pause).
            if (words[0] == "quit") { EngineLoop.Broadcast("OnApplicationPause", true); Application.Quit(); return ""; }
            if (words[0] == "click") return Click(words.Length > 1 ? words[1] : "");
            if (words[0] == "pointer") { UnityEngine.EventSystems.EventSystem.PointerOverGameObject = words.Length < 2 || words[1] != "off"; return ""; }
            if (words[0] == "wait")
            {
                float seconds;
                if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    return "wait needs a number of seconds";
                EngineLoop.Tick(seconds);
                return "";
            }
            string result = Call(words[0], words.Length > 1 ? words[1] : "");
            EngineLoop.Frame();
            return result;
        }
        catch (TargetInvocationException e)
        {
            return "error: " + e.InnerException;
        }
    }

    static string Call(string target, string argText)
    {
        int dot = target.LastIndexOf('.');
        if (dot < 1) return "unknown command: " + target;
        string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
        int n = 1;
        int hash = typeName.IndexOf('#');
        if (hash >= 0)
        {
            if (!int.TryParse(typeName.Substring(hash + 1), out n) || n < 1) return "bad index in " + target;
            typeName = typeName.Substring(0, hash);
        }
        Type type = FindType(typeName);
        if (type == null) return "no type " + typeName;
        List<Component> found = ActiveComponents(type);
        if (found.Count < n) return "no active " + typeName + (n > 1 ? " #" + n : "");
        string[] args = argText.Length == 0 ? new string[0] : argText.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(x => x.Name == methodName))
        {
            ParameterInfo[] ps = m.GetParameters();
            // A method's only string parameter takes the rest of the line, spaces and all.
            string[] a = args.Length > 0 && ps.Length == 1 && ps[0].ParameterType == typeof(string) ? new[] { argText } : args;
            if (ps.Length != a.Length) continue;
            object[] values = new object[ps.Length];
            bool ok = true;
            for (int i = 0; i < ps.Length && ok; i++) ok = Convert(a[i], ps[i].ParameterType, out values[i]);
            if (!ok) continue;
            object r = m.Invoke(found[n - 1], values);
            return m.ReturnType == typeof(void) ? "" : "-> " + r;
        }
        return "no public method " + typeName + "." + methodName + " taking " + args.Length + " argument(s) like those";
    }

    static bool Convert(string s, Type t, out object value)
    {
        value = null;
        if (t == typeof(string)) { value = s; return true; }
        if (t == typeof(int)) { int v; bool ok = int.TryParse(s, out v); value = v; return ok; }
        if (t == typeof(float)) { float v; bool ok = float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v); value = v; return ok; }
        if (t == typeof(bool)) { bool v; bool ok = bool.TryParse(s, out v); value = v; return ok; }
        if (t.IsEnum) { try { value = Enum.Parse(t, s, true); return true; } catch (ArgumentException) { return false; } }
        if (typeof(ScriptableObject).IsAssignableFrom(t)) { value = AssetLoader.Load(t, s); return value != null; }
        return false;
    }

    public static Type FindType(string name)
    {
        foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type t = a.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
            if (t != null) return t;
        }
        return null;
    }

    /// <summary>Active components of a type, in the order they were made.</summary>
    public static List<Component> ActiveComponents(Type type)
    {
        var list = new List<Component>();
        foreach (Component c in UnityEngine.Object.FindObjectsOfType(type))
        {
            var b = c as Behaviour;
            if (c.gameObject.activeInHierarchy && (b == null || b.enabled)) list.Add(c);
        }
        return list;
    }

    /// <summary>Clicks the active button whose path ends with the name (e.g. yesNoPrompt/yesButton).</summary>
    static string Click(string name)
    {
        foreach (Component c in ActiveComponents(typeof(UnityEngine.UI.Button)))
        {
            if (!("/" + Path(c.transform)).EndsWith("/" + name)) continue;
            try { ((UnityEngine.UI.Button)c).onClick.Invoke(); }
            catch (Exception e) { return "error: " + e; }
            EngineLoop.Frame();
            return "";
        }
        return "no active button " + name;
    }

    /// <summary>Every active text, as "path: text", and every shown picture, as "path: [sprite]".</summary>
    public static string Screen()
    {
        var sb = new StringBuilder();
        foreach (Component c in ActiveComponents(typeof(Component)))
        {
            string text = null;
            if (c is TMPro.TMP_Text) text = ((TMPro.TMP_Text)c).text;
            else if (c is UnityEngine.UI.Text) text = ((UnityEngine.UI.Text)c).text;
            else if (c is TextMesh) text = ((TextMesh)c).text;
            else if (c is UnityEngine.UI.Image && ((UnityEngine.UI.Image)c).enabled && ((UnityEngine.UI.Image)c).sprite != null)
                text = "[" + ((UnityEngine.UI.Image)c).sprite.name + "]";
            if (string.IsNullOrEmpty(text)) continue;
            sb.Append(Path(c.transform)).Append(": ").AppendLine(text.Replace("\n", " / "));
        }
        return sb.ToString().TrimEnd();
    }

    static string Path(Transform t)
    {
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }
}

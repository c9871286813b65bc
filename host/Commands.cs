// The player's side of the screen as typed commands: click, type, wait, show, quit.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    const string Help = "commands: click PATH, type PATH TEXT, wait SECONDS, show [PATH], quit";

    /// <summary>
    /// Runs one command line, writing its answer to output; false once the line is quit.
    /// </summary>
    public static bool Run(string line, TextWriter output)
    {
        string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
        {
            return true;
        }
        try
        {
            switch (parts[0])
            {
                case "quit":
                    return false;
                case "click":
                    Click(Find(parts, 2, output), output);
                    break;
                case "type":
                    Type(Find(parts, 2, output), parts.Length > 2 ? parts[2] : "", output);
                    break;
                case "wait":
                    float seconds;
                    if (parts.Length == 2 && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    {
                        Engine.Wait(seconds);
                    }
                    else
                    {
                        output.WriteLine("wait needs SECONDS");
                    }
                    break;
                case "show":
                    if (parts.Length == 1)
                    {
                        foreach (GameObject root in Engine.Roots)
                        {
                            Show(root.transform, root.name, output);
                        }
                    }
                    else
                    {
                        Transform t = Find(parts, 2, output);
                        if (t != null && !t.gameObject.activeInHierarchy)
                        {
                            output.WriteLine(parts[1] + " is hidden");
                        }
                        else if (t != null)
                        {
                            Show(t, parts[1], output);
                        }
                    }
                    break;
                default:
                    output.WriteLine("unknown command: " + parts[0] + " (" + Help + ")");
                    break;
            }
        }
        catch (Exception e)
        {
            // Unity logs what a script throws and goes on with the next frame; so does the host.
            output.WriteLine("exception: " + e);
        }
        return true;
    }

    static void Click(Transform t, TextWriter output)
    {
        if (t == null)
        {
            return;
        }
        Button button = t.GetComponent<Button>();
        if (button == null)
        {
            output.WriteLine(Path(t) + " is not a button");
        }
        else if (!Engine.Click(button))
        {
            output.WriteLine(Path(t) + " is hidden or off");
        }
        else
        {
            Frame();
        }
    }

    static void Type(Transform t, string text, TextWriter output)
    {
        if (t == null)
        {
            return;
        }
        InputField input = t.GetComponent<InputField>();
        if (input == null)
        {
            output.WriteLine(Path(t) + " is not an input field");
        }
        else if (!t.gameObject.activeInHierarchy)
        {
            output.WriteLine(Path(t) + " is hidden");
        }
        else
        {
            input.text = text;
            input.onEndEdit.Invoke(text);
            Frame();
        }
    }

    /// <summary>
    /// One frame after the player's action, and one more when it loaded a scene, so the new scene's
    /// Start has run by the next command.
    /// </summary>
    static void Frame()
    {
        GameObject first = Engine.Roots.Count > 0 ? Engine.Roots[0] : null;
        Engine.Frame();
        if (Engine.Roots.Count > 0 && !ReferenceEquals(Engine.Roots[0], first))
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// The object at PATH (parts[1]): a root's name, then child names or child indexes.
    /// </summary>
    static Transform Find(string[] parts, int needed, TextWriter output)
    {
        if (parts.Length < needed)
        {
            output.WriteLine(parts[0] + " needs a PATH");
            return null;
        }
        string[] names = parts[1].Split('/');
        Transform t = null;
        foreach (GameObject root in Engine.Roots)
        {
            if (root.name == names[0])
            {
                t = root.transform;
                break;
            }
        }
        for (int i = 1; i < names.Length && t != null; i++)
        {
            int index;
            if (int.TryParse(names[i], out index))
            {
                t = index >= 0 && index < t.childCount ? t.GetChild(index) : null;
            }
            else
            {
                t = t.Find(names[i]);
            }
        }
        if (t == null)
        {
            output.WriteLine("no object at " + parts[1]);
        }
        return t;
    }

    /// <summary>
    /// Each active Text or InputField below t as "path: text"; a button that is not interactable as "path [off]".
    /// </summary>
    static void Show(Transform t, string path, TextWriter output)
    {
        Text text = t.GetComponent<Text>();
        InputField input = t.GetComponent<InputField>();
        if (text != null || input != null)
        {
            output.WriteLine(path + ": " + ((text != null ? text.text : input.text) ?? "").Replace("\n", "\\n"));
        }
        Button button = t.GetComponent<Button>();
        if (button != null && !button.interactable)
        {
            output.WriteLine(path + " [off]");
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                Show(child, path + "/" + Name(child), output);
            }
        }
    }

    static string Path(Transform t)
    {
        return t.parent == null ? t.name : Path(t.parent) + "/" + Name(t);
    }

    /// <summary>
    /// A child's name, or its index for list rows (a template row "item", copies, shared names).
    /// </summary>
    static string Name(Transform t)
    {
        Transform parent = t.parent;
        string plain = t.name.Replace("(Clone)", "");
        int same = 0;
        int index = 0;
        for (int i = 0; i < parent.childCount; i++)
        {
            if (parent.GetChild(i) == t)
            {
                index = i;
            }
            if (parent.GetChild(i).name.Replace("(Clone)", "") == plain)
            {
                same++;
            }
        }
        return same > 1 || plain == "item" || plain != t.name ? index.ToString() : t.name;
    }
}

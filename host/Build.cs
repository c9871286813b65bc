// The part of Unity's scene files the game needs: objects made from child paths, the components their
// names imply, button wiring, and references filled in as the editor's inspector would.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Build
{
    // Components added by Panel, whose fields are filled by Bind once the scene is built.
    static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();

    /// <summary>
    /// Makes the object at name under parent (a root when null) with script T, then the child
    /// paths in specs, owned by that script.
    /// </summary>
    public static T Panel<T>(Transform parent, string name, bool active, params string[] specs) where T : MonoBehaviour
    {
        GameObject go = Make(parent, name, null);
        go.SetActive(active);
        T script = go.AddComponent<T>();
        scripts.Add(script);
        Make(go.transform, script, specs);
        return script;
    }

    /// <summary>
    /// A list parent at path under the panel, holding one hidden template row "item" with the
    /// given child paths; GameConfig.GetParentItem copies it.
    /// </summary>
    public static void Row(MonoBehaviour owner, string path, params string[] specs)
    {
        GameObject row = Make(owner.transform, path + "/item", owner);
        row.SetActive(false);
        Make(row.transform, owner, specs);
    }

    public static void Make(Transform parent, MonoBehaviour owner, params string[] specs)
    {
        foreach (string spec in specs)
        {
            Make(parent, spec, owner);
        }
    }

    /// <summary>
    /// One spec: "a/b/c", then optionally ":Component" (instead of the one the name implies),
    /// "#key" (a TextControy label), "=Method" (a button calling owner.Method; "=" alone leaves it
    /// to the code). A leading "-" starts the last object hidden. A button with no "=" gets an
    /// itemBtn and calls its btnClick, as the game's list buttons do.
    /// </summary>
    public static GameObject Make(Transform parent, string spec, MonoBehaviour owner)
    {
        Match m = Regex.Match(spec, @"^(-?)([^:#=]+)(?::(\w+))?(?:#(\w+))?(=(\w*))?$");
        if (!m.Success)
        {
            throw new ArgumentException("bad spec " + spec);
        }
        string[] names = m.Groups[2].Value.Split('/');
        GameObject go = null;
        for (int i = 0; i < names.Length; i++)
        {
            Transform found = parent == null ? null : parent.Find(names[i]);
            bool last = i == names.Length - 1;
            if (found == null)
            {
                go = new GameObject(names[i]);
                if (parent != null)
                {
                    go.transform.SetParent(parent);
                }
                AddImplied(go, last && m.Groups[3].Success ? m.Groups[3].Value : Implied(names[i]));
                if (go.GetComponent<Button>() != null && !(last && m.Groups[5].Success))
                {
                    itemBtn ib = go.AddComponent<itemBtn>();
                    go.GetComponent<Button>().onClick.AddListener(ib.btnClick);
                }
            }
            else if (last && m.Groups[5].Success)
            {
                throw new ArgumentException("button listed after its children: " + spec);
            }
            else
            {
                go = found.gameObject;
            }
            parent = go.transform;
        }
        if (m.Groups[6].Value != "")
        {
            Wire(go, owner, m.Groups[6].Value);
        }
        if (m.Groups[4].Success)
        {
            go.AddComponent<TextControy>().txtID = m.Groups[4].Value;
        }
        if (m.Groups[1].Value == "-")
        {
            go.SetActive(false);
        }
        return go;
    }

    /// <summary>
    /// The component an object's name stands for in this game's scene.
    /// </summary>
    static string Implied(string name)
    {
        string low = name.ToLowerInvariant();
        if (low == "inputnumber")
        {
            return "ItemInput";
        }
        if (low.EndsWith("input"))
        {
            return "InputField";
        }
        if (low.EndsWith("btn") || low.EndsWith("button") || Regex.IsMatch(low, @"^btn\d+$"))
        {
            return "Button";
        }
        if (low.EndsWith("img") || low.EndsWith("image") || low.StartsWith("img_") || low == "bg")
        {
            return "Image";
        }
        if (Regex.IsMatch(name, @"(T\d?|Text\d?|Txt\d?|^Title|^Body\d?)$"))
        {
            return "Text";
        }
        return "";
    }

    static void AddImplied(GameObject go, string kind)
    {
        switch (kind)
        {
            case "Button":
                go.AddComponent<Image>();
                go.AddComponent<Button>();
                break;
            case "Image":
                go.AddComponent<Image>();
                break;
            case "Text":
                go.AddComponent<Text>();
                break;
            case "InputField":
                go.AddComponent<InputField>();
                break;
            case "ItemInput":
                go.AddComponent<InputField>();
                go.AddComponent<ItemInput>();
                go.AddComponent<EndEdit>();
                go.GetComponent<InputField>().onEndEdit.AddListener(go.GetComponent<EndEdit>().OnEndEdit);
                break;
            case "ScrollRect":
                go.AddComponent<ScrollRect>();
                break;
            case "":
                break;
            default:
                throw new ArgumentException("unknown component " + kind);
        }
    }

    /// <summary>
    /// Adds owner.method (no arguments) to the button's onClick, as a listener set in the inspector.
    /// </summary>
    public static void Wire(GameObject button, MonoBehaviour owner, string method)
    {
        MethodInfo info = owner.GetType().GetMethod(method, Type.EmptyTypes);
        if (info == null || button.GetComponent<Button>() == null)
        {
            throw new ArgumentException(button.name + ": no button or no method " + owner.GetType().Name + "." + method);
        }
        button.GetComponent<Button>().onClick.AddListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), owner, info));
    }

    /// <summary>
    /// Fills each empty reference field of the scripts made by Panel from the object below it of
    /// that name (case aside), or for a field holding a game script, the first object below it
    /// with that script; then forgets them for the next scene.
    /// </summary>
    public static void Bind()
    {
        foreach (MonoBehaviour script in scripts)
        {
            foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                bool serialized = f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
                bool reference = f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType);
                if (!serialized || !reference || f.GetValue(script) != null)
                {
                    continue;
                }
                object value = Search(script.transform, f);
                if (value != null)
                {
                    f.SetValue(script, value);
                }
            }
        }
        scripts.Clear();
    }

    static object Search(Transform t, FieldInfo f)
    {
        for (int i = 0; i < t.childCount; i++)
        {
            Transform c = t.GetChild(i);
            bool byName = string.Equals(c.name, f.Name, StringComparison.OrdinalIgnoreCase);
            object own = byName || f.FieldType.Assembly == typeof(DataManager).Assembly ? Part(c, f.FieldType) : null;
            if (own != null)
            {
                return own;
            }
            object below = Search(c, f);
            if (below != null)
            {
                return below;
            }
        }
        return null;
    }

    static object Part(Transform t, Type type)
    {
        if (type == typeof(GameObject))
        {
            return t.gameObject;
        }
        if (type == typeof(Transform))
        {
            return t;
        }
        return typeof(GameObject).GetMethod("GetComponent", Type.EmptyTypes).MakeGenericMethod(type).Invoke(t.gameObject, null);
    }
}

/// <summary>
/// The inspector's hook from an amount field's end of edit to its ItemInput.InputEnd (a persistent
/// listener with no argument, which UnityEvent&lt;string&gt; cannot take in code).
/// </summary>
public class EndEdit : MonoBehaviour
{
    public void OnEndEdit(string text)
    {
        GetComponent<ItemInput>().InputEnd();
    }
}

/*
 * Reads one typed value out of a Hashtable by key, in two styles. The out overloads start from a
 * default or a new empty collection and fill it only when the table and key are non-null and the
 * key is present. The ref overloads and the plain collection overloads edit what the caller passes
 * in. Scalars stay unchanged on any failure, but collections are cleared before they are filled.
 * Collection values go to DataCodeTool.Decode, which expects an ArrayList for lists and sets and a
 * Hashtable for dictionaries.
 */
using System.Collections;
using System.Collections.Generic;

public class DataParseTool
{
    #region 解析 方式1
    /// <summary>
    /// value is always set to init first, so a null table, a missing key, a null value or text
    /// that does not parse all give init.
    /// </summary>
    public static void Parse(Hashtable table, string key, out bool value, bool init = false)
    {
        value = init;
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        // TryParse writes its out value even when it fails, so it parses into its own variable and
        // text that does not parse keeps init.
        value = bool.TryParse(table[key]?.ToString(), out bool parsed) ? parsed : init;
    }

    /// <summary>
    /// A key stored with a null value acts like text that fails to parse, since TryParse of null
    /// returns false, so init comes back.
    /// </summary>
    public static void Parse(Hashtable table, string key, out int value, int init = 0)
    {
        value = init;
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        // As with bool, a failed parse keeps init. For example, init 5 with the text "abc" gives 5.
        value = int.TryParse(table[key]?.ToString(), out int parsed) ? parsed : init;
    }

    /// <summary>
    /// Accepts the full long range, so "9000000000" parses here while the int overload would keep
    /// init.
    /// </summary>
    public static void Parse(Hashtable table, string key, out long value, long init = 0L)
    {
        value = init;
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        value = long.TryParse(table[key]?.ToString(), out long parsed) ? parsed : init;
    }

    /// <summary>
    /// Parses in the current culture; with init 1.0, text "2.5" gives 2.5 and "n/a" gives 1.0.
    /// </summary>
    public static void Parse(Hashtable table, string key, out float value, float init = 0.0f)
    {
        value = init;
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        value = float.TryParse(table[key]?.ToString(), out float parsed) ? parsed : init;
    }

    /// <summary>
    /// Same pattern for double: value is set to init first and replaced only by a successful parse.
    /// </summary>
    public static void Parse(Hashtable table, string key, out double value, double init = 0.0)
    {
        value = init;
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        value = double.TryParse(table[key]?.ToString(), out double parsed) ? parsed : init;
    }

    /// <summary>
    /// Any non-null value is accepted through ToString, so a boxed 42 yields "42"; only a null
    /// table, a null key or a missing key keeps init this way.
    /// </summary>
    public static void Parse(Hashtable table, string key, out string value, string init = "")
    {
        value = init;
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        // A key present with a null value keeps init.
        value = table[key]?.ToString() ?? init;
    }

    /// <summary>
    /// Always returns a new list, never null. If the key holds something other than an ArrayList,
    /// such as a Hashtable or a string, the as cast yields null, Decode returns early and the list
    /// stays empty.
    /// </summary>
    public static void Parse(Hashtable table, string key, out List<int> list)
    {
        list = new List<int>();
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as ArrayList, list);
    }

    /// <summary>
    /// Same rules for floats: a fresh list, filled only from an ArrayList value.
    /// </summary>
    public static void Parse(Hashtable table, string key, out List<float> list)
    {
        list = new List<float>();
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as ArrayList, list);
    }

    /// <summary>
    /// Doubles that fail to parse are dropped, so the list can be shorter than the stored
    /// ArrayList.
    /// </summary>
    public static void Parse(Hashtable table, string key, out List<double> list)
    {
        list = new List<double>();
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as ArrayList, list);
    }

    /// <summary>
    /// Every element is kept as text, so the list has as many items as the ArrayList.
    /// </summary>
    public static void Parse(Hashtable table, string key, out List<string> list)
    {
        list = new List<string>();
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as ArrayList, list);
    }

    /// <summary>
    /// Returns a new set; duplicates in the stored ArrayList, such as 4 and "4", leave one member.
    /// </summary>
    public static void Parse(Hashtable table, string key, out HashSet<int> set)
    {
        set = new HashSet<int>();
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as ArrayList, set);
    }

    /// <summary>
    /// Returns a fresh float set, empty when the key is absent or the value is not an ArrayList.
    /// </summary>
    public static void Parse(Hashtable table, string key, out HashSet<float> set)
    {
        set = new HashSet<float>();
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as ArrayList, set);
    }

    /// <summary>
    /// Returns a fresh double set built the same way.
    /// </summary>
    public static void Parse(Hashtable table, string key, out HashSet<double> set)
    {
        set = new HashSet<double>();
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as ArrayList, set);
    }

    /// <summary>
    /// Returns a fresh string set from the elements' text.
    /// </summary>
    public static void Parse(Hashtable table, string key, out HashSet<string> set)
    {
        set = new HashSet<string>();
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as ArrayList, set);
    }

    /// <summary>
    /// Dictionary values must be stored as a Hashtable; an ArrayList under the key gives an empty
    /// dictionary.
    /// </summary>
    public static void Parse(Hashtable table, string key, out Dictionary<int, int> dict)
    {
        dict = new Dictionary<int, int>();
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as Hashtable, dict);
    }

    /// <summary>
    /// Entries whose key is not an int or whose value is not a float are skipped.
    /// </summary>
    public static void Parse(Hashtable table, string key, out Dictionary<int, float> dict)
    {
        dict = new Dictionary<int, float>();
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as Hashtable, dict);
    }

    /// <summary>
    /// Same as the int-to-float version, but with double values.
    /// </summary>
    public static void Parse(Hashtable table, string key, out Dictionary<int, double> dict)
    {
        dict = new Dictionary<int, double>();
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as Hashtable, dict);
    }

    /// <summary>
    /// Keys must parse as int; values are kept as text.
    /// </summary>
    public static void Parse(Hashtable table, string key, out Dictionary<int, string> dict)
    {
        dict = new Dictionary<int, string>();
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as Hashtable, dict);
    }

    /// <summary>
    /// Keys are taken as text, and values must parse as int.
    /// </summary>
    public static void Parse(Hashtable table, string key, out Dictionary<string, int> dict)
    {
        dict = new Dictionary<string, int>();
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as Hashtable, dict);
    }

    /// <summary>
    /// String keys with float values, parsed in the current culture.
    /// </summary>
    public static void Parse(Hashtable table, string key, out Dictionary<string, float> dict)
    {
        dict = new Dictionary<string, float>();
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as Hashtable, dict);
    }

    /// <summary>
    /// String keys with double values; a value that does not parse drops its entry.
    /// </summary>
    public static void Parse(Hashtable table, string key, out Dictionary<string, double> dict)
    {
        dict = new Dictionary<string, double>();
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as Hashtable, dict);
    }

    /// <summary>
    /// Copies every entry of the nested Hashtable as text.
    /// </summary>
    public static void Parse(Hashtable table, string key, out Dictionary<string, string> dict)
    {
        dict = new Dictionary<string, string>();
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as Hashtable, dict);
    }

    /// <summary>
    /// Returns the stored ArrayList itself rather than a copy, so changes made through it show in
    /// the table. The result is null when the key is missing or holds another type.
    /// </summary>
    public static void Parse(Hashtable table, string key, out ArrayList data)
    {
        data = null;
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        data = table[key] as ArrayList;
    }

    /// <summary>
    /// Returns the nested Hashtable by reference, or null when the key is absent or holds another
    /// type.
    /// </summary>
    public static void Parse(Hashtable table, string key, out Hashtable data)
    {
        data = null;
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        data = table[key] as Hashtable;
    }
    #endregion

    #region 解析 方式2
    /// <summary>
    /// Leaves value unchanged when the table or key is null, the key is absent, its value is null
    /// or its text does not parse, so the caller's current value serves as the default.
    /// </summary>
    public static void Parse(Hashtable table, string key, ref bool value)
    {
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        // TryParse always assigns its out argument, so it parses into its own variable and a
        // failed parse keeps value.
        value = bool.TryParse(table[key]?.ToString(), out bool parsed) ? parsed : value;
    }

    /// <summary>
    /// If value is 3 before the call, the text "8" sets it to 8 and the text "x" leaves it at 3.
    /// </summary>
    public static void Parse(Hashtable table, string key, ref int value)
    {
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        // Same rule: text that does not parse keeps the prior value.
        value = int.TryParse(table[key]?.ToString(), out int parsed) ? parsed : value;
    }

    /// <summary>
    /// Keeps the caller's value when the key is missing or the text is not a number within the long
    /// range.
    /// </summary>
    public static void Parse(Hashtable table, string key, ref long value)
    {
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        value = long.TryParse(table[key]?.ToString(), out long parsed) ? parsed : value;
    }

    /// <summary>
    /// Parses in the current culture; a failed parse keeps value.
    /// </summary>
    public static void Parse(Hashtable table, string key, ref float value)
    {
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        value = float.TryParse(table[key]?.ToString(), out float parsed) ? parsed : value;
    }

    /// <summary>
    /// Same rule as the float version, for double.
    /// </summary>
    public static void Parse(Hashtable table, string key, ref double value)
    {
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        value = double.TryParse(table[key]?.ToString(), out double parsed) ? parsed : value;
    }

    /// <summary>
    /// Any non-null stored value replaces value with its ToString text.
    /// </summary>
    public static void Parse(Hashtable table, string key, ref string value)
    {
        if (table == null || key == null)
        {
            return;
        }
        if (!table.ContainsKey(key))
        {
            return;
        }
        // A null value stored under an existing key leaves value unchanged.
        value = table[key]?.ToString() ?? value;
    }

    /// <summary>
    /// A null list is left alone. Otherwise the list is cleared before the key check, so a missing
    /// key or a value that is not an ArrayList leaves it empty rather than unchanged, unlike the
    /// scalar overloads.
    /// </summary>
    public static void Parse(Hashtable table, string key, List<int> list)
    {
        if (table == null || key == null || list == null)
        {
            return;
        }
        list.Clear();
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as ArrayList, list);
    }

    /// <summary>
    /// Clears the list, then appends floats that parse; a null table leaves the old contents in
    /// place.
    /// </summary>
    public static void Parse(Hashtable table, string key, List<float> list)
    {
        if (table == null || key == null || list == null)
        {
            return;
        }
        list.Clear();
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as ArrayList, list);
    }

    /// <summary>
    /// Same clearing rule: old contents are gone whenever the table and key are non-null.
    /// </summary>
    public static void Parse(Hashtable table, string key, List<double> list)
    {
        if (table == null || key == null || list == null)
        {
            return;
        }
        list.Clear();
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as ArrayList, list);
    }

    /// <summary>
    /// Refills the list with the elements' text.
    /// </summary>
    public static void Parse(Hashtable table, string key, List<string> list)
    {
        if (table == null || key == null || list == null)
        {
            return;
        }
        list.Clear();
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as ArrayList, list);
    }

    /// <summary>
    /// Clears the set, then adds parsed ints; duplicates collapse.
    /// </summary>
    public static void Parse(Hashtable table, string key, HashSet<int> set)
    {
        if (table == null || key == null || set == null)
        {
            return;
        }
        set.Clear();
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as ArrayList, set);
    }

    /// <summary>
    /// Refills the float set the same way.
    /// </summary>
    public static void Parse(Hashtable table, string key, HashSet<float> set)
    {
        if (table == null || key == null || set == null)
        {
            return;
        }
        set.Clear();
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as ArrayList, set);
    }

    /// <summary>
    /// Refills the double set the same way.
    /// </summary>
    public static void Parse(Hashtable table, string key, HashSet<double> set)
    {
        if (table == null || key == null || set == null)
        {
            return;
        }
        set.Clear();
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as ArrayList, set);
    }

    /// <summary>
    /// Refills the string set from the elements' text.
    /// </summary>
    public static void Parse(Hashtable table, string key, HashSet<string> set)
    {
        if (table == null || key == null || set == null)
        {
            return;
        }
        set.Clear();
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as ArrayList, set);
    }

    /// <summary>
    /// The dictionary is cleared first, then filled from a nested Hashtable; with a missing key it
    /// ends up empty.
    /// </summary>
    public static void Parse(Hashtable table, string key, Dictionary<int, int> dict)
    {
        if (table == null || key == null || dict == null)
        {
            return;
        }
        dict.Clear();
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as Hashtable, dict);
    }

    /// <summary>
    /// Entries need an int key and a float value to be kept.
    /// </summary>
    public static void Parse(Hashtable table, string key, Dictionary<int, float> dict)
    {
        if (table == null || key == null || dict == null)
        {
            return;
        }
        dict.Clear();
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as Hashtable, dict);
    }

    /// <summary>
    /// Entries need an int key and a double value to be kept.
    /// </summary>
    public static void Parse(Hashtable table, string key, Dictionary<int, double> dict)
    {
        if (table == null || key == null || dict == null)
        {
            return;
        }
        dict.Clear();
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as Hashtable, dict);
    }

    /// <summary>
    /// Int keys are parsed; values are kept as text.
    /// </summary>
    public static void Parse(Hashtable table, string key, Dictionary<int, string> dict)
    {
        if (table == null || key == null || dict == null)
        {
            return;
        }
        dict.Clear();
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as Hashtable, dict);
    }

    /// <summary>
    /// String keys with int values; values that do not parse are skipped.
    /// </summary>
    public static void Parse(Hashtable table, string key, Dictionary<string, int> dict)
    {
        if (table == null || key == null || dict == null)
        {
            return;
        }
        dict.Clear();
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as Hashtable, dict);
    }

    /// <summary>
    /// String keys with float values, parsed in the current culture.
    /// </summary>
    public static void Parse(Hashtable table, string key, Dictionary<string, float> dict)
    {
        if (table == null || key == null || dict == null)
        {
            return;
        }
        dict.Clear();
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as Hashtable, dict);
    }

    /// <summary>
    /// String keys with double values.
    /// </summary>
    public static void Parse(Hashtable table, string key, Dictionary<string, double> dict)
    {
        if (table == null || key == null || dict == null)
        {
            return;
        }
        dict.Clear();
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as Hashtable, dict);
    }

    /// <summary>
    /// Refilled with every entry as text.
    /// </summary>
    public static void Parse(Hashtable table, string key, Dictionary<string, string> dict)
    {
        if (table == null || key == null || dict == null)
        {
            return;
        }
        dict.Clear();
        if (!table.ContainsKey(key))
        {
            return;
        }
        DataCodeTool.Decode(table[key] as Hashtable, dict);
    }
    #endregion
}

/*
 * Converts typed lists, sets and dictionaries into loose ArrayList and Hashtable forms, and back
 * again. Lists and sets become ArrayLists of boxed values; dictionaries become Hashtables whose
 * keys and numeric values are turned into strings. Decode reads each element through ToString and
 * TryParse, so it accepts both boxed values and the string forms Encode makes. It skips entries
 * that do not parse and appends to the caller's collection rather than replacing it. A null source
 * or target returns with no change.
 */
using System.Collections;
using System.Collections.Generic;

public class DataCodeTool
{
    #region 编码
    /// <summary>
    /// A null list yields an empty ArrayList, never null; values stay boxed ints, so {1, 2} becomes
    /// an ArrayList holding 1 and 2.
    /// </summary>
    public static ArrayList Encode(List<int> list)
    {
        ArrayList result = new ArrayList();
        if (list != null)
        {
            foreach (int value in list)
            {
                result.Add(value);
            }
        }
        return result;
    }

    /// <summary>
    /// Same shape as the int version, with floats kept as boxed numbers rather than text.
    /// </summary>
    public static ArrayList Encode(List<float> list)
    {
        ArrayList result = new ArrayList();
        if (list != null)
        {
            foreach (float value in list)
            {
                result.Add(value);
            }
        }
        return result;
    }

    /// <summary>
    /// Boxed doubles are stored as they are; a null list still gives an empty ArrayList.
    /// </summary>
    public static ArrayList Encode(List<double> list)
    {
        ArrayList result = new ArrayList();
        if (list != null)
        {
            foreach (double value in list)
            {
                result.Add(value);
            }
        }
        return result;
    }

    /// <summary>
    /// Strings are copied in order, null entries included, since nothing filters them.
    /// </summary>
    public static ArrayList Encode(List<string> list)
    {
        ArrayList result = new ArrayList();
        if (list != null)
        {
            foreach (string value in list)
            {
                result.Add(value);
            }
        }
        return result;
    }

    /// <summary>
    /// Order follows the set's enumeration order, which HashSet does not guarantee, so a list
    /// decoded from this may come back in another order.
    /// </summary>
    public static ArrayList Encode(HashSet<int> set)
    {
        ArrayList result = new ArrayList();
        if (set != null)
        {
            foreach (int value in set)
            {
                result.Add(value);
            }
        }
        return result;
    }

    /// <summary>
    /// Float set to an ArrayList of boxed floats; an empty or null set gives an empty ArrayList.
    /// </summary>
    public static ArrayList Encode(HashSet<float> set)
    {
        ArrayList result = new ArrayList();
        if (set != null)
        {
            foreach (float value in set)
            {
                result.Add(value);
            }
        }
        return result;
    }

    /// <summary>
    /// Double set flattened the same way, one boxed element per member.
    /// </summary>
    public static ArrayList Encode(HashSet<double> set)
    {
        ArrayList result = new ArrayList();
        if (set != null)
        {
            foreach (double value in set)
            {
                result.Add(value);
            }
        }
        return result;
    }

    /// <summary>
    /// String set flattened to an ArrayList, one element per member.
    /// </summary>
    public static ArrayList Encode(HashSet<string> set)
    {
        ArrayList result = new ArrayList();
        if (set != null)
        {
            foreach (string value in set)
            {
                result.Add(value);
            }
        }
        return result;
    }

    /// <summary>
    /// Both sides become strings: {3: 7} becomes a Hashtable mapping "3" to "7", which the matching
    /// Decode parses back to ints.
    /// </summary>
    public static Hashtable Encode(Dictionary<int, int> dict)
    {
        Hashtable result = new Hashtable();
        if (dict != null)
        {
            foreach (KeyValuePair<int, int> pair in dict)
            {
                result[pair.Key.ToString()] = pair.Value.ToString();
            }
        }
        return result;
    }

    /// <summary>
    /// Float values go through ToString with the current culture, so 1.5 is written as "1,5" where
    /// comma is the decimal mark; Decode parses with the current culture as well.
    /// </summary>
    public static Hashtable Encode(Dictionary<int, float> dict)
    {
        Hashtable result = new Hashtable();
        if (dict != null)
        {
            foreach (KeyValuePair<int, float> pair in dict)
            {
                result[pair.Key.ToString()] = pair.Value.ToString();
            }
        }
        return result;
    }

    /// <summary>
    /// Keys and values both become text, as in the int-to-float version.
    /// </summary>
    public static Hashtable Encode(Dictionary<int, double> dict)
    {
        Hashtable result = new Hashtable();
        if (dict != null)
        {
            foreach (KeyValuePair<int, double> pair in dict)
            {
                result[pair.Key.ToString()] = pair.Value.ToString();
            }
        }
        return result;
    }

    /// <summary>
    /// Only the key is converted; string values are stored as given.
    /// </summary>
    public static Hashtable Encode(Dictionary<int, string> dict)
    {
        Hashtable result = new Hashtable();
        if (dict != null)
        {
            foreach (KeyValuePair<int, string> pair in dict)
            {
                result[pair.Key.ToString()] = pair.Value;
            }
        }
        return result;
    }

    /// <summary>
    /// String keys stay as they are and int values become text, so {"hp": 10} gives "hp" mapped to
    /// "10".
    /// </summary>
    public static Hashtable Encode(Dictionary<string, int> dict)
    {
        Hashtable result = new Hashtable();
        if (dict != null)
        {
            foreach (KeyValuePair<string, int> pair in dict)
            {
                result[pair.Key] = pair.Value.ToString();
            }
        }
        return result;
    }

    /// <summary>
    /// Float values are written as text in the current culture, and keys are unchanged.
    /// </summary>
    public static Hashtable Encode(Dictionary<string, float> dict)
    {
        Hashtable result = new Hashtable();
        if (dict != null)
        {
            foreach (KeyValuePair<string, float> pair in dict)
            {
                result[pair.Key] = pair.Value.ToString();
            }
        }
        return result;
    }

    /// <summary>
    /// Double values become text, and string keys are kept.
    /// </summary>
    public static Hashtable Encode(Dictionary<string, double> dict)
    {
        Hashtable result = new Hashtable();
        if (dict != null)
        {
            foreach (KeyValuePair<string, double> pair in dict)
            {
                result[pair.Key] = pair.Value.ToString();
            }
        }
        return result;
    }

    /// <summary>
    /// Copies entries as they are, with no conversion.
    /// </summary>
    public static Hashtable Encode(Dictionary<string, string> dict)
    {
        Hashtable result = new Hashtable();
        if (dict != null)
        {
            foreach (KeyValuePair<string, string> pair in dict)
            {
                result[pair.Key] = pair.Value;
            }
        }
        return result;
    }
    #endregion

    #region 解码
    /// <summary>
    /// Each element is read through ToString, so both a boxed 5 and the text "5" parse to 5, while
    /// "5.5" or "x" fail and are skipped. Results are appended after whatever the list already
    /// holds.
    /// </summary>
    public static void Decode(ArrayList array, List<int> list)
    {
        if (array == null || list == null)
        {
            return;
        }
        foreach (object value in array)
        {
            int parsedValue;
            if (int.TryParse(value.ToString(), out parsedValue))
            {
                list.Add(parsedValue);
            }
        }
    }

    /// <summary>
    /// Uses float.TryParse in the current culture; an element that fails, such as "abc", is dropped
    /// rather than stored as 0.
    /// </summary>
    public static void Decode(ArrayList array, List<float> list)
    {
        if (array == null || list == null)
        {
            return;
        }
        foreach (object value in array)
        {
            float parsedValue;
            if (float.TryParse(value.ToString(), out parsedValue))
            {
                list.Add(parsedValue);
            }
        }
    }

    /// <summary>
    /// Same rule for doubles: elements that parse are appended and failures are left out.
    /// </summary>
    public static void Decode(ArrayList array, List<double> list)
    {
        if (array == null || list == null)
        {
            return;
        }
        foreach (object value in array)
        {
            double parsedValue;
            if (double.TryParse(value.ToString(), out parsedValue))
            {
                list.Add(parsedValue);
            }
        }
    }

    /// <summary>
    /// Every element is kept as its ToString text, so a boxed 3 becomes "3" and no element is
    /// skipped for content.
    /// </summary>
    public static void Decode(ArrayList array, List<string> list)
    {
        if (array == null || list == null)
        {
            return;
        }
        foreach (object value in array)
        {
            list.Add(value.ToString());
        }
    }

    /// <summary>
    /// Duplicates collapse: elements 1, "1" and "01" all parse to 1 and leave one member. Existing
    /// set contents are kept.
    /// </summary>
    public static void Decode(ArrayList array, HashSet<int> set)
    {
        if (array == null || set == null)
        {
            return;
        }
        foreach (object value in array)
        {
            int parsedValue;
            if (int.TryParse(value.ToString(), out parsedValue))
            {
                set.Add(parsedValue);
            }
        }
    }

    /// <summary>
    /// Parsed floats are added to the set, and values that are equal after parsing count once.
    /// </summary>
    public static void Decode(ArrayList array, HashSet<float> set)
    {
        if (array == null || set == null)
        {
            return;
        }
        foreach (object value in array)
        {
            float parsedValue;
            if (float.TryParse(value.ToString(), out parsedValue))
            {
                set.Add(parsedValue);
            }
        }
    }

    /// <summary>
    /// Double elements that parse join the set; the rest are skipped.
    /// </summary>
    public static void Decode(ArrayList array, HashSet<double> set)
    {
        if (array == null || set == null)
        {
            return;
        }
        foreach (object value in array)
        {
            double parsedValue;
            if (double.TryParse(value.ToString(), out parsedValue))
            {
                set.Add(parsedValue);
            }
        }
    }

    /// <summary>
    /// Adds each element's text, so 2 and "2" give the same string and one member.
    /// </summary>
    public static void Decode(ArrayList array, HashSet<string> set)
    {
        if (array == null || set == null)
        {
            return;
        }
        foreach (object value in array)
        {
            set.Add(value.ToString());
        }
    }

    /// <summary>
    /// An entry is stored only when both key and value parse. The indexer overwrites, so keys "1"
    /// and "01" both map to 1 and whichever the Hashtable enumerates last wins.
    /// </summary>
    public static void Decode(Hashtable table, Dictionary<int, int> dict)
    {
        if (table == null || dict == null)
        {
            return;
        }
        foreach (DictionaryEntry entry in table)
        {
            int parsedKey;
            int parsedValue;
            if (int.TryParse(entry.Key.ToString(), out parsedKey) &&
                int.TryParse(entry.Value.ToString(), out parsedValue))
            {
                dict[parsedKey] = parsedValue;
            }
        }
    }

    /// <summary>
    /// The key must parse as int and the value as float, or the entry is skipped. An existing entry
    /// with the same key is replaced.
    /// </summary>
    public static void Decode(Hashtable table, Dictionary<int, float> dict)
    {
        if (table == null || dict == null)
        {
            return;
        }
        foreach (DictionaryEntry entry in table)
        {
            int parsedKey;
            float parsedValue;
            if (int.TryParse(entry.Key.ToString(), out parsedKey) &&
                float.TryParse(entry.Value.ToString(), out parsedValue))
            {
                dict[parsedKey] = parsedValue;
            }
        }
    }

    /// <summary>
    /// Like the float version, but with double values; an entry where only one side parses stores
    /// nothing.
    /// </summary>
    public static void Decode(Hashtable table, Dictionary<int, double> dict)
    {
        if (table == null || dict == null)
        {
            return;
        }
        foreach (DictionaryEntry entry in table)
        {
            int parsedKey;
            double parsedValue;
            if (int.TryParse(entry.Key.ToString(), out parsedKey) &&
                double.TryParse(entry.Value.ToString(), out parsedValue))
            {
                dict[parsedKey] = parsedValue;
            }
        }
    }

    /// <summary>
    /// Only the key is parsed; the value is kept as its text.
    /// </summary>
    public static void Decode(Hashtable table, Dictionary<int, string> dict)
    {
        if (table == null || dict == null)
        {
            return;
        }
        foreach (DictionaryEntry entry in table)
        {
            int parsedKey;
            if (int.TryParse(entry.Key.ToString(), out parsedKey))
            {
                dict[parsedKey] = entry.Value.ToString();
            }
        }
    }

    /// <summary>
    /// The key is taken as text and the value must parse as int: "hp" mapped to "10" gives hp = 10,
    /// while "ten" is skipped.
    /// </summary>
    public static void Decode(Hashtable table, Dictionary<string, int> dict)
    {
        if (table == null || dict == null)
        {
            return;
        }
        foreach (DictionaryEntry entry in table)
        {
            int parsedValue;
            if (int.TryParse(entry.Value.ToString(), out parsedValue))
            {
                dict[entry.Key.ToString()] = parsedValue;
            }
        }
    }

    /// <summary>
    /// Values parse as float in the current culture; keys are used as text.
    /// </summary>
    public static void Decode(Hashtable table, Dictionary<string, float> dict)
    {
        if (table == null || dict == null)
        {
            return;
        }
        foreach (DictionaryEntry entry in table)
        {
            float parsedValue;
            if (float.TryParse(entry.Value.ToString(), out parsedValue))
            {
                dict[entry.Key.ToString()] = parsedValue;
            }
        }
    }

    /// <summary>
    /// A double value that fails to parse drops the whole entry.
    /// </summary>
    public static void Decode(Hashtable table, Dictionary<string, double> dict)
    {
        if (table == null || dict == null)
        {
            return;
        }
        foreach (DictionaryEntry entry in table)
        {
            double parsedValue;
            if (double.TryParse(entry.Value.ToString(), out parsedValue))
            {
                dict[entry.Key.ToString()] = parsedValue;
            }
        }
    }

    /// <summary>
    /// Copies every entry as text, overwriting keys already in the dictionary.
    /// </summary>
    public static void Decode(Hashtable table, Dictionary<string, string> dict)
    {
        if (table == null || dict == null)
        {
            return;
        }
        foreach (DictionaryEntry entry in table)
        {
            dict[entry.Key.ToString()] = entry.Value.ToString();
        }
    }
    #endregion
}

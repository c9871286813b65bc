// Stand-in for the MiniJSON file the game uses: JSON text to and from Hashtable, ArrayList, string,
// long (whole numbers), double (other numbers), bool and null.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

public class MiniJSON
{
    /// <summary>
    /// Reads JSON text; gives null for text that is not JSON.
    /// </summary>
    public static object jsonDecode(string json)
    {
        if (json == null)
        {
            return null;
        }
        try
        {
            int pos = 0;
            object value = ParseValue(json, ref pos);
            SkipSpace(json, ref pos);
            return pos == json.Length ? value : null;
        }
        catch (FormatException)
        {
            return null;
        }
    }

    /// <summary>
    /// Writes a value as JSON text: IDictionary as an object, IList as an array, numbers in the
    /// invariant culture; any other object as the string of its ToString().
    /// </summary>
    public static string jsonEncode(object json)
    {
        StringBuilder builder = new StringBuilder();
        WriteValue(json, builder);
        return builder.ToString();
    }

    private static object ParseValue(string json, ref int pos)
    {
        SkipSpace(json, ref pos);
        if (pos >= json.Length)
        {
            throw new FormatException();
        }
        char c = json[pos];
        if (c == '{')
        {
            return ParseObject(json, ref pos);
        }
        if (c == '[')
        {
            return ParseArray(json, ref pos);
        }
        if (c == '"')
        {
            return ParseString(json, ref pos);
        }
        if (c == '-' || (c >= '0' && c <= '9'))
        {
            return ParseNumber(json, ref pos);
        }
        if (ParseWord(json, ref pos, "true"))
        {
            return true;
        }
        if (ParseWord(json, ref pos, "false"))
        {
            return false;
        }
        if (ParseWord(json, ref pos, "null"))
        {
            return null;
        }
        throw new FormatException();
    }

    private static Hashtable ParseObject(string json, ref int pos)
    {
        Hashtable table = new Hashtable();
        pos++;
        SkipSpace(json, ref pos);
        if (pos < json.Length && json[pos] == '}')
        {
            pos++;
            return table;
        }
        while (true)
        {
            SkipSpace(json, ref pos);
            if (pos >= json.Length || json[pos] != '"')
            {
                throw new FormatException();
            }
            string key = ParseString(json, ref pos);
            SkipSpace(json, ref pos);
            if (pos >= json.Length || json[pos] != ':')
            {
                throw new FormatException();
            }
            pos++;
            table[key] = ParseValue(json, ref pos);
            if (EndOfList(json, ref pos, '}'))
            {
                return table;
            }
        }
    }

    private static ArrayList ParseArray(string json, ref int pos)
    {
        ArrayList list = new ArrayList();
        pos++;
        SkipSpace(json, ref pos);
        if (pos < json.Length && json[pos] == ']')
        {
            pos++;
            return list;
        }
        while (true)
        {
            list.Add(ParseValue(json, ref pos));
            if (EndOfList(json, ref pos, ']'))
            {
                return list;
            }
        }
    }

    /// <summary>
    /// After an item: true past the closing bracket, false past a comma.
    /// </summary>
    private static bool EndOfList(string json, ref int pos, char close)
    {
        SkipSpace(json, ref pos);
        if (pos < json.Length && (json[pos] == ',' || json[pos] == close))
        {
            return json[pos++] == close;
        }
        throw new FormatException();
    }

    private static string ParseString(string json, ref int pos)
    {
        StringBuilder builder = new StringBuilder();
        pos++;
        while (pos < json.Length)
        {
            char c = json[pos++];
            if (c == '"')
            {
                return builder.ToString();
            }
            if (c < ' ' || (c == '\\' && pos >= json.Length))
            {
                throw new FormatException();
            }
            if (c != '\\')
            {
                builder.Append(c);
                continue;
            }
            c = json[pos++];
            switch (c)
            {
                case '"':
                case '\\':
                case '/':
                    builder.Append(c);
                    break;
                case 'b':
                    builder.Append('\b');
                    break;
                case 'f':
                    builder.Append('\f');
                    break;
                case 'n':
                    builder.Append('\n');
                    break;
                case 'r':
                    builder.Append('\r');
                    break;
                case 't':
                    builder.Append('\t');
                    break;
                case 'u':
                    int code;
                    if (pos + 4 > json.Length || !int.TryParse(json.Substring(pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                    {
                        throw new FormatException();
                    }
                    builder.Append((char)code);
                    pos += 4;
                    break;
                default:
                    throw new FormatException();
            }
        }
        throw new FormatException();
    }

    private static object ParseNumber(string json, ref int pos)
    {
        int start = pos;
        bool whole = true;
        if (json[pos] == '-')
        {
            pos++;
        }
        if (pos < json.Length && json[pos] == '0')
        {
            pos++;
        }
        else
        {
            SkipDigits(json, ref pos);
        }
        if (pos < json.Length && json[pos] == '.')
        {
            pos++;
            whole = false;
            SkipDigits(json, ref pos);
        }
        if (pos < json.Length && (json[pos] == 'e' || json[pos] == 'E'))
        {
            pos++;
            whole = false;
            if (pos < json.Length && (json[pos] == '+' || json[pos] == '-'))
            {
                pos++;
            }
            SkipDigits(json, ref pos);
        }
        string text = json.Substring(start, pos - start);
        long number;
        if (whole && long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out number))
        {
            return number;
        }
        return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Skips one or more digits; none is not JSON.
    /// </summary>
    private static void SkipDigits(string json, ref int pos)
    {
        int start = pos;
        while (pos < json.Length && json[pos] >= '0' && json[pos] <= '9')
        {
            pos++;
        }
        if (pos == start)
        {
            throw new FormatException();
        }
    }

    private static bool ParseWord(string json, ref int pos, string word)
    {
        if (string.CompareOrdinal(json, pos, word, 0, word.Length) != 0)
        {
            return false;
        }
        pos += word.Length;
        return true;
    }

    private static void SkipSpace(string json, ref int pos)
    {
        while (pos < json.Length && (json[pos] == ' ' || json[pos] == '\t' || json[pos] == '\n' || json[pos] == '\r'))
        {
            pos++;
        }
    }

    private static void WriteValue(object value, StringBuilder builder)
    {
        if (value == null)
        {
            builder.Append("null");
        }
        else if (value is string || value is char)
        {
            WriteString(value.ToString(), builder);
        }
        else if (value is bool)
        {
            builder.Append((bool)value ? "true" : "false");
        }
        else if (value is IDictionary)
        {
            builder.Append('{');
            bool first = true;
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                if (!first)
                {
                    builder.Append(',');
                }
                first = false;
                WriteString(entry.Key.ToString(), builder);
                builder.Append(':');
                WriteValue(entry.Value, builder);
            }
            builder.Append('}');
        }
        else if (value is IList)
        {
            builder.Append('[');
            bool first = true;
            foreach (object item in (IList)value)
            {
                if (!first)
                {
                    builder.Append(',');
                }
                first = false;
                WriteValue(item, builder);
            }
            builder.Append(']');
        }
        else if (value is float || value is double)
        {
            double number = Convert.ToDouble(value);
            // JSON has no NaN or infinity.
            if (double.IsNaN(number) || double.IsInfinity(number))
            {
                builder.Append("null");
            }
            else
            {
                // A float is written with its own shortest digits, so 0.1f gives 0.1.
                builder.Append(((IFormattable)value).ToString("R", CultureInfo.InvariantCulture));
            }
        }
        else if (value is sbyte || value is byte || value is short || value is ushort || value is int
            || value is uint || value is long || value is ulong || value is decimal)
        {
            builder.Append(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
        }
        else
        {
            WriteString(value.ToString(), builder);
        }
    }

    private static void WriteString(string text, StringBuilder builder)
    {
        builder.Append('"');
        foreach (char c in text)
        {
            switch (c)
            {
                case '"':
                    builder.Append("\\\"");
                    break;
                case '\\':
                    builder.Append("\\\\");
                    break;
                case '\b':
                    builder.Append("\\b");
                    break;
                case '\f':
                    builder.Append("\\f");
                    break;
                case '\n':
                    builder.Append("\\n");
                    break;
                case '\r':
                    builder.Append("\\r");
                    break;
                case '\t':
                    builder.Append("\\t");
                    break;
                default:
                    if (c < ' ')
                    {
                        builder.Append("\\u").Append(((int)c).ToString("x4"));
                    }
                    else
                    {
                        builder.Append(c);
                    }
                    break;
            }
        }
        builder.Append('"');
    }
}

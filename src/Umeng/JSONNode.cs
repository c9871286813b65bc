using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Umeng
{
    /// <summary>
    /// Base of every JSON node. Leaves answer reads by key or index with null and ignore writes;
    /// JSONArray, JSONObject and JSONLazyCreator override them.
    /// </summary>
    public abstract class JSONNode
    {
        public abstract JSONNodeType Tag { get; }
        public virtual bool IsArray { get { return false; } }
        public virtual bool IsObject { get { return false; } }

        public virtual JSONNode this[int aIndex]
        {
            get { return null; }
            set { }
        }

        public virtual JSONNode this[string aKey]
        {
            get { return null; }
            set { }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        public virtual void Add(string aKey, JSONNode aItem)
        {
        }

        public virtual JSONNode Remove(string aKey)
        {
            return null;
        }

        public virtual JSONNode Remove(int aIndex)
        {
            return null;
        }

        public virtual JSONNode Remove(JSONNode aNode)
        {
            return null;
        }

        public virtual IEnumerable<JSONNode> Children
        {
            get { yield break; }
        }

        /// <summary>
        /// Indented text: each level adds aIndent after aPrefix. Leaves write the same as ToString().
        /// </summary>
        internal virtual string ToString(string aIndent, string aPrefix)
        {
            return ToString();
        }

        public abstract void Serialize(BinaryWriter aWriter);

        /// <summary>
        /// Escapes a string for use between quotes in JSON text.
        /// </summary>
        public static string Escape(string aText)
        {
            StringBuilder result = new StringBuilder();
            foreach (char c in aText)
            {
                switch (c)
                {
                    case '\\': result.Append("\\\\"); break;
                    case '\"': result.Append("\\\""); break;
                    case '\n': result.Append("\\n"); break;
                    case '\r': result.Append("\\r"); break;
                    case '\t': result.Append("\\t"); break;
                    case '\b': result.Append("\\b"); break;
                    case '\f': result.Append("\\f"); break;
                    default:
                        if (c < ' ')
                            result.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            result.Append(c);
                        break;
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Parses JSON text into nodes; text that is not JSON throws a FormatException.
        /// </summary>
        public static JSONNode Parse(string aJSON)
        {
            int pos = 0;
            JSONNode node = ParseValue(aJSON, ref pos);
            SkipSpace(aJSON, ref pos);
            if (pos < aJSON.Length)
                throw Error(pos, "text after the value");
            return node;
        }

        private static JSONNode ParseValue(string aJSON, ref int pos)
        {
            SkipSpace(aJSON, ref pos);
            if (pos >= aJSON.Length)
                throw Error(pos, "a value expected");
            char c = aJSON[pos];
            if (c == '{')
                return ParseObject(aJSON, ref pos);
            if (c == '[')
                return ParseArray(aJSON, ref pos);
            if (c == '"')
                return new JSONString(ParseString(aJSON, ref pos));
            if (c == '-' || (c >= '0' && c <= '9'))
                return ParseNumber(aJSON, ref pos);
            if (ParseWord(aJSON, ref pos, "true"))
                return new JSONBool(true);
            if (ParseWord(aJSON, ref pos, "false"))
                return new JSONBool(false);
            if (ParseWord(aJSON, ref pos, "null"))
                return new JSONNull();
            throw Error(pos, "a value expected");
        }

        private static JSONNode ParseObject(string aJSON, ref int pos)
        {
            JSONObject node = new JSONObject();
            pos++;
            SkipSpace(aJSON, ref pos);
            if (pos < aJSON.Length && aJSON[pos] == '}')
            {
                pos++;
                return node;
            }
            while (true)
            {
                SkipSpace(aJSON, ref pos);
                if (pos >= aJSON.Length || aJSON[pos] != '"')
                    throw Error(pos, "a key expected");
                string key = ParseString(aJSON, ref pos);
                SkipSpace(aJSON, ref pos);
                if (pos >= aJSON.Length || aJSON[pos] != ':')
                    throw Error(pos, "':' expected");
                pos++;
                node[key] = ParseValue(aJSON, ref pos);
                SkipSpace(aJSON, ref pos);
                if (pos < aJSON.Length && aJSON[pos] == ',')
                {
                    pos++;
                    continue;
                }
                if (pos < aJSON.Length && aJSON[pos] == '}')
                {
                    pos++;
                    return node;
                }
                throw Error(pos, "',' or '}' expected");
            }
        }

        private static JSONNode ParseArray(string aJSON, ref int pos)
        {
            JSONArray node = new JSONArray();
            pos++;
            SkipSpace(aJSON, ref pos);
            if (pos < aJSON.Length && aJSON[pos] == ']')
            {
                pos++;
                return node;
            }
            while (true)
            {
                node.Add(null, ParseValue(aJSON, ref pos));
                SkipSpace(aJSON, ref pos);
                if (pos < aJSON.Length && aJSON[pos] == ',')
                {
                    pos++;
                    continue;
                }
                if (pos < aJSON.Length && aJSON[pos] == ']')
                {
                    pos++;
                    return node;
                }
                throw Error(pos, "',' or ']' expected");
            }
        }

        private static string ParseString(string aJSON, ref int pos)
        {
            StringBuilder result = new StringBuilder();
            pos++;
            while (pos < aJSON.Length)
            {
                char c = aJSON[pos++];
                if (c == '"')
                    return result.ToString();
                if (c < ' ')
                    throw Error(pos - 1, "control character in a string");
                if (c != '\\')
                {
                    result.Append(c);
                    continue;
                }
                if (pos >= aJSON.Length)
                    break;
                c = aJSON[pos++];
                switch (c)
                {
                    case '"': result.Append('"'); break;
                    case '\\': result.Append('\\'); break;
                    case '/': result.Append('/'); break;
                    case 'b': result.Append('\b'); break;
                    case 'f': result.Append('\f'); break;
                    case 'n': result.Append('\n'); break;
                    case 'r': result.Append('\r'); break;
                    case 't': result.Append('\t'); break;
                    case 'u':
                        int code;
                        if (pos + 4 > aJSON.Length || !int.TryParse(aJSON.Substring(pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                            throw Error(pos, "four hex digits expected");
                        result.Append((char)code);
                        pos += 4;
                        break;
                    default:
                        throw Error(pos - 1, "unknown escape");
                }
            }
            throw Error(pos, "unterminated string");
        }

        private static JSONNode ParseNumber(string aJSON, ref int pos)
        {
            int start = pos;
            if (aJSON[pos] == '-')
                pos++;
            if (pos < aJSON.Length && aJSON[pos] == '0')
                pos++;
            else if (!SkipDigits(aJSON, ref pos))
                throw Error(pos, "a digit expected");
            if (pos < aJSON.Length && aJSON[pos] == '.')
            {
                pos++;
                if (!SkipDigits(aJSON, ref pos))
                    throw Error(pos, "a digit expected");
            }
            if (pos < aJSON.Length && (aJSON[pos] == 'e' || aJSON[pos] == 'E'))
            {
                pos++;
                if (pos < aJSON.Length && (aJSON[pos] == '+' || aJSON[pos] == '-'))
                    pos++;
                if (!SkipDigits(aJSON, ref pos))
                    throw Error(pos, "a digit expected");
            }
            return new JSONNumber(double.Parse(aJSON.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture));
        }

        private static bool SkipDigits(string aJSON, ref int pos)
        {
            int start = pos;
            while (pos < aJSON.Length && aJSON[pos] >= '0' && aJSON[pos] <= '9')
                pos++;
            return pos > start;
        }

        private static bool ParseWord(string aJSON, ref int pos, string aWord)
        {
            if (string.CompareOrdinal(aJSON, pos, aWord, 0, aWord.Length) != 0)
                return false;
            pos += aWord.Length;
            return true;
        }

        private static void SkipSpace(string aJSON, ref int pos)
        {
            while (pos < aJSON.Length && (aJSON[pos] == ' ' || aJSON[pos] == '\t' || aJSON[pos] == '\n' || aJSON[pos] == '\r'))
                pos++;
        }

        private static FormatException Error(int pos, string aWhat)
        {
            return new FormatException("JSON Parse: " + aWhat + " at " + pos);
        }
    }
}

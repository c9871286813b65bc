/*
 * A small JSON tree. Parse reads text with System.Text.Json, and FromElement turns each element
 * into the matching node type, filling containers through their indexer or Add. Leaves keep the
 * do-nothing defaults below, so reading a key or index on a leaf gives null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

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
            // Leaves give an empty sequence here, never null.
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
            // A null aText throws when the foreach starts.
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
            try
            {
                // The using disposes the document on return. FromElement has already copied every
                // string and number into new nodes, so the returned tree does not depend on the
                // document.
                using (JsonDocument document = JsonDocument.Parse(aJSON))
                {
                    return FromElement(document.RootElement);
                }
            }
            catch (JsonException e)
            {
                throw new FormatException("JSON Parse: " + e.Message, e);
            }
        }

        private static JSONNode FromElement(JsonElement aElement)
        {
            switch (aElement.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONObject node = new JSONObject();
                    foreach (JsonProperty property in aElement.EnumerateObject())
                        node[property.Name] = FromElement(property.Value);
                    return node;
                case JsonValueKind.Array:
                    JSONArray array = new JSONArray();
                    foreach (JsonElement item in aElement.EnumerateArray())
                        array.Add(null, FromElement(item));
                    return array;
                case JsonValueKind.String:
                    return new JSONString(aElement.GetString());
                case JsonValueKind.Number:
                    // Every number becomes a double, so integers above 2^53 lose precision:
                    // 9007199254740993 is read as 9007199254740992.
                    return new JSONNumber(aElement.GetDouble());
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return new JSONBool(aElement.GetBoolean());
                // This branch covers JSON null.
                default:
                    return new JSONNull();
            }
        }
    }
}

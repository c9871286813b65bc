/*
 * JSON object node backed by a string-keyed dictionary. It mirrors JSONArray's indexer, removal,
 * text and binary members but keeps key-value pairs. Positional access walks the dictionary's
 * enumeration order with ElementAt, so its cost grows with the index.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace Umeng
{
	public class JSONObject : JSONNode, IEnumerable
	{
		private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

		public override JSONNodeType Tag { get { return JSONNodeType.Object; } }
		public override bool IsObject { get { return true; } }

		public override JSONNode this[string aKey]
		{
			get
			{
				// A missing key gives a JSONLazyCreator that carries the key, rather than adding
				// the key on read.
				if (m_Dict.ContainsKey(aKey))
					return m_Dict[aKey];
				else
					return new JSONLazyCreator(this, aKey);
			}
			set
			{
				if (value == null)
					value = new JSONNull();
				if (m_Dict.ContainsKey(aKey))
					m_Dict[aKey] = value;
				else
					m_Dict.Add(aKey, value);
			}
		}

		public override JSONNode this[int aIndex]
		{
			get
			{
				// Unlike JSONArray, an out-of-range position reads as null, and a write there is
				// silently dropped.
				if (aIndex < 0 || aIndex >= m_Dict.Count)
					return null;
				return m_Dict.ElementAt(aIndex).Value;
			}
			set
			{
				if (value == null)
					value = new JSONNull();
				if (aIndex < 0 || aIndex >= m_Dict.Count)
					return;
				string key = m_Dict.ElementAt(aIndex).Key;
				m_Dict[key] = value;
			}
		}

		public override int Count
		{
			get { return m_Dict.Count; }
		}

		public override void Add(string aKey, JSONNode aItem)
		{
			if (aItem == null)
				aItem = new JSONNull();

			// A null or empty key is replaced by a new GUID string, so the item is kept under a
			// unique key instead of being lost or overwriting another.
			if (!string.IsNullOrEmpty(aKey))
			{
				if (m_Dict.ContainsKey(aKey))
					m_Dict[aKey] = aItem;
				else
					m_Dict.Add(aKey, aItem);
			}
			else
				m_Dict.Add(Guid.NewGuid().ToString(), aItem);
		}

		public override JSONNode Remove(string aKey)
		{
			if (!m_Dict.ContainsKey(aKey))
				return null;
			JSONNode tmp = m_Dict[aKey];
			m_Dict.Remove(aKey);
			return tmp;
		}

		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_Dict.Count)
				return null;
			var item = m_Dict.ElementAt(aIndex);
			m_Dict.Remove(item.Key);
			return item.Value;
		}

		public override JSONNode Remove(JSONNode aNode)
		{
			try
			{
				// Finds the first pair whose value == aNode; with no match, First throws and the
				// catch turns that into null.
				var item = m_Dict.Where(k => k.Value == aNode).First();
				m_Dict.Remove(item.Key);
				return aNode;
			}
			catch
			{
				return null;
			}
		}

		public override IEnumerable<JSONNode> Children
		{
			get
			{
				foreach (KeyValuePair<string, JSONNode> N in m_Dict)
					yield return N.Value;
			}
		}

		/// <summary>
		/// Enumerates key-value pairs, while Children yields only the values.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
				yield return N;
		}

		public override string ToString()
		{
			string tmp = "{";
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
			{
				// The opening "{" is one character, so the length check adds a comma only once a
				// pair has been written.
				if (tmp.Length > 2)
					tmp += ", ";
				tmp += "\"" + Escape(N.Key) + "\":" + N.Value.ToString();
			}
			tmp += "}";
			return tmp;
		}

		internal override string ToString(string aIndent, string aPrefix)
		{
			string tmp = "{ ";
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
			{
				if (tmp.Length > 3)
					tmp += ", ";
				tmp += "\n" + aPrefix + aIndent + "\"" + Escape(N.Key) + "\" : ";
				tmp += N.Value.ToString(aIndent, aPrefix + aIndent);
			}
			tmp += "\n" + aPrefix + "}";
			return tmp;
		}

		public override void Serialize(System.IO.BinaryWriter aWriter)
		{
			// Binary layout: a tag byte, the pair count as a 4-byte int, then for each key its
			// length-prefixed string from BinaryWriter.Write followed by the value's own
			// serialization.
			aWriter.Write((byte)JSONBinaryTag.Object);
			aWriter.Write(m_Dict.Count);
			foreach (string K in m_Dict.Keys)
			{
				aWriter.Write(K);
				m_Dict[K].Serialize(aWriter);
			}
		}
	}
}

/*
 * JSON array node backed by a list. Reads outside the list return a lazy-creator placeholder
 * instead of throwing, writes outside it append, and null writes are stored as JSONNull. It also
 * prints itself as text and writes itself to a binary stream.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

namespace Umeng
{
	public class JSONArray : JSONNode, IEnumerable
	{
		private List<JSONNode> m_List = new List<JSONNode>();

		public override JSONNodeType Tag { get { return JSONNodeType.Array; } }
		public override bool IsArray { get { return true; } }
		public override JSONNode this[int aIndex]
		{
			get
			{
				// An out-of-range read yields a new JSONLazyCreator tied to this array, not null.
				if (aIndex < 0 || aIndex >= m_List.Count)
					return new JSONLazyCreator(this);
				return m_List[aIndex];
			}
			set
			{
				if (value == null)
					value = new JSONNull();
				// Any invalid index appends, so arr[-1] = x and arr[Count] = x both add at the
				// end.
				if (aIndex < 0 || aIndex >= m_List.Count)
					m_List.Add(value);
				else
					m_List[aIndex] = value;
			}
		}

		/// <summary>
		/// Arrays ignore keys: reading by key gives a placeholder, and writing by key appends.
		/// </summary>
		public override JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(this); }
			set
			{
				if (value == null)
					value = new JSONNull();
				m_List.Add(value);
			}
		}

		public override int Count
		{
			get { return m_List.Count; }
		}

		public override void Add(string aKey, JSONNode aItem)
		{
			if (aItem == null)
				aItem = new JSONNull();
			m_List.Add(aItem);
		}

		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_List.Count)
				return null;
			JSONNode tmp = m_List[aIndex];
			m_List.RemoveAt(aIndex);
			return tmp;
		}

		/// <summary>
		/// Returns the argument whether or not List.Remove found it.
		/// </summary>
		public override JSONNode Remove(JSONNode aNode)
		{
			m_List.Remove(aNode);
			return aNode;
		}

		public override IEnumerable<JSONNode> Children
		{
			get
			{
				foreach (JSONNode N in m_List)
					yield return N;
			}
		}

		public IEnumerator GetEnumerator()
		{
			foreach (JSONNode N in m_List)
				yield return N;
		}

		public override string ToString()
		{
			string tmp = "[ ";
			foreach (JSONNode N in m_List)
			{
				// The separator goes before every element after the first, since only the opening
				// "[ " is two characters long.
				if (tmp.Length > 2)
					tmp += ", ";
				tmp += N.ToString();
			}
			tmp += " ]";
			return tmp;
		}

		internal override string ToString(string aIndent, string aPrefix)
		{
			string tmp = "[ ";
			foreach (JSONNode N in m_List)
			{
				if (tmp.Length > 3)
					tmp += ", ";
				tmp += "\n" + aPrefix + aIndent + N.ToString(aIndent, aPrefix + aIndent);
			}
			tmp += "\n" + aPrefix + "]";
			return tmp;
		}

		/// <summary>
		/// Binary layout: a tag byte, the element count as a 4-byte int, then each element's own
		/// serialization in order.
		/// </summary>
		public override void Serialize(System.IO.BinaryWriter aWriter)
		{
			aWriter.Write((byte)JSONBinaryTag.Array);
			aWriter.Write(m_List.Count);
			for (int i = 0; i < m_List.Count; i++)
			{
				m_List[i].Serialize(aWriter);
			}
		}
	} // End of JSONArray
}

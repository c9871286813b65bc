using System.IO;

namespace Umeng
{
    /// <summary>
    /// Placeholder that an out-of-range read returns. It holds no value until one is set on it: the
    /// first write by index makes it an array, by key an object, which then takes its place in the
    /// parent (under its key, or appended when the parent is an array); later writes go to that
    /// node.
    /// </summary>
    public class JSONLazyCreator : JSONNode
    {
        private JSONNode m_Parent;
        private string m_Key;
        private JSONNode m_Made;

        public JSONLazyCreator(JSONNode aParent)
        {
            m_Parent = aParent;
        }

        public JSONLazyCreator(JSONNode aParent, string aKey)
        {
            m_Parent = aParent;
            m_Key = aKey;
        }

        public override JSONNodeType Tag { get { return JSONNodeType.None; } }

        public override JSONNode this[int aIndex]
        {
            get { return m_Made != null ? m_Made[aIndex] : new JSONLazyCreator(this); }
            set { Make(new JSONArray())[aIndex] = value; }
        }

        public override JSONNode this[string aKey]
        {
            get { return m_Made != null ? m_Made[aKey] : new JSONLazyCreator(this, aKey); }
            set { Make(new JSONObject())[aKey] = value; }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (aKey == null)
                Make(new JSONArray()).Add(aKey, aItem);
            else
                Make(new JSONObject()).Add(aKey, aItem);
        }

        private JSONNode Make(JSONNode aNode)
        {
            if (m_Made == null)
            {
                m_Made = aNode;
                m_Parent.Add(m_Key, aNode);
            }
            return m_Made;
        }

        public override string ToString()
        {
            return m_Made != null ? m_Made.ToString() : "null";
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            if (m_Made != null)
                m_Made.Serialize(aWriter);
            else
                aWriter.Write((byte)JSONBinaryTag.Null);
        }
    }
}

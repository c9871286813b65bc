/*
 * A JSON true or false value: ToString writes the bare literal, and Serialize writes the Bool tag
 * byte followed by the value as one byte.
 */
using System.IO;

namespace Umeng
{
    /// <summary>
    /// true or false leaf.
    /// </summary>
    public class JSONBool : JSONNode
    {
        private bool m_Data;

        public JSONBool(bool aData)
        {
            m_Data = aData;
        }

        public override JSONNodeType Tag { get { return JSONNodeType.Boolean; } }

        public override string ToString()
        {
            return m_Data ? "true" : "false";
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Bool);
            aWriter.Write(m_Data);
        }
    }
}

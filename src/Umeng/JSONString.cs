/*
 * A JSON string value: ToString gives it quoted with Escape applied, and Serialize writes the
 * String tag byte followed by the text as BinaryWriter's length-prefixed string.
 */
using System.IO;

namespace Umeng
{
    /// <summary>
    /// String leaf.
    /// </summary>
    public class JSONString : JSONNode
    {
        private string m_Data;

        public JSONString(string aData)
        {
            m_Data = aData;
        }

        public override JSONNodeType Tag { get { return JSONNodeType.String; } }

        public override string ToString()
        {
            return "\"" + Escape(m_Data) + "\"";
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.String);
            aWriter.Write(m_Data);
        }
    }
}

using System.Globalization;
using System.IO;

namespace Umeng
{
    /// <summary>
    /// Number leaf, kept as a double and written in the invariant culture.
    /// </summary>
    public class JSONNumber : JSONNode
    {
        private double m_Data;

        public JSONNumber(double aData)
        {
            m_Data = aData;
        }

        public override JSONNodeType Tag { get { return JSONNodeType.Number; } }

        public override string ToString()
        {
            return m_Data.ToString("R", CultureInfo.InvariantCulture);
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Number);
            aWriter.Write(m_Data);
        }
    }
}

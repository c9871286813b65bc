using System.IO;

namespace Umeng
{
    /// <summary>
    /// null leaf; arrays and objects also store it in place of a null node.
    /// </summary>
    public class JSONNull : JSONNode
    {
        public override JSONNodeType Tag { get { return JSONNodeType.NullValue; } }

        public override string ToString()
        {
            return "null";
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Null);
        }
    }
}

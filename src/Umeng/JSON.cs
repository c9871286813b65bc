/*
 * Static entry point that forwards parsing to JSONNode.Parse.
 */
namespace Umeng
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}

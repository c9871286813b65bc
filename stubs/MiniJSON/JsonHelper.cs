// Stand-in for the JsonHelper file the game uses: the same two calls as MiniJSON, handed on to it.
public class JsonHelper
{
    public static object jsonDecode(string json)
    {
        return MiniJSON.jsonDecode(json);
    }

    public static string jsonEncode(object json)
    {
        return MiniJSON.jsonEncode(json);
    }
}

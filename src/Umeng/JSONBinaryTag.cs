namespace Umeng
{
    /// <summary>
    /// Byte written before each node by Serialize, telling what follows it.
    /// </summary>
    public enum JSONBinaryTag
    {
        Array = 1,
        Object = 2,
        String = 3,
        Number = 4,
        Bool = 5,
        Null = 6
    }
}

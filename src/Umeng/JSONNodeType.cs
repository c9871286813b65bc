namespace Umeng
{
    /// <summary>
    /// Kind of a JSON node; None is the placeholder that an out-of-range read returns.
    /// </summary>
    public enum JSONNodeType
    {
        Array,
        Object,
        String,
        Number,
        NullValue,
        Boolean,
        None
    }
}

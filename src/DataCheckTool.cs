/*
 * Filters a list in place, removing each item for which the handler returns false; a null list or
 * handler does nothing.
 */
using System.Collections.Generic;

public class DataCheckTool
{
    public delegate bool CheckEvent<T>(T value);

    public static void Check<T>(List<T> list, CheckEvent<T> handler)
    {
        if (list == null || handler == null)
        {
            return;
        }
        // Walking backward means RemoveAt cannot shift items that have not been checked yet:
        // removing index 2 of 5 leaves indices 0 and 1 where they were.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (!handler(list[i]))
            {
                list.RemoveAt(i);
            }
        }
    }
}

/*
 * Keeps one input-end handler and a data object, and passes itself to that handler each time
 * InputEnd is called.
 */
using UnityEngine;

/// <summary>
/// 输入框脚本
/// </summary>
public class ItemInput : MonoBehaviour
{
    public delegate void InputEvents(ItemInput nItemInput);
    public event InputEvents inputEvents;
    public object nData = "";
    /// <summary>
    /// 输入结束事件
    /// </summary>
    /// <param name="nInputEvents"></param>

    public void InitInput(InputEvents nInputEvents, object idData)
    {
        // Assignment replaces any earlier handler, so only the latest one is called.
        inputEvents = nInputEvents;
        nData = idData;
    }
    /// <summary>
    /// 输入结束
    /// </summary>
    public void InputEnd()
    {
        if(inputEvents != null)
        {
            inputEvents(this);
        }
    }
}

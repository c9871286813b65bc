using UnityEngine;

/// <summary>
/// 输入框脚本
/// </summary>
public class ItemInput : MonoBehaviour
{
    public delegate void DragEvents(ItemInput nItemInput);
    public event DragEvents dragEvents;
    /// <summary>
    /// Holds whatever object the caller attaches, available in the callback for telling inputs
    /// apart.
    /// </summary>
    public object nData = "";
    /// <summary>
    /// 输入结束事件
    /// </summary>
    /// <param name="nDragEvents"></param>

    public void InitInput(DragEvents nDragEvents, object idData)
    {
        // Assignment replaces any handler added before, so each input has a single callback.
        dragEvents = nDragEvents;
        nData = idData;
    }
    /// <summary>
    /// 输入结束
    /// </summary>
    public void InputEnd()
    {
        if(dragEvents != null)
        {
            dragEvents(this);
        }
    }
}

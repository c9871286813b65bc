/*
 * Counts clicks on the Button on the same GameObject and invokes OnMultiClick when ClickCount
 * clicks arrive with no gap over half a second between consecutive ones, then starts counting
 * again.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 多次点击事件
/// </summary>
public class UIMultiClick : MonoBehaviour
{
    /// <summary>
    /// 单击次数回调方法
    /// </summary>
    public UnityEvent OnMultiClick = new UnityEvent();

    /// <summary>
    /// 指定时间内点击的次数
    /// </summary>
    public int ClickCount;

    private int _click_count = 0;
    private DateTime _click_time;

    private void Awake()
    {
        _click_count = 0;
        _click_time = System.DateTime.Now;
        Button ui_button = this.GetComponent<Button>();
        if (null != ui_button)
        {
            ui_button.onClick.AddListener(OnButtonClick);
        }
    }

    private void OnButtonClick()
    {
        DateTime click_time = System.DateTime.Now;
        TimeSpan time_span = click_time - _click_time;
        _click_time = click_time;

        // Example: with ClickCount 3, clicks at 0, 0.3 and 0.6 s fire the event; a 0.7 s pause
        // restarts the count at 1.
        if (time_span.TotalSeconds > 0.5f)
        {
            _click_count = 1;
        }
        else
        {
            _click_count++;
        }

        if (_click_count >= ClickCount)
        {
            _click_count = 0;
            OnMultiClick.Invoke();
        }
    }
}

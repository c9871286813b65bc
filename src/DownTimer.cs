/*
 * Runs a once-per-second countdown as a coroutine on this component. StartTimer stores the total
 * seconds and two callbacks, then starts CountDown. CountDown fires the update callback at once
 * and after each elapsed second, and fires the finish callback when the total is reached.
 * StopTimer cancels early. Finishing and stopping both go through Reset, which clears the
 * coroutine handle so a new StartTimer is accepted; a non-null handle is what marks a countdown as
 * running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 时间计时器
/// </summary>
public class DownTimer : MonoBehaviour
{
    /// <summary>
    /// 剩余时间
    /// </summary>
    public int RestTime { get { return (_total_time - _curr_time); } }

    /// <summary>
    /// 当前时间
    /// </summary>
    private int _curr_time;
    /// <summary>
    /// 总时间
    /// </summary>
    private int _total_time = -1;
    private UnityAction _update_call;
    private UnityAction _finish_call;
    /// <summary>
    /// Non-null only while a countdown runs; StartTimer refuses to start another while it is set.
    /// </summary>
    private Coroutine _coroutine;

    /// <summary>
    /// 初始化函数
    /// </summary>
    private void Awake()
    {
        this.Reset();
    }

    /// <summary>
    /// 恢复默认设置
    /// </summary>
    private void Reset()
    {
        _curr_time = 0;
        _total_time = -1;
        _coroutine = null;
        _update_call = null;
        _finish_call = null;
    }

    /// <summary>
    /// 执行更新事件
    /// </summary>
    private void DoUpdate()
    {
        if (null != _update_call)
        {
            _update_call();
        }
    }

    /// <summary>
    /// 执行完成事件
    /// </summary>
    private void DoFinish()
    {
        if (null != _finish_call)
        {
            _finish_call();
        }
    }

    /// <summary>
    /// 倒计时协程
    /// </summary>
    private IEnumerator CountDown()
    {
        // Example: with a total of 3, the update callback runs at 0 s, 1 s and 2 s (RestTime 3, 2,
        // 1), and at 3 s only the finish callback runs.
        int inter_time = 1;
        this.DoUpdate();
        while (true)
        {
            yield return new WaitForSeconds(inter_time);
            _curr_time += inter_time;
            if (_curr_time >= _total_time)
            {
                this.DoFinish();
                // Reset runs after the finish callback, so RestTime read inside that callback is
                // 0, and a StartTimer call made from it is refused because the handle is still
                // set.
                this.Reset();
                break;
            }
            this.DoUpdate();
        }
    }

    /// <summary>
    /// 开始计时
    /// </summary>
    public bool StartTimer(int total_time, UnityAction update_call, UnityAction finish_call)
    {
        // Rejects a zero or negative total, and any call while a countdown runs, returning false
        // without changing state.
        if (total_time <= 0 || null != _coroutine)
        {
            return false;
        }
        _total_time = total_time;
        _update_call = update_call;
        _finish_call = finish_call;
        _coroutine = StartCoroutine(CountDown());
        return true;
    }

    /// <summary>
    /// 停止计时
    /// </summary>
    public void StopTimer()
    {
        if (null != _coroutine)
        {
            StopCoroutine(_coroutine);
            this.Reset();
        }
    }
}

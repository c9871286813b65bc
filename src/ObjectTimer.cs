/*
 * Hides its GameObject after ShowTime seconds of active time; the counter restarts at zero, so
 * each reactivation shows it for another ShowTime seconds.
 */
using UnityEngine;

/// <summary>
/// 物体计时器
/// </summary>
public class ObjectTimer : MonoBehaviour
{
    public float ShowTime = 2.0f;
    private float _now_time;

    private void Start()
    {
        _now_time = 0.0f;
    }

    private void Update()
    {
        _now_time += Time.deltaTime;
        if (_now_time > this.ShowTime)
        {
            this.gameObject.SetActive(false);
            _now_time = 0.0f;
        }
    }
}

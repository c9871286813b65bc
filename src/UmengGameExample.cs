/*
 * Starts Umeng analytics with a fixed key and an Android channel on Start, exposes itself through
 * nInstace, and reports level numbers as string event values.
 */
using Umeng;
using UnityEngine;
public class UmengGameExample : MonoBehaviour
{
    public static UmengGameExample nInstace;

    void Start()
    {
        nInstace = this;
        Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "Android");
    }


    public void SetLeve(int nLeve)
    {

        Analytics.Event("level", nLeve + "");
    }

    public void SetLBLeve(int nLeve)
    {

        Analytics.Event("lb_leve", nLeve + "");
    }
}

/*
 * Starts Umeng analytics once when the component wakes, with a channel chosen by platform, then
 * forwards named events and page begin/end marks to Analytics through the static Instance.
 */
using Umeng;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CallUmeng : MonoBehaviour
{
    public static CallUmeng Instance;
    public string Ident;

    void Awake()
    {
        Instance = this;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            Init("ios");
        else
            Init("android");
    }


    public void Init(string chnl)
    {
        try
        {
            // A null Ident skips startup with only a log line, and any exception thrown while
            // starting is logged and swallowed rather than rethrown.
            if (Ident == null)
            {
                Debug.Log("Umeng Ident None");
                return;
            }
            Analytics.StartWithAppKeyAndChannelId(Ident, chnl);
        }
        catch (System.Exception e)
        {
            Debug.Log("Umeng Init Error " + e.Message);
        }
    }

    public void AppendStat(string key)
    {

        // Events are dropped when PlatformTool.IsEditor is true.
        if (PlatformTool.IsEditor)
        {
            return;
        }
        Analytics.Event(key);
    }

    public void AppendStat(string key, int value)
    {
        if (PlatformTool.IsEditor)
        {
            return;
        }
        // The int is sent as its decimal string.
        Analytics.Event(key, value.ToString());
    }


    public void AppendStat(string key, string value)
    {
        if (PlatformTool.IsEditor)
        {
            return;
        }
        Analytics.Event(key, value);
    }


    public void StarPanel(string pangeName)
    {
        Analytics.PageBegin(pangeName);
    }

    public void EndPanel(string pangeName)
    {
        Analytics.PageEnd(pangeName);
    }

}

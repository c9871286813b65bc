/*
 * Shows one-button and two-button message panels. Two-button requests made while that panel is
 * already open are queued in nTips and shown one at a time, oldest first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A queued two-button request, holding the text plus the Yes button's handler and data.
/// </summary>
public class TipClass
{
    public itemBtn.ClickEvents backEvent;
    public object nData;
    public string title = "";
    public string body = "";
}

public class TipsPanel : MonoBehaviour
{
    public static TipsPanel nInstace;

    public GameObject onePanel;
    public GameObject twoPanel;

    public List<TipClass> nTips = new List<TipClass>();
    // Use this for initialization
    void Awake()
    {
        nInstace = this;
    }

    /// <summary>
    /// 显示按钮的面板
    /// </summary>
    public void ShowOnePanel(string nTitle, string nBody)
    {
        // The one-button panel has no queue, so a new call overwrites the text of a panel that is
        // already showing.
        onePanel.transform.Find("Title").GetComponent<Text>().text = nTitle;
        onePanel.transform.Find("Body").GetComponent<Text>().text = nBody;
        UIAnima.ShowPanelAnima(onePanel.transform, null);
    }

    //关闭按钮面板
    public void CloseOnePanel()
    {
        UIAnima.HidPanelAnima(onePanel.transform);
    }

    //显示二个按钮的面板
    public void ShowTwoPanel(string nTitle, string nBody, itemBtn.ClickEvents backEvent = null, object nData = null)
    {

        //如果界面已经打开了，加进列表了，等待下次显示
        if (twoPanel.activeSelf)
        {
            TipClass nltp = new TipClass();
            nltp.title = nTitle;
            nltp.body = nBody;
            nltp.backEvent = backEvent;
            nltp.nData = nData;
            nTips.Add(nltp);
        }
        else
        {
            twoPanel.transform.Find("Title").GetComponent<Text>().text = nTitle;
            twoPanel.transform.Find("Body").GetComponent<Text>().text = nBody;
            // The Yes button receives backEvent and nData, either of which may be null.
            twoPanel.transform.Find("YesBtn").GetComponent<itemBtn>().InitBtn(backEvent, nData);
            // CallShowTips is handed to UIAnima.ShowPanelAnima as its callback, to drain the
            // queue.
            UIAnima.ShowPanelAnima(twoPanel.transform, CallShowTips);
        }
    }

    public void CloseTwoPanel()
    {
        UIAnima.HidPanelAnima(twoPanel.transform);
    }

    public void CallShowTips()
    {
        if (nTips.Count > 0)
        {
            // The tip is removed only after ShowTwoPanel runs. If twoPanel is still active at that
            // point, the call appends the tip again and RemoveAt(0) drops the front copy, which
            // moves the tip to the end of the queue.
            TipClass stp = nTips[0];
            ShowTwoPanel(stp.title, stp.body, stp.backEvent, stp.nData);
            nTips.RemoveAt(0);
        }
    }
}

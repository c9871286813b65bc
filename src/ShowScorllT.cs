/*
 * Collects report messages for ReportUI. Awake registers the static instance and initializes
 * showUI. ShowT appends each message to nList behind a dashed separator, adding a blank-line
 * spacer first when the list is empty, and then calls showUI.Show().
 */
using System.Collections.Generic;
using UnityEngine;

public class ShowScorllT : MonoBehaviour
{
    public static ShowScorllT nInstace;
    public ReportUI showUI;

    /// <summary>
    /// 面板信息
    /// </summary>
    public List<string> nList = new List<string>();

    private void Awake()
    {
        nInstace = this;

        showUI.Init();
    }

    public void ShowT(string nT)
    {
        if (nList.Count == 0)
            nList.Add("\n\n");

        string nDesc = "-------------------------------------------\n" + nT;
        nList.Add(nDesc);
        showUI.Show();
    }
}

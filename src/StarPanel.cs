/*
 * Runs the opening screen. StartAnima caches four localized lines and schedules ShowT, which every
 * 0.1 s reveals the next child of showAnima, slides it up 100 units into place over two seconds
 * and sets its text. After the last line it shows inputPanel. There, QDClick takes the player
 * name, sets wave 1 and the starting cost, and closes the panel.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class StarPanel : MonoBehaviour
{
    #region UI
    public GameObject inputPanel;
    public Transform showAnima;
    public InputField nInput;
    public Transform btnPanel;
    #endregion

    private float showTime = 0.1f;
    private List<string> OpeningWords =new List<string>();
    private int showIndex;
    public void StartAnima()
    {
        // OpeningWords is filled only once, so later starts reuse the cached texts; showAnima
        // needs at least four children.
        if (OpeningWords.Count < 1)
        {
            OpeningWords.Add(LanguageControy.GetTxt("1996"));
            OpeningWords.Add(LanguageControy.GetTxt("1997"));
            OpeningWords.Add(LanguageControy.GetTxt("1998"));
            OpeningWords.Add(LanguageControy.GetTxt("1999"));
        }
        showIndex = 0;
        btnPanel.gameObject.SetActive(false);
        Invoke("ShowT", showTime);
    }
    public void InitUI()
    {
        btnPanel.gameObject.SetActive(true);
    }

    private void ShowT()
    {
        if (showIndex >= OpeningWords.Count)
        {
            inputPanel.SetActive(true);
            return;
        }
        Transform tf1 = showAnima.GetChild(showIndex);
        tf1.gameObject.SetActive(true);
        Vector2 curV = tf1.localPosition;
        tf1.localPosition = new Vector2(tf1.localPosition.x, tf1.localPosition.y -100);
        tf1.DOLocalMoveY(curV.y,2);
        tf1.GetComponent<Text>().text = OpeningWords[showIndex];
        showIndex += 1;
        Invoke("ShowT", showTime);
    }
    public void QDClick()
    {
        if(nInput.text == "")
        {
            PanelAnima.nInstace.ShowText1(LanguageControy.GetTxt("1039"));
            return;
        }
        SelfData.nInstace.name = nInput.text;
        SelfData.nInstace.wave = 1;
        //增加金币--等于备选金币
        int iniGold = (int)C_Other.nInstace.GetOther("initial_gold").number[0] + (int)PackData.nInstace.GetTalentBuf((int)GameConfig.Talent_buf.初始金币);
        SelfData.nInstace.SetCost(iniGold);
        //隐藏面板
        PanelManager.nInstace.ShowStar(false);
    }
    //隐藏预载洁面
    public void HidStarPanel(bool isShow)
    {
        gameObject.SetActive(isShow);
    }

    public void tfBtn()
    {
        PanelManager.nInstace.ShowShop(true);
    }
}

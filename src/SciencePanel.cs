/*
 * Drives the tech-upgrade screen, where skill points buy levels in three tech trees held in C_Tech
 * (base, def and monster tables). InitUI labels each tree's prebuilt buttons from its table, binds
 * them to jcClick, zzClick or cfClick, and fills the level, experience and point summary. Each
 * selection handler moves the highlight, shows the prerequisites and the shared detail texts, and
 * binds the shared upBtn. That upBtn handler spends one point, raises the stored level in
 * TeachData and applies the tech's effect through MonsterData.SetBuff. The three tab methods
 * switch which tree is visible and select its btn1.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SciencePanel : MonoBehaviour
{
    #region UI

    public GameObject jcPanel;
    public GameObject jcBtn;
    public GameObject zzPanel;
    public GameObject zzBtn;
    public GameObject cfPanel;
    public GameObject cfBtn;
    public Transform fzPanel;
    #endregion

    //1-基础，2-进阶，3-怪物
    string xyT="";
    /// <summary>
    /// Both localized labels are cached on the first InitUI call, detected by xyT still being
    /// empty. xyT prefixes the prerequisite line, and lvT prefixes the level line in InitItemXQ.
    /// </summary>
    string lvT = "";
    public void InitUI(bool isInit=false)
    {
        if (xyT == "")
        {
            xyT = LanguageControy.GetTxt("1017")+ LanguageControy.GetTxt("1060");
            lvT = LanguageControy.GetTxt("1013");
        }


        // Buttons are found by name, so each table key k needs a child named btn+k under the
        // tree's panel. If that child is missing, Transform.Find returns null and the next line
        // throws.
        foreach (KeyValuePair<int, tech_base> data in C_Tech.nInstace.techBase)
        {
            Transform nTransform=jcPanel.transform.Find("btn" + data.Key.ToString());
            nTransform.Find("Text").GetComponent<Text>().text =data.Value.name;
            nTransform.GetComponent<itemBtn>().InitBtn(jcClick,data.Value);
        }

        foreach (KeyValuePair<int, tech_def> data in C_Tech.nInstace.techDef)
        {
            Transform nTransform = zzPanel.transform.Find("btn" + data.Key.ToString());
            nTransform.Find("Text").GetComponent<Text>().text = data.Value.name;
            nTransform.GetComponent<itemBtn>().InitBtn(zzClick, data.Value);
        }

        foreach (KeyValuePair<int, tech_monster> data in C_Tech.nInstace.techMonster)
        {
            Transform nTransform = cfPanel.transform.Find("btn" + data.Key.ToString());
            nTransform.Find("Text").GetComponent<Text>().text = data.Value.name;
            nTransform.GetComponent<itemBtn>().InitBtn(cfClick, data.Value);
        }

        // The level cap is the first number of the tech_initial setting plus maxLevelBuf; e.g. 20
        // + 5 shows level 3 as 3/25.
        int lvNumber = (int)C_Other.nInstace.GetOther("tech_initial").number[0] + SelfData.nInstace.maxLevelBuf;
        fzPanel.Find("lvT").GetComponent<Text>().text = LanguageControy.GetTxt("1013") + ":" + SelfData.nInstace.nLevel.ToString() + "/" + lvNumber.ToString();
        // The experience target is the need of the next level's techLevel entry, so an entry for
        // nLevel+1 has to exist in techLevel.
        int exp = C_Tech.nInstace.techLevel[SelfData.nInstace.nLevel + 1].need;
        fzPanel.Find("expT").GetComponent<Text>().text = LanguageControy.GetTxt("1021") + ":" + SelfData.nInstace.exp.ToString() + "/" + exp.ToString();
        fzPanel.Find("pointT").GetComponent<Text>().text = LanguageControy.GetTxt("1022") + ":" + SelfData.nInstace.pointNumber.ToString();

        // With isInit, the base tab is opened and its first entry selected.
        if (isInit)
        {
            jcBtnClick();
        }
    }
    /// <summary>
    /// 基础点击
    /// </summary>
    public void jcClick(itemBtn nBtn)
    {
        // Handles a selection in the base tree (TeachData category 1). nBtn.nData holds the
        // tech_base bound in InitUI, and teach is the player's stored record for it, whose number
        // is the current level.
        tech_base baseData = (tech_base)nBtn.nData;
        dTeach teach = TeachData.nInstace.GetTeach(1,baseData.id);
        Dictionary<int, tech_base> allTech = C_Tech.nInstace.techBase;
        // Moves the panel's bg highlight onto the chosen button.
        jcPanel.transform.Find("bg").localPosition =nBtn.transform.localPosition;

        string needT = "";
        bool isCan = true;
        // Builds the prerequisite text and decides isCan. Any need id whose stored level is below
        // 1 clears isCan, a nonzero id appends its name plus ';', and a 0 entry adds no name and
        // sets isCan back to true. An empty need list leaves isCan true.
        for (int i = 0; i < baseData.need.Count; i++)
        {
            if (TeachData.nInstace.GetTeach(1, baseData.need[i]).number < 1)
            {
                isCan = false;
            }
            if (baseData.need[i] != 0)
                needT += allTech[baseData.need[i]].name + ";";
            else
                isCan = true;
        }
        if (isCan)
        {
            // The button stays visible but is disabled when one more level would pass max; e.g.
            // max 3 with number 2 gives 3 > 3, so it stays enabled.
            if (teach.number + 1 > allTech[baseData.id].max)
            {
                transform.Find("upBtn").GetComponent<Button>().interactable = false;
            }
            else
            {
                transform.Find("upBtn").GetComponent<Button>().interactable = true;
            }
            transform.Find("upBtn").gameObject.SetActive(true);
            transform.Find("xyT").GetComponent<Text>().text = xyT + ":" + needT;
        }
        else
        {
            // With unmet prerequisites the upgrade button is hidden and the list is wrapped in a
            // red rich-text color tag.
            transform.Find("upBtn").gameObject.SetActive(false);
            transform.Find("xyT").GetComponent<Text>().text = xyT + ":<color='red'>" + needT + "</color>";
        }

        // With no named prerequisites the label prefix is cleared too, so no bare caption is
        // shown.
        if (needT == "")
        {
            transform.Find("xyT").GetComponent<Text>().text = "";
        }

        // Binds the shared upBtn to this tech. The lambda captures teach and baseData, so a press
        // upgrades the tech that was selected when this handler was bound.
        transform.Find("upBtn").GetComponent<itemBtn>().InitBtn((itemBtn btn) =>
        {
            // Each press costs exactly one point; at zero points only the message is shown and
            // nothing changes.
            if (SelfData.nInstace.pointNumber > 0)
            {
                SelfData.nInstace.SetPointNumber(-1);
                // The buff is applied once per level gained, and the changed record is then
                // written back under category 1.
                teach.number++;
                //进行强化数据处理
                MonsterData.nInstace.SetBuff(allTech[teach.id].effect,allTech[teach.id].effect_type);
                TeachData.nInstace.SetData(1,teach);//再把数据存起来
                InitItemXQ(baseData.name, teach.number.ToString()+"/"+baseData.max.ToString(), baseData.desc);
                // When number goes from 2 to 3 with max 3, 4 > 3 disables the button. It is
                // enabled again only when a later selection recomputes it.
                if (teach.number  + 1> allTech[baseData.id].max)
                {
                    transform.Find("upBtn").GetComponent<Button>().interactable = false;
                }
            }
            else
            {
                PanelAnima.nInstace.ShowText1(LanguageControy.GetTxt("1069"));//可用点数不足！
            }
        });

        // Fills the detail texts for the current level, shown as number/max such as 2/3.
        InitItemXQ(baseData.name, teach.number.ToString() + "/" + baseData.max.ToString(), baseData.desc);

    }

    public void zzClick(itemBtn nBtn)
    {
        // Follows the same flow as jcClick for the def tree, using TeachData category 2 and
        // C_Tech.techDef. The enable test is written as number + 1 <= max, which is the same
        // condition inverted.
        tech_def defData = (tech_def)nBtn.nData;
        dTeach teach = TeachData.nInstace.GetTeach(2,defData.id);
        Dictionary<int, tech_def> allTech = C_Tech.nInstace.techDef;
        zzPanel.transform.Find("bg").localPosition = nBtn.transform.localPosition;

        string needT = "";
        bool isCan = true;
        for (int i = 0; i < defData.need.Count; i++)
        {
            if (TeachData.nInstace.GetTeach(2, defData.need[i]).number < 1)
            {
                isCan = false;
            }
            if (defData.need[i] != 0)
                needT += allTech[defData.need[i]].name + ";";
            else
                isCan = true;
        }

        if (isCan)
        {
            if (teach.number + 1 <= allTech[defData.id].max)
            {
                transform.Find("upBtn").GetComponent<Button>().interactable = true;
            }
            else
            {
                transform.Find("upBtn").GetComponent<Button>().interactable = false;
            }
            transform.Find("upBtn").gameObject.SetActive(true);
            transform.Find("xyT").GetComponent<Text>().text = xyT + ":" + needT;
        }
        else
        {
            transform.Find("upBtn").gameObject.SetActive(false);
            transform.Find("xyT").GetComponent<Text>().text = xyT + ":<color='red'>" + needT + "</color>";
        }

        if (needT == "")
        {
            transform.Find("xyT").GetComponent<Text>().text = "";
        }

        transform.Find("upBtn").GetComponent<itemBtn>().InitBtn((itemBtn btn) =>
        {
            if(SelfData.nInstace.pointNumber > 0)
            {
                SelfData.nInstace.SetPointNumber(-1);
                teach.number++;
                MonsterData.nInstace.SetBuff(allTech[teach.id].effect, allTech[teach.id].effect_type);
                TeachData.nInstace.SetData(2,teach);
                InitItemXQ(defData.name, teach.number.ToString() + "/" + defData.max.ToString(), defData.desc);
                if (teach.number  + 1 > allTech[defData.id].max)
                {
                    transform.Find("upBtn").GetComponent<Button>().interactable = false;
                }
            }
            else
            {
                PanelAnima.nInstace.ShowText1(LanguageControy.GetTxt("1069"));
            }
        });
        InitItemXQ(defData.name, teach.number.ToString() + "/" + defData.max.ToString(), defData.desc);
    }

    public void cfClick(itemBtn nBtn)
    {
        // Follows the same flow for the monster tree, using category 3 and techMonster.
        tech_monster monsterData = (tech_monster)nBtn.nData;
        dTeach teach = TeachData.nInstace.GetTeach(3, monsterData.id);
        cfPanel.transform.Find("bg").localPosition = nBtn.transform.localPosition;
        Dictionary<int, tech_monster> allTech = C_Tech.nInstace.techMonster;
        string needT = "";
        bool isCan=true;
        for (int i = 0; i < monsterData.need.Count; i++)
        {
            if(TeachData.nInstace.GetTeach(3, monsterData.need[i]).number < 1)
            {
                isCan = false;
            }
            if (monsterData.need[i] != 0)
                needT += allTech[monsterData.need[i]].name + ";";
            else
                isCan = true;
        }


        if (isCan)
        {
            if (teach.number + 1 <= allTech[monsterData.id].max)
            {
                transform.Find("upBtn").GetComponent<Button>().interactable = true;
            }
            else
            {
                transform.Find("upBtn").GetComponent<Button>().interactable = false;
            }
            transform.Find("upBtn").gameObject.SetActive(true);
            transform.Find("xyT").GetComponent<Text>().text = xyT + ":" + needT;
        }
        else
        {
            transform.Find("upBtn").gameObject.SetActive(false);
            transform.Find("xyT").GetComponent<Text>().text = xyT + ":<color='red'>" + needT + "</color>";
        }

        if (needT == "")
        {
            transform.Find("xyT").GetComponent<Text>().text = "";
        }

        transform.Find("upBtn").GetComponent<itemBtn>().InitBtn((itemBtn btn) =>
        {
            if (SelfData.nInstace.pointNumber > 0)
            {
                SelfData.nInstace.SetPointNumber(-1);
                teach.number++;
                MonsterData.nInstace.SetBuff(allTech[teach.id].effect, allTech[teach.id].effect_type);
                TeachData.nInstace.SetData(3, teach);
                InitItemXQ(monsterData.name, teach.number.ToString() + "/" + monsterData.max.ToString(), monsterData.desc);
                if (teach.number  + 1 > allTech[monsterData.id].max)
                {
                    transform.Find("upBtn").GetComponent<Button>().interactable = false;
                }
            }
            else
            {
                PanelAnima.nInstace.ShowText1(LanguageControy.GetTxt("1069"));
            }
        });
        InitItemXQ(monsterData.name, teach.number.ToString() + "/" + monsterData.max.ToString(), monsterData.desc);
    }
    /// <summary>
    /// Refreshes the shared detail texts and, because points and level may have changed, the point
    /// count and level/cap lines in fzPanel. The cap uses the same formula as InitUI.
    /// </summary>
    private void InitItemXQ(string name,string lv,string desc)
    {
        transform.Find("nameT").GetComponent<Text>().text = name;
        transform.Find("lvT").GetComponent<Text>().text = lvT + ":" + lv;
        transform.Find("descT").GetComponent<Text>().text = desc;
        fzPanel.Find("pointT").GetComponent<Text>().text = LanguageControy.GetTxt("1022") + ":" + SelfData.nInstace.pointNumber.ToString();//可用点数
        int lvNumber = (int)C_Other.nInstace.GetOther("tech_initial").number[0] + SelfData.nInstace.maxLevelBuf ;
        fzPanel.Find("lvT").GetComponent<Text>().text = LanguageControy.GetTxt("1013") + ":" + SelfData.nInstace.nLevel.ToString() + "/"+ lvNumber.ToString();//等级

    }
  
    /// <summary>
    /// Shows only the base tree and disables its own tab button, so the open tab cannot be pressed
    /// again. btnClick on btn1 then selects its first entry, which needs a child named btn1.
    /// </summary>
    public void jcBtnClick()
    {
        jcPanel.SetActive(true);
        zzPanel.SetActive(false);
        cfPanel.SetActive(false);
        jcBtn.GetComponent<Button>().interactable = false;
        zzBtn.GetComponent<Button>().interactable = true;
        cfBtn.GetComponent<Button>().interactable = true;
        jcPanel.transform.Find("btn1").GetComponent<itemBtn>().btnClick();
    }


    /// <summary>
    /// Tab switch for the def tree, mirroring jcBtnClick.
    /// </summary>
    public void zzBtnClick()
    {
        jcPanel.SetActive(false);
        zzPanel.SetActive(true);
        cfPanel.SetActive(false);
        jcBtn.GetComponent<Button>().interactable = true;
        zzBtn.GetComponent<Button>().interactable = false;
        cfBtn.GetComponent<Button>().interactable = true;
        zzPanel.transform.Find("btn1").GetComponent<itemBtn>().btnClick();
    }


    /// <summary>
    /// Tab switch for the monster tree, mirroring jcBtnClick.
    /// </summary>
    public void cfBtnClick()
    {
        jcPanel.SetActive(false);
        zzPanel.SetActive(false);
        cfPanel.SetActive(true);
        jcBtn.GetComponent<Button>().interactable = true;
        zzBtn.GetComponent<Button>().interactable = true;
        cfBtn.GetComponent<Button>().interactable = false;
        cfPanel.transform.Find("btn1").GetComponent<itemBtn>().btnClick();
    }

    public void CloseBtn()
    {
        // Closing goes through PanelManager rather than deactivating this object directly.
        PanelManager.nInstace.ShownScience(false);
    }
  
}

/*
 * Shows owned monster races in one list and races not yet recruited in another, and recruits a
 * race for a cost. InitUI fills the owned rows and strikes each owned race from a copy of the
 * config table, so only unrecruited races remain for the second list. It prices those races, then
 * restores whichever tab was last chosen. zmBtn pays, recruits, then redraws this panel and the
 * main panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RacePanel : MonoBehaviour
{
    public Transform itemParent1;

    public Transform itemParent2;

    /// <summary>
    /// Remembered tab: 0 for dzm, 1 for yzm; it survives InitUI calls so a redraw keeps the same
    /// tab open.
    /// </summary>
    int dicShow = 0;
    public void InitUI()
    {
        // Copied so the removals below do not touch C_Monster's own table.
        Dictionary<int, monster_item> cItem = new Dictionary<int, monster_item>(C_Monster.nInstace.itemMonster);
        Dictionary<int, dMonster> dList = MonsterData.nInstace.monsterList;
        int nIndex = 0;
        foreach (var obj in dList)
        {
            dMonster dm = obj.Value;
            Transform itemT = GameConfig.GetParentItem(itemParent1, nIndex);
            monster_item item = cItem[dm.id];
            itemT.Find("nameT").GetComponent<Text>().text = item.name;
            itemT.Find("effectT").GetComponent<Text>().text = item.tech_desc;
            itemT.Find("numberT").GetComponent<Text>().text = dm.number.ToString() + "/" + MonsterData.GetMonsterMaxNumber(dm).ToString();
            itemT.Find("attT").GetComponent<Text>().text = dm.att.ToString();

            float nZll = MonsterData.nInstace.monsterList[obj.Key].zlLayer;
            // The bonus is the race's zlLayer plus the player's attLayer, times 100 and cut to an
            // int; e.g. 0.15 and 0.1 show +25%.
            if (nZll > 0 || SelfData.nInstace.attLayer > 0)
            {
                itemT.Find("attT").GetComponent<Text>().text = dm.att.ToString() + " <color=green>+"+((int)((nZll + SelfData.nInstace.attLayer) * 100)).ToString() + "%</color>";
            }
            cItem.Remove(dm.id);
            nIndex++;
        }

        for (int i = 0; i < itemParent2.childCount; i++)
        {
            itemParent2.GetChild(i).gameObject.SetActive(false);
        }

        int nNumberCost = 0;
        // The recruit price tier is keyed by the number of owned races plus one, so each new race
        // costs the next tier. With no tier defined, the price factor stays 0.
        if (C_Monster.nInstace.costMonster.ContainsKey(MonsterData.nInstace.monsterList.Count + 1))
        {
            //获取招募价格
            nNumberCost = C_Monster.nInstace.costMonster[MonsterData.nInstace.monsterList.Count + 1].cost;
        }
        //剩余种族信息
        nIndex = 0;
        foreach (var obj in cItem)
        {
            Transform itemT = GameConfig.GetParentItem(itemParent2, nIndex);
            monster_item item = obj.Value;
            monster_batch batch = C_Monster.nInstace.batchMonster[item.batch];

            itemT.Find("nameT").GetComponent<Text>().text = item.name;
            itemT.Find("effectT").GetComponent<Text>().text = item.tech_desc;
            // The max count is the first initial_number value scaled by 1 plus kingMaxNumberBuf.
            itemT.Find("numberT").GetComponent<Text>().text = batch.breed.ToString() + "/" + ((int)C_Other.nInstace.GetOther("initial_number").number[0] * (1+SelfData.nInstace.kingMaxNumberBuf)).ToString(); ;
            itemT.Find("attT").GetComponent<Text>().text = batch.strength.ToString();

            itemT.Find("Button/Text").GetComponent<Text>().text = LanguageControy.GetTxt("1028");

            // The final price is the race's batch cost times the tier price, e.g. 3 times 400
            // gives 1200.
            int costValue = batch.cost * nNumberCost;
            itemT.Find("Button/conT").GetComponent<Text>().text = GameConfig.ValueAddUnit(costValue) ?? "";
            // The button data is a two-item list, race entry then price, unpacked in that order by
            // zmBtn.
            List<object> nList = new List<object>();
            nList.Add(item);
            nList.Add(costValue);
            itemT.Find("Button").GetComponent<itemBtn>().InitBtn(zmBtn, nList);

            // Recruiting unlocks once the number of owned races reaches the batch's need.
            if (dList.Count >= batch.need)
            {
                itemT.Find("Button").GetComponent<Button>().interactable = true;
            }
            else
            {
                itemT.Find("Button").GetComponent<Button>().interactable = false;
            }
            nIndex++;
        }


        if (dicShow == 0)
        {
            dzmClick();
        }else
        {
            yzmClick();
        }
        

    }

    public void zmBtn(itemBtn btn)
    {
        List<object> n = (List<object>)btn.nData;
        monster_item batch = (monster_item)n[0];
        int cost = (int)n[1];
        // Nothing happens if SetCost refuses the deduction; on success both panels are redrawn.
        if(SelfData.nInstace.SetCost(-cost))
        {
            MonsterData.nInstace.RecruitMonster(batch);
            MainPanel.nInstace.InitUI();
            InitUI();
        }
    }

    public void CloseBtn()
    {
        PanelManager.nInstace.ShownRace(false);
    }



    /// <summary>
    /// Selecting dzm shows Scroll2 and hides Scroll1; yzmClick does the reverse.
    /// </summary>
    public void dzmClick()
    {
        dicShow = 0;
        transform.Find("dzmBtn").GetComponent<Button>().interactable = false;
        transform.Find("yzmBtn").GetComponent<Button>().interactable = true;
        transform.Find("Scroll1").gameObject.SetActive(false);
        transform.Find("Scroll2").gameObject.SetActive(true);
    }

    public void yzmClick()
    {
        dicShow = 1;
        transform.Find("dzmBtn").GetComponent<Button>().interactable = true;
        transform.Find("yzmBtn").GetComponent<Button>().interactable = false;
        transform.Find("Scroll1").gameObject.SetActive(true);
        transform.Find("Scroll2").gameObject.SetActive(false);
    }
}

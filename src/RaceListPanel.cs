/*
 * Lists the monsters a player may place into a maze dispatch slot or a training slot, and reports
 * the pick back to the caller. InitUI receives the callback, the slot index and a mode (2 for
 * maze, 1 for training). It builds the list of unoccupied monsters and shows the slot's current
 * monster first. btnClick hands the chosen id and the slot index to the callback and closes the
 * panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RaceListPanel : MonoBehaviour
{
    public Transform itemParent;
    /// <summary>
    /// Slot index handed back to the callback with each pick.
    /// </summary>
    private int dicIndex;//列表字典key

    public delegate void ClickEvents(int nIndex,int id);
    public event ClickEvents clickEvents;
    public void InitUI(ClickEvents nClickEvents,int nIndex,int showType)
    {

        clickEvents = nClickEvents;
        dicIndex = nIndex;

        // A copy, so removing occupied monsters below leaves MonsterData's list untouched.
        Dictionary<int, dMonster> dList = new Dictionary<int, dMonster>(MonsterData.nInstace.monsterList);


        int showid = 0;
        //排除已被占用的怪物，并记录当前位置原有的怪物
        foreach (var item in MazeData.nInstace.ranksList)
        {
            // Every monster sitting in any maze slot is removed; in mode 2 the one in this slot is
            // also remembered as showid.
            ranksMaze rankItem = item.Value;
            if (showType == 2 && rankItem.index == dicIndex)
            {
                showid = rankItem.monsterID;
            }
            if (dList.ContainsKey(rankItem.monsterID))
            {
                dList.Remove(rankItem.monsterID);
            }
        }
        foreach (var item in TrainData.nInstace.trainList)
        {
            // Same for training slots, with the current one remembered only in mode 1.
            dTrain dtrain = item.Value;
            if (showType == 1 && dtrain.index == dicIndex)
            {
                showid = dtrain.monsterID;
            }
            if (dList.ContainsKey(dtrain.monsterID))
            {
                dList.Remove(dtrain.monsterID);
            }
        }


        // Every existing row is hidden before rows are filled again from index 0.
        for (int i = 0; i < itemParent.childCount; i++)
        {
            itemParent.GetChild(i).gameObject.SetActive(false);
        }
        int nIndex2 = 0;
        //如果原本派遣怪物
        if(showid > 0)
        {
            // The slot's current monster takes row 0 with its own label. Selecting it returns its
            // own id, which the maze callback treats as clearing the slot. A showid of 0 means the
            // slot was empty and no such row is added.
            Transform itemT = GameConfig.GetParentItem(itemParent, nIndex2);

            dMonster dM = MonsterData.nInstace.monsterList[showid];
            monster_item item = C_Monster.nInstace.itemMonster[dM.id];

            itemT.Find("Img").GetComponent<Image>().sprite = GameScript.GetImg(item.picture);
            itemT.Find("nameT").GetComponent<Text>().text = item.name;
            itemT.Find("attT").GetComponent<Text>().text = dM.att.ToString();
            itemT.Find("numberT").GetComponent<Text>().text = dM.number.ToString() + "/" + dM.MaxNumber.ToString();

            itemT.Find("upBtn/Text").GetComponent<Text>().text = LanguageControy.GetTxt("1099");
            itemT.Find("upBtn").GetComponent<itemBtn>().InitBtn(btnClick, dM);
            nIndex2++;
        }

        foreach (var obj in dList)
        {
            Transform itemT = GameConfig.GetParentItem(itemParent, nIndex2);

            monster_item item = C_Monster.nInstace.itemMonster[obj.Value.id];

            itemT.Find("Img").GetComponent<Image>().sprite = GameScript.GetImg(item.picture);
            itemT.Find("nameT").GetComponent<Text>().text = item.name;
            itemT.Find("attT").GetComponent<Text>().text = obj.Value.att.ToString();
            itemT.Find("numberT").GetComponent<Text>().text = obj.Value.number.ToString() + "/" + obj.Value.MaxNumber.ToString();

            itemT.Find("upBtn/Text").GetComponent<Text>().text = LanguageControy.GetTxt("1065");
            itemT.Find("upBtn").GetComponent<itemBtn>().InitBtn(btnClick, obj.Value);
            nIndex2++;
        }
    }

    public void btnClick(itemBtn btn)
    {
        dMonster nData = (dMonster)btn.nData;

        // Without a callback the click does nothing and the panel stays open.
        if (clickEvents != null)
        {
            clickEvents(dicIndex, nData.id);
            CloseClick();
        }
    }

    //返回
    public void CloseClick()
    {
        PanelManager.nInstace.ShowRaceList(false, null, 0, 0);
    }
}

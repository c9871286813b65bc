/*
 * Drives the maze panel's two tabs: an upgrade list with one row per maze building, and a dispatch
 * list with one row per dispatch slot. InitUI redraws both lists from the C_maze config and
 * MazeData state. It binds each row button to a handler through itemBtn, with the row's data
 * attached. The handlers change MazeData through a selector panel or a cost deduction, then call
 * InitUI again so the rows match the saved state. Awake opens the upgrade tab first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class MazePanel : MonoBehaviour
{
    public GameObject sjScroll; //升级
    public Transform sjParent;

    public GameObject pqScroll; //派遣
    public Transform pqParent;

    /// <summary>
    /// Image put on a dispatch slot's monster or captain button when that slot has nobody assigned.
    /// </summary>
    public Sprite jSprite;




    public void CloseBtn()
    {
        PanelManager.nInstace.ShowMaze(false);
    }
    private void Awake()
    {
        sjBtn();
    }
    /// <summary>
    /// Rows are fetched by position from the parent, so the n-th building in the config fills the
    /// n-th upgrade row.
    /// </summary>
    public void InitUI()
    {
        int nIndex = 0;
        Dictionary<int, Dictionary<int, maze_item>> nList = C_maze.nInstace.mazeItem;
        foreach (var obj in nList)
        {
            // Name and description come from the level-1 entry, so every building needs a key 1 in
            // its level table.
            maze_item item = obj.Value[1];
            Transform itemT = GameConfig.GetParentItem(sjParent, nIndex);

            itemT.Find("nameT").GetComponent<Text>().text = item.name;
            itemT.Find("descT").GetComponent<Text>().text = item.desc;


            int nlLevel = MazeData.nInstace.GetLevel(item.id);
            // Shows the current level over the number of level entries, e.g. level 2 of a
            // three-entry table reads 2/3.
            itemT.Find("lvT").GetComponent<Text>().text = LanguageControy.GetTxt("1013") + ":" + nlLevel.ToString() + "/" + obj.Value.Count.ToString(); //等级

            // Max is reached when no entry exists for the next level, also at level 1 for a
            // building with a single level.
            if (!obj.Value.ContainsKey(nlLevel + 1))
            {
                //满级
                itemT.Find("lvT").GetComponent<Text>().text = LanguageControy.GetTxt("1013") + ":MAX";

                itemT.Find("upBtn").gameObject.SetActive(false);
                itemT.Find("upBtn/Text").GetComponent<Text>().text = LanguageControy.GetTxt("1018");
                itemT.Find("upBtn/conT").GetComponent<Text>().text = "";
            }
            else
            {
                itemT.Find("upBtn").gameObject.SetActive(true);
                // The button carries the entry for the current level, whose cost is the price of
                // moving up to the next level.
                itemT.Find("upBtn").GetComponent<itemBtn>().InitBtn(UpLevelBtn, obj.Value[nlLevel]);

                itemT.Find("upBtn/Text").GetComponent<Text>().text = LanguageControy.GetTxt("1018");
                itemT.Find("upBtn/conT").GetComponent<Text>().text = GameConfig.ValueAddUnit(obj.Value[nlLevel].cost);
            }
            nIndex++;
        }


        //迷宫派遣排数
        {
            // The effect of building 1 sets how many dispatch rows are drawn; the float is cut to
            // a whole count.
            int nNumber = (int)MazeData.nInstace.GetEffect(1);
            for (int i = 0; i < nNumber; i++)
            {
                Transform itemT = GameConfig.GetParentItem(pqParent, i);

                ranksMaze nRanks = MazeData.nInstace.GetRanks(i);
                itemT.Find("numberT").GetComponent<Text>().text = LanguageControy.GetTxt("1058") + (i + 1).ToString(); //派遣排数
                // A monsterID of 0 marks a slot with no monster dispatched.
                if (nRanks.monsterID == 0)
                {
                    //未派遣
                    itemT.Find("zzBtn/BG").GetComponent<Image>().sprite = jSprite;
                    itemT.Find("zzBtn/Image").gameObject.SetActive(true);
                    itemT.Find("nameT").GetComponent<Text>().text = "";
                    itemT.Find("attT").GetComponent<Text>().text = "";
                    itemT.Find("estimateT").GetComponent<Text>().text = "";
                }
                else
                {
                    itemT.Find("zzBtn/Image").gameObject.SetActive(false);

                    //派遣
                    int nlLevel = MazeData.nInstace.GetLevel(4);
                    // The effect of building 4 at its current level is the top of the experience
                    // multiplier shown as [1~max].
                    int nmaxNumber = (int)nList[4][nlLevel].effect;

                    // Base experience is the monster's GetOneAtt value divided by 20 plus 10, e.g.
                    // 200 gives 20. It is then scaled by a random whole multiplier and passed
                    // through GetExp, so the estimate shown changes on each redraw.
                    float nAtt = (MonsterData.nInstace.GetOneAtt(MonsterData.nInstace.monsterList[nRanks.monsterID]) / 20f) + 10;
                    nAtt *= UnityEngine.Random.Range(1, nmaxNumber);
                    nAtt = MonsterData.nInstace.GetExp(nAtt, nRanks.monsterID);
                    itemT.Find("estimateT").GetComponent<Text>().text = LanguageControy.GetTxt("1021") + ":" + Mathf.CeilToInt(nAtt).ToString() + "*[1~" + nmaxNumber.ToString() + "]";//预计获得经验

                    dMonster dm = MonsterData.nInstace.monsterList[nRanks.monsterID];
                    monster_item item = C_Monster.nInstace.itemMonster[dm.id];
                    itemT.Find("nameT").GetComponent<Text>().text = item.name;
                    itemT.Find("attT").GetComponent<Text>().text = dm.att.ToString();
                    itemT.Find("zzBtn/BG").GetComponent<Image>().sprite =GameScript.GetImg(item.picture);
                }
                
                // The slot's ranksMaze record is attached so the selector callback knows which
                // slot index it is editing.
                itemT.Find("zzBtn").GetComponent<itemBtn>().InitBtn(AddZZClick, nRanks);

                // A captainID of 0 marks a slot without a captain.
                if (nRanks.captainID == 0)
                {
                    itemT.Find("captainT").GetComponent<Text>().text = ""; //指挥官：
                    itemT.Find("captainAttT").GetComponent<Text>().text = "";
                    itemT.Find("mwBtn/BG").GetComponent<Image>().sprite = jSprite;
                }
                else
                {
                    dSuperio ds = SuperioData.nInstace.dSuperioList[nRanks.captainID];
                    superior_item item = C_Superior.nInstace.superiorItem[ds.id];
                    // The captain's portrait uses the monster picture of its race entry.
                    monster_item itemT2 = C_Monster.nInstace.itemMonster[item.race];

                    itemT.Find("mwBtn/BG").GetComponent<Image>().sprite = GameScript.GetImg(itemT2.picture);
                    itemT.Find("captainT").GetComponent<Text>().text = item.name ?? "";
                }

                itemT.Find("mwBtn").GetComponent<itemBtn>().InitBtn(AddMWClick, nRanks);
                
            }
        }

    }
    #region 升级
    public void UpLevelBtn(itemBtn btn)
    {
        // Only upgrade rows bind here, and InitUI gives them the current level's entry, so its
        // cost is the upgrade price.
        maze_item nMaze = (maze_item)btn.nData;
        int nMCost = nMaze.cost;
        // The level rises only when SetCost accepts the deduction. Both panels are redrawn either
        // way, so the shown funds and buttons stay in step.
        if(SelfData.nInstace.SetCost(-nMCost))
        {
            int nMLevel = MazeData.nInstace.GetLevel(nMaze.id);
            MazeData.nInstace.SetLevel(nMaze.id, nMLevel+1);
        }

        InitUI();
        MainPanel.nInstace.InitUI();
    }
    #endregion

    #region 派遣
    public void AddZZClick(itemBtn btn)
    {
        ranksMaze rank = (ranksMaze)btn.nData;
        // Opens the monster list in mode 2 for this slot index. Choosing the monster already in
        // the slot clears it, and any other choice replaces it. Either way the slot is saved and
        // the panel redrawn.
        PanelManager.nInstace.ShowRaceList(true,(int nIndex,int id)=>{
            if(rank.monsterID == id)
            {
                rank.monsterID = 0;
            }
            else
            {
                rank.monsterID = id;
            }
            MazeData.nInstace.SetRanksList(rank);
            InitUI();
        },rank.index,2);
    }

    
    public void AddMWClick(itemBtn btn)
    {
        ranksMaze rank = (ranksMaze)btn.nData;
        // The chosen captain always replaces the current one; unlike the monster slot there is no
        // toggle off.
        PanelManager.nInstace.ShowKingList(true,(int nIndex,int id)=>{
            rank.captainID = id;
            MazeData.nInstace.SetRanksList(rank);
            InitUI();
        },rank.index);
    }
    #endregion
    #region 左右菜单按键
    /// <summary>
    /// The active tab's own button is made non-interactable, so only the other tab's button can be
    /// clicked.
    /// </summary>
    public void sjBtn()
    {
        pqScroll.SetActive(false);
        sjScroll.SetActive(true);
        transform.Find("upBtn").GetComponent<Button>().interactable = false;
        transform.Find("dispatchBtn").GetComponent<Button>().interactable = true;
    }
    public void pqBtn()
    {
        pqScroll.SetActive(true);
        sjScroll.SetActive(false);
        transform.Find("upBtn").GetComponent<Button>().interactable = true;
        transform.Find("dispatchBtn").GetComponent<Button>().interactable = false;
    }
    #endregion
}

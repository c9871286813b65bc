/*
 * Draws the training slots under itemParent, one child per slot index. An open slot lists its
 * assigned monster's cost and gain, or shows an empty choose button; a locked slot shows its
 * unlock cost from C_Training. Choosing a monster goes through the race list panel and TrainData,
 * and unlocking charges through SelfData. Both actions end by redrawing with InitUI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrainPanel : MonoBehaviour
{
    public Transform itemParent;
    public Sprite nSprite;
    /// <summary>
    /// 初始化UI
    /// </summary>
    public void InitUI()
    {
        Dictionary<int, dTrain> tList = TrainData.nInstace.trainList;

        for (int i = 0; i < itemParent.childCount; i++)
        {
            Transform nTran = itemParent.GetChild(i);
            // Every slot first gets the default nSprite, so a slot that was emptied does not keep
            // an old picture.
            nTran.Find("zzBtn/Image").GetComponent<Image>().sprite = nSprite;
            bool isOk = false;
            // A slot counts as open only when trainList has entry i and that entry's nType is not
            // 0; otherwise it is drawn as locked.
            if (tList.ContainsKey(i))
            {
                if (tList[i].nType == 0)
                {
                    isOk = false;
                }
                else
                {
                    isOk = true;
                }
            }

            if (isOk)
            {
                // A monsterID of 0 marks an open slot with no monster, which is shown with blank
                // texts.
                if (tList[i].monsterID == 0)
                {
                    nTran.Find("attT").GetComponent<Text>().text = "";
                    nTran.Find("addT").GetComponent<Text>().text = "";
                    nTran.Find("zzBtn").GetComponent<itemBtn>().InitBtn(ChooseClick, tList[i]);

                }
                else
                {
                    int nCost = MonsterData.nInstace.GetConsume(tList[i].monsterID);
                    int nAdd = MonsterData.nInstace.Get_XLC_Att(tList[i].monsterID);
                    dTrain nRank = tList[i];
                    nTran.Find("attT").GetComponent<Text>().text = LanguageControy.GetTxt("1095") + ":-" + nCost +LanguageControy.GetTxt("1015");
                    nTran.Find("addT").GetComponent<Text>().text = LanguageControy.GetTxt("1025") + ":+" + nAdd + LanguageControy.GetTxt("1015");
                    nTran.Find("zzBtn").GetComponent<itemBtn>().InitBtn(ChooseClick, tList[i]);
                    // monsterID must be a key in itemMonster, or this lookup throws.
                    monster_item ml =C_Monster.nInstace.itemMonster[tList[i].monsterID];
                    nTran.Find("zzBtn/Image").GetComponent<Image>().sprite = GameScript.GetImg(ml.picture);
                }
            }
            else
            {
                nTran.Find("attT").GetComponent<Text>().text =LanguageControy.GetTxt("1035");
                // Slots are zero-based while field keys start at 1, so slot 0 shows field[1].
                nTran.Find("addT").GetComponent<Text>().text = LanguageControy.GetTxt("1036")+C_Training.nInstace.field[(i + 1)];
                nTran.Find("zzBtn").GetComponent<itemBtn>().InitBtn(UnlockClick, i);
            }

        }
    }

    public void ChooseClick(itemBtn btn)
    {
        dTrain nData = (dTrain)btn.nData;

        PanelManager.nInstace.ShowRaceList(true, (nIndex, id) =>
        {
            // Picking the monster already in the slot clears it to 0; any other pick replaces it.
            if (nData.monsterID == id)
            {
                nData.monsterID = 0;
            }
            else
            {
                nData.monsterID = id;
            }

            TrainData.nInstace.SetRanksList(nData);
            InitUI();
        }, nData.index, 1);
    }

    public void UnlockClick(itemBtn btn)
    {
        Debug.Log("解锁");
        int nData = (int)btn.nData;
        int nCost = C_Training.nInstace.field[nData + 1];
        if (SelfData.nInstace.SetCost(-nCost))
        {
            TrainData.nInstace.SetUnlock(nData);
        }

        // Redraws whether or not SetCost succeeded.
        InitUI();
    }

    public void CloseClick()
    {
        PanelManager.nInstace.ShowTrain(false);
    }
}

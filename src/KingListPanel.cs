/*
 * Lists the superiors that are not yet captains and returns the chosen one's ident to the caller,
 * tagged with the index given to InitUI. Rows are pooled children of itemParent: all of them are
 * hidden, then one is shown per remaining superior.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class KingListPanel : MonoBehaviour {
    public Transform itemParent;
    public delegate void ClickEvents(int nIndex, int id);
    public event ClickEvents clickEvents;
    int dicIndex;
    public void InitUI(ClickEvents nClickEvents, int nIndex ) {
        clickEvents = nClickEvents;
        dicIndex = nIndex;
        Dictionary<int, dSuperio> superioDic = new Dictionary<int, dSuperio>(SuperioData.nInstace.dSuperioList);
        // Only the first (int)GetEffect(1) ranks are checked, so a captain in a later rank still
        // appears as available. A captainID of 0 or less means the rank has no captain.
        int mWNumber = (int)MazeData.nInstace.GetEffect(1);
        for (int i = 0; i < mWNumber; i++) {
            ranksMaze ranks = MazeData.nInstace.GetRanks(i);
            if (ranks.captainID > 0  && superioDic.ContainsKey(ranks.captainID) )
                superioDic.Remove(ranks.captainID);
        }
        for (int i = 0; i < itemParent.childCount; i++) {
            itemParent.GetChild(i).gameObject.SetActive(false);
        }
        int j = 0;
        foreach (KeyValuePair<int, dSuperio> item in superioDic) {    
            Transform parent = GameConfig.GetParentItem(itemParent, j);
            dSuperio nItem = item.Value;
            superior_item superior = C_Superior.nInstace.superiorItem[nItem.id];
            monster_item nS = C_Monster.nInstace.itemMonster[superior.race];
            parent.Find("Img").GetComponent<Image>().sprite = GameScript.GetImg(nS.picture);
            parent.Find("nameT").GetComponent<Text>().text = superior.name;
            string skillDes = "";
            for (int k = 0; k < nItem.batch.Count; k++) {
                // Batch entries go through ToString and int.Parse, so each must print as an
                // integer skill key. Descriptions are joined with a full-width semicolon.
                int skillID = int.Parse(nItem.batch[k].ToString());
                skillDes += C_Superior.nInstace.superiorSkill[skillID].desc + "；";
            }
            parent.Find("jnBodyT").GetComponent<Text>().text = skillDes;
            parent.Find("upBtn").GetComponent<itemBtn>().InitBtn(btnClick, nItem.ident);
            j++;
        }
    }

    public void btnClick(itemBtn btn) {
        int id =(int)btn.nData;
        // Without a callback, the click is ignored and the panel stays open.
        if (clickEvents != null) {
            Debug.Log("返回:" + id.ToString());
            clickEvents(dicIndex, id);
            CloseClick();
        }

    }

    public void CloseClick() {
        PanelManager.nInstace.ShowKingList(false);
    }
}

/*
 * Lists the equipment that no superior is wearing and returns the chosen piece's ident to the
 * caller, tagged with the slot index passed to InitUI. InitUI must run before any click, because
 * btnClick reads the callback and index it stores.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class EquipPanel : MonoBehaviour {
    public Transform itemParent;
    public delegate void ClickEvents(int nIndex, int id);
    public event ClickEvents clickEvents;
    int dicIndex;
    public void InitUI(ClickEvents nClickEvents, int nIndex) {
        clickEvents = nClickEvents;
        dicIndex = nIndex;
        // The equipment and superior dictionaries are copied, so removing worn pieces affects only
        // this list. A piece freed by a swap in KingPanel shows up again the next time the list
        // opens.
        Dictionary<int, dEquip> equipDic = new Dictionary<int, dEquip>(PackData.nInstace.equipList);
        foreach (KeyValuePair<int, dSuperio> item in new Dictionary<int, dSuperio>(SuperioData.nInstace.dSuperioList)) {
            if (equipDic.ContainsKey(item.Value.equipID))
                equipDic.Remove(item.Value.equipID);
        }
        for (int i = 0; i < itemParent.childCount; i++) {
            itemParent.GetChild(i).gameObject.SetActive(false);
        }
        int j = 0;
        foreach (KeyValuePair<int, dEquip> item in equipDic) {
            Transform parent = GameConfig.GetParentItem(itemParent, j);
            maze_weapon nItem = C_maze.nInstace.mazeWeapon[item.Value.weapon];
            parent.Find("Img").GetComponent<Image>().sprite = GameScript.GetImg(nItem.picture);
            parent.Find("nameT").GetComponent<Text>().text = nItem.name;
            // Stats are truncated to whole percent: 0.157 shows as 15%.
            parent.Find("attT").GetComponent<Text>().text = LanguageControy.GetTxt("1056")+":" + ((int)(item.Value.stat*100)).ToString()+"%";
            parent.Find("xgT").GetComponent<Text>().text = LanguageControy.GetTxt("1057") + ":" + ((int)(item.Value.stat1 * 100)).ToString() + "%";
            parent.Find("upBtn").GetComponent<itemBtn>().InitBtn(btnClick, item.Value.ident);
            j++;
        }
    }

    public void btnClick(itemBtn btn) {
        int id = (int)btn.nData;
        // With no callback set, a click does nothing and the panel stays open.
        if(clickEvents!=null) {
            clickEvents(dicIndex, id);
            CloseClick();
        }
        
    }

    public void CloseClick() {
        PanelManager.nInstace.ShowEquip(false);
    }
}

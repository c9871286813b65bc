/*
 * Shows the owned superiors with their buffs, skills and worn equipment, and controls the button
 * that summons new ones. InitUI works out whether a summon is allowed from the owned count, the
 * cap in initial_devil and the cooldown after the last summon. It then points the button at
 * GetMonster, LockADGetMongster or SetCD. Every handler calls InitUI again once it changes state,
 * so the list and button stay up to date. EquipClick opens EquipPanel and moves stat bonuses onto
 * the monster stack of the superior's race.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class KingPanel : MonoBehaviour {
    public Transform itemParent;
    public void CloseBtn() {
        PanelManager.nInstace.ShowKing(false);
    }
    public void InitUI() {
        Dictionary<int, dSuperio> superioDic = SuperioData.nInstace.dSuperioList;
        // Seconds of cooldown left: a last summon at 1000, a cooldown of 3600 and a current time
        // of 2000 leave 2600.
        int tiemCut = SelfData.nInstace.clickMWTime + (int)C_Other.nInstace.GetOther("devil_cd").number[0] - SelfData.nInstace.nTime;
        float baseNumber = C_Other.nInstace.GetOther("initial_devil").number[0];
        float talentBuf = PackData.nInstace.GetTalentBuf((int)GameConfig.Talent_buf.初始随机魔王);
        // With a talent buff, the first superior ignores the cooldown.
        if (superioDic.Count ==0 && talentBuf > 0)
            tiemCut = 0;

        // Below the cap, a finished cooldown lets the first superior be summoned for free and
        // later ones through a rewarded ad; otherwise the button offers to cut the cooldown.
        if (superioDic.Count < baseNumber) {
            if (tiemCut <= 0) {
                if (superioDic.Count < 1) {
                    transform.Find("adBtn/Text").GetComponent<Text>().text = LanguageControy.GetTxt("1044");
                    transform.Find("adBtn").GetComponent<itemBtn>().InitBtn(GetMonster);
                } else {
                    transform.Find("adBtn/Text").GetComponent<Text>().text = LanguageControy.GetTxt("1044")+"-"+ LanguageControy.GetTxt("1102");
                    transform.Find("adBtn").GetComponent<itemBtn>().InitBtn(LockADGetMongster);
                }
            } else {
                transform.Find("adBtn/Text").GetComponent<Text>().text = "CD:" + tiemCut.ToString();
                transform.Find("adBtn").GetComponent<itemBtn>().InitBtn(SetCD);
            }
        } else {
            transform.Find("adBtn").GetComponent<Button>().interactable = false;
            transform.Find("adBtn/Text").GetComponent<Text>().text = "MAX";
        }
        transform.Find("Text").GetComponent<Text>().text = LanguageControy.GetTxt("1026") +superioDic.Count.ToString() + "/"+ baseNumber.ToString();
        int i = 0;
        foreach (KeyValuePair<int, dSuperio> item in superioDic) {
            dSuperio nItem = item.Value;
            Transform parent = GameConfig.GetParentItem(itemParent, i);
            superior_item superior = C_Superior.nInstace.superiorItem[nItem.id];
            parent.Find("nameT").GetComponent<Text>().text = superior.name;
            parent.Find("typeT").GetComponent<Text>().text = C_Monster.nInstace.itemMonster[superior.race].name;
            // An equipID above 0 means equipment is worn, and its stat and stat1 are shown as an
            // extra percentage after each level.
            if (nItem.equipID > 0) {
                dEquip nDEquip = PackData.nInstace.equipList[nItem.equipID];
                parent.Find("descT").GetComponent<Text>().text = LanguageControy.GetTxt("1025")+"+"+nItem.attBuf.ToString()+"%    " + C_Superior.nInstace.GetStengthLevel(nItem.attBuf)+ "  +" + ((int)(nDEquip.stat * 100)).ToString() + "%";
                parent.Find("descT1").GetComponent<Text>().text = LanguageControy.GetTxt("1057") + "+" + nItem.TalentBuf.ToString()+"%    " + C_Superior.nInstace.GetBreedLevel(nItem.TalentBuf)+ "  +" + ((int)(nDEquip.stat1 * 100)).ToString() + "%";
            } else {
                parent.Find("descT").GetComponent<Text>().text = LanguageControy.GetTxt("1025") + "+" + nItem.attBuf.ToString() + "%    " + C_Superior.nInstace.GetStengthLevel(nItem.attBuf);
                parent.Find("descT1").GetComponent<Text>().text = LanguageControy.GetTxt("1057") + "+" + nItem.TalentBuf.ToString() + "%    " + C_Superior.nInstace.GetBreedLevel(nItem.TalentBuf);
            }
            string skillDes = "";
            for (int k = 0; k < nItem.batch.Count; k++) {
                int skillID = int.Parse(nItem.batch[k].ToString());
                skillDes += C_Superior.nInstace.superiorSkill[skillID].desc +"\n";
            }
            parent.Find("skillT").GetComponent<Text>().text = skillDes;
            monster_item raceItem = C_Monster.nInstace.itemMonster[superior.race];
            parent.Find("Image").GetComponent<Image>().sprite = GameScript.GetImg(raceItem.picture);
            // The button carries the dSuperio object itself, so EquipClick changes that same
            // entry.
            parent.Find("zbBtn").GetComponent<itemBtn>().InitBtn(EquipClick, nItem);
            parent.Find("zbBtn/Text").GetComponent<Text>().text = LanguageControy.GetTxt("1031");
            i++;
        }
    }

    /// <summary>
    /// Like GetMonster, this needs at least one monster. Outside the Windows editor it asks for
    /// confirmation and plays a rewarded ad before cutting the cooldown; in the editor it cuts it
    /// at once.
    /// </summary>
    public void SetCD(itemBtn nData) {
        if (MonsterData.nInstace.monsterList.Count < 1) {
            TipsPanel.nInstace.ShowOnePanel("", LanguageControy.GetTxt("1105"));
            return;
        }
        if (Application.platform != RuntimePlatform.WindowsEditor) {
            TipsPanel.nInstace.ShowTwoPanel(LanguageControy.GetTxt("1102"), LanguageControy.GetTxt("1104"), (itemBtn a) => {
                AdsControl.Instance.ShowReward((AdvertCode type) => {
                    if (type == AdvertCode.Reward) {
                        CallUmeng.Instance.AppendStat("event3");
                        SelfData.nInstace.SubtractCD();
                        InitUI();
                    } else
                        PanelAnima.nInstace.ShowText1(LanguageControy.GetTxt("1100"));
                });
            });
            return;
        }
        SelfData.nInstace.SubtractCD();
        InitUI();
    }


    /// <summary>
    /// Outside the Windows editor the summon happens only after a rewarded ad; in the editor it
    /// happens at once.
    /// </summary>
    public void LockADGetMongster(itemBtn nData) {
        if (Application.platform != RuntimePlatform.WindowsEditor) {
            AdsControl.Instance.ShowReward((AdvertCode type) => {
                if (type == AdvertCode.Reward) {
                    CallUmeng.Instance.AppendStat("event3");
                    GetMonster(null);
                } else
                    PanelAnima.nInstace.ShowText1(LanguageControy.GetTxt("1100"));
            });
            return;
        }
        GetMonster(null);
    }

    public void GetMonster(itemBtn nData) {
        if (MonsterData.nInstace.monsterList.Count < 1) {
            TipsPanel.nInstace.ShowOnePanel("", LanguageControy.GetTxt("1105"));
            return;
        }
        superior_item item = SuperioData.nInstace.RandomSuperio();
        // Starts the cooldown that InitUI measures from clickMWTime. AddSuperio returns the new
        // entry with its rolled attBuf and TalentBuf, which the popup shows.
        SelfData.nInstace.SetClickMWTime();
        dSuperio nSuperio = SuperioData.nInstace.AddSuperio(item.id);
        string body = item.name + "\n" + C_Monster.nInstace.itemMonster[item.race].name + "\n"+ LanguageControy.GetTxt("1025") + "+" + nSuperio.attBuf.ToString()+"%    "+ C_Superior.nInstace.GetStengthLevel(nSuperio.attBuf)+ "\n" + LanguageControy.GetTxt("1057") + " + " + nSuperio.TalentBuf.ToString() + " % " + C_Superior.nInstace.GetBreedLevel(nSuperio.TalentBuf) + "\n\n" + item.desc ;
        TipsPanel.nInstace.ShowOnePanel(LanguageControy.GetTxt("1044"), body);
        InitUI();
    }

    public void EquipClick(itemBtn nBtn) {
        dSuperio item = (dSuperio)nBtn.nData;
        // The callback's id is an equipList key, the ident that EquipPanel puts on its buttons.
        PanelManager.nInstace.ShowEquip(true, (int nIndex, int id) => {
            dEquip equip = PackData.nInstace.equipList[id];
            int race =  C_Superior.nInstace.superiorItem[item.id].race;
            // Bonuses change only when the player owns a monster stack of the superior's race, but
            // equipID is updated either way.
            if (MonsterData.nInstace.monsterList.ContainsKey(race)) {
                dMonster nMD = MonsterData.nInstace.monsterList[race];
                if (item.equipID == 0) {    //第一次 装备
                    nMD.zlLayer += equip.stat;
                    nMD.tfLayer += equip.stat1;
                  
                } else {                    //之前已经有装备了
                    // When swapping, the old piece's stats are taken off before the new ones are
                    // added, so equipping 0.2 over 0.1 changes zlLayer by +0.1 in total.
                    if (item.equipID > 0) {
                        dEquip old = PackData.nInstace.equipList[item.equipID];
                        nMD.zlLayer -= old.stat;
                        nMD.tfLayer -= old.stat1;
                    }
                    nMD.zlLayer += equip.stat;
                    nMD.tfLayer += equip.stat1;
                }
            }
            // UpdateSuperio stores the new equipID, so EquipPanel hides this piece as worn and
            // offers the replaced one again.
            item.equipID = id;
            SuperioData.nInstace.UpdateSuperio(item);
            InitUI();
        },0);
    }
}

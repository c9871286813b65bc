/*
 * Holds three saved collections: item stacks by id, equipment pieces by ident, and talent levels
 * by id. The constructor sets nInstace and loads each collection from a JSON list under its own
 * key. Each collection has its own Save_ method that rewrites the whole list. UsePack spends items
 * and, based on the item's configured gain type, hands the reward to the monster, shop, player and
 * superio singletons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// number is the owned count. buyNumber is optional in saved records and stays 0 when absent.
/// </summary>
public class dPack
{
    public int id;
    public int number;
    public int buyNumber;
}
/// <summary>
/// ident is the key in equipList. weapon indexes C_maze.mazeWeapon, and stat and stat1 are the
/// values rolled in SetAddEquip.
/// </summary>
public class dEquip
{
    public int ident;
    public int weapon;
    public float stat;
    public float stat1;
}

public class dTalent
{
    public int id;
    public int level;
}
public class PackData : MonoBehaviour
{
    public static PackData nInstace;
    const string saveKey_Pack = "PackData";
    const string saveKey_Equip = "EquipData";
    const string saveKey_Talent = "TalentData";
    public Dictionary<int, dPack> packList = new Dictionary<int, dPack>();
    public Dictionary<int, dEquip> equipList = new Dictionary<int, dEquip>();
    public Dictionary<int, dTalent> talentList = new Dictionary<int, dTalent>();
    public PackData()
    {
        nInstace = this;
        string saveStr = SaveData.GetSaveData(saveKey_Pack);
        if (saveStr != null && saveStr != "")
        {
            ArrayList arrayList = MiniJSON.jsonDecode(saveStr) as ArrayList;
            foreach (var item in arrayList)
            {
                Hashtable dData = item as Hashtable;
                dPack data = new dPack();

                data.id = int.Parse(dData["id"].ToString());
                data.number = int.Parse(dData["number"].ToString());
                if (dData.ContainsKey("buyNumber"))
                {
                    data.buyNumber = int.Parse(dData["buyNumber"].ToString());
                }

                packList[data.id] = data;
            }
        }

        string saveStr_Equip = SaveData.GetSaveData(saveKey_Equip);
        if (saveStr_Equip != null && saveStr_Equip != "")
        {
            ArrayList arrayList = MiniJSON.jsonDecode(saveStr_Equip) as ArrayList;
            foreach (var item in arrayList)
            {
                Hashtable dData = item as Hashtable;
                dEquip data = new dEquip();

                data.ident = int.Parse(dData["ident"].ToString());
                data.weapon = int.Parse(dData["weapon"].ToString());
                data.stat = float.Parse(dData["stat"].ToString());
                data.stat1 = float.Parse(dData["stat1"].ToString());

                equipList[data.ident] = data;
            }
        }

        string saveStr_Talent = SaveData.GetSaveData(saveKey_Talent);
        if (saveStr_Talent != null && saveStr_Talent != "")
        {
            ArrayList arrayList = MiniJSON.jsonDecode(saveStr_Talent) as ArrayList;
            foreach (var item in arrayList)
            {
                Hashtable dData = item as Hashtable;
                dTalent dTalent = new dTalent();

                dTalent.id = int.Parse(dData["id"].ToString());
                dTalent.level = int.Parse(dData["level"].ToString());
                talentList[dTalent.id] = dTalent;
            }
        }
    }

    public int GetTalentLevel(int id)
    {
        if (talentList.ContainsKey(id))
        {
            return talentList[id].level;
        }

        return 0;
    }

    /// <summary>
    /// A new talent starts at level 0, so the first call leaves it at 1. The talent list is saved
    /// on every call.
    /// </summary>
    public void AddTalentLevel(int id)
    {
        if (!talentList.ContainsKey(id))
        {
            var nData = new dTalent();
            nData.id = id;
            talentList[id] = nData;
        }

        talentList[id].level++;

        Save_Talent();
    }

    /// <summary>
    /// The bonus is level times the talent's configured effect: level 3 with effect 0.05 gives
    /// 0.15. A talent that was never raised returns 0 without reading the table.
    /// </summary>
    public float GetTalentBuf(int bufType)
    {
        if (talentList.ContainsKey(bufType))
        {
            var nItem = C_Talent.nInstace.talentItem[bufType];
            return talentList[bufType].level * nItem.effect;
        }
        return 0;
    }
    public void Save_Talent()
    {
        ArrayList arrayList = new ArrayList();
        foreach (KeyValuePair<int, dTalent> item in talentList)
        {
            Hashtable dData = new Hashtable();
            dData["id"] = item.Key;
            dData["level"] = item.Value.level;
            arrayList.Add(dData);
        }
        string jsonStr = MiniJSON.jsonEncode(arrayList);
        SaveData.SetSaveData(saveKey_Talent, jsonStr);
    }

    public void Save_Pack()
    {
        ArrayList arrayList = new ArrayList();
        foreach (KeyValuePair<int, dPack> item in packList)
        {
            Hashtable dData = new Hashtable();
            dData["id"] = item.Key;
            dData["number"] = item.Value.number;
            dData["buyNumber"] = item.Value.buyNumber;
            arrayList.Add(dData);
        }
        string jsonStr = MiniJSON.jsonEncode(arrayList);
        SaveData.SetSaveData(saveKey_Pack, jsonStr);
    }

    public void Save_Equip()
    {
        ArrayList arrayList = new ArrayList();
        foreach (KeyValuePair<int, dEquip> item in equipList)
        {
            Hashtable dData = new Hashtable();

            dData["ident"] = item.Value.ident;
            dData["weapon"] = item.Value.weapon;
            dData["stat"] = item.Value.stat;
            dData["stat1"] = item.Value.stat1;
            arrayList.Add(dData);
        }
        string jsonStr = MiniJSON.jsonEncode(arrayList);
        SaveData.SetSaveData(saveKey_Equip, jsonStr);
    }


    /// <summary>
    /// A stored stack is returned as the live object, so edits change packList directly. An unknown
    /// id gets a new empty stack, which is kept only once it is passed to SetNumber.
    /// </summary>
    public dPack GetPack(int id)
    {
        if (packList.ContainsKey(id))
        {
            return packList[id];
        }

        return new dPack() { id = id };
    }

    /// <summary>
    /// A missing piece gives a blank dEquip with ident and weapon 0, and it is not stored.
    /// </summary>
    public dEquip GetEquip(int id)
    {
        if (equipList.ContainsKey(id))
        {
            return equipList[id];
        }

        return new dEquip();
    }

    /// <summary>
    /// Each stat is the weapon's config value times a whole-percent roll from 80 to 119, because
    /// Random.Range with int bounds excludes the upper bound. For example, base 50 with a roll of
    /// 90 gives 45.
    /// </summary>
    public void SetAddEquip(int nWeapon)
    {
        var nEquipt = new dEquip();
        nEquipt.weapon = nWeapon;

        List<float> statList = C_maze.nInstace.mazeWeapon[nWeapon].stat;
        nEquipt.stat1 = statList[1] * (UnityEngine.Random.Range(80, 120) / 100f);
        nEquipt.stat = statList[0] * (UnityEngine.Random.Range(80, 120) / 100f);

        // ident is the lowest free number from 1 up to Count, otherwise Count + 1. Idents {1,2,4}
        // give 3, and {1,2,3} give 4.
        int nCount = equipList.Count + 1;
        for (int i = 1; i < equipList.Count + 1; i++)
        {
            if (!equipList.ContainsKey(i))
            {
                nCount = i;
                break;
            }
        }
        nEquipt.ident = nCount;
        equipList[nCount] = nEquipt;
        Save_Equip();
    }

    public void SetNumber(dPack pack)
    {
        packList[pack.id] = pack;
        Save_Pack();
    }

    /// <summary>
    /// Takes xhNumber off the stored stack before the reward is granted, so nPack.id must already
    /// be in packList. monsterID carries the target: a monster id, or a shop id for 商店等级. Gain
    /// types that are not listed still lose the items, and the change is saved.
    /// </summary>
    public void UsePack(dPack nPack, int monsterID = 0, int xhNumber = 1)
    {

        packList[nPack.id].number -= xhNumber;

        switch (C_pack.nInstace.itemPack[nPack.id].gain_type)
        {
            case (int)GameConfig.gain_type.金币:
                int value = ShopData.nInstace.GetShopPric();
                SelfData.nInstace.SetCost(value);

                break;
            case (int)GameConfig.gain_type.魔物战力:
                int att = C_Monster.nInstace.batchMonster[C_Monster.nInstace.itemMonster[monsterID].batch].strength;
                MonsterData.nInstace.SetAtt(monsterID, att);
                break;
            // Adds the batch breed amount to the unit count; UpdateMonster clamps it to the cap
            // and saves the monster list.
            case (int)GameConfig.gain_type.魔物数量:
                dMonster nMonster = MonsterData.nInstace.monsterList[monsterID];
                monster_item nMonsterItem = C_Monster.nInstace.itemMonster[monsterID];
                int number = C_Monster.nInstace.batchMonster[nMonsterItem.batch].breed;
                nMonster.number += number;
                MonsterData.nInstace.UpdateMonster(nMonster);
                break;
            case (int)GameConfig.gain_type.商店等级:
                dShop dShop = ShopData.nInstace.GetLevel(monsterID);
                ShopData.nInstace.UsUpClick(monsterID, dShop.level + 1);
                break;
            case (int)GameConfig.gain_type.技能点:
                SelfData.nInstace.SetPointNumber(1);
                break;
            case (int)GameConfig.gain_type.砖石:
                var List = C_Other.nInstace.GetOther("pack_diamand").number;
                // Random.Range with int bounds returns a value from the first bound up to one
                // below the second.
                int anInt = UnityEngine.Random.Range((int)List[0], (int)List[1]);
                SelfData.nInstace.SetMasonry(anInt);
                break;
            case (int)GameConfig.gain_type.随机魔王:
                float devilNumber = C_Other.nInstace.GetOther("initial_devil").number[0];
                // At the superio cap the spent count is put back and the method returns before
                // Save_Pack, so nothing changes.
                if (SuperioData.nInstace.dSuperioList.Count >= devilNumber)
                {
                    packList[nPack.id].number += xhNumber;

                    PanelAnima.nInstace.ShowText1(LanguageControy.GetLanguage("魔王数已达到上限！"));

                    return;
                }
                var superioNew = SuperioData.nInstace.RandomSuperio();
                var superio = SuperioData.nInstace.AddSuperio(superioNew.id);

                string desc = superioNew.name + "\n" + C_Monster.nInstace.itemMonster[superioNew.race].name + "\n" + LanguageControy.GetTxt("1025") + "+" + superio.attBuf + "%    " + C_Superior.nInstace.GetStengthLevel(superio.attBuf)
                    + "\n" + LanguageControy.GetTxt("1057") + " + " + superio.TalentBuf + " % " + C_Superior.nInstace.GetBreedLevel(superio.TalentBuf) + "\n\n" + superioNew.desc;
                TipsPanel.nInstace.ShowOnePanel(LanguageControy.GetTxt("1044"), desc);
                break;
        }

        // Writes the reduced stack counts for every reward type that reaches this point.
        Save_Pack();

    }
}

/*
 * Owns the saved state of each recruited monster race, keyed by id, and turns it into derived
 * numbers: strength, breeding, training cost and return, and expedition experience. Each result
 * starts from stored fields or from config tables (C_Monster, C_Training, C_maze) and then adds
 * fractional bonuses held on the monster and on SelfData. KingSetBuff and SetBuff route an effect
 * type either to a field on one dMonster, which is then stored through UpdateMonster, or to a
 * global setter on SelfData. Every change rewrites the full list under one save key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One race's saved record. att, number and MaxNumber are base values. The float fields are
/// fractional bonuses that the getters add on top: zlLayer in GetOneAtt, pqdwjy in GetExp, xlcxh in
/// GetConsume, zsfyjc in GetBreed. breedNumber is a flat breeding bonus, read only when effectType
/// is 种族基础繁殖.
/// </summary>
public class dMonster
{
    public int id;
    public long att;
    public int number;
    public int MaxNumber;
    public int zmTime;
    public int effectType;
    public float effectValue;
    public float pqdwjy;
    public float xlcsy;
    public float xlcxh;
    public float zsfyjc;
    public float zlLayer;
    public float tfLayer;
    public int breedNumber;
}
public class MonsterData : MonoBehaviour
{
    public static MonsterData nInstace;
    const string saveKey = "MonsterData";
    public Dictionary<int, dMonster> monsterList = new Dictionary<int, dMonster>();
    /// <summary>
    /// Every record must carry all fourteen keys that Save writes, because each field is read with
    /// int, long or float Parse. If an id appears twice, the last record wins.
    /// </summary>
    public MonsterData()
    {
        nInstace = this;
        string saveStr = SaveData.GetSaveData(saveKey);
        if (saveStr != null && saveStr != "")
        {
            ArrayList arrayList = MiniJSON.jsonDecode(saveStr) as ArrayList;
            foreach (var item in arrayList)
            {
                Hashtable dData = item as Hashtable;
                dMonster data = new dMonster();

                data.id = int.Parse(dData["id"].ToString());
                data.att = long.Parse(dData["att"].ToString());
                data.number = int.Parse(dData["number"].ToString());
                data.MaxNumber = int.Parse(dData["MaxNumber"].ToString());
                data.zmTime = int.Parse(dData["zmTime"].ToString());
                data.effectType = int.Parse(dData["effectType"].ToString());
                data.effectValue = float.Parse(dData["effectValue"].ToString());
                data.pqdwjy = float.Parse(dData["pqdwjy"].ToString());
                data.xlcsy = float.Parse(dData["xlcsy"].ToString());
                data.xlcxh = float.Parse(dData["xlcxh"].ToString());
                data.zsfyjc = float.Parse(dData["zsfyjc"].ToString());
                data.zlLayer = float.Parse(dData["zlLayer"].ToString());
                data.tfLayer = float.Parse(dData["tfLayer"].ToString());
                data.breedNumber = int.Parse(dData["breedNumber"].ToString());

                monsterList[data.id] = data;
            }
        }
    }

    /// <summary>
    /// Starting count and strength come from the race's batch config. The cap is the first number
    /// of the "initial_number" setting, truncated to int. Recruiting an id that is already in
    /// monsterList replaces that record with a fresh one.
    /// </summary>
    public void RecruitMonster(monster_item nItem)
    {
        var batch = C_Monster.nInstace.batchMonster[nItem.batch];
        dMonster nData = new dMonster();
        nData.id = nItem.id;
        nData.number = batch.breed;
        nData.att = batch.strength;

        nData.MaxNumber = (int)C_Other.nInstace.GetOther("initial_number").number[0];
        nData.zmTime = SelfData.nInstace.nTime;

        nData.effectType = nItem.effect_type1;
        // An effect is applied at once only when its first entry is 0, and its value is the second
        // entry. Per-monster effects go through UpdateMonster, which stores and saves nData before
        // the assignment below.
        if (nItem.effect1[0] == 0)
        {
            nData.effectValue = nItem.effect1[1];
            float nEffectValue = nData.effectValue;
            if (nData.tfLayer > 0)
            {
                nEffectValue += nEffectValue * nData.tfLayer;
            }
            SetBuff(nEffectValue, nData.effectType, nData);
        }

        monsterList[nData.id] = nData;

        Save();
    }

    /// <summary>
    /// Scales the cap by the global bonus and truncates: MaxNumber 100 with kingMaxNumberBuf 0.25
    /// gives 125.
    /// </summary>
    public static int GetMonsterMaxNumber(dMonster nItem)
    {
        return (int)(nItem.MaxNumber * (1 + SelfData.nInstace.kingMaxNumberBuf));
    }
    /// <summary>
    /// Stores the record, clamps its count to the scaled cap (130 becomes 125 in the example
    /// above), then saves the whole list.
    /// </summary>
    public void UpdateMonster(dMonster nItem)
    {
        monsterList[nItem.id] = nItem;
        int value = GetMonsterMaxNumber(nItem);
        if (monsterList[nItem.id].number > value)
        {
            monsterList[nItem.id].number = value;
        }

        Save();
    }

    public void Save()
    {
        ArrayList arrayList = new ArrayList();
        foreach (KeyValuePair<int, dMonster> item in monsterList)
        {
            Hashtable dData = new Hashtable();
            dData["id"] = item.Value.id;
            dData["att"] = item.Value.att;
            dData["number"] = item.Value.number;
            dData["MaxNumber"] = item.Value.MaxNumber;
            dData["zmTime"] = item.Value.zmTime;
            dData["effectType"] = item.Value.effectType;
            dData["effectValue"] = item.Value.effectValue;
            dData["pqdwjy"] = item.Value.pqdwjy;
            dData["xlcxh"] = item.Value.xlcxh;
            dData["xlcsy"] = item.Value.xlcsy;
            dData["zsfyjc"] = item.Value.zsfyjc;
            dData["zlLayer"] = item.Value.zlLayer;
            dData["tfLayer"] = item.Value.tfLayer;
            dData["breedNumber"] = item.Value.breedNumber;
            arrayList.Add(dData);
        }
        string jsonStr = MiniJSON.jsonEncode(arrayList);
        SaveData.SetSaveData(saveKey, jsonStr);
    }

    /// <summary>
    /// Adds to the stored base strength; for an unknown id it only logs and saves nothing.
    /// </summary>
    public void SetAtt(int id, int nAtt)
    {
        if (monsterList.ContainsKey(id))
        {
            monsterList[id].att += nAtt;
            Save();
        }
        else
        {
            Debug.LogError("没有报保存过这个，检查下");
        }
    }

    /// <summary>
    /// Total strength is the sum of GetMonsterAtt over every race; an empty list gives 0.
    /// </summary>
    public long GetAtt()
    {
        long att = 0;
        foreach (KeyValuePair<int, dMonster> item in monsterList)
        {
            long att1 = GetMonsterAtt(item.Value);
            att += att1;
        }

        return att;
    }
    /// <summary>
    /// Per-unit strength: base att, plus att times zlLayer, then plus that result times SelfData
    /// attLayer, truncated. With att 200, zlLayer 0.5 and attLayer 0.1 the steps are 200, 300, 330.
    /// </summary>
    public long GetOneAtt(dMonster nMonster)
    {
        float att = nMonster.att;
        if (nMonster.zlLayer > 0)
        {
            att += att * nMonster.zlLayer;
        }
        att += (long)(att * SelfData.nInstace.attLayer);

        return (long)att;
    }
    public long GetMonsterAtt(dMonster nMonster)
    {
        long att = GetOneAtt(nMonster);
        return att * nMonster.number;
    }

    /// <summary>
    /// Training return starts from the config strength of the race's batch, not from the saved att.
    /// It adds effectValue as a fraction only when the race's own effect is 自身训练场收益, then adds
    /// xlcEffectBuf, truncating at each step. With strength 50, effectValue 0.2 and buf 0.5 the
    /// steps are 50, 60, 90.
    /// </summary>
    public int Get_XLC_Att(int monsterID)
    {
        var nData = monsterList[monsterID];
        int att = C_Monster.nInstace.batchMonster[C_Monster.nInstace.itemMonster[monsterID].batch].strength;
        if (nData.effectType == (int)GameConfig.effect_Type.自身训练场收益)
        {
            att += (int)(att * nData.effectValue);
        }
        att += (int)(att * SelfData.nInstace.xlcEffectBuf);
        return att;
    }

    #region 训练
    public void dzmClick()
    {

    }
    public void yzmClick()
    {

    }


    /// <summary>
    /// Training cost comes from C_Training for the current unit count. The race's xlcxh and the
    /// global xlchf are then added as fractions, truncating each time, and a negative result is
    /// clamped to 0. With cost 100, xlcxh -0.2 and xlchf -0.5 the steps are 100, 80, 40.
    /// </summary>
    public int GetConsume(int monsterID)
    {
        var nData = monsterList[monsterID];
        int value = C_Training.nInstace.GetCost(nInstace.monsterList[monsterID].number);
        if (nData.xlcxh != 0)
        {
            value += (int)(value * nData.xlcxh);
        }
        value += (int)(value * SelfData.nInstace.xlchf);
        if (value < 0)
        {
            value = 0;
        }
        return value;
    }

    /// <summary>
    /// Each bonus is added with the fraction truncated, except the maze bonus which rounds up. The
    /// maze bonus is that of maze item 3 at its current level.
    /// </summary>
    public float GetExp(float nExp, int monsterID)
    {
        // Worked case: nExp 100 with pqdwjy 0.15 adds 15, giving 115. A maze effect of 0.1 then
        // adds CeilToInt(11.5) = 12, giving 127.
        if (monsterList[monsterID].pqdwjy > 0)
        {
            nExp += (int)(nExp * monsterList[monsterID].pqdwjy);
        }
        if (monsterList[monsterID].effectType == (int)GameConfig.effect_Type.派遣队伍经验加成)
        {
            nExp += (int)(nExp * monsterList[monsterID].effectValue);
        }

        // GetLevel returns 1 for an unset item, and if the table has no row for that level the
        // maze bonus is skipped.
        int id = MazeData.nInstace.GetLevel(3);
        if (C_maze.nInstace.mazeItem[3].ContainsKey(id))
        {
            float value = C_maze.nInstace.mazeItem[3][id].effect;
            nExp += Mathf.CeilToInt(nExp * value);
        }

        return nExp;
    }

    #endregion


    /// <summary>
    /// Entry point for skill effects. The per-monster types 种族战力加成, 派遣队伍经验加成, 种族最大数量加成 and 自身种族繁殖加成
    /// change nData here and store it; most other types are passed on to SetBuff. Per-monster types
    /// are skipped when nData is null. Unlike SetBuff, an unmatched type is logged as an error.
    /// </summary>
    public void KingSetBuff(float effectValue, int effectType, dMonster nData = null, dSuperio superio = null, superior_skill superiorSkill = null)
    {
        switch (effectType)
        {
            case (int)GameConfig.effect_Type.种族战力加成:
                if (nData != null)
                {
                    nData.zlLayer += effectValue;
                    UpdateMonster(nData);
                }
                break;
            // Through SetBuff this adds effectValue, truncated, to base att as a flat amount
            // rather than to a multiplier.
            case (int)GameConfig.effect_Type.种族战力比例加成:
                if (nData != null)
                {
                    SetBuff(effectValue, effectType, nData);
                }
                break;
            case (int)GameConfig.effect_Type.总战力加成:
                SetBuff(effectValue, effectType, nData);
                break;
            case (int)GameConfig.effect_Type.商业街建造时间:
                SetBuff(effectValue, effectType, nData);
                break;
            case (int)GameConfig.effect_Type.金币获取加成:
                SetBuff(effectValue, effectType, nData);
                break;
            case (int)GameConfig.effect_Type.派遣队伍经验加成:
                if (nData != null)
                {
                    nData.pqdwjy += effectValue;
                    UpdateMonster(nData);
                }
                break;
            case (int)GameConfig.effect_Type.日常道具概率加成:
                SetBuff(effectValue, effectType, nData);
                break;
            case (int)GameConfig.effect_Type.自身训练场收益:
                SetBuff(effectValue, effectType, nData);
                break;
            case (int)GameConfig.effect_Type.自身训练场消耗:
                SetBuff(effectValue, effectType, nData);
                break;
            case (int)GameConfig.effect_Type.种族最大数量加成:
                if (nData != null)
                {
                    // Grows the cap by a truncated fraction of itself, so repeated effects
                    // compound: 100 with 0.15 becomes 115, then 132.
                    nData.MaxNumber = nData.MaxNumber + (int)(nData.MaxNumber * effectValue);
                    UpdateMonster(nData);
                }
                break;
            case (int)GameConfig.effect_Type.日常道具数量加成:
                SetBuff(effectValue, effectType, nData);
                break;
            case (int)GameConfig.effect_Type.自身种族繁殖加成:
                if (nData != null)
                {
                    nData.zsfyjc += effectValue;
                    UpdateMonster(nData);
                }
                break;
            case (int)GameConfig.effect_Type.装备掉落概率加成:
                SelfData.nInstace.SetZBBuf(effectValue);

                break;
            case (int)GameConfig.effect_Type.结算砖石加成:
                SelfData.nInstace.SetMasonryBuf(effectValue);

                break;
            // Picks uniformly among shops whose level + 1 is a key of C_Shop.shopLevel and raises
            // that shop by one level, passing the time elapsed since its clickTime. If every shop
            // is at its top level, nothing happens.
            case (int)GameConfig.effect_Type.随机商业街:
                {
                    var shopList = ShopData.nInstace.shopLevel;
                    List<dShop> shopList1 = new List<dShop>();
                    foreach (KeyValuePair<int, dShop> item in shopList)
                    {
                        if (C_Shop.nInstace.shopLevel.ContainsKey(item.Value.level + 1))
                        {
                            shopList1.Add(item.Value);
                        }
                    }
                    if (shopList1.Count > 0)
                    {
                        dShop dShop = shopList1[UnityEngine.Random.Range(0, shopList1.Count)];
                        int value = SelfData.nInstace.nTime - dShop.clickTime;
                        ShopData.nInstace.SetLevel(dShop.id, dShop.level + 1, value);
                    }
                }
                break;
            case (int)GameConfig.effect_Type.自身装备收益:
                SelfData.nInstace.SetZbsyBuf(effectValue);

                break;
            case (int)GameConfig.effect_Type.训练场花费:
                SetBuff(effectValue, effectType, nData);
                break;
            default:
                Debug.LogError("魔王技能buf没有处理" + effectType);
                break;
        }

    }
    /// <summary>
    /// Applies one effect.
    /// </summary>
    public void SetBuff(float effectValue, int effectType, dMonster nData = null)
    {

        // Per-monster types change a field on nData and store it through UpdateMonster; global
        // types forward effectValue to a SelfData setter. Unmatched types are ignored with no log.
        switch (effectType)
        {
            case (int)GameConfig.effect_Type.种族战力加成:
                if (nData != null)
                {
                    nData.zlLayer += effectValue;
                    UpdateMonster(nData);
                }
                break;
            case (int)GameConfig.effect_Type.种族战力比例加成:
                if (nData != null)
                {
                    nData.att += (int)effectValue;
                    UpdateMonster(nData);
                }
                break;
            case (int)GameConfig.effect_Type.种族基础繁殖:
                nData.breedNumber += (int)effectValue;
                UpdateMonster(nData);
                break;
            case (int)GameConfig.effect_Type.总战力加成:
                SelfData.nInstace.SetAttLayer(effectValue);
                break;
            case (int)GameConfig.effect_Type.商业街建造时间:
                SelfData.nInstace.SetBuildBuf((int)effectValue);
                break;
            case (int)GameConfig.effect_Type.金币获取加成:
                SelfData.nInstace.SetCostBuf(effectValue);
                break;
            case (int)GameConfig.effect_Type.日常道具概率加成:
                SelfData.nInstace.SetPropBuf(effectValue);

                break;
            case (int)GameConfig.effect_Type.勇者来袭战损加成:
                SelfData.nInstace.SetBattleBuf(effectValue);

                break;
            case (int)GameConfig.effect_Type.自身训练场收益:
                if (nData != null)
                {
                    nData.xlcsy += effectValue;
                    UpdateMonster(nData);
                }
                break;
            case (int)GameConfig.effect_Type.自身训练场消耗:
                if (nData != null)
                {
                    nData.xlcxh += effectValue;
                    UpdateMonster(nData);
                }
                break;
            case (int)GameConfig.effect_Type.种族最大数量加成:
                if (nData != null)
                {
                    nData.MaxNumber = nData.MaxNumber + (int)(nData.MaxNumber * effectValue);
                    UpdateMonster(nData);
                }
                break;
            // Adds (int)effectValue to a randomly chosen item stack; GetPack creates the stack if
            // it is absent, and SetNumber stores and saves it.
            case (int)GameConfig.effect_Type.随机道具:
                var pack = C_pack.nInstace.GetRandom();
                dPack nPackData = PackData.nInstace.GetPack(pack.id);
                nPackData.number += (int)effectValue;
                PackData.nInstace.SetNumber(nPackData);
                break;
            case (int)GameConfig.effect_Type.技能点:
                SelfData.nInstace.SetPointNumber((int)effectValue);
                break;
            case (int)GameConfig.effect_Type.钻石:
                SelfData.nInstace.SetMasonry((int)effectValue);
                break;
            case (int)GameConfig.effect_Type.金币:
                // Passes the current gold amount, scaled by effectValue and truncated, to SetCost.
                SelfData.nInstace.SetCost((int)(SelfData.nInstace.cost * effectValue));
                break;
            case (int)GameConfig.effect_Type.随机种族基础战力:
                // Picks a position in [0, Count) and walks the dictionary's enumeration order to
                // reach it. The method returns right after UpdateMonster, so enumeration does not
                // go on after monsterList was written. With no monsters the loop body never runs.
                int index = UnityEngine.Random.Range(0, monsterList.Count);
                int n1 = 0;
                foreach (KeyValuePair<int, dMonster> item in monsterList)
                {
                    if (n1 == index)
                    {
                        item.Value.att += (int)effectValue;
                        UpdateMonster(item.Value);
                        return;
                    }
                    n1++;
                }
                break;
            case (int)GameConfig.effect_Type.日常道具数量加成:
                SelfData.nInstace.SetPropNumberBuf(effectValue);
                break;
            case (int)GameConfig.effect_Type.随机种族基础数量:
                // Uses the same positional pick as above but adds to the unit count; UpdateMonster
                // then clamps the count to the race's cap.
                int index1 = UnityEngine.Random.Range(0, monsterList.Count);
                int n = 0;
                foreach (KeyValuePair<int, dMonster> item in monsterList)
                {
                    if (n == index1)
                    {
                        dMonster nData1 = item.Value;
                        nData1.number += (int)effectValue;
                        UpdateMonster(nData1);
                        return;
                    }
                    n++;
                }

                break;
            case (int)GameConfig.effect_Type.勇者来袭奖励:
                SelfData.nInstace.SetReward(effectValue);

                break;
            case (int)GameConfig.effect_Type.勇者来袭战力:
                SelfData.nInstace.SetKingAttBuf(effectValue);

                break;
            case (int)GameConfig.effect_Type.所有种族繁殖速度加成:
                SelfData.nInstace.SetBreedSpeed(effectValue);

                break;
            case (int)GameConfig.effect_Type.商品升级所需金币减少:
                SelfData.nInstace.SetShopUpBuf(effectValue);
                break;
            case (int)GameConfig.effect_Type.经验等级的上限提升:
                SelfData.nInstace.SetMaxLvelBuf((int)effectValue);
                break;
            case (int)GameConfig.effect_Type.经验获取量提升:
                SelfData.nInstace.SetExpBuf(effectValue);
                break;
            case (int)GameConfig.effect_Type.需要升级的经验减少:
                SelfData.nInstace.SetUpLvelBuf(effectValue);
                break;
            case (int)GameConfig.effect_Type.训练场效果增加:
                SelfData.nInstace.SetxlcEffectBuf(effectValue);
                break;
            case (int)GameConfig.effect_Type.魔物数量上限增加比例:
                SelfData.nInstace.SetKMaxNumberBuf(effectValue);

                break;
            case (int)GameConfig.effect_Type.训练场花费:
                SelfData.nInstace.SetxlcHFBuf(effectValue);

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Breeding amount: the batch breed, then either the flat breedNumber or an effectValue
    /// fraction depending on the race's own effect type, then a fraction equal to zsfyjc plus the
    /// talent bonus, then the global breedSpeed fraction, truncating at each step. With breed 10,
    /// breedNumber 2, zsfyjc 0.1, talent 0.15 and breedSpeed 0.2 the steps are 12, 15, 18.
    /// </summary>
    public int GetBreed(dMonster nData)
    {
        var item = C_Monster.nInstace.itemMonster[nData.id];
        int breed = C_Monster.nInstace.batchMonster[item.batch].breed;
        if (nData.effectType == (int)GameConfig.effect_Type.种族基础繁殖)
        {
            breed += nData.breedNumber;
        }
        else if (nData.effectType == (int)GameConfig.effect_Type.所有种族繁殖速度加成)
        {
            breed += (int)(breed * nData.effectValue);
        }
        // The talent lookup uses the Talent_buf value as the talent id.
        breed += (int)(breed * (nData.zsfyjc + PackData.nInstace.GetTalentBuf((int)GameConfig.Talent_buf.魔物繁殖速度提升)));
        breed += (int)(breed * SelfData.nInstace.breedSpeed);
        return breed;
    }
}

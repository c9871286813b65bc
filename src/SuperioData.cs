/*
 * Keeps the player's obtained monsters as dSuperio records keyed by ident, and saves them as a
 * JSON list under "SuperioData". AddSuperio rolls a new record's bonuses and skills from the
 * C_Superior and C_Other configs. It applies them at once to the race's dMonster through
 * MonsterData.KingSetBuff and tfLayer, then files the record under the lowest free ident.
 * RandomSuperio picks a race from MonsterData and then one of that race's configured monsters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One obtained monster: id selects its C_Superior entry, and ident is its unique key in
/// dSuperioList.
/// </summary>
public class dSuperio
{
    //魔物类型
    public int id;
    //独立id
    public int ident;
    //战力提升
    public int attBuf;
    /// <summary>
    /// 天赋魔物战力提升 加成
    /// </summary>
    public int TalentBuf;
    //是否装备
    public int equipID;
    //达到最大等级次数
    public int zmTime = 0;
    //技能类型
    public ArrayList batch = new ArrayList();

}
public class SuperioData : MonoBehaviour
{
    private const string saveKey = "SuperioData";
    public static SuperioData nInstace;
    public Dictionary<int, dSuperio> dSuperioList = new Dictionary<int, dSuperio>();
    public SuperioData()
    {
        nInstace = this;

        
        string data = SaveData.GetSaveData(saveKey);
        if (data != null && data != "")
        {
            ArrayList getData = MiniJSON.jsonDecode(data) as ArrayList;
            foreach (Hashtable getDatas in getData)
            {
                dSuperio nData = new dSuperio();
                nData.id = int.Parse(getDatas["id"].ToString());
                nData.ident = int.Parse(getDatas["ident"].ToString());
                foreach(object getBatch in getDatas["batch"] as ArrayList)
                {
                    nData.batch.Add(int.Parse(getBatch.ToString()));
                }
                nData.attBuf = int.Parse(getDatas["attBuf"].ToString());
                nData.TalentBuf = int.Parse(getDatas["TalentBuf"].ToString());
                nData.equipID = int.Parse(getDatas["equipID"].ToString());
                nData.zmTime = int.Parse(getDatas["zmTime"].ToString());
                // Records are keyed by ident, so if two saved entries share an ident, the last one
                // is kept.
                dSuperioList[nData.ident] = nData;
            }
        }
    }
    public void Save()
    {
        ArrayList data = new ArrayList();
        foreach(KeyValuePair<int,dSuperio> vData in dSuperioList)
        {
            Hashtable getData = new Hashtable();
            dSuperio nData = vData.Value;
            getData["id"] = nData.id;
            getData["ident"] = nData.ident;
            getData["TalentBuf"] = nData.TalentBuf;
            getData["attBuf"] = nData.attBuf;
            getData["batch"] = nData.batch;
            getData["equipID"] = nData.equipID;
            getData["zmTime"] = nData.zmTime;
            data.Add(getData);
        }
        string saveData = MiniJSON.jsonEncode(data);
        SaveData.SetSaveData(saveKey, saveData);
    }
    /// <summary>
    /// Adds or replaces the record by ident, then saves the full list.
    /// </summary>
    public void UpdateSuperio(dSuperio nData)
    {
        dSuperioList[nData.ident] = nData;
        Save();
    }
    /// <summary>
    /// 获取魔物
    /// </summary>
    /// <param name="nID"></param>
    /// <returns></returns>
    public dSuperio AddSuperio(int nID)
    {
        dSuperio nData = new dSuperio();
        nData.id = nID;
        // Unity's integer Random.Range excludes the upper bound, so both bonuses fall between 4
        // and 19 percent.
        nData.attBuf= Random.Range(4, 20);
        nData.TalentBuf = Random.Range(4, 20);
        // The configured chance and the talent 8 bonus are fractions turned into a percent.
        int rate = (int)((C_Other.nInstace.GetOther("devil_skill").number[0]+PackData.nInstace.GetTalentBuf((int)GameConfig.Talent_buf.魔王技能获得概率提升)) * 100);        
        // Skills are picked from a copy of the list, with each chosen skill removed, so no skill
        // repeats. The first skill is always given. A second comes with chance rate, and a third
        // only after a second, again with chance rate; at rate 30 that is 30% and 9%. rSkill needs
        // at least one entry, and three if both rolls succeed.
        List<superior_skill> skills = new List<superior_skill>(C_Superior.nInstace.rSkill);
        int randomIndex = Random.Range(0, skills.Count);
        nData.batch.Add(skills[randomIndex].id);
        skills.RemoveAt(randomIndex);
        if (Random.Range(0, 100) < rate)
        {
            int randomIndex1 = Random.Range(0, skills.Count);
            nData.batch.Add(skills[randomIndex1].id);
            skills.RemoveAt(randomIndex1);
            if (Random.Range(0, 100) < rate)
            {
                int randomIndex2 = Random.Range(0, skills.Count);
                nData.batch.Add(skills[randomIndex2].id);
            }
        }
        // zmTime records the day of acquisition from nTime.
        nData.zmTime = SelfData.nInstace.nTime;
        dMonster monsterData = MonsterData.nInstace.monsterList[C_Superior.nInstace.superiorItem[nID].race];
        // An attBuf of 12 becomes 0.12 and is applied as effect type 1 to the race's monster data.
        float attBuf = nData.attBuf / 100f;
        MonsterData.nInstace.KingSetBuff(attBuf, (int)GameConfig.effect_Type.种族战力加成, monsterData,null, null);
        //被动的技能类型，如果是主动就略过
        monsterData.tfLayer += nData.TalentBuf / 100f;
        for (int i = 0; i < nData.batch.Count; i++)
        {
            int nBatch = int.Parse(nData.batch[i].ToString());
            superior_skill nSkill = C_Superior.nInstace.superiorSkill[nBatch];
            // Only skills whose first effect number is 0 are applied here, using the second number
            // as the amount.
            if (nSkill.effect[0] == 0)
            {
                MonsterData.nInstace.KingSetBuff(nSkill.effect[1],nSkill.effect_type,monsterData, null, null);
            }
        }
        //从1 开始往后推扫描是否存在空缺
        int maxIden = dSuperioList.Count + 1;
        // With keys 1, 2 and 4, the loop finds 3. With keys 1, 2 and 3, none is missing, so the
        // count plus one, 4, is used.
        for (int i = 1; i < dSuperioList.Count + 1; i++)
        {
            if (!dSuperioList.ContainsKey(i))
            {
                maxIden = i;
                break;
            }
        }
        nData.ident = maxIden;

        dSuperioList[maxIden] = nData;
        Save();
        return nData;
    }
    /// <summary>
    /// 随机获取魔物
    /// </summary>
    /// <returns></returns>
    public superior_item RandomSuperio()
    {
        // The race is chosen by its position in the dictionary's enumeration, then one monster id
        // is chosen from that race's C_Superior list, which must not be empty.
        int ranNumber = Random.Range(0,MonsterData.nInstace.monsterList.Count);
        int ranId = 0;
        int index = 0;
        foreach(KeyValuePair<int,dMonster> val in MonsterData.nInstace.monsterList)
        {
            if (index == ranNumber)
            {
                ranId = val.Key;
                break;
            }
            index++;
        }
        int ranNumberSuperior = Random.Range(0, C_Superior.nInstace.monsterList[ranId].Count);
        int id=C_Superior.nInstace.monsterList[ranId][ranNumberSuperior];
        return C_Superior.nInstace.superiorItem[id];
    }
}

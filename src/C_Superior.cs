/*
 * Loads the superior creature, quality band and skill tables at construction and maps numeric
 * scores to quality labels. Items are stored by id and are also grouped by race in monsterList.
 * Skills are stored both by id and as a list in file order. Quality rows stay in file order, and
 * GetStengthLevel and GetBreedLevel scan them for the band that contains a given number.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class superior_item
{
    public int id;
    public string name="";
    public int race;
    public string desc = "";
}

/// <summary>
/// One quality band: stength and effect each hold a lower bound at element 0 and an upper bound at
/// element 1.
/// </summary>
public class superior_quality
{
    public string level = "";
    public List<float> stength = new List<float>();
    public List<float> effect = new List<float>();
}

public class superior_skill
{
    public int id;
    public string skill = "";
    public string desc = "";
    public int effect_type;
    public List<float> effect = new List<float>();
}
public class C_Superior : MonoBehaviour
{
    public static C_Superior nInstace;

    public Dictionary<int, superior_item> superiorItem = new Dictionary<int, superior_item>();
    public List<superior_quality> superiorQuality = new List<superior_quality>();
    public Dictionary<int, superior_skill> superiorSkill = new Dictionary<int, superior_skill>();
    /// <summary>
    /// Holds the same skill objects as superiorSkill, in file order, so they can be read by
    /// position.
    /// </summary>
    public List<superior_skill> rSkill = new List<superior_skill>();

    /// <summary>
    /// Maps each race to the ids of the superior items of that race, in load order.
    /// </summary>
    public Dictionary<int, List<int>> monsterList = new Dictionary<int, List<int>>();

    public C_Superior()
    {
        nInstace = this;
        foreach (object data in LoadData.GetDataTxtList("superior_item"))
        {
            Hashtable ht = (Hashtable)data;
            superior_item da = new superior_item();
            da.id = int.Parse(ht["id"].ToString());
            da.name = LanguageControy.GetTxt(ht["name"].ToString());
            da.race = int.Parse(ht["race"].ToString());
            da.desc = LanguageControy.GetTxt( ht["desc"].ToString());
            superiorItem[da.id] = da;

            // A race's list is created when that race first appears, and each item id is then
            // appended. A repeated id is appended again, even though superiorItem keeps only the
            // last row.
            if (!monsterList.ContainsKey(da.race))
            {
                List<int> number = new List<int>();
                monsterList[da.race] = number;
            }
            monsterList[da.race].Add(da.id);
        }

        foreach (object data in LoadData.GetDataTxtList("superior_quality"))
        {
            Hashtable ht = (Hashtable)data;
            superior_quality da = new superior_quality();
            da.level = ht["level"].ToString();
            foreach (object nData in (ArrayList)ht["stength"])
            {
                da.stength.Add(float.Parse(nData.ToString()));
            }
            foreach (object nData in (ArrayList)ht["effect"])
            {
                da.effect.Add(float.Parse(nData.ToString()));
            }


            superiorQuality.Add(da);
        }

        foreach (object data in LoadData.GetDataTxtList("superior_skill"))
        {
            Hashtable ht = (Hashtable)data;
            superior_skill da = new superior_skill();
            da.id = int.Parse(ht["id"].ToString());
            da.skill = LanguageControy.GetTxt(ht["skill"].ToString());
            da.desc = LanguageControy.GetTxt(ht["desc"].ToString());
            da.effect_type = int.Parse(ht["effect_type"].ToString());

            foreach (object nData in (ArrayList)ht["effect"])
            {
                da.effect.Add(float.Parse(nData.ToString()));
            }

            superiorSkill[da.id] = da;
            rSkill.Add(da);
        }
    }

    /// <summary>
    /// Returns the level of the first band, in file order, whose range [stength[0], stength[1])
    /// holds number. If no band matches, including a number below every band, the last row's level
    /// is returned. Example: bands [0,100) C, [100,200) B and [200,300) A give 150 → B, and both
    /// 500 and -5 → A. An empty superiorQuality makes the fallback index -1, which throws.
    /// </summary>
    public string GetStengthLevel(int number)
    {
        for (int i = 0; i < superiorQuality.Count; i++)
        {
            superior_quality da = superiorQuality[i];
            if (number >= da.stength[0] && number < da.stength[1])
            {
                return da.level;
            }
        }

        return superiorQuality[superiorQuality.Count - 1].level;
    }

    /// <summary>
    /// Runs the same band search as GetStengthLevel, but against effect[0] and effect[1].
    /// </summary>
    public string GetBreedLevel(int number)
    {
        for (int i = 0; i < superiorQuality.Count; i++)
        {
            superior_quality da = superiorQuality[i];
            if (number >= da.effect[0] && number < da.effect[1])
            {
                return da.level;
            }
        }

        return superiorQuality[superiorQuality.Count - 1].level;
    }
}

/*
 * Loads three tech branch tables that share one row shape, plus a level table, when C_Tech is
 * constructed. Each branch loop parses name and desc through LanguageControy.GetTxt, effect as a
 * float, need as a list of ints and max as an int, then stores the row under its id. A repeated id
 * replaces the earlier row. techLevel maps each level to its need value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// tech_base, tech_def and tech_monster have identical fields but are separate types, so each
/// dictionary holds only its own type.
/// </summary>
public class tech_base
{
    public int id;
    public string name = "";
    public string desc = "";
    public int effect_type;
    public float effect;
    /// <summary>
    /// Parsed with int.Parse, so a decimal such as 1.5 in the need array throws.
    /// </summary>
    public List<int> need = new List<int>();
    public int max;
}

public class tech_def
{
    public int id;
    public string name = "";
    public string desc = "";
    public int effect_type;
    public float effect;
    public List<int> need = new List<int>();
    public int max;
}

public class tech_monster
{
    public int id;
    public string name = "";
    public string desc = "";
    public int effect_type;
    public float effect;
    public List<int> need = new List<int>();
    public int max;
}

public class tech_level
{
    public int level;
    public int need;
}
public class C_Tech : MonoBehaviour
{
    public static C_Tech nInstace;

    /// <summary>
    /// The three tech branch tables each read their id from a different column: base_id, def_id
    /// and monster_id.
    /// </summary>
    public Dictionary<int, tech_base> techBase = new Dictionary<int, tech_base>();
    public Dictionary<int, tech_def> techDef = new Dictionary<int, tech_def>();
    public Dictionary<int, tech_monster> techMonster = new Dictionary<int, tech_monster>();
    /// <summary>
    /// Keyed by the level column; a later row with the same level replaces the earlier one.
    /// </summary>
    public Dictionary<int, tech_level> techLevel = new Dictionary<int, tech_level>();

    public C_Tech()
    {
        nInstace = this;

        foreach (object data in LoadData.GetDataTxtList("tech_base"))
        {
            Hashtable ht = (Hashtable)data;
            tech_base da = new tech_base();
            da.id = int.Parse(ht["base_id"].ToString());
            da.name = LanguageControy.GetTxt(ht["name"].ToString());
            da.desc = LanguageControy.GetTxt(ht["desc"].ToString());
            da.effect_type = int.Parse(ht["effect_type"].ToString());

            da.effect = float.Parse(ht["effect"].ToString());
            foreach (object nData in (ArrayList)ht["need"])
            {
                // The need elements keep the order of the array column in the data.
                da.need.Add(int.Parse(nData.ToString()));
            }
            da.max = int.Parse(ht["max"].ToString());

            techBase[da.id] = da;
        }

        foreach (object data in LoadData.GetDataTxtList("tech_def"))
        {
            Hashtable ht = (Hashtable)data;
            tech_def da = new tech_def();
            da.id = int.Parse(ht["def_id"].ToString());
            da.name = LanguageControy.GetTxt(ht["name"].ToString());
            da.desc = LanguageControy.GetTxt(ht["desc"].ToString());
            da.effect_type = int.Parse(ht["effect_type"].ToString());

            da.effect = float.Parse(ht["effect"].ToString());
            foreach (object nData in (ArrayList)ht["need"])
            {
                da.need.Add(int.Parse(nData.ToString()));
            }
            da.max = int.Parse(ht["max"].ToString());

            techDef[da.id] = da;
        }

        // The loops run in a fixed order: base, def, monster, then level. A parse failure in
        // tech_def therefore leaves techMonster and techLevel empty.
        foreach (object data in LoadData.GetDataTxtList("tech_monster"))
        {
            Hashtable ht = (Hashtable)data;
            tech_monster da = new tech_monster();
            da.id = int.Parse(ht["monster_id"].ToString());
            da.name = LanguageControy.GetTxt(ht["name"].ToString());
            da.desc = LanguageControy.GetTxt(ht["desc"].ToString());
            da.effect_type = int.Parse(ht["effect_type"].ToString());

            da.effect = float.Parse(ht["effect"].ToString());
            foreach (object nData in (ArrayList)ht["need"])
            {
                da.need.Add(int.Parse(nData.ToString()));
            }
            da.max = int.Parse(ht["max"].ToString());

            techMonster[da.id] = da;
        }

        foreach (object data in LoadData.GetDataTxtList("tech_level"))
        {
            Hashtable ht = (Hashtable)data;
            tech_level da = new tech_level();
            da.level = int.Parse(ht["level"].ToString());
            da.need = int.Parse(ht["need"].ToString());
            techLevel[da.level] = da;
        }

    }
}

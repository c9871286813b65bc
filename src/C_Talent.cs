/*
 * Reads the talent table into talentItem, keyed by id, when C_Talent is constructed, and exposes
 * it through the static nInstace. A missing or unparsable cell throws and stops the load, and a
 * repeated id replaces the earlier row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class talent_item
{
    public int id;
    public string name = "";
    public string desc = "";
    public int effect_type;
    public float effect;
    public int cost;
    public int maxLevel;
}
public class C_Talent : MonoBehaviour
{
    public static C_Talent nInstace;

    public Dictionary<int,talent_item> talentItem = new Dictionary<int, talent_item>();

    public C_Talent()
    {
        nInstace = this;
        foreach (object data in LoadData.GetDataTxtList("talent_item"))
        {
            Hashtable ht = (Hashtable)data;
            talent_item da = new talent_item();
            da.id = int.Parse(ht["id"].ToString());
            da.name = LanguageControy.GetTxt(ht["name"].ToString());
            da.desc = LanguageControy.GetTxt(ht["desc"].ToString());
            da.effect_type = int.Parse(ht["effect_type"].ToString());
            da.effect = float.Parse(ht["effect"].ToString());
            da.cost = int.Parse(ht["cost"].ToString());
            
            // The column name is maxlevel, all lower case, while the field is maxLevel.
            da.maxLevel = int.Parse(ht["maxlevel"].ToString());
     
            talentItem[da.id] = da;
        }
    }
}

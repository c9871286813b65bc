/*
 * Reads three monster tables into dictionaries in the constructor and exposes the object through
 * the static nInstace. itemMonster is keyed by id, costMonster by number and batchMonster by
 * batch. A later row with the same key overwrites the earlier one. Each cell is converted to text
 * and parsed, so a malformed or absent value throws and stops loading. name, desc and tech_desc
 * pass through LanguageControy.GetTxt, while picture is stored as raw text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class monster_item
{
    public int id;
    public string name = "";
    public string desc = "";
    public string tech_desc = "";
    public int effect_type1;
    /// <summary>
    /// Holds every element of the effect1 array column, parsed as floats, in file order.
    /// </summary>
    public List<float> effect1 = new List<float>();
    public int batch;
    public string picture = "";
}

public class monster_cost
{
    public int number;
    public int cost;
   
}

public class monster_batch
{
    public int batch;
    public int need;
    public int cost;
    public int strength;
    public int breed;
}
/// <summary>
/// Other code reads these tables through nInstace; for example, TrainPanel looks up itemMonster by
/// a slot's monsterID.
/// </summary>
public class C_Monster : MonoBehaviour
{
    public static C_Monster nInstace;

    public Dictionary<int, monster_item> itemMonster = new Dictionary<int, monster_item>();
    public Dictionary<int, monster_cost> costMonster = new Dictionary<int, monster_cost>();
    public Dictionary<int, monster_batch> batchMonster = new Dictionary<int, monster_batch>();

    public C_Monster()
    {
        nInstace = this;
        foreach (object data in LoadData.GetDataTxtList("monster_item"))
        {
            Hashtable ht = (Hashtable)data;
            monster_item da = new monster_item();
            da.id = int.Parse(ht["id"].ToString());
            da.name = LanguageControy.GetTxt(ht["name"].ToString());
            da.desc = LanguageControy.GetTxt(ht["desc"].ToString());
            da.tech_desc = LanguageControy.GetTxt(ht["tech_desc"].ToString());
            da.effect_type1 = int.Parse(ht["effect_type1"].ToString());
            foreach (object nData in (ArrayList)ht["effect1"])
            {
                da.effect1.Add(float.Parse(nData.ToString()));
            }
            da.batch = int.Parse(ht["batch"].ToString());
            // TrainPanel passes this text to GameScript.GetImg to get the sprite shown on a
            // training slot.
            da.picture = ht["picture"].ToString();

            itemMonster[da.id] = da;
        }

        foreach (object data in LoadData.GetDataTxtList("monster_cost"))
        {
            Hashtable ht = (Hashtable)data;
            monster_cost da = new monster_cost();
            da.number = int.Parse(ht["number"].ToString());
            da.cost = int.Parse(ht["cost"].ToString());

            // costMonster is keyed by the number column, not by a monster id.
            costMonster[da.number] = da;
        }

        foreach (object data in LoadData.GetDataTxtList("monster_batch"))
        {
            Hashtable ht = (Hashtable)data;
            monster_batch da = new monster_batch();
            da.batch = int.Parse(ht["batch"].ToString());
            da.need = int.Parse(ht["need"].ToString());
            da.cost = int.Parse(ht["cost"].ToString());
            da.strength = int.Parse(ht["strength"].ToString());
            da.breed = int.Parse(ht["breed"].ToString());

            batchMonster[da.batch] = da;
        }
    }
}

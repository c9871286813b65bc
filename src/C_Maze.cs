/*
 * Loads three maze tables into dictionaries when C_Maze is constructed, and publishes the instance
 * through the static nInstace, which other code reads. Each row arrives as a Hashtable from
 * LoadData.GetDataTxtList. Every cell is turned into text and parsed, so a missing cell or an
 * unparsable number throws and halts the rest of the load. Text columns such as name and desc go
 * through LanguageControy.GetTxt before they are stored. Rows are indexed by a key column, and a
 * repeated key replaces the earlier row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// One row of the maze_item table, stored in maze_items under its id.
/// </summary>
public class maze_item
{
    public int id;
    public string name="";
    public string desc = "";
    public int level;
    public int need;
    public int cost;
    public int cd;
    public float effect;
    
}

public class maze_weapon
{
    public int weapon;
    public string name="";
    /// <summary>
    /// Holds the stat array column in file order, with each element parsed as a float.
    /// </summary>
    public List<float> stat = new List<float>();
    public string picture = "";
}

public class maze_stat
{
    public int day;
    public int lv;
    public float stat_times;
}

public class C_Maze : MonoBehaviour
{

    public static C_Maze nInstace;

    public Dictionary<int, maze_item> maze_items = new Dictionary<int, maze_item>();
    public Dictionary<int, maze_weapon> maze_weapons = new Dictionary<int, maze_weapon>();
    /// <summary>
    /// Two-level lookup: the outer key is day and the inner key is lv.
    /// </summary>
    public Dictionary<int, Dictionary<int, maze_stat>> maze_stats = new Dictionary<int, Dictionary<int, maze_stat> >();
  
    public C_Maze()
    {
        // nInstace is assigned before any table is read, so the static reference is set even if a
        // later parse throws.
        nInstace = this;

        foreach (object data in LoadData.GetDataTxtList("maze_item"))
        {
            Hashtable ht = (Hashtable)data;
            maze_item da = new maze_item();
            da.id = int.Parse(ht["id"].ToString());
            da.name = LanguageControy.GetTxt(ht["name"].ToString());
            da.desc = LanguageControy.GetTxt(ht["desc"].ToString());
            da.level = int.Parse(ht["level"].ToString());
            da.need = int.Parse(ht["need"].ToString());
            da.cost = int.Parse(ht["cost"].ToString());
            da.cd = int.Parse(ht["cd"].ToString());
            da.effect = float.Parse(ht["effect"].ToString());

            maze_items[da.id] = da;
        }

        foreach (object data in LoadData.GetDataTxtList("maze_weapon"))
        {
            Hashtable ht = (Hashtable)data;
            maze_weapon da = new maze_weapon();
            da.weapon = int.Parse(ht["weapon"].ToString());
            da.name = LanguageControy.GetTxt(ht["name"].ToString());
            foreach (object nData in (ArrayList)ht["stat"])
            {
                da.stat.Add(float.Parse(nData.ToString()));
            }
            da.picture = ht["picture"].ToString();
            maze_weapons[da.weapon] = da;
        }

        foreach (object data in LoadData.GetDataTxtList("maze_stat"))
        {
            Hashtable ht = (Hashtable)data;
            maze_stat da = new maze_stat();
            da.day = int.Parse(ht["day"].ToString());
            da.lv = int.Parse(ht["lv"].ToString());
            da.stat_times= float.Parse(ht["stat_times"].ToString());
            // The inner dictionary for a day is created the first time that day appears. Example:
            // rows (day 1, lv 1), (day 1, lv 2) and (day 2, lv 1) give maze_stats[1] two entries
            // and maze_stats[2] one.
            if (!maze_stats.ContainsKey(da.day))
            {
                Dictionary<int, maze_stat> cStat = new Dictionary<int, maze_stat>();
                maze_stats[da.day] = cStat;

            }
            maze_stats[da.day][da.lv]= da;
        }

    }
}

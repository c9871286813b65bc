/*
 * Keeps two saved maze tables: a level for each maze item id, and a team slot record (ranksMaze)
 * for each index. The constructor sets the static nInstace and rebuilds both dictionaries from
 * JSON lists, each stored under its own key. Each setter changes one entry and then rewrites that
 * whole list through Save or RankSave. Level reads fall back to 1 and team reads fall back to an
 * empty record, so callers never get a missing entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MazeData : MonoBehaviour
{
    public static MazeData nInstace;

    const string saveKey = "MazeData";
    const string saveRanksKey = "RanksMazeData";

    public Dictionary<int, int> mazeLevel = new Dictionary<int, int>();
    public Dictionary<int, ranksMaze> ranksList = new Dictionary<int, ranksMaze>();

    public MazeData()
    {
        nInstace = this;

        // When no save exists nothing is loaded, so mazeLevel starts empty and every item reads as
        // level 1.
        string saveStr = SaveData.GetSaveData(saveKey);
        if (saveStr != null && saveStr != "")
        {
            ArrayList arrayList = MiniJSON.jsonDecode(saveStr) as ArrayList;
            foreach (var item in arrayList)
            {
                Hashtable dData = item as Hashtable;
                int id = int.Parse(dData["id"].ToString());
                int value = int.Parse(dData["value"].ToString());
                mazeLevel[id] = value;
            }
        }

        string ranksStr = SaveData.GetSaveData(saveRanksKey);
        if (ranksStr != null && ranksStr != "")
        {
            ArrayList arrayList = MiniJSON.jsonDecode(ranksStr) as ArrayList;
            foreach (var item in arrayList)
            {
                Hashtable dData = item as Hashtable;
                ranksMaze ranksMaze = new ranksMaze();
                ranksMaze.index = int.Parse(dData["index"].ToString());
                ranksMaze.monsterID = int.Parse(dData["monsterID"].ToString());
                ranksMaze.captainID = int.Parse(dData["captainID"].ToString());
                ranksList[ranksMaze.index] = ranksMaze;
            }
        }
    }

    /// <summary>
    /// An item that was never upgraded counts as level 1; for example, GetLevel(3) stays 1 until
    /// SetLevel(3, n) stores another value.
    /// </summary>
    public int GetLevel(int shopID)
    {
        if (mazeLevel.ContainsKey(shopID))
        {
            return mazeLevel[shopID];
        }
        return 1;
    }

    /// <summary>
    /// A missing slot gives a new record that carries only nIndex; it is not stored until it is
    /// passed to SetRanksList.
    /// </summary>
    public ranksMaze GetRanks(int nIndex)
    {
        if (!ranksList.ContainsKey(nIndex))
        {
            return new ranksMaze() { index = nIndex };
        }
        return ranksList[nIndex];
    }

    public void SetRanksList(ranksMaze nData)
    {
        ranksList[nData.index] = nData;
        RankSave();
    }

    public void RankSave()
    {
        ArrayList arrayList = new ArrayList();
        foreach (KeyValuePair<int, ranksMaze> item in ranksList)
        {
            Hashtable dData = new Hashtable();
            ranksMaze data = item.Value;
            dData["index"] = data.index;
            dData["monsterID"] = data.monsterID;
            dData["captainID"] = data.captainID;
            arrayList.Add(dData);
        }
        string jsonStr = MiniJSON.jsonEncode(arrayList);
        SaveData.SetSaveData(saveRanksKey, jsonStr);
    }

    public void Save()
    {
        ArrayList arrayList = new ArrayList();
        foreach (KeyValuePair<int, int> item in mazeLevel)
        {
            Hashtable dData = new Hashtable();
            dData["id"] = item.Key;
            dData["value"] = item.Value;
            arrayList.Add(dData);
        }
        string jsonStr = MiniJSON.jsonEncode(arrayList);
        SaveData.SetSaveData(saveKey, jsonStr);
    }

    /// <summary>
    /// The level is stored first and then the table row mazeItem[id][nLevel] is read. When that
    /// row's own id field is 3, its effect goes to SelfData.SetExpBuf. After that the whole level
    /// list is saved.
    /// </summary>
    public void SetLevel(int id, int nLevel)
    {
        mazeLevel[id] = nLevel;

        var item_maze = C_maze.nInstace.mazeItem[id][nLevel];
        if (item_maze.id == 3)
        {
            SelfData.nInstace.SetExpBuf(item_maze.effect);
        }
        Save();
    }

    /// <summary>
    /// Reads the effect of the row for the item's current level, so an item that was never set
    /// gives its level-1 effect.
    /// </summary>
    public float GetEffect(int id)
    {
        int level = GetLevel(id);
        return C_maze.nInstace.mazeItem[id][level].effect;
    }
}

/*
 * Reads the maze_item, maze_weapon and maze_stat data tables in the constructor into lookup
 * dictionaries, passes names through LanguageControy.GetTxt, and publishes the instance through
 * the static nInstace field. Items are nested by id and then level, weapons are keyed by weapon
 * number and stats by day. A later row with an existing key replaces the earlier one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class C_maze : MonoBehaviour
{
    public static C_maze nInstace;
    public Dictionary<int, Dictionary<int, maze_item>> mazeItem = new Dictionary<int, Dictionary<int, maze_item>>();
    public Dictionary<int, maze_weapon> mazeWeapon = new Dictionary<int, maze_weapon>();
    private Dictionary<int, maze_stat> mazeStat = new Dictionary<int, maze_stat>();
	public C_maze()
	{
		nInstace = this;

        ArrayList totalList = LoadData.GetDataTxtList("maze_item");
        foreach (Hashtable temp in totalList)
        {
            maze_item nMaze = new maze_item();
            nMaze.id = int.Parse(temp["id"].ToString());
            nMaze.name = LanguageControy.GetTxt(temp["name"].ToString());
            nMaze.desc = LanguageControy.GetTxt(temp["desc"].ToString());
            nMaze.level = int.Parse(temp["level"].ToString());
            nMaze.need = int.Parse(temp["need"].ToString());
            nMaze.cost = int.Parse(temp["cost"].ToString());
            nMaze.cd = int.Parse(temp["cd"].ToString());
            nMaze.effect = float.Parse(temp["effect"].ToString());

            // The inner dictionary is created only the first time an id appears, so every level of
            // that id shares it; rows (5,1) and (5,2) both land under mazeItem[5].
            if (!mazeItem.ContainsKey(nMaze.id))
            {
                mazeItem[nMaze.id] = new Dictionary<int, maze_item>();
            }
            mazeItem[nMaze.id][nMaze.level] = nMaze;
        } 
		
		ArrayList totalList2 = LoadData.GetDataTxtList("maze_weapon");
		foreach (Hashtable temp in totalList2)
		{
			maze_weapon nMaze = new maze_weapon();
			nMaze.weapon = int.Parse(temp["weapon"].ToString());
			nMaze.name = LanguageControy.GetTxt(temp["name"].ToString());
						
			// Each stat value is appended in the order the table lists it.
			foreach (var tempStat in temp["stat"] as ArrayList)
			{
				nMaze.stat.Add(float.Parse(tempStat.ToString()));
			}
			nMaze.picture = temp["picture"].ToString();

			mazeWeapon[nMaze.weapon] = nMaze;
		} 
		
		ArrayList totalList3 = LoadData.GetDataTxtList("maze_stat");
		foreach (Hashtable temp in totalList3)
		{
			maze_stat nMaze = new maze_stat();
			nMaze.day = int.Parse(temp["day"].ToString());
			nMaze.lv = int.Parse(temp["lv"].ToString());
			nMaze.stat_times = float.Parse(temp["stat_times"].ToString());
			
			// Only day is the key, so two rows for the same day keep the last one.
			mazeStat[nMaze.day] = nMaze;
		}
	}
}

/*
 * Loads the training slot unlock costs and a tiered cost table; GetCost finds the tier that a
 * count falls into.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class training_field
{
    public int field;
    public int cost;
}

public class training_cost
{
    public int number;
    public int cost;
}
public class C_Training : MonoBehaviour
{
    public static C_Training nInstace;

    private List<training_cost> costList = new List<training_cost>();
    /// <summary>
    /// Maps a field number to its unlock cost. TrainPanel reads field[i + 1] for zero-based slot i.
    /// </summary>
    public Dictionary<int, int> field = new Dictionary<int, int>();

    public C_Training()
    {
        nInstace = this;
        foreach (object data in LoadData.GetDataTxtList("training_field"))
        {
            Hashtable ht = (Hashtable)data;
            training_field da = new training_field();
            da.field =int.Parse(ht["field"].ToString());
            da.cost = int.Parse(ht["cost"].ToString());
          
            field[da.field] = da.cost;
        }

        foreach (object data in LoadData.GetDataTxtList("training_cost"))
        {
            Hashtable ht = (Hashtable)data;
            training_cost da = new training_cost();
            da.number = int.Parse(ht["number"].ToString());
            da.cost = int.Parse(ht["cost"].ToString());
            // Kept in file order, and GetCost finds the right tier only when number rises from row
            // to row.
            costList.Add(da);
        }
    }

    /// <summary>
    /// Returns costList[i].cost when number lies in [costList[i].number, costList[i+1].number).
    /// Otherwise, including a number below the first row, it returns the last row's cost. Example:
    /// rows (0,10), (5,20) and (10,40) give 7 → 20, 12 → 40 and -1 → 40. An empty list throws.
    /// </summary>
    public int GetCost(int number)
    {
        for(int i=0;i< costList.Count; i++)
        {
            if(i+1<costList.Count &&number >= costList[i].number && number<costList[i+1].number)
            {
                return costList[i].cost;
            }
        }

        return costList[costList.Count-1].cost;
    }
}

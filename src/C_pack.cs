/*
 * Loads pack_item rows into itemPack keyed by id while adding each row's chance weight to
 * allChance. GetRandom then picks one pack with probability proportional to its weight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class pack_item
{
    public int id;
    public string name = "";
    public string desc = "";
    public int gain_type;
    public int target;
    public int minR, maxR;
    public int chance;
    public int limit;
    public int price;
}

public class C_pack : MonoBehaviour
{
    public static C_pack nInstace;

    public Dictionary<int, pack_item> itemPack = new Dictionary<int, pack_item>();
	public C_pack()
	{
		nInstace = this;

        ArrayList totalList = LoadData.GetDataTxtList("pack_item");
        foreach (Hashtable temp in totalList)
        {
            pack_item nPack = new pack_item();
            nPack.id = int.Parse(temp["id"].ToString());
            nPack.name = LanguageControy.GetTxt(temp["name"].ToString());
            nPack.desc = LanguageControy.GetTxt(temp["desc"].ToString());
            nPack.gain_type = int.Parse(temp["gain_type"].ToString());
            nPack.target = int.Parse(temp["target"].ToString());
            
            nPack.chance = int.Parse(temp["chance1"].ToString());
            nPack.limit = int.Parse(temp["limit"].ToString());
            nPack.price = int.Parse(temp["price"].ToString());

            // number holds two entries, read as the minimum into minR and the maximum into maxR.
            ArrayList numberList = temp["number"] as ArrayList;
            
            nPack.minR = int.Parse(numberList[0].ToString());
            nPack.maxR = int.Parse(numberList[1].ToString());

            itemPack[nPack.id] = nPack;
            allChance += nPack.chance;
        }
	}

    /// <summary>
    /// Running total of every row's chance. Its initializer runs before the constructor body, so
    /// the sum starts from zero.
    /// </summary>
    private int allChance = 0;
    public pack_item GetRandom()
    {
        // Range with ints excludes the upper bound, giving 0 to allChance-1. With weights 10 and
        // 30 the draw is 0..39, and a num of 25 passes 10 but falls below 40, selecting the second
        // pack.
        int num = UnityEngine.Random.Range(0, allChance);
        int key = 0;
        int tempRate = 0;
        foreach (var item in itemPack)
        {
            tempRate += item.Value.chance;
            if (num < tempRate)
            {
                key = item.Value.id;
                break;
            }
        }
        return itemPack[key];
    }
}

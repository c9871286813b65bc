/*
 * Loads the shop_item and shop_level tables at construction and publishes them through nInstace,
 * where StreetPanel reads them. A bad cell throws during the load, and a repeated key overwrites
 * the earlier row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class shop_item
{
    public int id;
    public string name = "";
    public int build;
    public int profit;
    public int gold_cost;
    public int time;
    public int item_cost;
}

public class shop_level
{
    public int level;
    public int cost;
    public float profit;
    public int next;//下个等级要多少时间
}
public class C_Shop : MonoBehaviour
{
    public static C_Shop nInstace;

    public Dictionary<int, shop_item> shopItems = new Dictionary<int, shop_item>();
    public Dictionary<int, shop_level> shopLevel = new Dictionary<int, shop_level>();

    public C_Shop()
    {
        nInstace = this;
        foreach (object data in LoadData.GetDataTxtList("shop_item"))
        {
            Hashtable ht = (Hashtable)data;
            shop_item da = new shop_item();
            // The id comes from the shop_id column, not from an id column.
            da.id = int.Parse(ht["shop_id"].ToString());
            da.name = LanguageControy.GetTxt(ht["name"].ToString());
            da.build = int.Parse(ht["build"].ToString());
            da.profit = int.Parse(ht["profit"].ToString());
            da.gold_cost = int.Parse(ht["gold_cost"].ToString());
            da.time = int.Parse(ht["time"].ToString());
            da.item_cost = int.Parse(ht["item_cost"].ToString());

            shopItems[da.id] = da;
        }

        foreach (object data in LoadData.GetDataTxtList("shop_level"))
        {
            Hashtable ht = (Hashtable)data;
            shop_level da = new shop_level();
            da.level = int.Parse(ht["level"].ToString());
            da.cost = int.Parse(ht["cost"].ToString());
            // profit is parsed as a float here, whereas shop_item.profit is an int.
            da.profit = float.Parse(ht["profit"].ToString());
            da.next = int.Parse(ht["next"].ToString());

            // StreetPanel reads shopLevel[level + 1] and multiplies its cost by
            // shop_item.gold_cost to price an upgrade. A missing next-level row makes StreetPanel
            // show MAX for shops above level 1.
            shopLevel[da.level] = da;
        }

    }
}

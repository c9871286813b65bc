/*
 * Stores per-shop progress as dShop records keyed by shop id, and saves the whole dictionary as
 * one JSON list under "ShopData" after every change. GetLevel falls back to a default record for
 * unknown ids. GetShopPric adds up the income of every shop in the C_Shop config, using each
 * shop's level multiplier and the shop income bonuses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class dShop
{
    public int id;
    public int isUnlock;
    public int level;
    /// <summary>
    /// -1 marks a record that was never clicked; SetLevel stores nTime here, or nTime minus cdTime.
    /// </summary>
    public int clickTime = -1;
}
/// <summary>
/// 商城数据
/// </summary>
public class ShopData : MonoBehaviour
{
    public static ShopData nInstace;
    public Dictionary<int, dShop> shopLevel = new Dictionary<int, dShop>();
    private const string saveKey = "ShopData";
    public ShopData()
    {
        nInstace = this;

        string data = SaveData.GetSaveData(saveKey);
        if (data != null && data != "")
        {
            ArrayList getData = MiniJSON.jsonDecode(data) as ArrayList;
            foreach (Hashtable getDatas in getData)
            {
                dShop nData = new dShop();
                int id = int.Parse(getDatas["id"].ToString());
                nData.id = id;
                // The level is stored under the JSON key "value".
                nData.level = int.Parse(getDatas["value"].ToString());
                nData.clickTime = int.Parse(getDatas["clickTime"].ToString());
                nData.isUnlock = int.Parse(getDatas["isUnlock"].ToString());
                shopLevel[id] = nData;
            }
        }
    }
    public dShop GetLevel(int shopID)
    {
        if (shopLevel.ContainsKey(shopID))
        {
            return shopLevel[shopID];
        }
        // An unknown id gets a new default record at level 0 that is not added to the dictionary,
        // so changing it saves nothing.
        return new dShop();
    }
    public void Save()
    {
        ArrayList data = new ArrayList();
        foreach (KeyValuePair<int, dShop> nData in shopLevel)
        {
            Hashtable getData = new Hashtable();
            getData["id"] = nData.Key;
            getData["value"] = nData.Value.level;
            getData["clickTime"] = nData.Value.clickTime;
            getData["isUnlock"] = nData.Value.isUnlock;
            data.Add(getData);
        }
        string saveData = MiniJSON.jsonEncode(data);
        SaveData.SetSaveData(saveKey, saveData);
    }
    public void UsUpClick(int id,int nLevel)
    {
        // Indexes the dictionary directly, so the id must already have a record or
        // KeyNotFoundException is thrown.
        shopLevel[id].level = nLevel;
        shopLevel[id].clickTime =-1000;
        Save();
    }
    public void SetLevel(int id,int nLevel,int cdTime=0)
    {
        if (shopLevel.ContainsKey(id))
        {
            shopLevel[id].level = nLevel;
            if (cdTime == 0)
            {
                shopLevel[id].clickTime = SelfData.nInstace.nTime;
            }
            else 
            {
                // Backdates the click, so at nTime 20 with cdTime 3 it stores 17. A new record
                // created below keeps isUnlock at 0.
                shopLevel[id].clickTime = SelfData.nInstace.nTime- cdTime;
            }
        }
        else 
        {
            dShop nData = new dShop();
            nData.level = nLevel;
            nData.clickTime = SelfData.nInstace.nTime - cdTime;
            nData.id = id;
            shopLevel[id] = nData;
        }
        Save();
    }
    /// <summary>
    /// 设置可见
    /// </summary>
    /// <param name="id"></param>
    public void SetUnlock(int id)
    {
        if (shopLevel.ContainsKey(id))
        {
            shopLevel[id].isUnlock = 1;
            // Unlocking also sets the level to 1, so an existing higher level is reset.
            shopLevel[id].level = 1;
        }
        else
        {
            dShop nData = new dShop();
            nData.isUnlock = 1;
            nData.level = 1;
            nData.id = id;
            shopLevel[id] = nData;
        }
        Save();
    }
    public int GetShopPric()
    {
        int profit = 0;
        foreach (KeyValuePair<int, shop_item> valueData in C_Shop.nInstace.shopItems)
        {
            shop_item nData=valueData.Value;
            // A shop without a record counts as level 0, so the C_Shop level table needs an entry
            // for 0, since every level looked up in GetShop must exist.
            int nLevel = ShopData.nInstace.GetLevel(nData.id).level;
            int nGoal = GetShop(nData, nLevel);
            profit += nGoal;
        }
        return profit;
    }
    public int GetShop(shop_item nData,int nLevel)
    {
        shop_level shopLvl = C_Shop.nInstace.shopLevel[nLevel];
        // Base income times the level multiplier, truncated, plus a truncated bonus. For example,
        // profit 10 at multiplier 1.5 gives 15, and costBuf 0.1 with a talent 1 value of 0.1 adds
        // 3, for 18.
        int profit = (int)(nData.profit * shopLvl.profit);
        return profit + (int)(profit* (SelfData.nInstace.costBuf + PackData.nInstace.GetTalentBuf((int)GameConfig.Talent_buf.商铺收益)));
    }
}

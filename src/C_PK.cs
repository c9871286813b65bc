/*
 * Builds the PK tables in the constructor. itemPK and gainPK are both keyed by wave, and lossPK
 * keeps its rows as a plain list. Rows are parsed cell by cell, so a bad value throws, and a
 * repeated wave overwrites the earlier row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class pk_item
{
    public int wave;
    public string desc = "";
    public int day;
    public int strength;   
    public int diamand;
}

public class pk_loss
{
    public float times;
    public float loss;
}

public class pk_gain
{
    public int wave;
    public int gold;
    public int item;
    public int equip;
}
public class C_PK : MonoBehaviour
{
    public static C_PK nInstace;

    public Dictionary<int,pk_item> itemPK = new Dictionary<int, pk_item>();
    /// <summary>
    /// Kept as a list in file order with no key, so finding a row by times means scanning the list.
    /// </summary>
    public List<pk_loss> lossPK = new List<pk_loss>();
    public Dictionary<int, pk_gain> gainPK = new Dictionary<int, pk_gain>();

    public C_PK()
    {
        nInstace = this;
        foreach (object data in LoadData.GetDataTxtList("pk_item"))
        {
            Hashtable ht = (Hashtable)data;
            pk_item da = new pk_item();
            da.wave = int.Parse(ht["wave"].ToString());
            da.day = int.Parse(ht["day"].ToString());
            da.strength = int.Parse(ht["strength"].ToString());
            // desc is stored as raw text; unlike text columns elsewhere, it does not go through
            // LanguageControy.GetTxt.
            da.desc = ht["desc"].ToString();
            da.diamand = int.Parse(ht["diamand"].ToString());

            itemPK[da.wave] = da;
        }

        foreach (object data in LoadData.GetDataTxtList("pk_loss"))
        {
            Hashtable ht = (Hashtable)data;
            pk_loss da = new pk_loss();
            da.times = float.Parse(ht["times"].ToString());
            da.loss = float.Parse(ht["loss"].ToString());

            lossPK.Add(da);
        }

        foreach (object data in LoadData.GetDataTxtList("pk_gain"))
        {
            Hashtable ht = (Hashtable)data;
            pk_gain da = new pk_gain();
            da.wave = int.Parse(ht["wave"].ToString());
            da.gold = int.Parse(ht["gold"].ToString());
            da.item = int.Parse(ht["item"].ToString());
            da.equip = int.Parse(ht["equip"].ToString());

            // Shares the wave key with itemPK, so one wave number reads both that wave's entry and
            // its rewards.
            gainPK[da.wave] = da;
        }

    }
}

/*
 * Holds dTeach counters in a two-level dictionary keyed first by nType and then by id. SetData
 * saves them flattened into one JSON list under "TeachData". GetTeach returns a stored record or a
 * blank one, and the constructor rebuilds the nesting from the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class dTeach
{
    public int nType;
    public int id;
    public int number;
}
public class TeachData : MonoBehaviour
{
    public static TeachData nInstace;

    //魔物强化
    public Dictionary <int,Dictionary<int,dTeach>> teachList= new Dictionary<int, Dictionary<int, dTeach>>();

    private const string saveKey = "TeachData";
    public TeachData()
    {
        nInstace = this;

        string data = SaveData.GetSaveData(saveKey);
        if (data != null && data != "")
        {
            ArrayList getData = MiniJSON.jsonDecode(data) as ArrayList;
            foreach (Hashtable getDatas in getData)
            {
                dTeach nData = new dTeach();
                nData.nType = int.Parse(getDatas["Type"].ToString());
                nData.id = int.Parse(getDatas["id"].ToString());
                nData.number = int.Parse(getDatas["number"].ToString());
                // Creates the inner dictionary the first time a type appears.
                if (!teachList.ContainsKey(nData.nType))
                {
                    Dictionary<int, dTeach> nTeachL = new Dictionary<int, dTeach>();
                    teachList[nData.nType] = nTeachL;
                }
                teachList[nData.nType][nData.id] = nData;
            }
        }
    }
    public dTeach GetTeach(int nType,int id)
    {
        if (!teachList.ContainsKey(nType))
        {
            // A blank record carries the requested type and id with number 0, but it is not
            // stored; pass it to SetData to keep a change.
            return new dTeach() { nType=nType,id=id}; 
        }
        if (!teachList[nType].ContainsKey(id))
        {
            return new dTeach() { nType = nType, id = id }; 
        }
        return teachList[nType][id];
    }
    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="nType"></param>
    /// <param name="teach"></param>
    public void SetData(int nType, dTeach teach)
    {
        if (!teachList.ContainsKey(nType))
        {
            Dictionary<int, dTeach> nTeachL = new Dictionary<int, dTeach>();
            teachList[nType] = nTeachL;
        }
        // The record is stored by reference, so later edits to teach show up in the next save.
        teachList[nType][teach.id] = teach;
        Save_Teach();
    }
    public void Save_Teach()
    {
        ArrayList data = new ArrayList();
        foreach (KeyValuePair<int, Dictionary<int, dTeach>> vData in teachList)
        {
            foreach (KeyValuePair <int, dTeach> vValue in vData.Value)
            {
                Hashtable getData = new Hashtable();
                getData["Type"] = vValue.Value.nType;
                // "id" is written from the inner key, which SetData takes from teach.id.
                getData["id"] = vValue.Key;
                getData["number"] = vValue.Value.number;
                data.Add(getData);
            }
        }
        string saveData = MiniJSON.jsonEncode(data);
        SaveData.SetSaveData(saveKey, saveData);
    }
}

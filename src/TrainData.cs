/*
 * Keeps training slots as dTrain records keyed by slot index, and saves the whole dictionary as a
 * JSON list under "TrainData" after each change. SetUnlock opens a slot, and SetRanksList replaces
 * one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 训练场数据
/// </summary>
public class dTrain
{
    /// <summary>
    /// index is both the slot number and the dictionary key.
    /// </summary>
    public int index;
    public int nType;
    public int monsterID;
}
public class TrainData : MonoBehaviour
{
    public static TrainData nInstace;

    //魔物阶级
    public Dictionary<int, dTrain> trainList = new Dictionary<int, dTrain>();
    private const string saveKey = "TrainData";
    public TrainData()
    {
        nInstace = this;

        string data = SaveData.GetSaveData(saveKey);
        if (data != null && data != "")
        {
            ArrayList getData = MiniJSON.jsonDecode(data) as ArrayList;
            foreach (Hashtable getDatas in getData)
            {
                dTrain nData = new dTrain();
                nData.index = int.Parse(getDatas["index"].ToString());
                nData.monsterID = int.Parse(getDatas["monsterID"].ToString());
                nData.nType = int.Parse(getDatas["nType"].ToString());
                trainList[nData.index] = nData;
            }
        }
    }
    public void SetRanksList(dTrain nData)
    {
        // The whole record is replaced, keyed by its own index.
        trainList[nData.index] = nData;
        Save();
    }
    public void SetUnlock(int nIndex)
    {

        if (!trainList.ContainsKey(nIndex))
        {
            dTrain nMonsterData = new dTrain();
            trainList[nIndex] = nMonsterData;
        }
        // A new slot gets monsterID 0, while an existing slot keeps its monsterID and only has
        // nType set to 1.
        trainList[nIndex].index = nIndex;
        trainList[nIndex].nType = 1;
        Save();
    }
    public void Save()
    {
        ArrayList data = new ArrayList();
        foreach (KeyValuePair<int, dTrain> vData in trainList)
        {
            Hashtable getData = new Hashtable();
            dTrain nData = vData.Value;
            getData["index"] = nData.index;
            getData["monsterID"] = nData.monsterID;
            getData["nType"] = nData.nType;
            data.Add(getData);
        }
        string saveData = MiniJSON.jsonEncode(data);
        SaveData.SetSaveData(saveKey, saveData);
    }
}

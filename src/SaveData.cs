/*
 * Wraps PlayerPrefs and keeps saveKeys, a registry mapping every key written through SetSaveData
 * to its type, "string" or "int", itself stored as JSON under SaveKeyName. ProduceData exports all
 * registered keys as one JSON object whose keys read "name;type". LoadData clears registered
 * non-default keys and writes such an export back. SvaeKeyControy builds per-slot key names by
 * appending SaveIndex, and RemoveSave deletes one slot's keys.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 存储工具类
/// </summary>
public static class SaveData
{
    //存储key值
    public const string savekeyName = "SaveKeyName";
    /// <summary>
    /// 加载存储的key
    /// </summary>
    public static void LoadSaveKey()
    {
        var nData = GetSaveData(savekeyName);
        // The stored registry is read only while the in-memory table is empty; once it has
        // entries, the PlayerPrefs copy is not re-read. When the stored text is absent or does not
        // decode to a JSON object, an empty table is used.
        if(saveKeys.Count == 0)
        {
            saveKeys = MiniJSON.jsonDecode(nData) as Hashtable;
            if (saveKeys == null)
            {
                saveKeys = new Hashtable();
            }
        }
    }
    /// <summary>
    /// 添加存储的名字
    /// </summary>
    public static void AddSaveKey(string keyName,string nType)
    {
        LoadSaveKey();
        var addFlag = false;
        //查看是否有相同的其他存储
        foreach(DictionaryEntry item in saveKeys)
        {
            // A name already present keeps its first recorded type. For example, SetSaveData("a",
            // 5) records "int", and a later SetSaveData("a", "x") still leaves "int", so
            // ProduceData exports "a" through GetSaveDataInt.
            if (item.Key.ToString() == keyName) //发现相同的存储key
            {
                addFlag = true;
                break;
            }
        }
        if(addFlag == false)
        {
            saveKeys[keyName] = nType;
            // The whole registry is rewritten to PlayerPrefs, but only when a new name is added.
            var jsonData = MiniJSON.jsonEncode(saveKeys);
            PlayerPrefs.SetString(savekeyName, jsonData);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// 生产存储数据
    /// </summary>
    public static string ProduceData()
    {
        var hashTable = new Hashtable();
        // Entries with any type other than "string" or "int" are skipped. For example, "coin"
        // registered as "int" with value 30 becomes "coin;int": 30.
        foreach (DictionaryEntry item in saveKeys)//需要存储的key
        {
            if (item.Value.ToString() == "string")
            {
                hashTable[item.Key.ToString() + ";string"] = GetSaveData(item.Key.ToString());
            }
            else if (item.Value.ToString() == "int")
            {
                hashTable[item.Key.ToString() + ";int"] = GetSaveDataInt(item.Key.ToString());
            }
        }
        var jsonData = MiniJSON.jsonEncode(hashTable);
        return jsonData;
    }
    /// <summary>
    /// 加载存储的数据
    /// </summary>
    public static void LoadData(string nData)
    {
        // Clearing first removes registered non-default keys that the export does not contain.
        DeletAll();
        var optiionsList = MiniJSON.jsonDecode(nData) as Hashtable;
        foreach (DictionaryEntry item in optiionsList)
        {
            var findKey = item.Key.ToString();
            var findValue = item.Value.ToString();
           
            // Index 0 is the name and index 1 is the type; a key without ';' makes tempList[1]
            // throw.
            var tempList = findKey.Split(';');
            if(tempList[1] == "string")
            {
                // SetSaveData re-registers each name, so imported keys join the registry.
                SetSaveData(tempList[0], findValue);
            }
            else if(tempList[1] == "int")
            {
                SetSaveData(tempList[0], int.Parse(findValue));
            }
        }
    }

    /// <summary>
    /// 设置存储数据
    /// </summary>
    public static void SetSaveData(string saveName, string Data)
    {
        // Each write is saved at once and then registered, so every SetSaveData name ends up in
        // ProduceData.
        PlayerPrefs.SetString(saveName, Data);
        PlayerPrefs.Save();
        AddSaveKey(saveName, "string");
    }

    public static void SetSaveData(string saveName, int Data)
    {
        PlayerPrefs.SetInt(saveName, Data);
        PlayerPrefs.Save();
        AddSaveKey(saveName, "int");
    }

    /// <summary>
    /// 获取存储数据
    /// </summary>
    public static string GetSaveData(string saveName)
    {
        // PlayerPrefs returns "" for a missing string key and 0 for a missing int key.
        return PlayerPrefs.GetString(saveName);
    }
    /// <summary>
    /// 获得存储数据
    /// </summary>
    public static int GetSaveDataInt(string saveName)
    {
        return PlayerPrefs.GetInt(saveName);
    }
    /// <summary>
    /// 清除全部存储
    /// </summary>
    public static void DeletAll()
    {
        // Names in this list are kept by DeletAll even when they are registered.
        var defualtList = new string[] {
            "Sound",
            "Music",
            "saveMasonry",
            "saveMaxAtt",
            "PlayNumber",
            "MaxTime",
            "MaxKingName",
            "MaxKingAtt",
            "TalentData",
            "clearance",
            "maxClearanceAtt",
            "maxClearanceCoin"
        };
        if(saveKeys.Count == 0)
        {
            LoadSaveKey();
        }
        // Only registered keys are deleted, and their registry entries stay, so a later
        // ProduceData still lists them with "" or 0.
        foreach(DictionaryEntry item in saveKeys)
        {
            var findKey = item.Key.ToString();
            var meetFlag = true;
            for(int i = 0;i < defualtList.Length;i++)
            {
                if(findKey == defualtList[i])
                {
                    meetFlag = false;
                    break;
                }
            }
            if(meetFlag)
            {
                PlayerPrefs.DeleteKey(findKey);
            }
        }
    }
    /// <summary>
    /// The in-memory registry, filled lazily from PlayerPrefs by LoadSaveKey.
    /// </summary>
    public static Hashtable saveKeys = new Hashtable();
}

/// <summary>
/// The current slot number is appended to each prefix; for example, SaveIndex 2 gives
/// "SelfAttribute_2".
/// </summary>
public class SvaeKeyControy
{
    //保存key值
    public static int SaveIndex = 1;
    //个人属性
    public const string SelfKey = "SelfAttribute_";
    //科技对象
    public const string technologyKey = "TechnologyKey_";
    //游戏测试对象
    public const string gameKey = "GameKey_";
    //公司对象
    public const string companyKey = "CompanyKey_";
    //历史数据保存
    public const string historyKey = "HistoryKey_";
    //平台数据
    public const string platFormKey = "PlatFormKey_";
    //添加进来的员工
    public const string addPlayerKey = "AddPlayerKey_";
    //报表统计
    public const string reportFormKey = "ReportFormKey_";
    //立项中开发的游戏
    public const string ADGameKey = "ADGameKey_";
    //融资缓存
    public const string financingKey = "FinancingKey_";
    //兼并缓存
    public const string mergerKey = "MergerKey_";
    //事件
    public const string eventKey = "EventKey_";
    //平台中的buff存储
    public const string platEventKey = "PlatEventKey_";
    /// <summary>
    /// 获得事件的存储
    /// </summary>
    public static string GetEventKey()
    {
        return eventKey + SaveIndex.ToString();
    }
    /// <summary>
    /// 获得平台中的buff存储
    /// </summary>
    public static string GetPlatBuffKey()
    {
        return platEventKey + SaveIndex.ToString();
    }
    /// <summary>
    /// 获得兼并中的玩家存储
    /// </summary>
    public static string GetMergerKey()
    {
        return mergerKey + SaveIndex.ToString();
    }
    /// <summary>
    /// 获得融资中缓存的数据
    /// </summary>
    public static string GetFinancingKey()
    {
        return financingKey + SaveIndex.ToString();
    }
    /// <summary>
    /// 获得立项中缓存的游戏数据
    /// </summary>
    public static string GetADGameKey()
    {
        return ADGameKey + SaveIndex.ToString();
    }
    /// <summary>
    /// 获得个人属性
    /// </summary>
    /// <returns></returns>
    public static string GetSelfKey()
    {
        return SelfKey + SaveIndex.ToString();
    }
    /// <summary>
    /// 获得报表统计
    /// </summary>
    public static string GetReportFormKey()
    {
        return reportFormKey + SaveIndex.ToString();
    }
    /// <summary>
    /// 获得科技树存储的key值
    /// </summary>
    public static string GetTechnologyKey()
    {
        return technologyKey + SaveIndex.ToString();
    }
    /// <summary>
    /// 获得游戏的key值
    /// </summary>
    public static string GetGameKey()
    {
        return gameKey + SaveIndex.ToString();
    }
    /// <summary>
    /// 获得添加玩家的key值
    /// </summary>
    public static string GetAddPlayer()
    {
        return addPlayerKey + SaveIndex.ToString();
    }
    /// <summary>
    /// 获得平台的key值
    /// </summary>
    public static string GetPlatFormKey()
    {
        return platFormKey + SaveIndex.ToString();
    }
    /// <summary>
    /// 获得公司栏的key值
    /// </summary>
    public static string CompanyKey()
    {
        return companyKey + SaveIndex.ToString();
    }

    public static string GetHistoryKey()
    {
        return historyKey + SaveIndex.ToString();
    }

    /// <summary>
    /// 删除存储数据
    /// </summary>
    public static void RemoveSave(int nIndex)
    {
        // Uses the given index rather than SaveIndex, deletes all thirteen prefixes straight
        // through PlayerPrefs and leaves saveKeys untouched.
        PlayerPrefs.DeleteKey(SelfKey + nIndex.ToString());
        PlayerPrefs.DeleteKey(technologyKey + nIndex.ToString());
        PlayerPrefs.DeleteKey(gameKey + nIndex.ToString());
        PlayerPrefs.DeleteKey(companyKey + nIndex.ToString());
        PlayerPrefs.DeleteKey(reportFormKey + nIndex.ToString());
        PlayerPrefs.DeleteKey(ADGameKey + nIndex.ToString());
        PlayerPrefs.DeleteKey(financingKey + nIndex.ToString());
        PlayerPrefs.DeleteKey(eventKey + nIndex.ToString());//将事件的key值删除
        PlayerPrefs.DeleteKey(platEventKey + nIndex.ToString());//将平台中的key也删除
        PlayerPrefs.DeleteKey(platFormKey + nIndex.ToString());
        PlayerPrefs.DeleteKey(addPlayerKey + nIndex.ToString());
        PlayerPrefs.DeleteKey(mergerKey + nIndex.ToString());
        PlayerPrefs.DeleteKey(historyKey + nIndex.ToString());
    }
}

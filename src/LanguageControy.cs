/*
 * Keeps a table of text rows loaded from a JSON resource and the current display language, and
 * looks text up by id or by its Chinese string. While the language is uninitialized, the first
 * lookup loads the table and takes the language from the device's system language. UpdateShowTxt
 * switches the language and asks every registered TextControy and TryControy to refresh itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 用于控制语言显示
/// </summary>
public static class LanguageControy
{
    /// <summary>
    /// 语言类型
    /// </summary>
    public enum LanguageType{
        未初始化 = 0,
        中文 = 1,
        英文 = 2,
        繁体 = 3,
    }
    /// <summary>
    /// Starts uninitialized; InitData always replaces it with the system language, so a later
    /// InitData call overrides a language chosen through UpdateShowTxt.
    /// </summary>
    public static LanguageType needType = LanguageType.未初始化;

    public static List<XQ> languageList = new List<XQ>();//包含所有的文字表。读表之间初始化

    /// <summary>
    /// TryControy instances add themselves here on Awake; nothing in this class removes them.
    /// </summary>
    public static List<TryControy> tryControyList = new List<TryControy>();
    //将对应的文字根据选择的语言遍历出来
    /// <summary>
    /// 获得文字
    /// </summary>
    public static string GetTxt(string id)
    {
        if (needType == LanguageType.未初始化)
        {
            InitData();
        }
        // A linear scan where the first row with a matching id wins; a matching row whose column
        // was missing in the JSON returns "" without logging.
        for (int i = 0; i < languageList.Count;i++)
        {
            XQ nxq = languageList[i];
            if(nxq.id == id)
            {
                if(needType == LanguageType.中文)
                {
                    return nxq.Chinese;
                }
                else if(needType == LanguageType.繁体)
                {
                    return nxq.Traditional;
                }
                else if(needType == LanguageType.英文)
                {
                    return nxq.English;
                }
            }
        }
        // Reached only when no row has this id.
        Debug.LogError("id:  " + id + "没有找到对应的 " + needType);
        return "";//没有找到的情况下，返回空。
    }
    /// <summary>
    /// 获得自己的另一种语言
    /// </summary>
    public static string GetID(string showTxt)
    {
        if (needType == LanguageType.未初始化)
        {
            InitData();
        }
        for(int i = 0;i < languageList.Count;i++)
        {
            XQ nxq = languageList[i];
            // Always compares against the Chinese column, whatever the current language is.
            if (showTxt == nxq.Chinese)
            {
                return nxq.id;//返回对应的ID
            }
        }
        Debug.LogError("没有找到该文字的id  :" + showTxt);
        return "";
    }
    /// <summary>
    /// 外部调用获得对应的
    /// </summary>
    public static string GetLanguage(string showTxt)
    {
        if (needType == LanguageType.未初始化)
        {
            InitData();
        }
        //根据需要显示的文字，返回id对应的语言结果
        if(needType == LanguageType.中文)//为中文的情况下，返回自己
        {
            // In Chinese mode the input is returned as is, without checking the table.
            return showTxt;
        }else if(needType == LanguageType.繁体)
        {
            for (int i = 0; i < languageList.Count; i++)
            {
                XQ nxq = languageList[i];
                if(showTxt == nxq.Chinese)
                {
                    return nxq.Traditional;
                }
            }
        }
        else if(needType == LanguageType.英文)
        {
            for (int i = 0; i < languageList.Count; i++)
            {
                XQ nxq = languageList[i];
                if (showTxt == nxq.Chinese)
                {
                    return nxq.English;
                }
            }
            Debug.LogError("没找到对应的其他语言  :" + showTxt);
        }
        // No match ends here with "".
        return "";
    }
    /// <summary>
    /// TextControy adds itself here only when its txtID is not empty.
    /// </summary>
    static List<TextControy> txtList = new List<TextControy>();

    public static void AddTextControy(TextControy nTextControy)
    {
        txtList.Add(nTextControy);
    }

    public static void UpdateShowTxt(LanguageType updateType)
    {
        // Choosing the language already in use refreshes nothing. For example, switching from
        // Chinese to English sets needType and calls InitShow on every registered text and toggle
        // object.
        if (updateType != needType)
        {
            // The first lookups load the table only while the language is uninitialized, so it
            // loads here before a language is set.
            if (needType == LanguageType.未初始化)
            {
                InitData();
            }
            needType = updateType;
            for (int i = 0;i < txtList.Count;i++)
            {
                txtList[i].InitShow();
            }
            for (int j = 0;j < tryControyList.Count;j++)
            {
                tryControyList[j].InitShow();
            }
        }
    }

    //根据设备获得系统语言类型，用于显示
    public static LanguageType GetLangusgeType()
    {
        // ChineseSimplified and Chinese map to Chinese, ChineseTraditional to Traditional, and any
        // other system language to English.
        if(Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            needType = LanguageType.中文;
        }else if(Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            needType = LanguageType.繁体;
        }
        else
        {
            needType = LanguageType.英文;
        }
        return needType;
    }
    //初始化数据
    public static void InitData()
    {
        // Clearing first means a repeated call replaces the rows rather than appending duplicates.
        languageList.Clear();
        needType = GetLangusgeType();//同时初始化系统设置的语言类型
        //读取配置表
       var dataList = GetDataTxtList("language");

        foreach(var item in dataList)
        {
            XQ nxq = new XQ();
            var modeHt = item as Hashtable;
            // Every row needs "key" and "Chinese"; "English" and "tw" are optional and stay ""
            // when absent.
            nxq.id = modeHt["key"].ToString();
            nxq.Chinese = modeHt["Chinese"].ToString();//读取所有的中文类型
            if(modeHt.ContainsKey("English"))
            {
                nxq.English = modeHt["English"].ToString();
            }
            if(modeHt.ContainsKey("tw"))
            {
                nxq.Traditional = modeHt["tw"].ToString();
            }
            languageList.Add(nxq);
        }
    }
    /// <summary>
    /// 获得文本数据
    /// </summary>
    public static ArrayList GetDataTxtList(string nName)
    {
        // Loads Resources/Data/<name>; the cast yields null when the decoded JSON is not an array.
        var txt = Resources.Load("Data/" + nName) as TextAsset;
        return MiniJSON.jsonDecode(txt.text) as ArrayList;
    }
}


//一行对象。用于控制语言显示
public class XQ
{
    /// <summary>
    /// One table row; every field defaults to "", so a missing language column reads as an empty
    /// string.
    /// </summary>
    public string id = "";
    public string Chinese = "";
    public string English = "";
    public string Traditional = "";
}

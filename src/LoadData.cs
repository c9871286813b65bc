/*
 * Reads text assets from a Data folder under Resources; one variant decodes the text as JSON into
 * an ArrayList. Also provides random-number helpers over config value lists and a rich-text label
 * formatter.
 */
using System.Collections;
using UnityEngine;

public class LoadData : MonoBehaviour
{
    /// <summary>
    /// 获取本地资源
    /// </summary>
    /// <param name="nName"></param>
    /// <returns></returns>
    public static string GetDataTxt(string nName)
    {
        // Resources.Load returns null for a missing path, and the as cast gives null for a
        // non-text asset; in either case reading text throws.
        TextAsset textAsset = Resources.Load("Data/" + nName) as TextAsset;

        return textAsset.text;

    }
    public static ArrayList GetDataTxtList(string nName)
    {
        TextAsset textAsset = Resources.Load("Data/" + nName) as TextAsset;
        Debug.Log(nName+ " 加载!");
        return MiniJSON.jsonDecode(textAsset.text) as ArrayList;
    }
    /// <summary>
    /// 随机值
    /// </summary>
    /// <param name="nList"></param>
    /// <returns></returns>
    public static int RandomNumber(ArrayList nList)
    {
        if (nList.Count > 2)
        {
            // With three or more entries, one entry is picked. With exactly two, they bound an
            // integer range whose upper end Unity excludes, so [3, 7] yields 3 to 6.
            int nIndex = Random.Range(0, nList.Count);
            return int.Parse(nList[nIndex].ToString());
        }
        else if (nList.Count == 2)
        {
            return Random.Range(int.Parse(nList[0].ToString()), int.Parse(nList[1].ToString()));
        }
        Debug.LogError("随机错误，一个值无法进行随机!");
        return 0;
    }
    public static int RandomNumber(int maxNumber)
    {
        if (maxNumber < 1)
        {
            Debug.LogError("错误的随机数");
        }
        // Adding 1 makes maxNumber itself reachable, so 6 yields 1 to 6.
        return Random.Range(1, maxNumber + 1);
    }
    //带颜色的奇怪格式
    public static string pjTxt(string ms,string nr)
    {
        return ms+"   <color='yellow'>"+nr+"</color>";
    }
}

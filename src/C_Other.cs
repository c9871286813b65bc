/*
 * Loads the key/number table into a private dictionary at construction and serves its rows through
 * GetOther, which is reached via the static nInstace.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class other
{
    public string key = "";
    public List<float> number = new List<float>();
}

public class C_Other : MonoBehaviour
{
    public static C_Other nInstace;

    private Dictionary<string, other> others = new Dictionary<string, other>();
    public C_Other()
    {
        nInstace = this;
        foreach (object data in LoadData.GetDataTxtList("other"))
        {
            Hashtable ht = (Hashtable)data;
            other da = new other();
            da.key = ht["key"].ToString();
            foreach (object nData in (ArrayList)ht["number"])
            {
                da.number.Add(float.Parse(nData.ToString()));
            }

            others[da.key] = da;
        }
    }

    /// <summary>
    /// Returns the row for nKey. For an unknown key it logs an error and returns a fresh other with
    /// an empty key and an empty number list, never null, so indexing number on that result throws.
    /// </summary>
    public other GetOther(string nKey)
    {
        if (others.ContainsKey(nKey))
        {
            return others[nKey];
        }

        Debug.LogError("没有找到key:" + nKey);

        return new other();
    }

}

/*
 * Keeps the player's run state, talent bonuses and lifetime records, and persists them through
 * SaveData. The constructor sets nInstace and restores three groups: core fields from the JSON
 * under "SelfData", bonus fields from the JSON under "BuffData", and record values read straight
 * from PlayerPrefs. Each setter changes a field and then writes only its own group: Save for core
 * fields, SaveBuff for bonuses, or a single key for a record. Other data classes read the bonuses
 * through nInstace; for example, ShopData.GetShop uses costBuf.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 个人数据
/// </summary>
public class SelfData : MonoBehaviour
{
    public static SelfData nInstace;

    public string name = "";
    private const string saveKey = "SelfData";

    /// <summary>
    /// Changed through SetCost, which refuses to let it drop below zero; SetClearanceNumber
    /// compares it against the coin record.
    /// </summary>
    public long cost;
    public long att;

    /// <summary>
    /// Day counter advanced by SetTime; shop click times and clickMWTime are stored in these same
    /// units.
    /// </summary>
    public int nTime;
    /// <summary>
    /// Starts at 1 on a new save, and only SetWave raises it.
    /// </summary>
    public int wave = 1;
    /// <summary>
    /// Kept as 0 or 1 by SetWaveOver.
    /// </summary>
    public int waveOver = 0;
    public long exp = 0;
    public int nLevel = 0;
    public int pointNumber = 0;
    /// <summary>
    /// Holds the nTime value from when SetClickMWTime ran; SubtractCD moves it back by the devil_cd
    /// config value.
    /// </summary>
    public int clickMWTime = 0;
    /// <summary>
    /// Stays 0 until SetisUnlock sets it to 1; nothing here resets it.
    /// </summary>
    public int isUnlock = 0;
    #region 天赋相关
    //魔物军战力天赋(训练加成)--战力总加成
    private const string saveBufKey = "BuffData";
    /// <summary>
    /// Each bonus below starts at 0 and grows only through its Set method, which adds to the value
    /// rather than replacing it. SaveBuff writes them all together.
    /// </summary>
    public float attLayer = 0;
    public int buildTimeBuf = 0;
    public float costBuf = 0;
    public float propBuf = 0;
    public float BattleBuf = 0;
    public float propNumberBuf = 0;
    public float breedSpeed = 0;
    public float expBuf = 0;
    public float zbBuf = 0;
    public float masonryBuf = 0;
    public float zbsyBuf = 0;
    public float shopUpBuf = 0;
    /// <summary>
    /// maxLevelBuf raises the level cap in SetExp, and upLevelBuf is the fraction taken off each
    /// level's exp requirement.
    /// </summary>
    public int maxLevelBuf = 0;
    public float upLevelBuf = 0;
    public float xlcEffectBuf = 0;
    public float kingMaxNumberBuf = 0;
    public float xlchf = 0 ;
    public float kingAttBuf;
    public float reward;
    #endregion


    /// <summary>
    /// These keys hold lifetime records kept outside the two JSON blobs. Integers are read with
    /// PlayerPrefs.GetInt. Long records are stored as strings and read with long.TryParse, because
    /// PlayerPrefs has no long type; an absent or unparsable string leaves the value at 0.
    /// </summary>
    private const string saveMasonry = "saveMasonry";
    private const string saveMaxAtt = "saveMaxAtt";
    private const string savePlayNumber = "PlayNumber";
    private const string saveMaxTime = "MaxTime";
    private const string saveMaxKing = "MaxKingName";
    private const string saveMaxKingAtt = "MaxKingAtt";
    private const string saveClearance = "clearance";
    private const string SaveMaxClearanceAtt = "maxClearanceAtt";
    private const string SaveClearanceCoin = "maxClearanceCoin";
    #region 统计
    //金币最高数量
    public int masonry = 0;
    //魔物最大战力记录
    public long maxAtt = 0;
    //进入魔王城次数记录
    public int playNumber = 0;
    //通关次数
    public int clearance=0 ;
    //通关时 魔物战力
    public long maxClearanceAtt;
    //通关时 金币
    public long maxClearanceCoin;
    #endregion
    //历史最高天数
    public int maxTime = 0;
    public int maxKingAtt = 0;
    public string maxKing = "";
    public SelfData()
    {
        nInstace = this;

        // A key that was never written reads as 0 or as an empty string, so a fresh install starts
        // with every record at zero.
        masonry = PlayerPrefs.GetInt(saveMasonry);
        long.TryParse(PlayerPrefs.GetString(saveMaxAtt), out maxAtt);
        maxTime = PlayerPrefs.GetInt(saveMaxTime);
        maxKing = PlayerPrefs.GetString(saveMaxKing);
        playNumber = PlayerPrefs.GetInt(savePlayNumber);
        clearance = PlayerPrefs.GetInt(saveClearance);
        // The clearance attack and coin records are written only by SetClearanceNumber, which also
        // raises the clearance count. While the count is zero those keys have never been written,
        // so they are not read; after a clearance that beat neither record (0 gold, say) a key is
        // still missing and reads as 0.
        if (clearance == 0 )
        {
           maxClearanceAtt=0;
           maxClearanceCoin=0;
        }
        else
        {
           long.TryParse(PlayerPrefs.GetString(SaveMaxClearanceAtt), out maxClearanceAtt);
            long.TryParse(PlayerPrefs.GetString(SaveClearanceCoin), out maxClearanceCoin);
        }
        string data = SaveData.GetSaveData(saveKey);
        // Each key is looked up by name and must exist, since a missing key gives null and
        // ToString then throws. Keep these names matched with Save, including "Level" for nLevel.
        if (data != null && data != "")
        {
            Hashtable getData = MiniJSON.jsonDecode(data) as Hashtable;
            name = getData["name"].ToString();
            cost = long.Parse(getData["cost"].ToString());
            att = long.Parse(getData["att"].ToString());
            nTime = int.Parse(getData["nTime"].ToString());
            exp = long.Parse(getData["exp"].ToString());
            nLevel = int.Parse(getData["Level"].ToString());
            pointNumber = int.Parse(getData["pointNumber"].ToString());
            wave = int.Parse(getData["wave"].ToString());
            waveOver= int.Parse(getData["waveOver"].ToString());
            clickMWTime = int.Parse(getData["clickMWTime"].ToString());
            isUnlock= int.Parse(getData["isUnlock"].ToString());
        }
        string dataBuf = SaveData.GetSaveData(saveBufKey);
        if (dataBuf != null && dataBuf != "")
        {
            // Reads the same 19 keys that SaveBuff writes, so adding a bonus means adding it in
            // both places.
            Hashtable getData = MiniJSON.jsonDecode(dataBuf) as Hashtable;
            attLayer = float.Parse(getData["attLayer"].ToString());
            buildTimeBuf = int.Parse(getData["buildTimeBuf"].ToString());
            costBuf = float.Parse(getData["costBuf"].ToString());
            propBuf = float.Parse(getData["propBuf"].ToString());
            BattleBuf = float.Parse(getData["BattleBuf"].ToString());
            propNumberBuf = float.Parse(getData["propNumberBuf"].ToString());
            breedSpeed = float.Parse(getData["breedSpeed"].ToString());
            kingAttBuf=float.Parse(getData["kingAttBuf"].ToString());
            reward= float.Parse(getData["reward"].ToString());
            expBuf = float.Parse(getData["expBuf"].ToString());
            zbBuf= float.Parse(getData["zbBuf"].ToString());
            masonryBuf= float.Parse(getData["masonryBuf"].ToString());
            zbsyBuf= float.Parse(getData["zbsyBuf"].ToString());
            shopUpBuf= float.Parse(getData["shopUpBuf"].ToString());
            maxLevelBuf= int.Parse(getData["maxLevelBuf"].ToString());
            upLevelBuf= float.Parse(getData["upLevelBuf"].ToString());
            xlcEffectBuf= float.Parse(getData["xlcEffectBuf"].ToString());
            xlchf = float.Parse(getData["xlchf"].ToString());
            kingMaxNumberBuf= float.Parse(getData["kingMaxNumberBuf"].ToString());
        }
    }
    /// <summary>
    /// Writes only the core fields; bonuses and records are saved separately, so calling Save never
    /// persists a bonus change.
    /// </summary>
    public void Save()
    {
        Hashtable data = new Hashtable();

        data["name"] = name;
        data["cost"] = cost;
        data["att"] = att;
        data["nTime"] = nTime;
        data["exp"] = exp;
        data["pointNumber"] = pointNumber;
        data["Level"] = nLevel;
        data["wave"] = wave;
        data["waveOver"] = waveOver;
        data["clickMWTime"] = clickMWTime;
        data["isUnlock"] = isUnlock;

        string saveData = MiniJSON.jsonEncode(data);
        SaveData.SetSaveData(saveKey, saveData);
    }
    public void SetisUnlock()
    {
        isUnlock = 1;
        Save();

    }
    /// <summary>
    /// 记录点击魔王城的时间
    /// </summary>
    public void SetClickMWTime()
    {
        clickMWTime = nTime;
        Save();
    }
    /// <summary>
    /// 设置本轮战斗完成
    /// </summary>
    /// <param name="isShow"></param>
    public void SetWaveOver(bool isShow)
    {
        if (isShow)
        {
            waveOver = 1;
        }
        else 
        {
            waveOver = 0;
        }
        Save();
    }
    /// <summary>
    /// 设置魔王叠加加成
    /// </summary>
    /// <param name="nValue"></param>
    public void SetAttLayer(float nValue)
    {
        Debug.Log("总战力加层!"+ nValue.ToString());
        // Bonuses accumulate, so two calls with 0.1 leave attLayer at 0.2.
        attLayer += nValue;
        SaveBuff();
    }
    /// <summary>
    /// 设置金币消耗降低
    /// </summary>
    /// <param name="nValue"></param>
    public void SetCostBuf(float nValue)
    {
        costBuf += nValue;
        SaveBuff();
    }
    /// <summary>
    /// 设置商铺降低时间
    /// </summary>
    /// <param name="nValue"></param>
    public void SetBuildBuf(int nValue)
    {
        buildTimeBuf += nValue;
        SaveBuff();
    }
    /// <summary>
    /// 设置商品升级花费降低
    /// </summary>
    /// <param name="nValue"></param>
    public void SetPropBuf(float nValue)
    {
        propBuf += nValue;
        SaveBuff();
    }
    /// <summary>
    /// 设置繁殖速度加成
    /// </summary>
    /// <param name="nValue"></param>
    public void SetBreedSpeed(float nValue)
    {
        breedSpeed += nValue;
        SaveBuff();
    }
    public void SetBattleBuf(float nValue)
    {
        BattleBuf += nValue;
        SaveBuff();
    }
    /// <summary>
    /// 设置日常道具数量加成
    /// </summary>
    /// <param name="nValue"></param>
    public void SetPropNumberBuf(float nValue)
    {
        propNumberBuf+= nValue;
        SaveBuff();
    }
    /// <summary>
    /// 设置魔王攻速加成
    /// </summary>
    /// <param name="nValue"></param>
    public void SetKingAttBuf(float nValue)
    {
        kingAttBuf+= nValue;
        SaveBuff();
    }
    /// <summary>
    /// 设置奖励加成
    /// </summary>
    /// <param name="nValue"></param>
    public void SetReward(float nValue)
    {
        reward+= nValue;
        SaveBuff();
    }
    public void SetExpBuf(float nValue)
    {
        expBuf+= nValue;
        SaveBuff();
    }
    public void SetZBBuf(float nValue)
    {
        zbBuf += nValue;
        SaveBuff();
    }
    public void SetMasonryBuf(float nValue)
    {
        masonryBuf += nValue;
        SaveBuff();
    }
    public void SetZbsyBuf(float nValue)
    {
        zbsyBuf += nValue;
        SaveBuff();
    }
    public void SetShopUpBuf(float nValue)
    {
        shopUpBuf += nValue;
        SaveBuff();
    }
    public void SetMaxLvelBuf(int nValue)
    {
        maxLevelBuf += nValue;
        SaveBuff();
    }
    public void SetUpLvelBuf(float nValue)
    {
        upLevelBuf += nValue;
        SaveBuff();
    }
    public void SetxlcEffectBuf(float nValue)
    {
        xlcEffectBuf += nValue;
        SaveBuff();
    }
    public void SetxlcHFBuf(float nValue)
    {
        xlchf += nValue;
        SaveBuff();
    }
    public void SetKMaxNumberBuf(float nValue)
    {
        kingMaxNumberBuf+= nValue;
        SaveBuff();
    }
    public void SaveBuff()
    {
        Hashtable data = new Hashtable();

        data["attLayer"] = attLayer;
        data["buildTimeBuf"] = buildTimeBuf;
        data["costBuf"] = costBuf;
        data["propBuf"] = propBuf;
        data["BattleBuf"] = BattleBuf;
        data["propNumberBuf"] = propNumberBuf;
        data["breedSpeed"] = breedSpeed;
        data["kingAttBuf"] = kingAttBuf;
        data["reward"] = reward;
        data["expBuf"] = expBuf;
        data["zbBuf"] = zbBuf;
        data["masonryBuf"] = masonryBuf;
        data["zbsyBuf"] = zbsyBuf;
        data["shopUpBuf"] = shopUpBuf;
        data["maxLevelBuf"] = maxLevelBuf;
        data["upLevelBuf"] = upLevelBuf;
        data["xlcEffectBuf"] = xlcEffectBuf;
        data["kingMaxNumberBuf"] = kingMaxNumberBuf;
        data["xlchf"] = xlchf;

        string saveData = MiniJSON.jsonEncode(data);
        SaveData.SetSaveData(saveBufKey, saveData);
    }
    public void SetExp(long nExp)
    {
        // The bonus fraction is expBuf plus the talent 6 value, and the bonus is truncated. For
        // example, 100 exp with fractions 0.1 and 0.2 adds 30, for 130 in total.
        nExp = nExp + (int)(nExp * (expBuf+PackData.nInstace.GetTalentBuf((int)GameConfig.Talent_buf.经验获取提升)));
        exp += nExp;
        // The cap is the first number of the tech_initial config plus maxLevelBuf. Once nLevel
        // reaches the cap, exp still accumulates but no level is gained.
        int maxLeve = (int)C_Other.nInstace.GetOther("tech_initial").number[0]+maxLevelBuf;
        if (nLevel < maxLeve)
        {
            if (C_Tech.nInstace.techLevel.ContainsKey(nLevel + 1))
            {
                // exp is a running total that is never reduced, so the requirement is compared
                // against the total. At most one level is gained per call, even if exp covers
                // several levels. A level with no techLevel entry is never reached.
                int nNeed = C_Tech.nInstace.techLevel[nLevel + 1].need;
                // The requirement shrinks by upLevelBuf and is truncated, so 500 with 0.2 becomes
                // 400. A fraction above 1 would make it negative, which is why it is clamped to 0.
                nNeed = nNeed - (int)(nNeed * upLevelBuf);
                if (nNeed < 0)
                {
                    nNeed = 0;
                }
                if (nNeed <= exp)
                {
                    nLevel += 1;
                    // Each level grants one point, which is spent through SetPointNumber.
                    pointNumber += 1;
                }
            }
        }
        Save();
    }
    public void SetPointNumber(int nNumber = -1)
    {
        // The default argument of -1 spends one point; a positive argument adds points.
        pointNumber += nNumber;
        Save();
    }
    public bool SetCost(int nVlue)
    {
        // Only a spend that would take cost below zero is refused. With cost at 50, a change of
        // -80 shows text 1040, returns false and leaves cost unchanged, while -50 succeeds and
        // leaves 0. Gains are never refused.
        if (nVlue < 0 && (cost + nVlue) < 0)
        {
            PanelAnima.nInstace.ShowText1(LanguageControy.GetTxt("1040"));
            return false;
        }
        cost += nVlue;
        // The main panel is refreshed before saving, so MainPanel.nInstace must exist whenever
        // cost changes.
        MainPanel.nInstace.InitUI();
        Save();
        return true;
    }
    public void SetTime()
    {
        nTime++;
        // maxTime is raised as soon as the day counter passes it, and is stored under its own key
        // outside the JSON.
        if (nTime > maxTime)
        {
            maxTime = nTime;
            SaveData.SetSaveData(saveMaxTime, maxTime);
        }
        Save();
    }
    /// <summary>
    /// 缩减冷却时间
    /// </summary>
    public void SubtractCD()
    {
        // Backdates the click time by the devil_cd config value: at nTime 30 with devil_cd 5, it
        // becomes 25.
        nInstace.clickMWTime = nTime-(int)C_Other.nInstace.GetOther("devil_cd").number[0];
        Save();
    }
    public void SetWave()
    {
        wave++;
        Save();
    }
    public void SetMasonry(int number)
    {
        // The number is added, so a negative number spends; the record key stores the running
        // total.
        this.masonry+= number;
        MainPanel.nInstace.InitUI();
        SaveData.SetSaveData(saveMasonry, masonry);
    }
    /// <summary>
    /// 设置魔物战力最高
    /// </summary>
    /// <param name="nAtt"></param>
    public void SetMaxAtt(long nAtt)
    {
        // Overwrites the value without comparing, so the caller decides whether nAtt is a new
        // best.
        maxAtt = nAtt;
        SaveData.SetSaveData(saveMaxAtt, maxAtt.ToString());
    }
    public void SetPlayNumber()
    {
        playNumber++;
        SaveData.SetSaveData(savePlayNumber, playNumber);
    }
    public void SetMaxClearanceAtt()
    {
     
    }
    public void SetClearanceNumber(long att)
    {
        // Every clearance is counted, but each record changes only when beaten, compared against
        // the values loaded in the constructor or raised here.
        clearance++;
        SaveData.SetSaveData(saveClearance, clearance);
        if (att> maxClearanceAtt)
        {
            maxClearanceAtt = att;
            SaveData.SetSaveData(SaveMaxClearanceAtt, maxClearanceAtt.ToString());
        }
        // The coin record is compared against the current cost at the moment of clearance.
        if (cost> maxClearanceCoin)
        {
            maxClearanceCoin = cost;
            SaveData.SetSaveData(SaveClearanceCoin, maxClearanceCoin.ToString());
        }
    }
}

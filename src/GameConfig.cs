/*
 * Holds numeric code tables that the game passes around as ints, and a singleton reference set in
 * Awake. It also offers two static helpers that need no instance: ValueAddUnit shortens large
 * numbers with a k, m or b suffix for display, and GetParentItem reuses or clones child objects
 * under a parent so a UI list can grow to as many entries as it needs.
 */
using UnityEngine;

/// <summary>
/// 游戏设置
/// </summary>
public class GameConfig : MonoBehaviour
{
    public enum MonsterType
    {
        基础科技 = 1,
        种族科技 = 2,
        城防科技 = 3
    }

    /// <summary>
    /// 天赋效果类型
    /// </summary>
    public enum Talent_buf
    {
        /// <summary>
        /// These members are cast to int and passed to PackData.GetTalentBuf, so the numbers act as
        /// lookup keys: SelfData.SetExp passes 6, ShopData.GetShop passes 1 and
        /// SuperioData.AddSuperio passes 8.
        /// </summary>
        商铺收益 = 1,
        商铺建造减少天数 = 2,
        训练场效果提升 = 3,
        魔物繁殖速度提升 = 4,
        日常事件无奖励权重下降 = 5,
        经验获取提升 = 6,
        初始随机魔王 = 7,
        魔王技能获得概率提升 = 8,
        钻石获取增加 = 9,
        初始金币 = 10
    }

    /// <summary>
    /// 效果类型
    /// </summary>
    public enum effect_Type
    {
        无 = 0,
        种族战力加成 = 1,//影响数值
        /// <summary>
        /// 自己的繁殖速度
        /// </summary>
        种族基础繁殖 = 2,//影响数值
        总战力加成 = 3,
        商业街建造时间 = 4,//固定数值
        金币获取加成 = 5,
        派遣队伍经验加成 = 6,
        /// <summary>
        /// 日常道具概率加成
        /// </summary> 
        日常道具概率加成 = 7,
        勇者来袭战损加成 = 8,
        自身训练场收益 = 9,
        自身训练场消耗 = 10,
        /// <summary>
        /// This member has no explicit value, so it takes 11, one past the member before it; no
        /// member has the value 23.
        /// </summary>
        种族最大数量加成,
        随机道具 = 12,
        技能点 = 13,
        钻石 = 14,
        金币 = 15,
        随机种族基础战力 = 16,
        /// <summary>
        /// 日常道具数量加成
        /// </summary>
        日常道具数量加成 = 17,
        随机种族基础数量 = 18,
        勇者来袭奖励 = 19,
        自身战损加成 = 20,
        勇者来袭战力 = 21,
        所有种族繁殖速度加成 = 22,
        自身种族繁殖加成 = 24,
        装备掉落概率加成 = 25,
        结算砖石加成 = 26,
        随机商业街 = 27,
        自身装备收益 = 28,
        商品升级所需金币减少 = 29,
        经验等级的上限提升 = 30,
        经验获取量提升 = 31,
        需要升级的经验减少 = 32,
        训练场效果增加 = 33,
        魔物数量上限增加比例 = 34,
        种族战力比例加成 = 35,
        训练场花费 = 36

    }
    /// <summary>
    /// 获得类型
    /// </summary>
    public enum gain_type
    {
        金币 = 1,
        魔物战力 = 2,
        魔物数量 = 3,
        商店等级 = 4,
        技能点 = 5,
        砖石 = 6,
        随机魔王 = 7,
    }

    /// <summary>
    /// 单一实例对象 单例
    /// </summary>
    public static GameConfig nInstace;

    private void Awake()
    {
        nInstace = this;
    }
    /// <summary>
    /// 数值单位加强版
    /// </summary>
    /// 使用方法 GameConfig.ValueAddUnit(value)
    /// <returns></returns>
    public static string ValueAddUnit(long value)
    {
        // A negative value is formatted as its magnitude with a leading minus, so -1500 gives
        // "-1.5k".
        if (value < 0)
        {
            return "-" + ValueAddUnit(-value);
        }
        if (value < 1000)
        {
            return value.ToString();
        }
        else if (value < 1000000000)
        {

            // From 1000 up to 999,999,999 the m form is used once the value reaches a million, so
            // 2,500,000 gives "2.5m" and 1500 gives "1.5k".
            float m = value / 1000000.0f;
            float k = value / 1000.0f;

            if (m >= 1.0f)
            {
                return m.ToString("0.0") + "m";
            }
            return k.ToString("0.0") + "k";
        }
        else
        {
            // Billions keep two decimals, truncated rather than rounded. For 1,234,000,000, bN is
            // 1 and jhNumber is 23, giving "1.23b". For 1,050,000,000, jhNumber is 5 and is padded
            // to "1.05b". A remainder under 10,000,000 gives just "1b".
            int bN = (int)(value / 1000000000);
            int jhNumber = (int)((value%1000000000) /10000000);
            if (jhNumber == 0)
            {
                return bN.ToString() + "b";
            }
            if (jhNumber % 10 == 0)
            {
                return bN.ToString() + "." + jhNumber.ToString() + "b";
            }

            if (jhNumber>=10)
            {
                return bN.ToString() + "." + jhNumber.ToString() + "b";
            }
            else
            {
                return bN.ToString() + ".0" + jhNumber.ToString() + "b";
            }
        }
       
    }
    /// <summary>
    /// 获取itemParent下第nIndex个子物体，不足时克隆第一个子物体加入itemParent，并返回item
    /// </summary>
    /// <param name="itemParent"></param>
    /// <param name="nIndex"></param>
    /// <returns></returns>
    public static Transform GetParentItem(Transform itemParent, int nIndex)
    {
        Transform item = null;
        // Existing children are reused by position, while a clone goes in as the last child, so
        // indices requested in order from 0 line up with child positions. Cloning needs at least
        // one child to copy.
        if (nIndex < itemParent.childCount)
        {
            item = itemParent.GetChild(nIndex);
        }
        else
        {
            item = GameObject.Instantiate(itemParent.GetChild(0).gameObject).transform;
            item.SetParent(itemParent);
            // The scale is reset because SetParent keeps world position by default, which can
            // leave the clone's local scale at something other than 1.
            item.localScale = new Vector3(1, 1, 1);
        }
        item.gameObject.SetActive(true);
        return item;
    }
}

/*
 * Builds the street shop list. There is one row per shop_item, showing its name, level and income,
 * plus either an unlock button or an upgrade button with its cost and countdown; a total income
 * line sits below. Table data comes from C_Shop and each shop's state from ShopData. The buttons
 * call UnlockClick or UpLevelBtn with the shop id; these charge through SelfData.SetCost and then
 * rebuild the view with InitUI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StreetPanel : MonoBehaviour
{
    public Transform itemParent;
    /// <summary>
    /// 初始化界面
    /// </summary>
    public void InitUI()
    {
        Dictionary<int, shop_item> shopList = C_Shop.nInstace.shopItems;

        // Sum of income from shops at level 1 or above, shown in the panel's Text at the end.
        int totle = 0;
        int tIndex = 0;
        foreach (KeyValuePair<int, shop_item> item in shopList)
        {
            // Rows are reused by index under itemParent, in the dictionary's enumeration order.
            Transform nItem = GameConfig.GetParentItem(itemParent, tIndex);

            shop_item cData = item.Value;
            nItem.Find("nameT").GetComponent<Text>().text = LanguageControy.GetTxt("1012") + ":" + cData.name;

            dShop dStreet = ShopData.nInstace.GetLevel(cData.id);
            int nLevel = dStreet.level;
            int gold = 0;
            int upGold = 0;
            // gold and upGold stay 0 when the current level has no shopLevel row.
            if (C_Shop.nInstace.shopLevel.ContainsKey(nLevel))
            {
                shop_level sLevel = C_Shop.nInstace.shopLevel[nLevel];
                // A level 0 shop shows its level 1 income as a preview, but that income is left
                // out of totle below.
                if (nLevel == 0)
                {
                    gold = ShopData.nInstace.GetShop(cData, 1);
                }
                else
                {
                    gold = ShopData.nInstace.GetShop(cData, nLevel);
                }

                if (C_Shop.nInstace.shopLevel.ContainsKey(nLevel + 1))
                {
                    // upGold is the income gain from the next level; for example, 120 at level 3
                    // and 150 at level 4 show +30.
                    upGold = ShopData.nInstace.GetShop(cData, nLevel + 1) - gold;
                }
            }

            nItem.Find("lvT").GetComponent<Text>().text = LanguageControy.GetTxt("1013") + ":" + nLevel;

            if (nLevel > 0)
            {
                totle += gold;
            }
            nItem.Find("profitT").GetComponent<Text>().text = LanguageControy.GetTxt("1014") + ":" + GameConfig.ValueAddUnit(gold) + LanguageControy.GetTxt("1015");
            // MAX applies only above level 1 when no next-level row exists. The button is then
            // disabled and its labels are set to zero.
            if (nLevel > 1 && !C_Shop.nInstace.shopLevel.ContainsKey(nLevel + 1))
            {
                nItem.Find("lvT").GetComponent<Text>().text = LanguageControy.GetTxt("1013") + ":MAX";
                nItem.Find("upBtn").GetComponent<Button>().interactable = false;
                nItem.Find("upBtn/Text").GetComponent<Text>().text = "+0";
                nItem.Find("upBtn/conT").GetComponent<Text>().text = "0";
            }
            else
            {
                if (dStreet.isUnlock == 0)
                {
                    nItem.Find("upBtn").gameObject.SetActive(false);
                    nItem.Find("unlockBtn").gameObject.SetActive(true);
                    int cost = C_Shop.nInstace.shopItems[cData.id].build;
                    nItem.Find("unlockBtn").GetComponent<itemBtn>().InitBtn(UnlockClick, cData.id);
                    nItem.Find("unlockBtn/conT").GetComponent<Text>().text = cost.ToString();

                }
                else
                {
                    nItem.Find("upBtn").gameObject.SetActive(true);
                    nItem.Find("unlockBtn").gameObject.SetActive(false);
                    // nWhile is the number of days left on the build timer: the last click time
                    // plus the shop's time, the build time buff and the talent value, minus the
                    // current time. A value of 0 or less means the timer has finished.
                    int nWhile = dStreet.clickTime + C_Shop.nInstace.shopItems[item.Key].time + SelfData.nInstace.buildTimeBuf + (int)PackData.nInstace.GetTalentBuf((int)GameConfig.Talent_buf.商铺建造减少天数) - SelfData.nInstace.nTime;
                    bool isOkUp = false;
                    // A clickTime of -1 means no timer is running, so the upgrade is available
                    // whatever nWhile is.
                    if (dStreet.clickTime == -1)
                    {
                        isOkUp = true;
                    }
                    else
                    {
                        if (nWhile <= 0)
                        {
                            isOkUp = true;
                        }
                        else
                        {
                            isOkUp = false;
                        }
                    }

                    shop_level sLevel = C_Shop.nInstace.shopLevel[nLevel + 1];
                    // The upgrade price is gold_cost times the next level's cost, reduced by the
                    // shopUpBuf fraction and truncated by the int cast. Example: 100 × 3 = 300,
                    // and with shopUpBuf 0.1 that becomes 300 - 30 = 270. UpLevelBtn repeats this
                    // formula, so the shown price and the charged price agree.
                    int nCost = cData.gold_cost * sLevel.cost;
                    nCost -= (int)(nCost * SelfData.nInstace.shopUpBuf);
                    nItem.Find("upBtn/conT").GetComponent<Text>().text = GameConfig.ValueAddUnit(nCost);
                    if (isOkUp)
                    {
                        nItem.Find("upBtn").GetComponent<Button>().interactable = true;
                        nItem.Find("upBtn/Text").GetComponent<Text>().text = "+" + GameConfig.ValueAddUnit(upGold);
                        nItem.Find("upBtn").GetComponent<itemBtn>().InitBtn(UpLevelBtn, cData.id);
                    }
                    else
                    {
                        nItem.Find("upBtn").GetComponent<Button>().interactable = false;
                        // While the timer is running, the button shows the remaining nWhile
                        // instead of the income gain.
                        nItem.Find("upBtn/Text").GetComponent<Text>().text = "CD:" + nWhile;
                    }
                }
            }
            tIndex++;
        }

        transform.Find("Text").GetComponent<Text>().text = LanguageControy.GetTxt("1011") + GameConfig.ValueAddUnit(totle) + LanguageControy.GetTxt("1015");
    }

    /// <summary>
    /// 解锁街道
    /// </summary>
    /// <param name="btn"></param>
    public void UnlockClick(itemBtn btn)
    {
        int nID = (int)btn.nData;
        int cost = C_Shop.nInstace.shopItems[nID].build;
        // SetCost is given a negative amount; the unlock and the refresh happen only when it
        // returns true.
        if (SelfData.nInstace.SetCost(-cost))
        {
            ShopData.nInstace.SetUnlock(nID);
            InitUI();
        }
    }

    /// <summary>
    /// 升级街道
    /// </summary>
    /// <param name="btn"></param>
    public void UpLevelBtn(itemBtn btn)
    {
        int nID = (int)btn.nData;
        // Re-reads the level at click time rather than using a value captured when the row was
        // built.
        int nLevelNum = ShopData.nInstace.GetLevel(nID).level;
        shop_level sLevel = C_Shop.nInstace.shopLevel[nLevelNum + 1];
        int nCost = C_Shop.nInstace.shopItems[nID].gold_cost * sLevel.cost;
        nCost -= (int)(nCost * SelfData.nInstace.shopUpBuf);
        if (SelfData.nInstace.SetCost(-nCost))
        {
            // Raises the level by one, then rebuilds every row so that costs, totals and timers
            // reflect the change.
            ShopData.nInstace.SetLevel(nID, nLevelNum + 1, 0);
            InitUI();
        }
    }

    public void CloseBtn()
    {
        PanelManager.nInstace.ShowStreet(false);
    }
}

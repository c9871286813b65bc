/*
 * Runs a two-tab store paid in masonry. The shop tab sells pack items with purchase limits, and
 * the talent tab raises talent levels at a cost that grows with each level. InitUI rebuilds both
 * lists from C_pack, C_Talent and the player's stored PackData. Each successful purchase or
 * upgrade calls InitUI again, so counts, prices and button states stay current. ADMonsonry grants
 * masonry after a confirmed rewarded ad.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopPanel : MonoBehaviour
{
    #region UI
    public GameObject nShopPanel;
    public GameObject nTalentPanel;
    public Transform itemParent1;
    public Transform itemParent2;
    public Text MasonryT;

    public GameObject starPanel;
    #endregion


    /// <summary>
    /// 关闭按钮
    /// </summary>
    public void CloseBtn()
    {
        PanelManager.nInstace.ShowShop(false);
    }




    /// <summary>
    /// The talent tab is the one shown when the panel first wakes.
    /// </summary>
    private void Awake()
    {
        TalentBtn();
    }
    //存储的东西:金币-【购买商品】;砖石-【天赋树】
    public void InitUI()
    {
        // The shopBtn tab is hidden while starPanel is active.
        if (starPanel.active)
        {
            transform.Find("shopBtn").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("shopBtn").gameObject.SetActive(true);
        }
        MasonryT.text = SelfData.nInstace.masonry.ToString();
        Dictionary<int, pack_item> allItem = C_pack.nInstace.itemPack;
        // space counts only listed items, so skipped entries leave no gap. Each listed item fills
        // the space-th slot returned by GameConfig.GetParentItem under itemParent1.
        int space = 0;
        foreach (KeyValuePair<int, pack_item> data in allItem)
        {
            pack_item item = data.Value;
            if (item.limit <= 0)//过滤掉非购买金额
                continue;
            Transform parent = GameConfig.GetParentItem(itemParent1,space);
            parent.Find("nameT").GetComponent<Text>().text = item.name;
            parent.Find("descT").GetComponent<Text>().text = item.desc;
            dPack nPack = PackData.nInstace.GetPack(item.id);
            parent.Find("numberT").GetComponent<Text>().text = LanguageControy.GetTxt("1026") + nPack.buyNumber.ToString() + "/" + item.limit.ToString();//已购买
            parent.Find("Button").GetComponent<itemBtn>().InitBtn(ShopClick,item);
            parent.Find("Button/conT").GetComponent<Text>().text = item.price.ToString();
            // Buying stays possible while buyNumber < limit; e.g. with limit 3 the button is
            // disabled after the third purchase.
            if (nPack.buyNumber < item.limit)
            {
                parent.Find("Button").GetComponent<Button>().interactable = true;
            }
            else
            {
                parent.Find("Button").GetComponent<Button>().interactable =false;
            }
            space += 1;
        }

        Dictionary<int, talent_item> allTalent = C_Talent.nInstace.talentItem;
        space = 0;
        foreach (KeyValuePair<int, talent_item> data in allTalent)
        {
            
            talent_item item = data.Value;
            Transform parent = GameConfig.GetParentItem(itemParent2, space);

            int talentLevel = PackData.nInstace.GetTalentLevel(item.id);
            parent.Find("nameT").GetComponent<Text>().text = item.name;
            parent.Find("descT").GetComponent<Text>().text = item.desc;
            parent.Find("lvT").GetComponent<Text>().text = LanguageControy.GetTxt("1013") + talentLevel.ToString() + "/" + item.maxLevel.ToString();//等级

            // The price depends on the current level, so it is recomputed on each refresh.
            int nConsumption = GetManory(item.cost, talentLevel);
            parent.Find("Button/conT").GetComponent<Text>().text = nConsumption.ToString();
            // At maxLevel the button is hidden rather than disabled, and it is bound to UpTalent
            // only while upgrades remain.
            if (talentLevel < item.maxLevel)
            {
                parent.Find("Button").gameObject.SetActive(true);
                parent.Find("Button").GetComponent<itemBtn>().InitBtn(UpTalent, item);
            }
            else
            {
                parent.Find("Button").gameObject.SetActive(false);
            }
            
            space += 1;
        }
    }


    /// <summary>
    /// 获取升级一个需要消耗多少钱
    /// </summary>
    /// <returns></returns>
    public int GetManory(int xNumber,int nLevel)
    {
        // Cost grows linearly as cost × (level + 1); e.g. cost 10 gives 10 at level 0 and 30 at
        // level 2.
        return xNumber + xNumber * nLevel;
    }

    /// <summary>
    /// 点击升级一个天赋
    /// </summary>
    /// <param name="nBnt"></param>
    public void UpTalent(itemBtn nBnt)
    {
        talent_item item = (talent_item)nBnt.nData;
        // Level and price are read again at click time, not taken from the label.
        int tLevel = PackData.nInstace.GetTalentLevel(item.id);
        int consumptionNumber = GetManory(item.cost, tLevel);
        if(consumptionNumber <= SelfData.nInstace.masonry)
        {
            // Masonry is deducted before the level is added, and only when the full price is
            // available.
            SelfData.nInstace.SetMasonry(-consumptionNumber);
            PackData.nInstace.AddTalentLevel(item.id);
            InitUI();
        }
        else
        {
            PanelAnima.nInstace.ShowText1(LanguageControy.GetTxt("1041"));
        }
    }

    


    /// <summary>
    /// 广告获取砖石
    /// </summary>
    public void ADMonsonry()
    {
        TipsPanel.nInstace.ShowTwoPanel(LanguageControy.GetLanguage("提示"), LanguageControy.GetLanguage("确定与否?"),(itemBtn nBtn) =>
        {
            //播放广告
           
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                int addMason = (int)C_Other.nInstace.GetOther("AD_diamand").number[0];
                SelfData.nInstace.SetMasonry(addMason);
                PanelAnima.nInstace.ShowText1("+" + string.Format(LanguageControy.GetTxt("1101"), addMason));
                InitUI();
                return;
            }
            AdsControl.Instance.ShowReward(new AdCallback((AdvertCode type) =>
            {
                // Only a completed ad grants the reward and logs the event2 stat; any other code
                // shows the failure text.
                if (type == AdvertCode.Reward)
                {
                    //广告播放完成，发放奖励
                    CallUmeng.Instance.AppendStat("event2");

                    int rewardMason = (int)C_Other.nInstace.GetOther("AD_diamand").number[0];
                    SelfData.nInstace.SetMasonry(rewardMason);
                    PanelAnima.nInstace.ShowText1("+"+string.Format(LanguageControy.GetTxt("1101"), rewardMason));
                    InitUI();
                }
                else
                {
                    //广告播放失败
                    PanelAnima.nInstace.ShowText1(LanguageControy.GetTxt("1100"));
                }
            }));
        }, null);
    }

    /// <summary>
    /// 点击购买
    /// </summary>
    public void ShopClick(itemBtn nBnt)
    {
        pack_item item =(pack_item)nBnt.nData;
        // Items are charged in masonry. The limit is not checked here, because InitUI disables the
        // button once buyNumber reaches limit.
        if (item.price <= SelfData.nInstace.masonry)
        {
            dPack pack = PackData.nInstace.GetPack(item.id);
            // number is the owned count and buyNumber the purchase count checked against limit.
            // Both rise by one, then SetNumber stores the record.
            pack.number=pack.number+1;
            pack.buyNumber=pack.buyNumber+1;
            SelfData.nInstace.SetMasonry(-item.price);
            PackData.nInstace.SetNumber(pack);
            InitUI();
           
        }
        else
        {
            PanelAnima.nInstace.ShowText1(LanguageControy.GetTxt("1041"));
        }
    }



    public void ShopBtn()
    {
        // Switching tabs disables the current tab's button and enables the other one, mirroring
        // TalentBtn.
        transform.Find("shopBtn").GetComponent<Button>().interactable = false;
        transform.Find("talentBtn").GetComponent<Button>().interactable = true;
        nShopPanel.SetActive(true);
        nTalentPanel.SetActive(false);
    }

    public void TalentBtn()
    {
        transform.Find("shopBtn").GetComponent<Button>().interactable = true;
        transform.Find("talentBtn").GetComponent<Button>().interactable = false;
        nShopPanel.SetActive(false);
        nTalentPanel.SetActive(true);
    }
    
}

/*
 * Builds the backpack panel from two player collections: item stacks from PackData.packList and
 * equipment from PackData.equipList, each row filled from its config record (C_pack.itemPack or
 * C_maze.mazeWeapon). Item rows get an amount field, which InputEnd clamps, and a use button that
 * sends the chosen amount to useClick. Depending on the item's target and gain type, useClick
 * either consumes the item directly, opens the shop list so a shop can be upgraded, or opens the
 * monster list so the item is applied to one monster. Every path spends the item through
 * PackData.UsePack and then rebuilds the lists with InitUI. djBtn and zbBtn switch between the two
 * scroll views, and Awake opens on the item tab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class KnapsackPanel : MonoBehaviour
{
    public Transform djParent;
    public Transform djScroll;
    public Transform zbParent;
    public Transform zbScroll;

    /** 英雄列表 */
    public Transform mwListPanel;
    public Transform itemParent;

    /** 商店列表 */
    public Transform shopListPanel;
    public Transform shopItemParent;

    public void InitUI()
    {
        // Iterates over a copy of packList, so the loop walks a snapshot of the stacks as they
        // were when the rebuild started.
        Dictionary<int, dPack> dictList = new Dictionary<int, dPack>(PackData.nInstace.packList);
        int index = 0;
        foreach (KeyValuePair<int, dPack> i in dictList)
        {
            // Rows are matched to entries by position in dictionary enumeration order, so a
            // rebuild refills the same rows in the same order.
            Transform tItem = GameConfig.GetParentItem(djParent, index);
            // Looks up the item's config by its id; an id that is not in itemPack throws
            // KeyNotFoundException.
            pack_item pItem = C_pack.nInstace.itemPack[i.Value.id];
            tItem.Find("nameT").GetComponent<Text>().text = pItem.name;
            tItem.Find("descT").GetComponent<Text>().text = pItem.desc;
            tItem.Find("numberT").GetComponent<Text>().text = LanguageControy.GetTxt("1026") + ":" + i.Value.number;
            if (pItem.gain_type == (int)GameConfig.gain_type.商店等级) //开宝箱的时候只能一个一个打开
            {
                tItem.Find("Btn/InputNumber").gameObject.SetActive(false);
            }
            else
            {
                tItem.Find("Btn/InputNumber").gameObject.SetActive(true);
                // Each rebuild resets the amount to 1, and InitInput binds InputEnd together with
                // this dPack so the callback can read the stack size.
                tItem.Find("Btn/InputNumber").GetComponent<InputField>().text = 1 + "";
                tItem.Find("Btn/InputNumber").GetComponent<ItemInput>().InitInput(InputEnd, i.Value);
            }
            // Only targets 1 and 2 have a branch in useClick, so any other target gets no use
            // button. An empty stack also hides the button.
            if (pItem.target==1|| pItem.target == 2)
            {
                if (i.Value.number > 0)
                {
                      tItem.Find("Btn").gameObject.SetActive(true);
                    // The dPack is stored as the button's nData, and useClick casts it back.
                    tItem.Find("Btn").GetComponent<itemBtn>().InitBtn(useClick, i.Value);
                }
                else
                {
                    tItem.Find("Btn").gameObject.SetActive(false);
                }
            }
            else
            {
                tItem.Find("Btn").gameObject.SetActive(false);
            }
            index++;
        }
        // Equipment rows use their own counter because they fill a separate parent, zbParent.
        Dictionary<int, dEquip> equipList = new Dictionary<int, dEquip>( PackData.nInstace.equipList);
        int index1 = 0;
        foreach (KeyValuePair<int, dEquip> i in equipList)
        {
            Transform tItem = GameConfig.GetParentItem(zbParent, index1);
            // The weapon config is keyed by the equipment's weapon field, not by its key in
            // equipList.
            maze_weapon mItem = C_maze.nInstace.mazeWeapon[i.Value.weapon];
            tItem.Find("Img").GetComponent<Image>().sprite = GameScript.GetImg(mItem.picture);
            tItem.Find("nameT").GetComponent<Text>().text = mItem.name;
            // Both stats are stored as fractions and shown as truncated percentages. For example,
            // 0.257 becomes (int)25.7 = 25%.
            tItem.Find("attT").GetComponent<Text>().text = LanguageControy.GetTxt("1056") + ":"+ (int)(i.Value.stat*100)+"%";
            tItem.Find("xgT").GetComponent<Text>().text = LanguageControy.GetTxt("1057") + ":" + (int)(i.Value.stat1 * 100) + "%";
            index1++;
        }
    }
    //输入的监听
    public void InputEnd(ItemInput nData)
    {
        // Clamps the typed amount: a negative, empty or non-numeric value resets to 1, and a value
        // above the stack size drops to the stack size.
        dPack nPack = (dPack)nData.nData;
        InputField input = nData.GetComponent<InputField>();
        // Zero passes this check and stays in the field, so a later use runs its loop zero times
        // and consumes nothing.
        if (!int.TryParse(input.text, out int nNumber) || nNumber < 0)
        {
            input.text = 1 + "";
            return;
        }
        else if (nNumber > nPack.number)
        {
            input.text = nPack.number + "";
        }
    }
    /** 使用按钮点击 */
    public void useClick(itemBtn nBtn)
    {
        dPack nPack = (dPack)nBtn.nData;
        // The amount field is a child of the clicked button. For chests the field is hidden, but
        // its text is still read here.
        InputField infText = nBtn.transform.Find("InputNumber").GetComponent<InputField>();
        int number = 1;
        if(infText.text!="")
        {
            // An empty field counts as 1. int.Parse throws on non-numeric text, and only InputEnd
            // keeps the field numeric.
            number = int.Parse(infText.text);
        }
        pack_item pItem = C_pack.nInstace.itemPack[nPack.id];
        Debug.Log("点击使用");   
        if (pItem.target == 1)//自己 使用。使用消失
        {
            // Target 1 consumes one unit per pass with UsePack(nPack, 0, 1) and rebuilds the panel
            // after each pass.
            for (int i = 0; i < number; i++)
            {
                PackData.nInstace.UsePack(nPack, 0, 1);
                InitUI();
            }
        }
        else if (pItem.target == 2)
        {
            // The chest path lists the shops the chest can upgrade. Any other target-2 item goes
            // to the monster list instead.
            if (pItem.gain_type == (int)GameConfig.gain_type.商店等级)//开箱子
            {
                Dictionary<int, shop_item> dictList = C_Shop.nInstace.shopItems;
                int index = 0;
                shopListPanel.gameObject.SetActive(true);              
                bool isH = false;
                foreach (KeyValuePair<int, shop_item> i in dictList)
                {
                   
                    shop_item nData = i.Value;
                    dShop shopItem= ShopData.nInstace.GetLevel(nData.id);
                    int levlel = shopItem.level;
                    // A shop is listed only when it is unlocked and shopLevel has an entry for its
                    // next level. isH records whether any row was produced, and if none was,
                    // message 1098 is shown.
                    if (C_Shop.nInstace.shopLevel.ContainsKey(levlel + 1)&&shopItem.isUnlock==1)
                    {
                        Transform tItem = GameConfig.GetParentItem(shopItemParent, index);
                        isH = true;
                        tItem.Find("nameT").GetComponent<Text>().text = LanguageControy.GetTxt("1012") + ":" + nData.name;
                        tItem.Find("lvT").GetComponent<Text>().text =  LanguageControy.GetTxt("1013") + ":" + levlel;
                        int profit = 0;
                        if (C_Shop.nInstace.shopLevel.ContainsKey(levlel + 1))
                        {
                            shop_level nnData = C_Shop.nInstace.shopLevel[levlel + 1];
                            // The shown profit is the shop's base profit times the next level's
                            // multiplier, truncated. For example, 200 × 1.5 becomes 300.
                            profit = (int)(nData.profit * nnData.profit);
                        }
                        tItem.Find("profitT").GetComponent<Text>().text =  LanguageControy.GetTxt("1014") + ":" + GameConfig.ValueAddUnit(profit) + LanguageControy.GetTxt("1015");
                        tItem.Find("upBtn/Text").GetComponent<Text>().text = LanguageControy.GetTxt("1018");
                        tItem.Find("upBtn/conT").GetComponent<Text>().text = "-" + dictList[nData.id].item_cost.ToString();
                        // The upgrade button is enabled only when the current stack of this item
                        // covers the shop's item_cost.
                        if (PackData.nInstace.packList[nPack.id].number >= dictList[nData.id].item_cost)
                        {
                            tItem.Find("upBtn").GetComponent<Button>().interactable = true;
                        }
                        else
                        {
                            tItem.Find("upBtn").GetComponent<Button>().interactable = false;
                        }

                        // The handler captures this pass's nData and the parsed amount. A click
                        // closes the list and calls UsePack once per unit of the amount, each call
                        // spending item_cost against this shop's id.
                        tItem.Find("upBtn").GetComponent<itemBtn>().InitBtn((itemBtn a) =>
                        {
                            shopListPanel.gameObject.SetActive(false);
                            for (int j = 0; j < number; j++)
                            {
                                PackData.nInstace.UsePack(nPack, nData.id, dictList[nData.id].item_cost);
                            }                            
                            PanelAnima.nInstace.ShowText1(LanguageControy.GetTxt("1018"));
                            InitUI();
                        }, null);
                        index++;
                    }
                }
                if(!isH)
                {
                    PanelAnima.nInstace.ShowText1(LanguageControy.GetTxt("1098"));
                }
            }
            else
            {
                // Any other target-2 item opens the monster list, with one row per owned monster.
                // Each row's config comes from a copy of C_Monster.itemMonster.
                mwListPanel.gameObject.SetActive(true);
                Dictionary<int, dMonster> dictList = MonsterData.nInstace.monsterList;
                Dictionary<int ,monster_item> mItemList = new Dictionary<int, monster_item>(C_Monster.nInstace.itemMonster);

                int index = 0;
                foreach (KeyValuePair<int, dMonster> i in dictList)
                {
                    dMonster nData = i.Value; 
                    Transform tItem = GameConfig.GetParentItem(itemParent, index);
                    // Config is looked up by monster id; a monster without an itemMonster entry
                    // throws KeyNotFoundException.
                    monster_item mItem = mItemList[nData.id];
                    tItem.Find("nameT").GetComponent<Text>().text = mItem.name;
                    tItem.Find("effectT").GetComponent<Text>().text = mItem.tech_desc;
                    tItem.Find("numberT").GetComponent<Text>().text = nData.number+"/"+ nData.MaxNumber;
                    tItem.Find("attT").GetComponent<Text>().text = nData.att+"";
                    // A click applies the item to this monster once per unit of the amount, using
                    // UsePack(nPack, monster id, 1), then closes the list and rebuilds. mItem is
                    // passed to InitBtn as the button's data.
                    tItem.Find("Button").GetComponent<itemBtn>().InitBtn((itemBtn btn) =>
                    {
                        for (int j = 0; j < number; j++)
                        {
                            PackData.nInstace.UsePack(nPack, nData.id, 1);
                        }
                        CloseMWListPanel();
                        InitUI();
                    }, mItem);

                    index++;
                }
            }
            Debug.LogError("弹出一个界面英雄列表!");           
        }        
    }
    /** 关闭商店列表 */
    public void ClosShopPanel()
    {
        shopListPanel.gameObject.SetActive(false);
    }
    /** 关闭英雄列表 */
    public void CloseMWListPanel()
    {
        mwListPanel.gameObject.SetActive(false);
    }
    public void CloseBtn()
    {
        // Hides the whole backpack panel through PanelManager rather than deactivating this object
        // directly.
        PanelManager.nInstace.ShowKnapsack(false);
    }
    private void Awake()
    {
        // The panel always opens on the item tab.
        djBtn();
    }
    //道具
    public void djBtn()
    {
        // The button for the visible tab is disabled, so it doubles as the selected-tab marker.
        // zbBtn mirrors these four steps.
        transform.Find("djBtn").GetComponent<Button>().interactable = false;
        transform.Find("zbBtn").GetComponent<Button>().interactable = true;
        djScroll.gameObject.SetActive(true);
        zbScroll.gameObject.SetActive(false);
    }
    //装备
    public void zbBtn()
    {
        transform.Find("djBtn").GetComponent<Button>().interactable = true;
        transform.Find("zbBtn").GetComponent<Button>().interactable = false;
        djScroll.gameObject.SetActive(false);
        zbScroll.gameObject.SetActive(true);
    }
}

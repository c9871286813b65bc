/*
 * Runs the main screen: it shows the player's name, attack, coins, diamonds, day counter and the
 * next wave's strength, and it advances game time. NextTimeBtn performs one step in a fixed order:
 * day increment and battle check, king skill ticks, a random item reward, shop income, monster
 * breeding and periodic effects, maze drops and experience, then paid training. At the end it
 * shows the accumulated log through ShowScorllT and refreshes the labels. NextTime10 and
 * AddMonster go through a confirm dialog and, outside the Windows editor, a rewarded ad. The
 * remaining handlers open other panels through PanelManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class MainPanel : MonoBehaviour
{
    public static MainPanel nInstace;
    public Text nameT;
    public Text attT;
    public Text coinT;
    public Text dicTimeT;

    public Text timeT;

    public Text masonryT;
    public Text nextAttT;

    public Button ftBtn;
    public Transform xlcPanel;

    public Transform nextBtn10;

    private void Awake()
    {
        // Sets the static instance that NextTimeBtn refreshes through, so Awake must run before
        // any time step.
        nInstace = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        InitUI();

        // When isUnlock is 1, the ten-step button shows its plain background instead of the ad
        // icon. NextTime10 sets the same state after a rewarded ad.
        if (SelfData.nInstace.isUnlock ==1)
        {
            nextBtn10.Find("ADImg").gameObject.SetActive(false);
            nextBtn10.Find("bgImg").gameObject.SetActive(true);
        }
        else
        {
            nextBtn10.Find("ADImg").gameObject.SetActive(true);
            nextBtn10.Find("bgImg").gameObject.SetActive(false);
        }
    }
    public void InitUI()
    {
        nameT.text = SelfData.nInstace.name;
        attT.text = MonsterData.nInstace.GetAtt() + "";
        coinT.text = SelfData.nInstace.cost + "";
        dicTimeT.text = SelfData.nInstace.nTime + "";
        pk_item nData = C_PK.nInstace.itemPK[SelfData.nInstace.wave];
        // Shows the days left until the current wave's fight. For example, day 30 with nTime 12
        // shows 18.
        timeT.text = (nData.day - SelfData.nInstace.nTime) + "";
        nextAttT.text = nData.strength+"";
        masonryT.text = SelfData.nInstace.masonry + "";
        // The ftBtn button is enabled only while playNumber is positive.
        if (SelfData.nInstace.playNumber > 0)
        {
            ftBtn.interactable = true;
        }
        else
        {
            ftBtn.interactable = false;
        }
    }
    public void UpdateTimeT()
    {
        // Refreshes only the two wave-dependent labels without rebuilding the rest.
        pk_item nData = C_PK.nInstace.itemPK[SelfData.nInstace.wave];
        timeT.text = (nData.day - SelfData.nInstace.nTime) + "";
        nextAttT.text = nData.strength + "";
    }
    //学院
    public void syjBtn()
    {
        PanelManager.nInstace.ShowStreet(true);
    }
    //科技
    public void kjBtn()
    {
        PanelManager.nInstace.ShownScience(true);
    }
    //种族
    public void zzBtn()
    {
        PanelManager.nInstace.ShownRace(true);
    }
    //迷宫
    public void mgBtn()
    {
        PanelManager.nInstace.ShowMaze(true);
    }
    //训练基
    public void xlcBtn()
    {
        PanelManager.nInstace.ShowTrain(true);
    }
    //摸我
    public void mwBtn()
    {
        PanelManager.nInstace.ShowKing(true);
    }
    //获取砖石
    public void AddMonster()
    {
        TipsPanel.nInstace.ShowTwoPanel(LanguageControy.GetLanguage("提示"), LanguageControy.GetLanguage("确定与否?"), (itemBtn nBtn) =>
        {            
            // In the Windows editor, the reward is granted at once without an ad. The amount comes
            // from the first number of the AD_diamand config.
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                int number = (int)C_Other.nInstace.GetOther("AD_diamand").number[0];
                SelfData.nInstace.SetMasonry(number);
                PanelAnima.nInstace.ShowText1("+"+string.Format(LanguageControy.GetTxt("1101"), number));
            }
            else
            {
                // On a device, diamonds are granted only when the ad callback reports
                // AdvertCode.Reward; any other code shows message 1100.
                AdsControl.Instance.ShowReward(
                  (AdvertCode type) =>
                  {
                      if (type == AdvertCode.Reward)
                      {
                          CallUmeng.Instance.AppendStat("event1");
                          int number = (int)C_Other.nInstace.GetOther("AD_diamand").number[0];
                          SelfData.nInstace.SetMasonry(number);
                          PanelAnima.nInstace.ShowText1("+" + string.Format(LanguageControy.GetTxt("1101"), number));
                        }
                      else
                      {
                          PanelAnima.nInstace.ShowText1(LanguageControy.GetTxt("1100"));
                      }
                  }
                 );
            }
           
        }, null);
    }
    //快进10轮
    public void NextTime10()
    {
        TipsPanel.nInstace.ShowTwoPanel(LanguageControy.GetLanguage("提示"), LanguageControy.GetLanguage("确定与否?"), (itemBtn nBtn) =>
        {
            // On a device, while isUnlock is 0, confirming only plays an ad that unlocks the
            // feature, and no time passes on that press. After unlocking, or in the editor,
            // confirming advances time.
            if (SelfData.nInstace.isUnlock==0&& UnityEngine.Application.platform != RuntimePlatform.WindowsEditor) {
              
                AdsControl.Instance.ShowReward(
                    (AdvertCode type) =>
                    {
                        if (type == AdvertCode.Reward)
                        {
                            CallUmeng.Instance.AppendStat("event5");
                            nextBtn10.Find("ADImg").gameObject.SetActive(false);
                            nextBtn10.Find("bgImg").gameObject.SetActive(true);
                            SelfData.nInstace.SetisUnlock();
                        }
                        else
                        {
                            PanelAnima.nInstace.ShowText1(LanguageControy.GetTxt("1100"));
                        }
                    }
                   );
            }
            else
            {
                int number = 10;
                int restTime = C_PK.nInstace.itemPK[SelfData.nInstace.wave].day- SelfData.nInstace.nTime;
                // The step count is capped at the days left, so the run stops on the fight day.
                // Example: day 30 with nTime 25 gives 5 steps, and zero or negative days left give
                // no steps.
                if (restTime < 10)
                {
                    number = restTime;
                }

                for (int i = 0; i < number; i++)
                {
                    NextTimeBtn();
                }
            }
          
        }, null);
       
    }
    //下一轮
    public void NextTimeBtn()
    {
       

        // The stat is sent with the day value from before SetTime.
        CallUmeng.Instance.AppendStat("timeEvent", SelfData.nInstace.nTime);
        SelfData.nInstace.SetTime();
        //检查时候可以开始战斗

        if (C_PK.nInstace.itemPK[SelfData.nInstace.wave].day == SelfData.nInstace.nTime)
        {
            Debug.LogError("开始打架!");
            BattlePanel.nInstace.ShowStarPanel(SelfData.nInstace.wave);
        }
        //遍历国王，看看是否需要打增益叠加        
        string str = "";
        foreach (KeyValuePair<int, dSuperio> i in SuperioData.nInstace.dSuperioList)
        {
            // For each king skill in batch with a positive period effect[0], the buff fires when
            // zmTime + nTime divides evenly by that period. Example: period 3, zmTime 1 and nTime
            // 5 give 6 % 3 == 0, so the buff fires.
            for (int m = 0; m < i.Value.batch.Count; m++)
            {
                superior_skill nskill = C_Superior.nInstace.superiorSkill[(int)i.Value.batch[m]];
                if (nskill.effect[0] > 0)
                {
                    if ((i.Value.zmTime + SelfData.nInstace.nTime) % nskill.effect[0] == 0)
                    {
                        MonsterData.nInstace.KingSetBuff(nskill.effect[1], nskill.effect_type, null,i.Value, nskill);
                    }
                }
            }
        }
        //转动抽奖
        if (UnityEngine.Random.Range(0, 100) < (C_Other.nInstace.GetOther("pack_gain").number[0] + SelfData.nInstace.propBuf) * 100+ (int)PackData.nInstace.GetTalentBuf((int)GameConfig.Talent_buf.日常事件无奖励权重下降))
        {
            pack_item nPack = C_pack.nInstace.GetRandom();
            dPack nDataPack = PackData.nInstace.GetPack(nPack.id);
            // The integer Random.Range excludes its maximum, so num runs from minR to maxR − 1. It
            // is then scaled by 1 + propNumberBuf and truncated, so 4 × 1.5 gives 6.
            int num = Random.Range(nPack.minR, nPack.maxR);
            nDataPack.number += (int)(num * (1+ SelfData.nInstace.propNumberBuf));
            // The text key is drawn from 1087 to 1094, and the monster name from ids 1 to Count −
            // 1, because both ranges exclude their maximum.
            string tStr = LanguageControy.GetTxt(Random.Range(1087, 1095) + "");
            str += string.Format(tStr, C_Monster.nInstace.itemMonster[Random.Range(1, MonsterData.nInstace.monsterList.Count)].name, nPack.name) + "\n";
            PackData.nInstace.SetNumber(nDataPack);
        }

        // Shop income is added before training, so paid training can spend this step's income.
        int dictSum = ShopData.nInstace.GetShopPric();
        SelfData.nInstace.SetCost(dictSum);

        //由于加钱的频发修改，为了不影响程度，单独执行一个逻辑。
        Dictionary<int, dMonster> dictList = new Dictionary<int, dMonster>(MonsterData.nInstace.monsterList);

        foreach (KeyValuePair<int, dMonster> i in dictList)
        {
            dMonster nData = i.Value;
            monster_item nItem = C_Monster.nInstace.itemMonster[nData.id];

            int defaultNum = MonsterData.nInstace.GetBreed(nData);
            // Breeding adds GetBreed's count each step before the periodic effect is checked.
            nData.number += defaultNum;

            if (nItem.effect1[0] != 0)
            {
                int timei = SelfData.nInstace.nTime - nData.zmTime;
                // A monster's effect fires every effect1[0] steps after zmTime, but never on that
                // step itself. Its value effect1[1] is multiplied by 1 + tfLayer, so 0.1 with
                // tfLayer 2 gives 0.3.
                if (timei > 0 && timei % nItem.effect1[0] == 0)
                {
                    nData.effectValue = nItem.effect1[1];
                    float nstarff = nData.effectValue;
                    if (nData.tfLayer > 0)
                    {
                        nstarff = nstarff + nstarff * nData.tfLayer;
                    }
                    MonsterData.nInstace.SetBuff(nstarff, nData.effectType, nData);
                }
            }
            MonsterData.nInstace.UpdateMonster(nData);
        }

        //迷宫发东西
        int pmMaze = (int)MazeData.nInstace.GetEffect(1);
        string mStr = "";
        string weaStr = "";
        Dictionary<int, Dictionary<int, maze_item>> mItemList = C_maze.nInstace.mazeItem;
        long mazeExp = 0;
        for (int i = 0; i < pmMaze; i++)
        {
            ranksMaze nData = MazeData.nInstace.GetRanks(i);
            if (nData.monsterID > 0)
            {
                // Item drops use the same percentage draw with item_chance, and their amounts are
                // not scaled by propNumberBuf.
                if (UnityEngine.Random.Range(0, 100) < (C_Other.nInstace.GetOther("item_chance").number[0]) * 100)
                {
                    pack_item nPack = C_pack.nInstace.GetRandom();
                    dPack nDataPack = PackData.nInstace.GetPack(nPack.id);
                    int num = Random.Range(nPack.minR, nPack.maxR);
                    nDataPack.number +=num;
                    PackData.nInstace.SetNumber(nDataPack);
                    mStr = mStr +nPack.name+ "X" + num+";";
                }

                //武器掉落
                 if (UnityEngine.Random.Range(0, 100) < (C_Other.nInstace.GetOther("weapon_chance").number[0]) * 100 + (int)((SelfData.nInstace.zbBuf)*100))
                {
                    // The weapon chance adds zbBuf as whole percentage points. The id is drawn
                    // from 1 to mazeWeapon.Count inclusive because the maximum is raised by one.
                    int num = UnityEngine.Random.Range(1, C_maze.nInstace.mazeWeapon.Count + 1);
                    PackData.nInstace.SetAddEquip(num);
                    weaStr =  weaStr+ C_maze.nInstace.mazeWeapon[num].name + ";";
                }

                foreach (int k in mItemList.Keys)
                {
                    if (k == 1)
                    {
                        Debug.Log("这里要继续补充逻辑");
                    }
                    else if (k == 2)
                    {
                        Debug.Log("这里要继续补充逻辑");
                    }
                    else if (k == 3)
                    {
                        Debug.Log("这里要继续补充逻辑");
                    }
                    else if (k == 4)
                    {
                        int number = (int)mItemList[4][MazeData.nInstace.GetLevel(4)].effect;
                        // Experience starts from the rank monster's attack / 20 + 10, times a roll
                        // from 1 to number − 1. For example, attack 200 and a roll of 3 give 60.
                        // That value goes through GetExp, is scaled by a factor from 0.80 to 1.19
                        // and truncated, and the results add up in mazeExp.
                        float att = (MonsterData.nInstace.GetOneAtt(MonsterData.nInstace.monsterList[nData.monsterID]) /20f + 10f) * UnityEngine.Random.Range(1, number);                        
                        att = (int)(MonsterData.nInstace.GetExp(att, nData.monsterID) * (UnityEngine.Random.Range(80, 120) / 100f));
                        mazeExp += Mathf.CeilToInt(att);
                    }
                }
            }
        }
        // The maze header is added to the log only when something dropped, and each sub-line only
        // when its list is non-empty.
        if (mStr != "" || weaStr != "")
        {
            str = str + LanguageControy.GetTxt("1086") + ":\n";
            if (mStr != "")
            {
                str = str + "      " + LanguageControy.GetTxt("1030") + ":" + mStr + "\n";
            }
            if (weaStr != "")
            {
                str = str + "      " + LanguageControy.GetTxt("1031") + ":" + weaStr + "\n";
            }
        }


        //自动训练
        SelfData.nInstace.SetExp(mazeExp);
        // The summary line reports this step's shop income and the maze experience already applied
        // by SetExp.
        str = str + LanguageControy.GetTxt("1085") + ":" + dictSum + LanguageControy.GetTxt("1095")+";"+ mazeExp+" EXP"+"\n";
        Dictionary<int, dTrain> trianList = TrainData.nInstace.trainList;
        int sum = 0;//总训练费用统计
        // Training slots follow xlcPanel's child indices. Slot i counts only when trainList has
        // key i and its nType is positive.
        for (int i = 0; i < xlcPanel.childCount; i++)
        {
            if (trianList.ContainsKey(i) && trianList[i].nType > 0)
            {

                dTrain nData = trianList[i];
                if (!MonsterData.nInstace.monsterList.ContainsKey(nData.monsterID))
                {
                    Debug.Log(nData.monsterID);//一些用户退出后再次打开报错
                }
                else
                {
                    int number = MonsterData.nInstace.GetConsume(nData.monsterID);                   
                    // Each slot is charged only if the coins still cover its cost, so when coins
                    // run short, earlier slots are paid first.
                    if (SelfData.nInstace.cost >= number)// 前提是金币要足够
                    {
                        dMonster nMonster = dictList[nData.monsterID];
                        int att = MonsterData.nInstace.Get_XLC_Att(nData.monsterID);
                        if (nMonster.xlcsy > 0)//训练师的训练训练补偿
                        {
                            // The trainer bonus adds att × (xlcsy + talent buff), truncated. For
                            // example, 50 with 0.2 + 0.1 adds 15, for 65.
                            att += (int)(att*(nMonster.xlcsy + PackData.nInstace.GetTalentBuf((int)GameConfig.Talent_buf.训练场效果提升)));
                        }

                        sum += number;
                        SelfData.nInstace.SetCost(-number);                       
                        MonsterData.nInstace.SetAtt(nData.monsterID, att);

                    }
                }
            }
        }

        // The log gathered over the whole step is shown once, then every label is refreshed
        // through the static instance.
        ShowScorllT.nInstace.ShowT(str);
        nInstace.InitUI();

    }
    //连续下一轮
    public void ContinuityTimeBtn()
    {
        //暂时不用
    }
    //包
    public void bbBtn()
    {
        PanelManager.nInstace.ShowKnapsack(true);
    }
    //摊位
    public void tfBtn()
    {
        PanelManager.nInstace.ShowShop(true);
    }
    //条件
    public void tjBtn()
    {
        PanelManager.nInstace.ShowStatistics(true);
    }
}

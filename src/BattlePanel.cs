/*
 * Runs one maze battle from the pre-fight strength prompt to the victory, clearance or defeat
 * screen, and pays out rewards and rewarded-ad bonuses. ShowStarPanel stores the wave and marks
 * the fight as in progress, StarY_Btn plays a short slide-in animation, and OverBattle settles the
 * result two seconds after it ends. OverBattle compares the player's total attack from MonsterData
 * with the wave's strength in C_PK, removes casualties from every monster stack on a win, and then
 * opens one of three panels. Each result panel points an itemBtn at a rewarded-ad handler that
 * grants the same payout again.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
public class BattlePanel : MonoBehaviour {
    public GameObject StarPanel, animaObj, victoryPanel, failPanel, clearancePanel;
    public Transform StarBattle;
   
    /// <summary>
    /// Assigned in Awake, so other code reaches whichever BattlePanel woke last.
    /// </summary>
    public static BattlePanel nInstace;
    public Button adBtn;
    public Button adFailBtn;
    /// <summary>
    /// Table key of the fight in progress, set by ShowStarPanel and read by OverBattle only for the
    /// enemy's strength; rewards are keyed by SelfData.nInstace.wave instead.
    /// </summary>
    int dicBattleID;
    private void Awake() {
        nInstace = this;
        string bodys = LanguageControy.GetTxt("1042") + LanguageControy.GetTxt("1043");
        StarPanel.transform.Find("Title").GetComponent<Text>().text = bodys;
        StarBattle.transform.Find("Title").GetComponent<Text>().text = bodys;
        if (SelfData.nInstace.waveOver == 1)    //假设上次关闭APP时正在迷宫内战斗中 没做完 直接弹出战斗界面
            ShowStarPanel(SelfData.nInstace.wave);
    }

    //展示你的战斗力
    public void ShowStarPanel(int battleWave) {
        dicBattleID = battleWave;
        StarPanel.SetActive(true);
        StarPanel.transform.Find("Body").GetComponent<Text>().text = LanguageControy.GetTxt("1025") + ":" + C_PK.nInstace.itemPK[battleWave].strength.ToString() +"\n"+LanguageControy.GetTxt("1066");
        // Setting the flag before the fight lets Awake reopen this panel if the app is closed
        // mid-battle; OverBattle clears it.
        SelfData.nInstace.SetWaveOver(true);
          
    }

   
    public void StarY_Btn() {
        StarPanel.SetActive(false);
        StarBattle.gameObject.SetActive(true);
        ShowStarBattlePanel();
    }

    //展示战斗过程和结果
    const float moveX = 200;
    const float moveSpeed = 0.5f;
    public void ShowStarBattlePanel() {
        StarBattle.gameObject.SetActive(true);
        Transform img_self = StarBattle.transform.Find("img_self");
        Transform img_enemy = StarBattle.transform.Find("img_enemy");
        // Each fight starts the portraits 200 units to either side of centre, and both slide to 0
        // over 0.5 seconds.
        img_self.localPosition = new Vector2(-moveX, 0);
        img_enemy.localPosition = new Vector2(moveX, 0);
        // Only img_self's tween drives the rest of the battle; img_enemy's completion is ignored.
        var tween = img_self.DOLocalMoveX(0, moveSpeed);
        var tween1 = img_enemy.DOLocalMoveX(0, moveSpeed);
        tween.onComplete = delegate () {
            animaObj.gameObject.SetActive(true);
            // Invoke looks OverBattle up by its name string, so renaming that method would stop
            // battles from ending. The result comes two seconds after the slide.
            Invoke("OverBattle", 2);
        };
    }
    //结束战斗
    void OverBattle() {
        animaObj.gameObject.SetActive(false);
        long myAtt = MonsterData.nInstace.GetAtt();
        StarBattle.gameObject.SetActive(false);
        long diAtt = C_PK.nInstace.itemPK[dicBattleID].strength;
        // The kingAttBuf fraction weakens the enemy. Strength 1000 with kingAttBuf 0.1 becomes
        // 900. A tie is a win because the test below uses >=.
        diAtt -= (long)(diAtt * SelfData.nInstace.kingAttBuf);

        // Cleared before any result handling, so a restart after this point does not reopen the
        // fight.
        SelfData.nInstace.SetWaveOver(false);
        if (myAtt >= diAtt) {        //战斗胜利
            Debug.Log("战斗结果:胜利!");
            float loss = 0;
            float rat = (float)myAtt / diAtt;
            // Scans the loss table from its last entry backwards and takes the first row whose
            // times is below the attack ratio. With rows at 1, 2 and 3 and a ratio of 2.5, the row
            // at 2 is chosen. If no row is below the ratio, loss stays 0.
            for (int i = C_PK.nInstace.lossPK.Count - 1; i >= 0 ; i--) {
                if(rat > C_PK.nInstace.lossPK[i].times) {
                    loss = C_PK.nInstace.lossPK[i].loss;
                    break;
                }
            }
            
            Dictionary<int, int> restoreMonster = new Dictionary<int, int>();
            float cutRate = C_Other.nInstace.GetOther("AD_vs").number[0];
            // BattleBuf scales the loss: 0.2 with BattleBuf 0.5 becomes 0.3. A negative result is
            // clamped to zero.
            loss += loss * SelfData.nInstace.BattleBuf;//战损受加成影响
            if (loss < 0) loss = 0;
            foreach (KeyValuePair<int, dMonster> item in MonsterData.nInstace.monsterList) {
                // Casualties round up. For 10 monsters and a loss of 0.15, ceil(1.5) gives 2. A
                // self-loss effect of 0.5 then subtracts (int)(2*0.5)=1, leaving 1.
                int mlossN = Mathf.CeilToInt(item.Value.number * loss);
                if(item.Value.effectType==(int)GameConfig.effect_Type.自身战损加成)
                    mlossN -= (int)(mlossN  * item.Value.effectValue);
                item.Value.number -= mlossN;
                restoreMonster[item.Key] = (int)(mlossN * cutRate);
            }
            MonsterData.nInstace.Save();

            int nextWave = SelfData.nInstace.wave + 1;
            animaObj.SetActive(false);
            // No table entry for the following wave means the current wave was the last, so the
            // clearance panel is shown instead of the victory panel.
            if (!C_PK.nInstace.itemPK.ContainsKey(nextWave)) {
                clearancePanel.SetActive(true);
                int masonryAdd = 0;
                SelfData.nInstace.SetClearanceNumber(myAtt);
                if (SelfData.nInstace.wave > 1) {
                    // Wave 1 earns nothing here. Otherwise the previous wave's diamand is used: 10
                    // with masonryBuf 0.2 gives 12, and a talent buff of 0.5 adds (int)(12*0.5)=6,
                    // for 18 in total.
                    masonryAdd = (int)(C_PK.nInstace.itemPK[SelfData.nInstace.wave - 1].diamand * (1 + SelfData.nInstace.masonryBuf));
                    masonryAdd += (int)(masonryAdd * PackData.nInstace.GetTalentBuf((int)GameConfig.Talent_buf.钻石获取增加));
                    SelfData.nInstace.SetMasonry(masonryAdd);
                }

                // Masonry and the clearance number are written before SaveData.DeletAll is called.
                SaveData.DeletAll();
                clearancePanel.transform.Find("Body4").GetComponent<Text>().text = SelfData.nInstace.cost.ToString();
                clearancePanel.transform.Find("Body5").GetComponent<Text>().text = masonryAdd.ToString();
                adFailBtn.GetComponent<itemBtn>().InitBtn(FailLockAD, masonryAdd);
                SelfData.nInstace.SetPlayNumber();
            } else {
                victoryPanel.SetActive(true);
                // Rewards are read for the current wave before SetWave runs further down.
                pk_gain item = C_PK.nInstace.gainPK[SelfData.nInstace.wave];
                string body1 = item.gold + ";" + LanguageControy.GetTxt("1030") + "x" + item.item.ToString() + ";";
                if (item.equip > 0) {
                    body1 += LanguageControy.GetTxt("1031") + "x" + item.equip.ToString();
                    for (int i = 0; i < item.equip; i++) {
                        // Unity's integer Random.Range excludes its upper bound, so index runs
                        // from 1 to mazeWeapon.Count inclusive.
                        int index = Random.Range(1, C_maze.nInstace.mazeWeapon.Count + 1);
                        PackData.nInstace.SetAddEquip(index);
                    }
                }
                // The bonus rounds up: gold 100 with reward 0.25 gives 100 + 25 = 125.
                int gainGold = item.gold + Mathf.CeilToInt(item.gold * SelfData.nInstace.reward);
                SelfData.nInstace.SetCost(gainGold);
                
                for (int i = 0; i < item.item; i++) {
                    pack_item item_item = C_pack.nInstace.GetRandom();
                    dPack pack = PackData.nInstace.GetPack(item_item.id);
                    // maxR is excluded, so the roll lies between minR and maxR - 1 before the
                    // reward bonus is added.
                    int rand = Random.Range(item_item.minR, item_item.maxR);
                    rand += Mathf.CeilToInt(rand * SelfData.nInstace.reward);
                    pack.number += rand;
                    PackData.nInstace.SetNumber(pack);
                }
                string body = LanguageControy.GetTxt("1042") + LanguageControy.GetTxt("1025") + diAtt.ToString() + "\n";
                body += LanguageControy.GetTxt("1071") + LanguageControy.GetTxt("1025") + myAtt.ToString() + "\n";
                body += LanguageControy.GetTxt("1059") + (loss * 100).ToString("G7") + "%\n";
                body += "\n\n" + LanguageControy.GetTxt("1044");
                victoryPanel.transform.Find("Body").GetComponent<Text>().text = body;
                victoryPanel.transform.Find("Body1").GetComponent<Text>().text = body1;
                SelfData.nInstace.SetWave();
                List<object> nList = new List<object>();
                nList.Add(gainGold);
                nList.Add(item);
                // The ad button carries the final gold and the reward row, so continueClick can
                // pay them out a second time.
                adBtn.GetComponent<itemBtn>().InitBtn(continueClick, nList);
            }
            CallUmeng.Instance.AppendStat("battlePanel", SelfData.nInstace.wave.ToString()+"_true");
            MainPanel.nInstace.UpdateTimeT();
        } else {                    //战斗失败
            Debug.Log("战斗结果:失败!");
            // On a loss no casualties are taken; the fail panel handles the masonry payout and the
            // best-attack record.
            ShowFailPanel(myAtt);
            CallUmeng.Instance.AppendStat("battlePanel", SelfData.nInstace.wave.ToString() + "_false");
        }
    }

    public void ShowFailPanel(long myAtt) {
        animaObj.SetActive(false);
        failPanel.SetActive(true);
        int gold = 0;
        if (SelfData.nInstace.wave > 1) {       //这样读取是因为AD1要继续获得 合成石 所有必须为 上一个关卡获得的合成石
            gold = (int)(C_PK.nInstace.itemPK[SelfData.nInstace.wave - 1].diamand * (1 + SelfData.nInstace.masonryBuf));
            gold += (int)(gold * PackData.nInstace.GetTalentBuf((int)GameConfig.Talent_buf.钻石获取增加));
            SelfData.nInstace.SetMasonry(gold);
        }
        // Keeps the best attack ever reached, which Body3 displays below.
        if (SelfData.nInstace.maxAtt < myAtt)
            SelfData.nInstace.SetMaxAtt(myAtt);
        SaveData.DeletAll();
        failPanel.transform.Find("enemyNumber").GetComponent<Text>().text = LanguageControy.GetTxt("1076") + SelfData.nInstace.nTime.ToString();
        failPanel.transform.Find("Body1").GetComponent<Text>().text = LanguageControy.GetTxt("1044") + LanguageControy.GetTxt("1042") + SelfData.nInstace.wave.ToString() + LanguageControy.GetTxt("1075");
        failPanel.transform.Find("Body2").GetComponent<Text>().text = LanguageControy.GetTxt("1072") + LanguageControy.GetTxt("1025") + myAtt.ToString() ;
        failPanel.transform.Find("Body3").GetComponent<Text>().text = LanguageControy.GetTxt("1077") + LanguageControy.GetTxt("1025") + SelfData.nInstace.maxAtt.ToString();
        failPanel.transform.Find("Body4").GetComponent<Text>().text = SelfData.nInstace.cost.ToString();
        failPanel.transform.Find("Body5").GetComponent<Text>().text = gold.ToString();
        // The stored int is the masonry already granted above; watching the ad in FailLockAD
        // grants it once more.
        adFailBtn.GetComponent<itemBtn>().InitBtn(FailLockAD, gold);
        SelfData.nInstace.SetPlayNumber();
    }

    public void ClearanceClick() {
        clearancePanel.SetActive(false);
        Application.LoadLevel("Game");
    }

    public void FailLockAD(itemBtn nBtn) {
        // nData must be the boxed int set by ShowFailPanel or the clearance path; unboxing any
        // other type throws.
        int number = (int)nBtn.nData;
        AdsControl.Instance.ShowReward((AdvertCode type) => {
            if (type == AdvertCode.Reward) {
                CallUmeng.Instance.AppendStat("event4");
                SelfData.nInstace.SetMasonry(number);
                // OverClick hides the fail panel and reloads the Game scene. This path is also
                // taken from the clearance panel, whose button uses this handler.
                OverClick();
            } else {
                PanelAnima.nInstace.ShowText1(LanguageControy.GetTxt("1100"));
            }
        });
    }

    public void CloseVictory() {
        victoryPanel.SetActive(false);
    }

    public void continueClick(itemBtn nBtn) {
        AdsControl.Instance.ShowReward((AdvertCode type) => {
            if (type == AdvertCode.Reward) {
                CallUmeng.Instance.AppendStat("event4");
                victoryPanel.SetActive(false);
                // Repeats the victory payout with the same gold, but equipment and item amounts
                // are rolled again, so the second batch can differ.
                List<object> nList = nBtn.nData as List<object>;
                SelfData.nInstace.SetCost((int)nList[0]);
                pk_gain item = (pk_gain)nList[1];
                if (item.equip > 0) {
                    for (int i = 0; i < item.equip; i++) {
                        int index = Random.Range(1, C_maze.nInstace.mazeWeapon.Count + 1);
                        PackData.nInstace.SetAddEquip(index);
                    }
                }
                for (int i = 0; i < item.item; i++) {
                    pack_item item_item = C_pack.nInstace.GetRandom();
                    dPack pack = PackData.nInstace.GetPack(item_item.id);
                    int rand = Random.Range(item_item.minR, item_item.maxR);
                    rand += Mathf.CeilToInt(rand * SelfData.nInstace.reward);
                    pack.number += rand;
                    PackData.nInstace.SetNumber(pack);
                }
                MonsterData.nInstace.Save();
            } else {
                PanelAnima.nInstace.ShowText1(LanguageControy.GetTxt("1100"));
            }
        });
    }

    public void OverClick() {
        failPanel.SetActive(false);
        Application.LoadLevel("Game");
    }
}

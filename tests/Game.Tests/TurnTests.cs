// Next turn, ten turns, diamonds for an ad, street, research and races played by clicks,
// then the rules they rest on: ValueAddUnit, street, research, buffs, breeding, too little gold.
using Xunit;

public class TurnTests : Play
{
    /// <summary>
    /// Path prefixes end in a slash so that a child name appended to them forms a full object path
    /// for Do and Text. Street points at the parent of the numbered street rows.
    /// </summary>
    const string Main = "Canvas/MainPanel/";
    const string Street = "Canvas/StreetPanel/itemParent/";
    const string Science = "Canvas/SciencePanel/";

    /// <summary>
    /// Read on every use from the first number of the "initial_gold" entry and cast to int, so gold
    /// checks follow the loaded table rather than a fixed figure.
    /// </summary>
    static int StartGold
    {
        get { return (int)C_Other.nInstace.GetOther("initial_gold").number[0]; }
    }

    /// <summary>
    /// Expected texts are built from keys through LanguageControy.GetTxt, so the asserts hold for
    /// whichever language table is loaded.
    /// </summary>
    static string L(string key)
    {
        return LanguageControy.GetTxt(key);
    }

    /// <summary>
    /// One click on NextTimeBtn is one turn in these tests. An n of zero or below clicks nothing,
    /// which matters where a count such as day - 2 or tavern.time - 1 is passed.
    /// </summary>
    static void Turns(int n)
    {
        for (int i = 0; i < n; i++)
        {
            Do("click " + Main + "NextTimeBtn");
        }
    }

    /// <summary>
    /// Recruits the race on the given row of the races panel's unowned tab.
    /// </summary>
    static void Recruit(int row)
    {
        // Row 0 of the unowned tab shows the next race once one is recruited, so two calls of
        // Recruit(0) recruit two different races.
        Do("click " + Main + "zzBtn", "click Canvas/RacePanel/Scroll2/itemParent2/" + row + "/Button", "click Canvas/RacePanel/CloseBtn");
    }

    /// <summary>
    /// Always fills the first team slot with the first race listed in RaceListPanel, then closes
    /// the maze so that later clicks land on the main panel.
    /// </summary>
    static void Dispatch()
    {
        Do("click " + Main + "mgBtn", "click Canvas/MazePanel/dispatchBtn", "click Canvas/MazePanel/pqScroll/pqParent/0/zzBtn",
            "click Canvas/RaceListPanel/itemParent/0/upBtn", "click Canvas/MazePanel/CloseBtn");
    }

    /// <summary>
    /// The DoesNotContain check makes a wrong path fail the test instead of reading as hidden. Any
    /// other output counts as shown unless it contains "is hidden".
    /// </summary>
    static bool Shown(string path)
    {
        string shown = Do("show " + path);
        Assert.DoesNotContain("no object", shown);
        return !shown.Contains("is hidden");
    }

    /// <summary>
    /// The toast the action raised: the pop-up text, or null when no toast shows after it.
    /// </summary>
    static string Toast(params string[] actions)
    {
        // The wait runs before the actions. The text is read only while animaPanel is shown, so a
        // hidden panel yields null rather than whatever text the panel last held.
        Do("wait 5");
        Do(actions);
        return Shown("Canvas/PanelAnima/animaPanel") ? Text("Canvas/PanelAnima/animaPanel/animaText") : null;
    }

    /// <summary>
    /// Indexes monsterList with the race id, as the tests call Monster(5) after recruiting
    /// itemMonster[5]. It does not check that the race is owned.
    /// </summary>
    static dMonster Monster(int id)
    {
        return MonsterData.nInstace.monsterList[id];
    }

    /// <summary>
    /// Plays one turn with a street open and two races, one training and one in the maze. It checks
    /// the pay, breeding, training cost, attack and report, then runs on to the battle turn.
    /// </summary>
    [Fact]
    public void NextTurnPaysBreedsTrainsReportsAndBringsTheBattle()
    {
        NewGame();
        Do("click " + Main + "syjBtn", "click " + Street + "0/unlockBtn", "click Canvas/StreetPanel/CloseBtn");
        Recruit(0);
        Recruit(0);
        Do("click " + Main + "xlcBtn", "click Canvas/TrainPanel/itemParent/slot0/zzBtn", "click Canvas/TrainPanel/itemParent/slot0/zzBtn",
            "click Canvas/RaceListPanel/itemParent/0/upBtn", "click Canvas/TrainPanel/CloseBtn");
        Dispatch();
        Assert.Equal(2, MazeData.nInstace.GetRanks(0).monsterID);
        // Gold is read after all set-up purchases, so the next turn's change can be checked on its
        // own.
        long gold = SelfData.nInstace.cost;

        // The goblin trains (its own effect breeds more), the skeleton goes to the maze.
        Turns(1);
        monster_item goblin = C_Monster.nInstace.itemMonster[1];
        monster_batch batch = C_Monster.nInstace.batchMonster[goblin.batch];
        // The goblin starts with breed, breeds breed more during the turn and adds effect1[1] from
        // its own effect; for example, breed 10 and effect1[1] 5 give 25. Training is costed on
        // this count, so breeding is expected to happen before the training charge.
        int goblins = batch.breed + batch.breed + (int)goblin.effect1[1];
        // The cast truncates after multiplying the base profit by the level-1 factor; for example,
        // 7 × 1.5 gives 10.
        int income = (int)(C_Shop.nInstace.shopItems[1].profit * C_Shop.nInstace.shopLevel[1].profit);
        int day = C_PK.nInstace.itemPK[1].day;
        // dicTimeT counts the turns played while timeT counts down from day, so after one turn
        // they read 1 and day - 1.
        Assert.Equal("1", Text(Main + "dicTimeT"));
        Assert.Equal((day - 1).ToString(), Text(Main + "timeT"));
        Assert.Equal((gold + income - C_Training.nInstace.GetCost(goblins)).ToString(), Text(Main + "coinT"));
        // Both terms of the expected attack use the goblin batch's strength.
        Assert.Equal((goblins * batch.strength * 2 + 2 * batch.breed * batch.strength).ToString(), Text(Main + "attT"));
        Assert.True(SelfData.nInstace.exp > 0);
        // The "\\n" in the literal is a backslash followed by an n, so the report text itself
        // holds those two characters at the end of the line.
        Assert.EndsWith(L("1085") + ":" + income + L("1095") + ";" + SelfData.nInstace.exp + " EXP\\n", Text("Canvas/ReportUI/list0/content/1"));
        // The turn counter is expected in the saved SelfData string right after the turn, without
        // a scene restart.
        Assert.Contains("\"nTime\":1", SaveData.GetSaveData("SelfData"));

        // With day - 1 turns played, the battle panel must still be hidden; the next turn is turn
        // day and brings it. For day 10, the panel stays hidden through nine turns and the tenth
        // shows it.
        Turns(day - 2);
        Assert.False(Shown("Canvas/BattlePanel/StarPanel"));
        Turns(1);
        Assert.Equal(L("1025") + ":" + C_PK.nInstace.itemPK[1].strength + "\\n" + L("1066"), Text("Canvas/BattlePanel/StarPanel/Body"));
        Assert.Equal(1, SelfData.nInstace.waveOver);
        // What the reports say was found (daily drops, maze loot) is in the bag.
        string reports = string.Join("", ShowScorllT.nInstace.nList);
        int found = 0;
        foreach (pack_item item in C_pack.nInstace.itemPack.Values)
        {
            if (reports.Contains(item.name))
            {
                Assert.True(PackData.nInstace.GetPack(item.id).number > 0, item.name);
                found++;
            }
        }
        Assert.True(found > 0);
        // A weapon from the maze has a line of its own, before the income.
        Assert.Contains(L("1031") + ":", reports);
        // The income text must never follow a ";" inside a report line, so no earlier entry shares
        // its line.
        Assert.DoesNotContain(";" + L("1085"), reports);
    }

    [Fact]
    public void TenTurnsUnlockOnceByAdThenStopAtTheBattle()
    {
        NewGame();
        // The first press with its confirm plays no turn: dicTimeT stays 0 and the button swaps
        // its ADImg for bgImg.
        Do("click " + Main + "nextBtn10");
        Yes();
        Assert.Equal("0", Text(Main + "dicTimeT"));
        Assert.False(Shown(Main + "nextBtn10/ADImg"));
        Assert.True(Shown(Main + "nextBtn10/bgImg"));

        // Restarting the scene checks that the unlock is kept.
        Scenes.Start("Game");
        Assert.False(Shown(Main + "nextBtn10/ADImg"));
        Do("click " + Main + "nextBtn10");
        Yes();
        int day = C_PK.nInstace.itemPK[1].day;
        // The expected count is day rather than ten, so the run ends on the battle turn with timeT
        // at 0.
        Assert.Equal(day.ToString(), Text(Main + "dicTimeT"));
        Assert.Equal("0", Text(Main + "timeT"));
        Assert.True(Shown("Canvas/BattlePanel/StarPanel"));
    }

    /// <summary>
    /// Starts from the start panel without NewGame and checks the shop ad, then the main panel ad
    /// after NewGame. The expected balance doubles, so diamonds earned in the shop carry into the
    /// new game and survive a scene restart.
    /// </summary>
    [Fact]
    public void RewardedAdsGiveDiamondsOnMainAndInShop()
    {
        int reward = (int)C_Other.nInstace.GetOther("AD_diamand").number[0];
        Do("click Canvas/StarPanel/btnPanel/tfBtn", "click Canvas/ShopPanel/ADBtn");
        Assert.Equal(L("2002"), Text("Canvas/TipsPanel/twoPanel/Body"));
        Yes();
        Assert.Equal(reward.ToString(), Text("Canvas/ShopPanel/MasonryT"));
        Do("click Canvas/ShopPanel/CloseBtn");
        NewGame();
        Do("click " + Main + "AddMonsterBtn");
        Yes();
        Assert.Equal((2 * reward).ToString(), Text(Main + "masonryT"));
        // The toast puts "+" before the L("1101") format filled with the reward.
        Assert.Equal("+" + string.Format(L("1101"), reward), Text("Canvas/PanelAnima/animaPanel/animaText"));

        Scenes.Start("Game");
        Assert.Equal((2 * reward).ToString(), Text(Main + "masonryT"));
    }

    [Fact]
    public void StreetUnlocksUpgradesAndCoolsDown()
    {
        NewGame();
        // income1 to income3 are truncated the same way as in the turn test. up2 is the
        // whole-number price of level 2: gold_cost times the level-2 factor.
        shop_item tavern = C_Shop.nInstace.shopItems[1];
        int income1 = (int)(tavern.profit * C_Shop.nInstace.shopLevel[1].profit);
        int income2 = (int)(tavern.profit * C_Shop.nInstace.shopLevel[2].profit);
        int income3 = (int)(tavern.profit * C_Shop.nInstace.shopLevel[3].profit);
        int up2 = tavern.gold_cost * C_Shop.nInstace.shopLevel[2].cost;
        Do("click " + Main + "syjBtn");
        Assert.Equal(L("1013") + ":0", Text(Street + "0/lvT"));
        // Before unlocking, the button shows the build price and the header shows an income of 0.
        Assert.Equal(tavern.build.ToString(), Text(Street + "0/unlockBtn/conT"));
        Assert.Equal(L("1011") + "0" + L("1015"), Text("Canvas/StreetPanel/Text"));

        Do("click " + Street + "0/unlockBtn");
        Assert.Equal((StartGold - tavern.build).ToString(), Text(Main + "coinT"));
        Assert.Equal(L("1013") + ":1", Text(Street + "0/lvT"));
        // Once at level 1, the upgrade button shows the gain to the next level, income2 - income1,
        // and the price up2.
        Assert.Equal("+" + (income2 - income1), Text(Street + "0/upBtn/Text"));
        Assert.Equal(up2.ToString(), Text(Street + "0/upBtn/conT"));
        Assert.Equal(L("1011") + income1 + L("1015"), Text("Canvas/StreetPanel/Text"));

        Do("click " + Street + "0/upBtn");
        Assert.Equal((StartGold - tavern.build - up2).ToString(), Text(Main + "coinT"));
        Assert.Equal(L("1013") + ":2", Text(Street + "0/lvT"));
        Assert.Equal(L("1011") + income2 + L("1015"), Text("Canvas/StreetPanel/Text"));
        // After an upgrade the button shows the cooldown in turns and is off.
        Assert.Equal("CD:" + tavern.time, Text(Street + "0/upBtn/Text"));
        Assert.Contains(Street + "0/upBtn [off]", Do("show " + Street + "0"));

        // tavern.time - 1 turns leave one turn of cooldown. The panel is opened again each time so
        // its values are read after the turns.
        Turns(tavern.time - 1);
        Do("click " + Main + "syjBtn");
        Assert.Equal("CD:1", Text(Street + "0/upBtn/Text"));
        Turns(1);
        Do("click " + Main + "syjBtn");
        Assert.Equal("+" + (income3 - income2), Text(Street + "0/upBtn/Text"));
        Assert.DoesNotContain("[off]", Do("show " + Street + "0"));
        // Every one of the tavern.time turns paid income2; for example, time 3 and income2 50 add
        // 150 to the gold left after both purchases.
        Assert.Equal((StartGold - tavern.build - up2 + tavern.time * income2).ToString(), Text(Main + "coinT"));
    }

    [Fact]
    public void ResearchSpendsPointsFromMazeExperience()
    {
        NewGame();
        Recruit(0);
        Dispatch();
        // Turns run one at a time, at most seven, until the first research point arrives.
        for (int i = 0; i < 7 && SelfData.nInstace.pointNumber == 0; i++)
        {
            Turns(1);
        }
        Do("click " + Main + "kjBtn");
        // The level reads 1 out of the "tech_initial" cap, and experience is shown against
        // techLevel[2].need, the need for the next level.
        Assert.Equal(L("1013") + ":1/" + (int)C_Other.nInstace.GetOther("tech_initial").number[0], Text(Science + "fzPanel/lvT"));
        Assert.Equal(L("1021") + ":" + SelfData.nInstace.exp + "/" + C_Tech.nInstace.techLevel[2].need, Text(Science + "fzPanel/expT"));
        Assert.Equal(L("1022") + ":1", Text(Science + "fzPanel/pointT"));
        Assert.Equal(C_Tech.nInstace.techBase[1].name, Text(Science + "nameT"));
        // The first tech has no prerequisite, so its need text is empty.
        Assert.Equal("", Text(Science + "xyT"));

        // Architecture needs Commerce: its upgrade button is hidden and the need shown in red.
        Do("click " + Science + "jcPanel/btn2");
        Assert.False(Shown(Science + "upBtn"));
        Assert.Contains("<color='red'>" + C_Tech.nInstace.techBase[1].name + ";", Text(Science + "xyT"));

        // Spends the single point on tech 1, whose effect is then expected in costBuf.
        Do("click " + Science + "jcPanel/btn1", "click " + Science + "upBtn");
        Assert.Equal(L("1022") + ":0", Text(Science + "fzPanel/pointT"));
        Assert.Equal(L("1013") + ":1/" + C_Tech.nInstace.techBase[1].max, Text(Science + "lvT"));
        Assert.Equal(C_Tech.nInstace.techBase[1].effect, SelfData.nInstace.costBuf);

        Do("click " + Science + "jcPanel/btn2");
        Assert.True(Shown(Science + "upBtn"));
        // With no point left, the upgrade is refused with the L("1069") toast and tech 2 stays at
        // 0.
        Do("click " + Science + "upBtn");
        Assert.Equal(L("1069"), Text("Canvas/PanelAnima/animaPanel/animaText"));
        Assert.Equal(L("1013") + ":0/" + C_Tech.nInstace.techBase[2].max, Text(Science + "lvT"));

        // zzBtn and cfBtn switch the tab: the shown panel and nameT change to the first tech of
        // that tab's table.
        Do("click " + Science + "zzBtn");
        Assert.True(Shown(Science + "zzPanel"));
        Assert.False(Shown(Science + "jcPanel"));
        Assert.Equal(C_Tech.nInstace.techDef[1].name, Text(Science + "nameT"));
        Do("click " + Science + "cfBtn");
        Assert.True(Shown(Science + "cfPanel"));
        Assert.Equal(C_Tech.nInstace.techMonster[1].name, Text(Science + "nameT"));

        // After a restart, the tech level and the spent points are read back from saved data.
        Scenes.Start("Game");
        Assert.Equal(1, TeachData.nInstace.GetTeach(1, 1).number);
        Assert.Equal(0, SelfData.nInstace.pointNumber);
    }

    [Fact]
    public void RacesRecruitForAPriceThatRisesWithRacesOwned()
    {
        NewGame();
        const string rows = "Canvas/RacePanel/Scroll2/itemParent2/";
        monster_batch first = C_Monster.nInstace.batchMonster[1];
        monster_batch second = C_Monster.nInstace.batchMonster[2];
        Do("click " + Main + "zzBtn");
        Assert.True(Shown("Canvas/RacePanel/Scroll2"));
        Assert.False(Shown("Canvas/RacePanel/Scroll1"));
        Assert.Equal(C_Monster.nInstace.itemMonster[1].name, Text(rows + "0/nameT"));
        // A race's price is its batch cost times costMonster indexed by the races owned plus one:
        // costMonster[1] with none owned, [2] after one and [3] after two.
        Assert.Equal((first.cost * C_Monster.nInstace.costMonster[1].cost).ToString(), Text(rows + "0/Button/conT"));
        Assert.Contains(rows + "2/Button [off]", Do("show " + rows + "2"));

        Do("click " + rows + "0/Button");
        Assert.Equal((StartGold - first.cost).ToString(), Text(Main + "coinT"));
        Assert.Equal(MonsterData.nInstace.GetAtt().ToString(), Text(Main + "attT"));
        // After recruiting, the rows shift: row 0 now holds race 2 and row 1 the next race, both
        // priced with costMonster[2].
        Assert.Equal(C_Monster.nInstace.itemMonster[2].name, Text(rows + "0/nameT"));
        Assert.Equal((first.cost * C_Monster.nInstace.costMonster[2].cost).ToString(), Text(rows + "0/Button/conT"));
        Assert.Equal((second.cost * C_Monster.nInstace.costMonster[2].cost).ToString(), Text(rows + "1/Button/conT"));

        Do("click " + rows + "0/Button");
        Assert.DoesNotContain("[off]", Do("show " + rows + "0"));
        Assert.Equal((second.cost * C_Monster.nInstace.costMonster[3].cost).ToString(), Text(rows + "0/Button/conT"));

        // yzmBtn switches to the owned tab, Scroll1, and hides the unowned one.
        Do("click Canvas/RacePanel/yzmBtn");
        Assert.True(Shown("Canvas/RacePanel/Scroll1"));
        Assert.False(Shown("Canvas/RacePanel/Scroll2"));
        Assert.Equal(C_Monster.nInstace.itemMonster[1].name, Text("Canvas/RacePanel/Scroll1/itemParent1/0/nameT"));
        Assert.Equal(first.breed + "/" + (int)C_Other.nInstace.GetOther("initial_number").number[0],
            Text("Canvas/RacePanel/Scroll1/itemParent1/1/numberT"));
        Assert.Equal(2, MonsterData.nInstace.monsterList.Count);

        // A race's timed effect (strength every few turns) grows with its talent layer.
        monster_item timed = C_Monster.nInstace.itemMonster[5];
        // Recruited directly, so no price is paid. With tfLayer 1 the assert expects twice
        // effect1[1]; for example, effect1 of [3, 10] gives +20 att after 3 turns.
        MonsterData.nInstace.RecruitMonster(timed);
        Monster(5).tfLayer = 1;
        long att = Monster(5).att;
        Turns((int)timed.effect1[0]);
        Assert.Equal(att + (int)(timed.effect1[1] * 2), Monster(5).att);
    }

    [Fact]
    public void ValueAddUnitWritesThousandsMillionsBillionsAndNegatives()
    {
        // Below 1000 the number is written whole, and k and m take one decimal.
        Assert.Equal("0", GameConfig.ValueAddUnit(0));
        Assert.Equal("999", GameConfig.ValueAddUnit(999));
        Assert.Equal("1.0k", GameConfig.ValueAddUnit(1000));
        Assert.Equal("1.5k", GameConfig.ValueAddUnit(1500));
        Assert.Equal("1.0m", GameConfig.ValueAddUnit(1000000));
        Assert.Equal("2.5m", GameConfig.ValueAddUnit(2500000));
        // The b unit drops trailing zeros, giving "1b" and "1.05b". 12345678901 shows 12.34b, so
        // the extra digits are cut, not rounded.
        Assert.Equal("1b", GameConfig.ValueAddUnit(1000000000));
        Assert.Equal("1.05b", GameConfig.ValueAddUnit(1050000000));
        Assert.Equal("12.34b", GameConfig.ValueAddUnit(12345678901));
        // Negatives keep the sign and use the same unit as the positive value.
        Assert.Equal("-999", GameConfig.ValueAddUnit(-999));
        Assert.Equal("-1.5k", GameConfig.ValueAddUnit(-1500));
        Assert.Equal("-1.05b", GameConfig.ValueAddUnit(-1050000000));
    }

    [Fact]
    public void StreetPriceCooldownAndMaxLevelFollowTheBuffs()
    {
        NewGame();
        // SetCost adds its argument to the gold, as the last test shows by passing the negated
        // balance to reach 0. Here it funds the whole climb.
        SelfData.nInstace.SetCost(10000);
        shop_item tavern = C_Shop.nInstace.shopItems[1];
        Do("click " + Main + "syjBtn", "click " + Street + "0/unlockBtn", "click " + Street + "0/upBtn");
        // Talent 2 shortens the cooldown by its effect per level; research 29 cuts the price.
        PackData.nInstace.AddTalentLevel(2);
        MonsterData.nInstace.SetBuff(0.05f, 29);
        Do("click " + Main + "syjBtn");
        // The talent effect is added to the base cooldown after a cast to int.
        int wait = tavern.time + (int)C_Talent.nInstace.talentItem[2].effect;
        Assert.Equal("CD:" + wait, Text(Street + "0/upBtn/Text"));
        int price = tavern.gold_cost * C_Shop.nInstace.shopLevel[3].cost;
        // 5% is cut from the price and truncated; for example, 999 loses 49 and costs 950.
        price -= (int)(price * 0.05f);
        Assert.Equal(price.ToString(), Text(Street + "0/upBtn/conT"));
        Turns(wait);
        long before = SelfData.nInstace.cost;
        Do("click " + Main + "syjBtn", "click " + Street + "0/upBtn");
        Assert.Equal(before - price, SelfData.nInstace.cost);

        // top is the level now held. The loop upgrades while shopLevel has a next level, so it
        // ends at the highest key.
        int top = 3;
        while (C_Shop.nInstace.shopLevel.ContainsKey(top + 1))
        {
            Turns(wait);
            Do("click " + Main + "syjBtn", "click " + Street + "0/upBtn");
            top++;
        }
        Turns(wait);
        Do("click " + Main + "syjBtn");
        Assert.Equal(top, ShopData.nInstace.GetLevel(1).level);
        // At the top level lvT reads MAX, the gain is +0 and the button is off.
        Assert.Equal(L("1013") + ":MAX", Text(Street + "0/lvT"));
        Assert.Equal("+0", Text(Street + "0/upBtn/Text"));
        Assert.Contains(Street + "0/upBtn [off]", Do("show " + Street + "0"));
    }

    [Fact]
    public void ResearchNeedsEveryPrerequisiteStopsAtMaxAndLevelsOncePerExperienceGain()
    {
        NewGame();
        // Ten points cover the five upgrades below, leaving the 5 checked later.
        SelfData.nInstace.SetPointNumber(10);
        Do("click " + Main + "kjBtn");
        // Three upgrades of tech 1 come before one of tech 2, because tech 2 needs tech 1.
        foreach (int id in new[] { 1, 1, 1, 2 })
        {
            Do("click " + Science + "jcPanel/btn" + id, "click " + Science + "upBtn");
        }
        // Commerce is at its max: the button stays but is off.
        Do("click " + Science + "jcPanel/btn1");
        Assert.Equal(L("1013") + ":3/3", Text(Science + "lvT"));
        Assert.Contains(Science + "upBtn [off]", Do("show " + Science + "upBtn"));
        // The three levels of tech 1 add up in costBuf, compared to four decimal places to allow
        // for float sums.
        Assert.Equal(3 * C_Tech.nInstace.techBase[1].effect, SelfData.nInstace.costBuf, 4);
        // Arcane Lore needs Architecture and Treasure Hunting; one of them is not enough.
        Do("click " + Science + "jcPanel/btn4");
        Assert.False(Shown(Science + "upBtn"));
        // Upgrading tech 3 gives tech 4 both of its prerequisites, and clicking btn4 again
        // refreshes the view.
        Do("click " + Science + "jcPanel/btn3", "click " + Science + "upBtn", "click " + Science + "jcPanel/btn4");
        Assert.True(Shown(Science + "upBtn"));
        Assert.Equal(L("1022") + ":5", Text(Science + "fzPanel/pointT"));

        // Experience is kept whole; each gain raises one level at most, up to tech_initial.
        int cap = (int)C_Other.nInstace.GetOther("tech_initial").number[0];
        // Raising experience to techLevel[3].need does not raise the level on that call. The next
        // call, even with 0, raises it to 2, so the level rises on the gain after the threshold is
        // reached.
        SelfData.nInstace.SetExp(C_Tech.nInstace.techLevel[3].need);
        Assert.Equal(1, SelfData.nInstace.nLevel);
        SelfData.nInstace.SetExp(0);
        Assert.Equal(2, SelfData.nInstace.nLevel);
        // cap + 3 gains of the last level's need are more calls than the climb needs, so the level
        // is shown to stop at cap.
        for (int i = 0; i < cap + 3; i++)
        {
            SelfData.nInstace.SetExp(C_Tech.nInstace.techLevel[cap + 1].need);
        }
        Assert.Equal(cap, SelfData.nInstace.nLevel);
        Assert.Equal(5 + cap, SelfData.nInstace.pointNumber);
        Do("click " + Main + "kjBtn");
        Assert.Equal(L("1013") + ":" + cap + "/" + cap, Text(Science + "fzPanel/lvT"));
    }

    [Fact]
    public void BuffsStackOnMonstersAndPlayerAndFireOnTheirTurns()
    {
        NewGame();
        MonsterData.nInstace.RecruitMonster(C_Monster.nInstace.itemMonster[1]);
        dMonster goblin = Monster(1);
        // A race layer applies first, then the player's layer on the result; each setter adds.
        MonsterData.nInstace.KingSetBuff(0.5f, 1, goblin);
        MonsterData.nInstace.SetBuff(0.05f, 3);
        MonsterData.nInstace.SetBuff(0.05f, 3);
        Assert.Equal(0.1f, SelfData.nInstace.attLayer, 4);
        // As a worked case, att 100 becomes 150 with the race layer, then adds the truncated 10%,
        // 15, for 165.
        float one = goblin.att * 1.5f;
        one += (long)(one * 0.1f);
        Assert.Equal((long)one, MonsterData.nInstace.GetOneAtt(goblin));
        Do("click " + Main + "zzBtn", "click Canvas/RacePanel/yzmBtn");
        // The panel shows the two layers summed as one percent: 50 + 10 = 60.
        Assert.Equal(goblin.att + " <color=green>+60%</color>", Text("Canvas/RacePanel/Scroll1/itemParent1/0/attT"));
        Do("click Canvas/RacePanel/CloseBtn");

        // The dragon's own effect fires every effect1[0] turns after it joined, not on joining;
        // a commander's timed skill fires every effect[0] turns.
        monster_item dragon = C_Monster.nInstace.itemMonster[5];
        MonsterData.nInstace.RecruitMonster(dragon);
        // zmTime is set to the current turn, so the commander's period is counted from now.
        dSuperio king = new dSuperio { id = 1, ident = 1, zmTime = SelfData.nInstace.nTime };
        king.batch.Add(6);
        SuperioData.nInstace.UpdateSuperio(king);
        superior_skill skill = C_Superior.nInstace.superiorSkill[6];
        long att = Monster(5).att;
        int every = (int)dragon.effect1[0];
        int period = (int)skill.effect[0];
        // Runs until the dragon has fired twice and the skill at least once. day / every is
        // integer division, giving the count of whole periods, so it stays 0 below every and the
        // effect does not fire on joining.
        for (int day = 1; day <= System.Math.Max(2 * every, period); day++)
        {
            Turns(1);
            Assert.Equal(att + day / every * (int)dragon.effect1[1], Monster(5).att);
            Assert.Equal(0.1f + day / period * skill.effect[1], SelfData.nInstace.attLayer, 4);
        }

        // The weapon-drop buff adds to the chance: at +100% a maze team finds a weapon every turn.
        SelfData.nInstace.SetZBBuf(1);
        // Dispatch sends a team after the buff is set, and the weapon count is taken only after
        // dispatch, so only turn drops are counted.
        Dispatch();
        int weapons = PackData.nInstace.equipList.Count;
        Turns(2);
        Assert.Equal(weapons + 2, PackData.nInstace.equipList.Count);
    }

    [Fact]
    public void BreedingAddsBonusesAndStopsAtTheCap()
    {
        NewGame();
        MonsterData.nInstace.RecruitMonster(C_Monster.nInstace.itemMonster[1]);
        MonsterData.nInstace.RecruitMonster(C_Monster.nInstace.itemMonster[2]);
        int breed = C_Monster.nInstace.batchMonster[1].breed;
        int own = (int)C_Monster.nInstace.itemMonster[1].effect1[1];
        Turns(1);
        // After one turn each race has its starting breed plus breed bred, and race 1 also adds
        // its own effect1[1].
        Assert.Equal(breed + breed + own, Monster(1).number);
        Assert.Equal(breed + breed, Monster(2).number);

        // Race bonus, then the player's speed, each cut to a whole number.
        MonsterData.nInstace.KingSetBuff(0.2f, 24, Monster(1));
        MonsterData.nInstace.SetBuff(0.5f, 22);
        // As a worked case, breed 10 and own 5 give 15; the race bonus adds 3 for 18, and the
        // player's speed adds 9 for 27.
        int goblin = breed + own;
        goblin += (int)(goblin * 0.2f);
        goblin += (int)(goblin * 0.5f);
        int before = Monster(1).number;
        Turns(1);
        Assert.Equal(before + goblin, Monster(1).number);
        // Race 2 gets only the player's 50%: breed + breed + breed + the truncated half of breed.
        Assert.Equal(breed + breed + breed + (int)(breed * 0.5f), Monster(2).number);

        int cap = (int)C_Other.nInstace.GetOther("initial_number").number[0];
        // Three more turns run race 1 into the "initial_number" cap, where it stops.
        Turns(3);
        Assert.Equal(cap, Monster(1).number);
        // The id 11 race buff raises the cap by its truncated 20%, and the owned tab shows the
        // number against the raised cap.
        MonsterData.nInstace.KingSetBuff(0.2f, 11, Monster(1));
        Turns(1);
        Assert.Equal(cap + (int)(cap * 0.2f), Monster(1).number);
        Do("click " + Main + "zzBtn", "click Canvas/RacePanel/yzmBtn");
        Assert.Equal(Monster(1).number + "/" + Monster(1).number, Text("Canvas/RacePanel/Scroll1/itemParent1/0/numberT"));
    }

    [Fact]
    public void TooLittleGoldRefusesAndSkipsTraining()
    {
        NewGame();
        // L("1040") is expected for every refusal: street, race and training slot.
        string refused = L("1040");
        Assert.Equal(refused, Toast("click " + Main + "syjBtn", "click " + Street + "3/unlockBtn"));
        // A refused unlock leaves the gold, the level and isUnlock unchanged.
        Assert.Equal(StartGold.ToString(), Text(Main + "coinT"));
        Assert.Equal(L("1013") + ":0", Text(Street + "3/lvT"));
        Assert.Equal(0, ShopData.nInstace.GetLevel(4).isUnlock);
        Do("click Canvas/StreetPanel/CloseBtn");

        Recruit(0);
        Recruit(0);
        // A third race is refused, and the owned count stays at 2.
        Assert.Equal(refused, Toast("click " + Main + "zzBtn", "click Canvas/RacePanel/Scroll2/itemParent2/0/Button"));
        Assert.Equal(2, MonsterData.nInstace.monsterList.Count);
        Do("click Canvas/RacePanel/CloseBtn");

        const string slot = "Canvas/TrainPanel/itemParent/slot";
        Do("click " + Main + "xlcBtn", "click " + slot + "0/zzBtn");
        // Slot 0 takes the gold, but slot 1 is refused and shows L("1035").
        Assert.Equal(refused, Toast("click " + slot + "1/zzBtn"));
        Assert.Equal(L("1035"), Text(slot + "1/attT"));
        Do("click " + slot + "0/zzBtn", "click Canvas/RaceListPanel/itemParent/0/upBtn", "click Canvas/TrainPanel/CloseBtn");
        // Gold short of the training cost: the turn skips the slot and takes nothing.
        SelfData.nInstace.SetCost(-(int)SelfData.nInstace.cost);
        long att = Monster(1).att;
        Turns(1);
        // With no street open there is no income, so the gold stays 0 and the trained race's
        // attack is unchanged.
        Assert.Equal("0", Text(Main + "coinT"));
        Assert.Equal(att, Monster(1).att);
    }
}

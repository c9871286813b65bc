// The maze, training, commanders, bag, shop, statistics and battle played by clicks, and the
// rules they rest on: maze, training and talent costs and levels, battle losses, rewards and
// clearance, the weighted item draw, the bag's amount clamping, too few diamonds.
using System.Collections.Generic;
using Xunit;

public class ArmyTests : Play
{
    /// <summary>
    /// Panel paths are prefixes joined to child names in the commands, so a renamed object in the
    /// scene only needs its path changed here.
    /// </summary>
    const string Main = "Canvas/MainPanel/";
    const string Maze = "Canvas/MazePanel/";
    const string Row0 = "Canvas/MazePanel/pqScroll/pqParent/0/";
    const string Train = "Canvas/TrainPanel/itemParent/slot";
    const string King = "Canvas/KingPanel/";
    const string Bag = "Canvas/KnapsackPanel/";
    const string Shop = "Canvas/ShopPanel/";
    const string Battle = "Canvas/BattlePanel/";
    const string Toast = "Canvas/PanelAnima/animaPanel/animaText";

    /// <summary>
    /// Expected strings are built from the same language lookup the game uses, so the asserts hold
    /// whatever language is loaded.
    /// </summary>
    static string T(string key)
    {
        return LanguageControy.GetTxt(key);
    }

    /// <summary>
    /// Runs player commands that must all go through: no throw, no click on a hidden or disabled button.
    /// </summary>
    static void Ok(params string[] lines)
    {
        // Do returns the command log as one string; failures show up as these markers in it rather
        // than as thrown exceptions, so each marker must be checked for.
        string output = Do(lines);
        Assert.DoesNotContain("exception:", output);
        Assert.DoesNotContain("is hidden", output);
        Assert.DoesNotContain("no object at", output);
    }

    /// <summary>
    /// Whether the object at path is off itself (Text reads a text below a hidden parent too).
    /// </summary>
    static bool Hidden(string path)
    {
        // The whole trimmed output must equal the hidden message, so a hidden child reported under
        // some other path does not count.
        return Do("show " + path).Trim() == path + " is hidden";
    }

    /// <summary>
    /// The toast's text while it is shown, else null.
    /// </summary>
    static string Toasted()
    {
        // The panel is checked first because Text still returns the last toast string after the
        // panel has been hidden.
        return Hidden("Canvas/PanelAnima/animaPanel") ? null : Text(Toast);
    }

    /// <summary>
    /// Unlike Hidden, this looks for the [off] marker anywhere in the output, so an object can be
    /// shown and still be off.
    /// </summary>
    static bool Off(string path)
    {
        return Do("show " + path).Contains(path + " [off]");
    }

    static long Gold
    {
        // Read from the on-screen coin label, so it reflects what the player sees; long.Parse
        // throws if the label is not a plain number.
        get { return long.Parse(Text(Main + "coinT")); }
    }

    /// <summary>
    /// Recruits the first race the Races panel offers, count times.
    /// </summary>
    static void Recruit(int count = 1)
    {
        // The panel is opened once and its first entry clicked count times, then closed, so every
        // call leaves the main panel in front.
        Ok("click " + Main + "zzBtn");
        for (int i = 0; i < count; i++)
        {
            Ok("click Canvas/RacePanel/Scroll2/itemParent2/0/Button");
        }
        Ok("click Canvas/RacePanel/CloseBtn");
    }

    static void Turns(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Each click advances one turn; tests that count gold or strength per turn rely on one
            // click being one turn.
            Ok("click " + Main + "NextTimeBtn");
        }
    }

    /// <summary>
    /// In the open Commanders panel: skips the cooldown by an ad, then takes the commander offered.
    /// </summary>
    static void NextCommander()
    {
        // The first click plus Yes accepts the ad. The second click takes the commander, and its
        // tip must be closed and given a second to go before the panel can be clicked again.
        Ok("click " + King + "adBtn");
        Yes();
        Ok("click " + King + "adBtn", "click Canvas/TipsPanel/onePanel/CloseBtn", "wait 1");
    }

    static void Fight()
    {
        // The three-second wait lets the battle run its course; before it ends the result panels
        // are still hidden.
        Ok("click " + Battle + "StarPanel/StarY_Btn", "wait 3");
    }

    /// <summary>
    /// Gives every owned race the per-unit strength that makes the army's power total.
    /// </summary>
    static void ArmyPower(long total)
    {
        // Head count across all owned races; with no units the division below throws
        // DivideByZeroException, so a recruit must come first.
        int units = 0;
        foreach (dMonster m in MonsterData.nInstace.monsterList.Values)
        {
            units += m.number;
        }
        foreach (dMonster m in MonsterData.nInstace.monsterList.Values)
        {
            // SetAtt is given the gap between the target per-unit value and the race's current
            // att. Integer division truncates: total 1005 over 10 units gives 100 each, so power
            // can fall a little short of total.
            MonsterData.nInstace.SetAtt(m.id, (int)(total / units - m.att));
        }
    }

    [Fact]
    public void MazeUpgradesAndDispatchesMonsterAndCommander()
    {
        NewGame();
        Recruit();
        Ok("click " + Main + "mwBtn");
        NextCommander();
        Ok("click " + King + "CloseBtn");
        // Captured before the maze opens: the dispatched row must show the race's base strength
        // and the commander's name.
        string strength = C_Monster.nInstace.batchMonster[1].strength.ToString();
        string commander = C_Superior.nInstace.superiorItem[SuperioData.nInstace.dSuperioList[1].id].name;
        long gold = Gold;
        Ok("click " + Main + "mgBtn", "click " + Maze + "sjScroll/sjParent/0/upBtn");
        // Going from level 1 to 2 costs the entry for level 1, the level being left, not the one
        // reached.
        Assert.Equal(gold - C_maze.nInstace.mazeItem[1][1].cost, Gold);
        Assert.Equal(T("1013") + ":2/" + C_maze.nInstace.mazeItem[1].Count, Text(Maze + "sjScroll/sjParent/0/lvT"));
        // The button now shows the next step's price, the level 2 entry.
        Assert.Equal(C_maze.nInstace.mazeItem[1][2].cost.ToString(), Text(Maze + "sjScroll/sjParent/0/upBtn/conT"));

        Ok("click " + Maze + "dispatchBtn");
        // The dispatch rows follow the maze level: the row at index 1 carries the level 2 effect
        // as its number.
        Assert.Equal(T("1058") + (int)C_maze.nInstace.mazeItem[1][2].effect, Text(Maze + "pqScroll/pqParent/1/numberT"));
        Ok("click " + Row0 + "zzBtn");
        Assert.Equal(C_Monster.nInstace.itemMonster[1].name, Text("Canvas/RaceListPanel/itemParent/0/nameT"));
        Ok("click Canvas/RaceListPanel/itemParent/0/upBtn");
        Assert.True(Hidden("Canvas/RaceListPanel"));
        // The row shows the monster's strength as soon as it is picked, together with an estimate
        // label.
        Assert.Equal(strength, Text(Row0 + "attT"));
        Assert.Equal(C_Monster.nInstace.itemMonster[1].name, Text(Row0 + "nameT"));
        Assert.StartsWith(T("1021") + ":", Text(Row0 + "estimateT"));
        Ok("click " + Row0 + "mwBtn");
        Assert.Equal(commander, Text("Canvas/KingListPanel/itemParent/0/nameT"));
        Ok("click Canvas/KingListPanel/itemParent/0/upBtn");
        Assert.Equal(commander, Text(Row0 + "captainT"));

        // A monster or commander busy in one row is not offered to another.
        Ok("click " + Maze + "pqScroll/pqParent/1/zzBtn");
        // Entry 0 is hidden because its race already serves row 0; commanders follow the same
        // rule.
        Assert.True(Hidden("Canvas/RaceListPanel/itemParent/0"));
        Ok("click Canvas/RaceListPanel/CloseBtn", "click " + Maze + "pqScroll/pqParent/1/mwBtn");
        Assert.True(Hidden("Canvas/KingListPanel/itemParent/0"));
        Ok("click Canvas/KingListPanel/CloseBtn");

        // The rows are kept; picking the row's own monster again clears it.
        Scenes.Start("Game");
        Ok("click " + Main + "mgBtn", "click " + Maze + "dispatchBtn");
        Assert.Equal(strength, Text(Row0 + "attT"));
        Assert.Equal(commander, Text(Row0 + "captainT"));
        Ok("click " + Row0 + "zzBtn");
        // For the row's own monster the list button reads key 1099, and picking it clears the row
        // instead of assigning it again.
        Assert.Equal(T("1099"), Text("Canvas/RaceListPanel/itemParent/0/upBtn/Text"));
        Ok("click Canvas/RaceListPanel/itemParent/0/upBtn");
        Assert.Equal("", Text(Row0 + "attT"));
        Assert.False(Hidden(Row0 + "zzBtn/Image"));
        // A monster id of 0 marks an empty row in the saved data.
        Assert.Equal(0, MazeData.nInstace.GetRanks(0).monsterID);
    }

    [Fact]
    public void MazeUpgradeCostsTheCurrentLevelUpToMaxAndNeedsTheGold()
    {
        NewGame();
        Dictionary<int, maze_item> rows = C_maze.nInstace.mazeItem[1];
        long gold = Gold;
        // Upgrading the fourth maze first drains gold below the first maze's level 1 price, which
        // the next assert checks as a precondition.
        Ok("click " + Main + "mgBtn", "click " + Maze + "sjScroll/sjParent/3/upBtn");
        gold -= C_maze.nInstace.mazeItem[4][1].cost;
        Assert.True(gold < rows[1].cost);
        Ok("click " + Maze + "sjScroll/sjParent/0/upBtn");
        // A refused upgrade shows the toast, takes no gold and leaves the level at 1.
        Assert.Equal(T("1040"), Toasted());
        Assert.Equal(gold, Gold);
        Assert.Equal(1, MazeData.nInstace.GetLevel(1));

        // SetCost is given a change, here exactly the two upgrade prices, so after both upgrades
        // gold is back where it was.
        SelfData.nInstace.SetCost(rows[1].cost + rows[2].cost);
        Ok("click " + Maze + "sjScroll/sjParent/0/upBtn", "click " + Maze + "sjScroll/sjParent/0/upBtn");
        Assert.Equal(gold, Gold);
        // Two upgrades take it from level 1 to 3, the top one: MAX replaces the count and the
        // button hides.
        Assert.Equal(T("1013") + ":MAX", Text(Maze + "sjScroll/sjParent/0/lvT"));
        Assert.True(Hidden(Maze + "sjScroll/sjParent/0/upBtn"));
        Ok("click " + Maze + "dispatchBtn");
        // The last dispatch row sits at index effect − 1 and is labelled with effect; for effect 3
        // the label is on row 2.
        Assert.Equal(T("1058") + (int)rows[3].effect, Text(Maze + "pqScroll/pqParent/" + ((int)rows[3].effect - 1) + "/numberT"));
    }

    [Fact]
    public void TrainingUnlocksSlotTrainsMonsterForItsCost()
    {
        NewGame();
        Recruit();
        long gold = Gold;
        Ok("click " + Main + "xlcBtn");
        // A locked slot shows key 1035 and its unlock price, field[1].
        Assert.Equal(T("1035"), Text(Train + "0/attT"));
        Assert.Equal(T("1036") + C_Training.nInstace.field[1], Text(Train + "0/addT"));
        // The first click only unlocks, paying field[1]; a second click opens the race list.
        Ok("click " + Train + "0/zzBtn");
        Assert.Equal(gold - C_Training.nInstace.field[1], Gold);
        Ok("click " + Train + "0/zzBtn", "click Canvas/RaceListPanel/itemParent/0/upBtn");
        // Training is priced by head count; 5 is taken as the army right after one recruit.
        int cost = C_Training.nInstace.GetCost(5);
        int gain = C_Monster.nInstace.batchMonster[1].strength;
        Assert.Equal(T("1095") + ":-" + cost + T("1015"), Text(Train + "0/attT"));
        Assert.Equal(T("1025") + ":+" + gain + T("1015"), Text(Train + "0/addT"));

        gold = Gold;
        long att = MonsterData.nInstace.monsterList[1].att;
        Ok("click Canvas/TrainPanel/CloseBtn");
        Turns(1);
        // Nothing is charged or gained while the slot is set; both happen on the next turn.
        Assert.Equal(gold - cost, Gold);
        Assert.Equal(att + gain, MonsterData.nInstace.monsterList[1].att);
    }

    [Fact]
    public void TrainingRefusesUnlockWithoutGoldChargesByHeadcountAndSkipsWhenShort()
    {
        NewGame();
        Recruit();
        // Slot 1 is unlocked first, and after paying for it gold no longer covers slot 2, so that
        // click gets the refusal toast.
        Ok("click " + Main + "xlcBtn", "click " + Train + "1/zzBtn", "click " + Train + "2/zzBtn");
        Assert.Equal(T("1040"), Toasted());
        Assert.Equal(T("1035"), Text(Train + "2/attT"));
        Assert.Equal(T("1035"), Text(Train + "0/attT"));
        Ok("click " + Train + "1/zzBtn", "click Canvas/RaceListPanel/itemParent/0/upBtn", "click Canvas/TrainPanel/CloseBtn");

        // The cost follows the head count after breeding: each turn pays for the army it has then.
        long gold = Gold;
        long paid = 0;
        for (int i = 0; i < 3; i++)
        {
            Turns(1);
            // The count is read after the turn, so it matches the head count that turn paid for.
            paid += C_Training.nInstace.GetCost(MonsterData.nInstace.monsterList[1].number);
        }
        // Breeding has grown the army, so the price now exceeds the starting 5-unit price.
        Assert.True(C_Training.nInstace.GetCost(MonsterData.nInstace.monsterList[1].number) > C_Training.nInstace.GetCost(5));
        Assert.Equal(gold - paid, Gold);
        Ok("click " + Main + "xlcBtn");
        Assert.Equal(T("1095") + ":-" + C_Training.nInstace.GetCost(MonsterData.nInstace.monsterList[1].number) + T("1015"), Text(Train + "1/attT"));

        // Short of gold, the slot is skipped: nothing paid, nothing gained.
        Ok("click Canvas/TrainPanel/CloseBtn");
        // Gold is brought to exactly 1, below the training price, so the slot must be skipped.
        SelfData.nInstace.SetCost(1 - (int)Gold);
        long att = MonsterData.nInstace.monsterList[1].att;
        Turns(1);
        Assert.Equal(1, Gold);
        Assert.Equal(att, MonsterData.nInstace.monsterList[1].att);

        // Picking the slot's own monster again empties the slot.
        Ok("click " + Main + "xlcBtn", "click " + Train + "1/zzBtn", "click Canvas/RaceListPanel/itemParent/0/upBtn");
        Assert.Equal("", Text(Train + "1/attT"));
        // Clearing the slot writes monster id 0 to its saved entry.
        Assert.Equal(0, TrainData.nInstace.trainList[1].monsterID);
    }

    [Fact]
    public void CommandersFirstFreeThenByAdWithCooldownUpToCapAndEquipWeapon()
    {
        NewGame();
        // With no monsters owned, the ad button only shows tip 1105 and gives no commander.
        Ok("click " + Main + "mwBtn", "click " + King + "adBtn");
        Assert.Equal(T("1105"), Text("Canvas/TipsPanel/onePanel/Body"));
        Ok("click Canvas/TipsPanel/onePanel/CloseBtn", "wait 1", "click " + King + "CloseBtn");
        Recruit();
        // Both values are read as the first number of their C_Other entries: the cooldown in turns
        // and the commander cap.
        int cd = (int)C_Other.nInstace.GetOther("devil_cd").number[0];
        string cap = C_Other.nInstace.GetOther("initial_devil").number[0].ToString();
        Ok("click " + Main + "mwBtn");
        Assert.Equal(T("1026") + "0/" + cap, Text(King + "Text"));
        Assert.Equal("CD:" + cd, Text(King + "adBtn/Text"));
        Ok("click " + King + "adBtn");
        Yes();
        // After the ad the button reads key 1044 and the next click hands out a commander.
        Assert.Equal(T("1044"), Text(King + "adBtn/Text"));
        Ok("click " + King + "adBtn");
        string name = C_Superior.nInstace.superiorItem[SuperioData.nInstace.dSuperioList[1].id].name;
        // The expected text uses "\\n", a backslash followed by n, not a line break, matching what
        // the label holds.
        Assert.StartsWith(name + "\\n", Text("Canvas/TipsPanel/onePanel/Body"));
        Ok("click Canvas/TipsPanel/onePanel/CloseBtn", "wait 1");
        Assert.Equal(name, Text(King + "itemParent/0/nameT"));
        // Taking a commander restarts the countdown at the full cooldown.
        Assert.Equal("CD:" + cd, Text(King + "adBtn/Text"));
        Ok("click " + King + "CloseBtn");
        Turns(1);
        Ok("click " + Main + "mwBtn");
        // One turn takes one off the countdown.
        Assert.Equal("CD:" + (cd - 1), Text(King + "adBtn/Text"));

        Ok("click " + King + "adBtn");
        Yes();
        // An ad watched during the cooldown gives the combined 1044-1102 text, and the commander
        // can be taken at once.
        Assert.Equal(T("1044") + "-" + T("1102"), Text(King + "adBtn/Text"));
        Ok("click " + King + "adBtn", "click Canvas/TipsPanel/onePanel/CloseBtn", "wait 1");
        NextCommander();
        Assert.Equal(T("1026") + cap + "/" + cap, Text(King + "Text"));
        Assert.Equal("MAX", Text(King + "adBtn/Text"));
        // At the cap the label reads MAX and the button is off, not hidden.
        Assert.True(Off(King + "adBtn"));
        // A Demon Pact at the cap is given back, with the toast in the player's language.
        PackData.nInstace.SetNumber(new dPack { id = 7, number = 1 });
        // The bag's row for item 7 is found by the item's position among packList keys, so the bag
        // lists rows in key order.
        string pact = Bag + "djScroll/djParent/" + new List<int>(PackData.nInstace.packList.Keys).IndexOf(7) + "/Btn";
        Ok("click " + King + "CloseBtn", "click " + Main + "bbBtn", "click " + pact);
        Assert.Equal(T("2003"), Toasted());
        Ok("click " + Bag + "CloseBtn", "click " + Main + "mwBtn");

        // A weapon from the bag goes to one commander and adds to his race.
        PackData.nInstace.SetAddEquip(1);
        dEquip weapon = PackData.nInstace.equipList[1];
        dMonster race = MonsterData.nInstace.monsterList[C_Superior.nInstace.superiorItem[SuperioData.nInstace.dSuperioList[1].id].race];
        // The race's layer before any weapon, so the weapon's share can be checked exactly.
        float layer = race.zlLayer;
        Ok("click " + King + "itemParent/0/zbBtn");
        Assert.Equal(C_maze.nInstace.mazeWeapon[1].name, Text("Canvas/EquipPanel/itemParent/0/nameT"));
        Ok("click Canvas/EquipPanel/itemParent/0/upBtn");
        // The percentage is cut by the int cast: a stat of 0.157 shows as +15%.
        Assert.EndsWith("  +" + (int)(weapon.stat * 100) + "%", Text(King + "itemParent/0/descT"));
        // Floats are compared to 4 decimal places to absorb rounding in the added stat.
        Assert.Equal(layer + weapon.stat, race.zlLayer, 4);
        Ok("click " + King + "itemParent/1/zbBtn");
        // The weapon already on commander 0 is not offered to commander 1.
        Assert.True(Hidden("Canvas/EquipPanel/itemParent/0"));
        // A swap takes the old weapon's own stats off before the new one's go on.
        PackData.nInstace.SetAddEquip(1);
        Ok("click Canvas/EquipPanel/CloseBtn", "click " + King + "itemParent/0/zbBtn", "click Canvas/EquipPanel/itemParent/0/upBtn");
        // After the swap the layer is base plus the new stat only; had the old stat stayed, both
        // would show in the sum.
        Assert.Equal(layer + PackData.nInstace.equipList[2].stat, race.zlLayer, 4);
    }

    [Fact]
    public void BagUsesItemsOnSelfShopAndMonsterAndListsEquipment()
    {
        NewGame();
        Recruit();
        // Unlocking the first street slot builds shop 1, which the shop item needs as a target.
        Ok("click " + Main + "syjBtn", "click Canvas/StreetPanel/itemParent/0/unlockBtn", "click Canvas/StreetPanel/CloseBtn");
        foreach (int id in new[] { 2, 4, 5 })
        {
            // Items 2, 4 and 5 get three each; the bag lists them in that order, rows 0, 1 and 2.
            PackData.nInstace.SetNumber(new dPack { id = id, number = 3 });
        }
        PackData.nInstace.SetAddEquip(2);
        Ok("click " + Main + "bbBtn");
        Assert.True(Off(Bag + "djBtn"));
        Assert.Equal(C_pack.nInstace.itemPack[5].name, Text(Bag + "djScroll/djParent/2/nameT"));
        Assert.Equal(T("1026") + ":3", Text(Bag + "djScroll/djParent/2/numberT"));

        // On yourself, as many as typed.
        int points = SelfData.nInstace.pointNumber;
        // The typed amount is used in one click: two points gained and the stack falls from 3 to
        // 1.
        Ok("type " + Bag + "djScroll/djParent/2/Btn/InputNumber 2", "click " + Bag + "djScroll/djParent/2/Btn");
        Assert.Equal(points + 2, SelfData.nInstace.pointNumber);
        Assert.Equal(T("1026") + ":1", Text(Bag + "djScroll/djParent/2/numberT"));

        // On a shop: the list offers the built shop, the box raises it a level.
        Assert.True(Hidden(Bag + "djScroll/djParent/1/Btn/InputNumber"));
        Ok("click " + Bag + "djScroll/djParent/1/Btn");
        Assert.Equal(T("1012") + ":" + C_Shop.nInstace.shopItems[1].name, Text(Bag + "shopListPanel/shopItemParent/0/nameT"));
        Ok("click " + Bag + "shopListPanel/shopItemParent/0/upBtn");
        Assert.Equal(2, ShopData.nInstace.GetLevel(1).level);
        // Raising the shop uses item_cost items from the stack, not one.
        Assert.Equal(3 - C_Shop.nInstace.shopItems[1].item_cost, PackData.nInstace.packList[4].number);

        // On a monster: the list offers the owned race, the potion adds its base strength.
        long att = MonsterData.nInstace.monsterList[1].att;
        Ok("click " + Bag + "djScroll/djParent/0/Btn");
        Assert.Equal(C_Monster.nInstace.itemMonster[1].name, Text(Bag + "mwListPanel/itemParent/0/nameT"));
        Ok("click " + Bag + "mwListPanel/itemParent/0/Button");
        Assert.True(Hidden(Bag + "mwListPanel"));
        // The potion adds the race's base strength from the config, not a fixed number.
        Assert.Equal(att + C_Monster.nInstace.batchMonster[1].strength, MonsterData.nInstace.monsterList[1].att);
        Assert.Equal(T("1026") + ":2", Text(Bag + "djScroll/djParent/0/numberT"));

        Ok("click " + Bag + "zbBtn");
        Assert.True(Hidden(Bag + "djScroll"));
        Assert.Equal(C_maze.nInstace.mazeWeapon[2].name, Text(Bag + "zbScroll/zbParent/0/nameT"));
        // The equipment tab replaces the item list and shows the stat as a truncated percentage.
        Assert.Equal(T("1056") + ":" + (int)(PackData.nInstace.equipList[1].stat * 100) + "%", Text(Bag + "zbScroll/zbParent/0/attT"));
    }

    [Fact]
    public void BagAmountClampsToTheStack()
    {
        NewGame();
        PackData.nInstace.SetNumber(new dPack { id = 5, number = 3 });
        Ok("click " + Main + "bbBtn");
        string input = Bag + "djScroll/djParent/0/Btn/InputNumber";
        // The box starts at 1, and typed values are clamped into 1..stack: 99 becomes 3, −4
        // becomes 1, 2 is kept.
        Assert.Equal("1", Text(input));
        Ok("type " + input + " 99");
        Assert.Equal("3", Text(input));
        Ok("type " + input + " -4");
        Assert.Equal("1", Text(input));
        Ok("type " + input + " 2");
        Assert.Equal("2", Text(input));
    }

    [Fact]
    public void ShopOpensAfterARunSellsItemsAndTalentsForDiamonds()
    {
        NewGame();
        // In a first run the diamond shop button is off; it comes on only after a run has ended.
        Assert.True(Off(Main + "tfBtn"));
        // Giving up from the statistics panel ends the run, which counts as the finished run.
        Ok("click " + Main + "tjBtn", "click Canvas/StatisticsPanel/fGameBtn");
        Yes();
        Ok("click " + Battle + "failPanel/OverBtn");
        NewGame();
        Assert.False(Off(Main + "tfBtn"));
        // The ad button grants AD_diamand diamonds, the only diamonds at this point.
        Ok("click " + Main + "AddMonsterBtn");
        Yes();
        int diamonds = (int)C_Other.nInstace.GetOther("AD_diamand").number[0];
        Ok("click " + Main + "tfBtn");
        Assert.Equal(diamonds.ToString(), Text(Shop + "MasonryT"));
        Assert.True(Off(Shop + "talentBtn"));

        pack_item item = C_pack.nInstace.itemPack[1];
        // Buying one item takes its price, counts 1 against its limit and puts one in the bag.
        Ok("click " + Shop + "shopBtn", "click " + Shop + "nShopPanel/itemParent1/0/Button");
        diamonds -= item.price;
        Assert.Equal(diamonds.ToString(), Text(Shop + "MasonryT"));
        Assert.Equal(T("1026") + "1/" + item.limit, Text(Shop + "nShopPanel/itemParent1/0/numberT"));
        Assert.Equal(1, PackData.nInstace.packList[1].number);

        // Talent rows sit at id − 1, so talent 10 is row 9; likewise talent 7 is row 6.
        talent_item talent = C_Talent.nInstace.talentItem[10];
        Ok("click " + Shop + "talentBtn", "click " + Shop + "nTalentPanel/itemParent2/9/Button");
        Assert.Equal((diamonds - talent.cost).ToString(), Text(Shop + "MasonryT"));
        Assert.Equal(T("1013") + "1/" + talent.maxLevel, Text(Shop + "nTalentPanel/itemParent2/9/lvT"));
        // The price grows with the level: at level 1 the next costs 2 × cost, e.g. 20 for a cost
        // of 10.
        Assert.Equal((2 * talent.cost).ToString(), Text(Shop + "nTalentPanel/itemParent2/9/Button/conT"));
    }

    [Fact]
    public void ShopKeepsLimitsTalentCostsAndRefusesTooFewDiamonds()
    {
        NewGame();
        Recruit();
        // Counting a finished run turns the shop on without playing one through.
        SelfData.nInstace.SetPlayNumber();
        talent_item lord = C_Talent.nInstace.talentItem[7];
        talent_item gold = C_Talent.nInstace.talentItem[10];
        pack_item scroll = C_pack.nInstace.itemPack[5];
        // Diamonds are set to exactly cover talent 7 once, talent 10 twice (cost + 2 × cost) and
        // limit − 1 scrolls, so the balance ends at 0.
        SelfData.nInstace.SetMasonry(lord.cost + gold.cost * 3 + scroll.price * (scroll.limit - 1));
        Ok("click " + Main + "tfBtn", "click " + Shop + "nTalentPanel/itemParent2/6/Button");
        Assert.Equal(T("1013") + "1/1", Text(Shop + "nTalentPanel/itemParent2/6/lvT"));
        // Talent 7 reaches its maximum at level 1, and its button hides.
        Assert.True(Hidden(Shop + "nTalentPanel/itemParent2/6/Button"));
        Ok("click " + Shop + "nTalentPanel/itemParent2/9/Button", "click " + Shop + "nTalentPanel/itemParent2/9/Button");
        Assert.Equal(2, PackData.nInstace.GetTalentLevel(10));
        Assert.Equal((3 * gold.cost).ToString(), Text(Shop + "nTalentPanel/itemParent2/9/Button/conT"));
        Ok("click " + Shop + "shopBtn");
        for (int i = 1; i < scroll.limit; i++)
        {
            Ok("click " + Shop + "nShopPanel/itemParent1/3/Button");
        }
        Assert.Equal("0", Text(Shop + "MasonryT"));
        Ok("click " + Shop + "nShopPanel/itemParent1/3/Button");
        Assert.Equal(T("1041"), Toasted());
        // The refused purchase adds nothing to the bought count.
        Assert.Equal(scroll.limit - 1, PackData.nInstace.packList[5].buyNumber);
        // The wait lets the first toast go, so the talent refusal is seen as a new toast.
        Ok("wait 3", "click " + Shop + "talentBtn", "click " + Shop + "nTalentPanel/itemParent2/9/Button");
        Assert.Equal(T("1041"), Toasted());
        Assert.Equal(2, PackData.nInstace.GetTalentLevel(10));
        SelfData.nInstace.SetMasonry(scroll.price);
        Ok("click " + Shop + "CloseBtn", "click " + Main + "tfBtn", "click " + Shop + "shopBtn", "click " + Shop + "nShopPanel/itemParent1/3/Button");
        Assert.Equal(T("1026") + scroll.limit + "/" + scroll.limit, Text(Shop + "nShopPanel/itemParent1/3/numberT"));
        // The buy that reaches the limit turns the button off.
        Assert.True(Off(Shop + "nShopPanel/itemParent1/3/Button"));

        // Talent 7: the first commander comes without waiting for the cooldown.
        Ok("click " + Shop + "CloseBtn", "click " + Main + "mwBtn");
        Assert.Equal(T("1044"), Text(King + "adBtn/Text"));
    }

    [Fact]
    public void StatisticsShowRecordsAndGivingUpEndsTheRun()
    {
        NewGame();
        Recruit();
        Turns(2);
        // The army's power at giving up; it must show on the fail panel and become the best-power
        // record.
        long att = MonsterData.nInstace.GetAtt();
        Ok("click " + Main + "tjBtn");
        Assert.Equal(T("1081") + "0", Text("Canvas/StatisticsPanel/numberT"));
        // The record is 2 turns, and it survives into the next run.
        Assert.Equal(T("1082") + "2", Text("Canvas/StatisticsPanel/maxTimeT"));
        Ok("click Canvas/StatisticsPanel/fGameBtn");
        Assert.Equal(T("1106"), Text("Canvas/TipsPanel/twoPanel/Body"));
        Yes();
        Assert.Equal(T("1072") + T("1025") + att, Text(Battle + "failPanel/Body2"));
        Assert.Equal(T("1077") + T("1025") + att, Text(Battle + "failPanel/Body3"));
        Ok("click " + Battle + "failPanel/OverBtn");
        // Ending the run returns to the start panel; NewGame then begins a fresh run with power 0.
        Assert.False(Hidden("Canvas/StarPanel"));
        NewGame();
        Assert.Equal("0", Text(Main + "attT"));
        Ok("click " + Main + "tjBtn");
        Assert.Equal(T("1081") + "1", Text("Canvas/StatisticsPanel/numberT"));
        Assert.Equal(T("1082") + "2", Text("Canvas/StatisticsPanel/maxTimeT"));
        Assert.Equal(att, SelfData.nInstace.maxAtt);
    }

    [Fact]
    public void BattleWonGivesRewardsAndTheAdGivesThemAgain()
    {
        NewGame();
        // Two recruits and a training slot give enough power to beat the first wave.
        Recruit(2);
        Ok("click " + Main + "xlcBtn", "click " + Train + "0/zzBtn", "click " + Train + "0/zzBtn",
            "click Canvas/RaceListPanel/itemParent/0/upBtn", "click Canvas/TrainPanel/CloseBtn");
        pk_item wave = C_PK.nInstace.itemPK[1];
        // One turn before the wave's day no battle opens; the next turn opens the start panel.
        Turns(wave.day - 1);
        Assert.True(Hidden(Battle + "StarPanel"));
        Turns(1);
        Assert.False(Hidden(Battle + "StarPanel"));
        Assert.Equal(T("1025") + ":" + wave.strength + "\\n" + T("1066"), Text(Battle + "StarPanel/Body"));
        long gold = Gold;
        long att = MonsterData.nInstace.GetAtt();
        // Precondition: the army is at least as strong as the wave, so the fight is won.
        Assert.True(att >= wave.strength);
        Ok("click " + Battle + "StarPanel/StarY_Btn");
        // During the fight only the battle view is up; the result appears after the wait.
        Assert.False(Hidden(Battle + "StarBattle"));
        Assert.True(Hidden(Battle + "victoryPanel"));
        Ok("wait 3");
        Assert.True(Hidden(Battle + "StarBattle"));
        pk_gain gain = C_PK.nInstace.gainPK[1];
        Assert.Equal(gain.gold + ";" + T("1030") + "x" + gain.item + ";" + T("1031") + "x" + gain.equip, Text(Battle + "victoryPanel/Body1"));
        Assert.StartsWith(T("1042") + T("1025") + wave.strength + "\\n" + T("1071") + T("1025") + att, Text(Battle + "victoryPanel/Body"));
        Assert.Equal(gold + gain.gold, Gold);
        // The bag started with no equipment, so its size equals the reward's equipment count.
        Assert.Equal(gain.equip, PackData.nInstace.equipList.Count);
        // After a win the main panel shows wave 2's strength as the next target.
        Assert.Equal(C_PK.nInstace.itemPK[2].strength.ToString(), Text(Main + "nextAttT"));

        Ok("click " + Battle + "victoryPanel/adBtn");
        Assert.True(Hidden(Battle + "victoryPanel"));
        // The ad gives the same reward again and closes the panel.
        Assert.Equal(gold + 2 * gain.gold, Gold);
        Assert.Equal(2 * gain.equip, PackData.nInstace.equipList.Count);
    }

    [Fact]
    public void BattleLossesFollowTheTiersAndSkeletonsLoseHalf()
    {
        NewGame();
        Recruit(2);
        List<pk_loss> tiers = C_PK.nInstace.lossPK;
        dMonster skeleton = MonsterData.nInstace.monsterList[2];
        // Race 2 must carry effect type 20; the skeleton rule checked below rests on it.
        Assert.Equal(20, skeleton.effectType);
        foreach (int w in new[] { 1, 2 })
        {
            // Just above the enemy: the lowest tier; over the top tier's ratio: the top one.
            float rate = w == 1 ? 1.05f : tiers[tiers.Count - 1].times + 0.5f;
            float loss = w == 1 ? tiers[0].loss : tiers[tiers.Count - 1].loss;
            ArmyPower((long)(C_PK.nInstace.itemPK[w].strength * rate));
            int goblins = MonsterData.nInstace.monsterList[1].number;
            int skeletons = MonsterData.nInstace.monsterList[2].number;
            // The start panel is opened for the wave directly, with no waiting for its day.
            BattlePanel.nInstace.ShowStarPanel(w);
            Fight();
            Assert.Contains(T("1059") + System.Math.Round(loss * 100, 2) + "%\\n", Text(Battle + "victoryPanel/Body"));
            // Losses round up: 7 skeletons at 0.15 lose ceil(1.05) = 2. Skeletons then get back
            // int(lost × effectValue), e.g. 1 of 2 with 0.5, leaving 6.
            int lost = (int)System.Math.Ceiling(skeletons * loss);
            Assert.Equal(goblins - (int)System.Math.Ceiling(goblins * loss), MonsterData.nInstace.monsterList[1].number);
            Assert.Equal(skeletons - lost + (int)(lost * skeleton.effectValue), skeleton.number);
            Ok("click " + Battle + "victoryPanel/CloseBtn");
            // Each won fight moves the current wave on by one.
            Assert.Equal(w + 1, SelfData.nInstace.wave);
        }
    }

    [Fact]
    public void BattleLostPaysLastWaveDiamondsTwiceByAdAndRestarts()
    {
        NewGame();
        Recruit();
        PackData.nInstace.AddTalentLevel(9);
        // The current wave becomes 2, so wave 1 counts as the last one cleared.
        SelfData.nInstace.SetWave();
        long att = MonsterData.nInstace.GetAtt();
        // A one-recruit army facing wave 2 loses.
        BattlePanel.nInstace.ShowStarPanel(2);
        Fight();
        int diamonds = C_PK.nInstace.itemPK[1].diamand;
        // The reward is the last cleared wave's diamonds plus talent 9's share, truncated: 10 plus
        // int(10 × 0.2) = 12.
        diamonds += (int)(diamonds * C_Talent.nInstace.talentItem[9].effect);
        Assert.False(Hidden(Battle + "failPanel"));
        Assert.Equal(diamonds.ToString(), Text(Battle + "failPanel/Body5"));
        // The diamonds are paid at once, and the ad-over button pays them a second time.
        Assert.Equal(diamonds.ToString(), Text(Main + "masonryT"));
        Ok("click " + Battle + "failPanel/adFailBtn");
        Assert.False(Hidden("Canvas/StarPanel"));
        NewGame();
        Assert.Equal((2 * diamonds).ToString(), Text(Main + "masonryT"));
        Assert.Equal(C_PK.nInstace.itemPK[1].strength.ToString(), Text(Main + "nextAttT"));
        Assert.Empty(MonsterData.nInstace.monsterList);
        // The new run clears the army but keeps talents, the run count and the power record.
        Assert.Equal(1, PackData.nInstace.GetTalentLevel(9));
        Assert.Equal(1, SelfData.nInstace.playNumber);
        Assert.Equal(att, SelfData.nInstace.maxAtt);
    }

    [Fact]
    public void BattleOnTheLastWaveClearsTheGame()
    {
        NewGame();
        Recruit();
        int last = C_PK.nInstace.itemPK.Count;
        // The loop advances the wave from 1 to last, which assumes waves are keyed 1 to Count.
        for (int w = 1; w < last; w++)
        {
            SelfData.nInstace.SetWave();
        }
        // Four times the last wave's strength is assumed to win it.
        ArmyPower(C_PK.nInstace.itemPK[last].strength * 4);
        // Cleared with no gold: the gold record is not written, and the next start still loads.
        SelfData.nInstace.SetCost(-(int)Gold);
        long gold = Gold;
        BattlePanel.nInstace.ShowStarPanel(last);
        Fight();
        Assert.True(Hidden(Battle + "victoryPanel"));
        Assert.False(Hidden(Battle + "clearancePanel"));
        Assert.Equal(gold.ToString(), Text(Battle + "clearancePanel/Body4"));
        // The clearance pays wave last − 1's diamonds, not those of the wave just cleared.
        Assert.Equal(C_PK.nInstace.itemPK[last - 1].diamand.ToString(), Text(Battle + "clearancePanel/Body5"));
        Assert.Equal(1, SelfData.nInstace.clearance);
        Ok("click " + Battle + "clearancePanel/OverBtn");
        Assert.False(Hidden("Canvas/StarPanel"));
        NewGame();
        Assert.Equal(C_PK.nInstace.itemPK[last - 1].diamand.ToString(), Text(Main + "masonryT"));
        Assert.Equal(C_PK.nInstace.itemPK[1].strength.ToString(), Text(Main + "nextAttT"));
        Assert.Equal("0", Text(Main + "attT"));
        Assert.Equal(1, SelfData.nInstace.playNumber);
    }

    [Fact]
    public void UnfinishedBattleReopensAfterRestartUntilFought()
    {
        NewGame();
        Recruit();
        // Reaching wave 1's day opens its battle, which is left unfought before the restart.
        Turns(C_PK.nInstace.itemPK[1].day);
        Scenes.Start("Game");
        Assert.False(Hidden(Battle + "StarPanel"));
        Assert.Equal(T("1025") + ":" + C_PK.nInstace.itemPK[1].strength + "\\n" + T("1066"), Text(Battle + "StarPanel/Body"));
        Fight();
        // The one-recruit army loses, and ending from the fail panel closes the pending battle.
        Ok("click " + Battle + "failPanel/OverBtn");
        NewGame();
        Scenes.Start("Game");
        // The new run has no pending battle, so a restart opens none.
        Assert.True(Hidden(Battle + "StarPanel"));
    }

    [Fact]
    public void ItemDrawFollowsTheChances()
    {
        // A fixed seed makes the 20000 draws the same on every run.
        UnityEngine.Random.InitState(7);
        Dictionary<int, int> drawn = new Dictionary<int, int>();
        int total = 0;
        foreach (pack_item item in C_pack.nInstace.itemPack.Values)
        {
            drawn[item.id] = 0;
            total += item.chance;
        }
        const int draws = 20000;
        for (int i = 0; i < draws; i++)
        {
            drawn[C_pack.nInstace.GetRandom().id]++;
        }
        foreach (pack_item item in C_pack.nInstace.itemPack.Values)
        {
            // Each count must be within 1% of all draws, ±200, of its share; with chance 30 of 200
            // the expected 3000 allows 2800 to 3200, integer division included.
            Assert.InRange(drawn[item.id], draws * item.chance / total - draws / 100, draws * item.chance / total + draws / 100);
        }
    }
}

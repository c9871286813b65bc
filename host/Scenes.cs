// The game's two scenes, as Unity's scene files held them: every object the scripts find by name or
// reach through a field, hidden panels inactive until shown, and the start the missing loader made.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Register hands Engine the two builders without running them; BuildGame and BuildTest then make
/// every object of their scene in code, parents before children, and each ends with Build.Bind.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These match the names given to Engine.AddScene in Register, with Game first.
    /// </summary>
    public static readonly string[] Names = { "Game", "Test" };

    /// <summary>
    /// Registers both scenes; the next Game scene load counts as the program's start.
    /// </summary>
    public static void Register()
    {
        // Cleared before the scenes are added so that the next Loader.Awake does the one-time
        // server load again; without it, a second Register in the same process would skip that
        // load.
        Loader.started = false;
        // BuildGame and BuildTest are passed here as delegates, not called.
        Engine.AddScene("Game", BuildGame);
        Engine.AddScene("Test", BuildTest);
    }

    /// <summary>
    /// Registers the scenes, loads the first one and runs its first frame (Start), as the player does.
    /// </summary>
    public static void Start(string first)
    {
        // Register comes first because it resets Loader.started and gives Engine the builders
        // before any scene is asked for by name.
        Register();
        Engine.LoadScene(first);
        Engine.Frame();
    }

    static void BuildGame()
    {
        // This root object carries the data and service components. AddComponent wakes the object
        // on every call, so these components come up in the order they are added, with DataManager
        // first.
        GameObject data = Build.Make(null, "DataManager", null);
        data.AddComponent<DataManager>();
        data.AddComponent<GameConfig>();
        data.AddComponent<TaskService>();
        data.AddComponent<AdsControl>().DataConfig = Resources.Load<TextAsset>("ads");
        // The key comes from the GAME_UMENG_KEY environment variable when that is set and not
        // empty, and from the built-in value otherwise.
        data.AddComponent<CallUmeng>().Ident = Setting("GAME_UMENG_KEY", "5f1a2b3c4d5e6f7a8b9c0d1e");
        // LanguageTest is told the device's language, while LanguageControy.needType is left as it
        // was.
        data.AddComponent<LanguageTest>().needType = DeviceLanguage();

        // Canvas is a root object. Every panel built later hangs under its transform, except
        // ServerPanel, which is a root of its own and the parent of VersionPanel and
        // GameListPanel.
        PanelManager manager = Build.Panel<PanelManager>(null, "Canvas", true);
        Transform canvas = manager.transform;
        canvas.gameObject.AddComponent<ShowScorllT>();

        MainPanel main = Build.Panel<MainPanel>(canvas, "MainPanel", true,
            "nameT", "attT", "coinT", "dicTimeT", "timeT", "masonryT", "nextAttT",
            "syjBtn=syjBtn", "syjBtn/Text#1016", "kjBtn=kjBtn", "kjBtn/Text#1019", "zzBtn=zzBtn", "zzBtn/Text#1020",
            "mgBtn=mgBtn", "mgBtn/Text#1023", "xlcBtn=xlcBtn", "xlcBtn/Text#1024", "mwBtn=mwBtn", "mwBtn/Text#1027",
            "bbBtn=bbBtn", "bbBtn/Text#1029", "tfBtn=tfBtn", "tfBtn/Text#1032", "tjBtn=tjBtn", "tjBtn/Text#1033",
            "AddMonsterBtn=AddMonster", "AddMonsterBtn/Text#1078", "NextTimeBtn=NextTimeBtn", "NextTimeBtn/Text#1034",
            "nextBtn10:Button=NextTime10", "nextBtn10/Text#1037", "nextBtn10/ADImg", "nextBtn10/bgImg");
        LanguageControy.LanguageType[] types = { LanguageControy.LanguageType.中文, LanguageControy.LanguageType.英文, LanguageControy.LanguageType.繁体 };
        foreach (LanguageControy.LanguageType type in types)
        {
            // The object's name carries the enum's numeric value, so a type whose value is 1 gives
            // an object named logo1Img.
            Build.Make(main.transform, "logo" + (int)type + "Img", main).AddComponent<TryControy>().showType = type;
        }

        StreetPanel street = Build.Panel<StreetPanel>(canvas, "StreetPanel", false, "Text", "CloseBtn=CloseBtn", "CloseBtn/Text#1038");
        Build.Row(street, "itemParent", "nameT", "lvT", "profitT", "upBtn/Text", "upBtn/conT", "unlockBtn/conT");

        // The list starts with 16 fixed entries, and the loop below adds five more for each branch
        // panel.
        List<string> science = new List<string> { "jcBtn=jcBtnClick", "jcBtn/Text#1045", "zzBtn=zzBtnClick", "zzBtn/Text#1046",
            "cfBtn=cfBtnClick", "cfBtn/Text#1047", "fzPanel/lvT", "fzPanel/expT", "fzPanel/pointT",
            "nameT", "lvT", "descT", "xyT", "upBtn/Text#1018", "CloseBtn=CloseBtn", "CloseBtn/Text#1038" };
        // Three branches times five entries adds 15, so SciencePanel gets 31 entries in all. For
        // jcPanel they are jcPanel/bg, then jcPanel/btn1/Text up to jcPanel/btn4/Text.
        foreach (string branch in new[] { "jcPanel", "zzPanel", "cfPanel" })
        {
            science.Add(branch + "/bg");
            for (int i = 1; i <= 4; i++)
            {
                science.Add(branch + "/btn" + i + "/Text");
            }
        }
        Build.Panel<SciencePanel>(canvas, "SciencePanel", false, science.ToArray());

        RacePanel race = Build.Panel<RacePanel>(canvas, "RacePanel", false,
            "dzmBtn=dzmClick", "dzmBtn/Text#1048", "yzmBtn=yzmClick", "yzmBtn/Text#1049", "CloseBtn=CloseBtn", "CloseBtn/Text#1038");
        Build.Row(race, "Scroll1/itemParent1", "nameT", "effectT", "numberT", "attT");
        Build.Row(race, "Scroll2/itemParent2", "nameT", "effectT", "numberT", "attT", "Button/Text", "Button/conT");

        MazePanel maze = Build.Panel<MazePanel>(canvas, "MazePanel", false,
            "upBtn=sjBtn", "upBtn/Text#1018", "dispatchBtn=pqBtn", "dispatchBtn/Text#1050", "CloseBtn=CloseBtn", "CloseBtn/Text#1038");
        Build.Row(maze, "sjScroll/sjParent", "nameT", "descT", "lvT", "upBtn/Text", "upBtn/conT");
        Build.Row(maze, "pqScroll/pqParent", "numberT", "zzBtn/BG", "zzBtn/Image", "nameT", "attT", "estimateT",
            "captainT", "captainAttT", "mwBtn/BG");
        // jSprite is the Picture/Empty sprite from Resources, and Resources.Load gives null when
        // no asset of that type exists at the path.
        maze.jSprite = Resources.Load<Sprite>("Picture/Empty");

        RaceListPanel raceList = Build.Panel<RaceListPanel>(canvas, "RaceListPanel", false, "CloseBtn=CloseClick", "CloseBtn/Text#1038");
        Build.Row(raceList, "itemParent", "Img", "nameT", "attT", "numberT", "upBtn/Text");

        TrainPanel train = Build.Panel<TrainPanel>(canvas, "TrainPanel", false, "CloseBtn=CloseClick", "CloseBtn/Text#1038");
        for (int i = 0; i < 3; i++)
        {
            // Three slots, numbered 0 to 2, each get three parts under the train panel. For i = 1
            // the paths are itemParent/slot1/zzBtn/Image, itemParent/slot1/attT and
            // itemParent/slot1/addT.
            Build.Make(train.transform, train, "itemParent/slot" + i + "/zzBtn/Image", "itemParent/slot" + i + "/attT", "itemParent/slot" + i + "/addT");
        }
        train.nSprite = Resources.Load<Sprite>("Picture/Empty");

        KingPanel king = Build.Panel<KingPanel>(canvas, "KingPanel", false, "Text", "adBtn/Text", "CloseBtn=CloseBtn", "CloseBtn/Text#1038");
        Build.Row(king, "itemParent", "nameT", "typeT", "descT", "descT1", "skillT", "Image", "zbBtn/Text");

        KingListPanel kingList = Build.Panel<KingListPanel>(canvas, "KingListPanel", false, "CloseBtn=CloseClick", "CloseBtn/Text#1038");
        Build.Row(kingList, "itemParent", "Img", "nameT", "jnBodyT", "upBtn/Text#1065");

        EquipPanel equip = Build.Panel<EquipPanel>(canvas, "EquipPanel", false, "CloseBtn=CloseClick", "CloseBtn/Text#1038");
        Build.Row(equip, "itemParent", "Img", "nameT", "attT", "xgT", "upBtn/Text#1065");

        KnapsackPanel bag = Build.Panel<KnapsackPanel>(canvas, "KnapsackPanel", false,
            "djBtn=djBtn", "djBtn/Text#1030", "zbBtn=zbBtn", "zbBtn/Text#1031", "CloseBtn=CloseBtn", "CloseBtn/Text#1038",
            "-mwListPanel", "mwListPanel/CloseBtn=CloseMWListPanel", "mwListPanel/CloseBtn/Text#1038",
            "-shopListPanel", "shopListPanel/CloseBtn=ClosShopPanel", "shopListPanel/CloseBtn/Text#1038");
        Build.Row(bag, "djScroll/djParent", "nameT", "descT", "numberT", "Btn/InputNumber");
        Build.Row(bag, "zbScroll/zbParent", "Img", "nameT", "attT", "xgT");
        Build.Row(bag, "mwListPanel/itemParent", "nameT", "effectT", "numberT", "attT", "Button/Text#1065");
        Build.Row(bag, "shopListPanel/shopItemParent", "nameT", "lvT", "profitT", "upBtn/Text", "upBtn/conT");

        Build.Panel<StatisticsPanel>(canvas, "StatisticsPanel", false, "numberT", "maxTimeT", "maxAttT", "maxKingT", "maxCoinT",
            "fGameBtn=fGameBtn", "fGameBtn/Text#1097", "CloseBtn=CloseBtn", "CloseBtn/Text#1038");

        ShopPanel shop = Build.Panel<ShopPanel>(canvas, "ShopPanel", false, "MasonryT",
            "shopBtn=ShopBtn", "shopBtn/Text#1052", "talentBtn=TalentBtn", "talentBtn/Text#1051",
            "ADBtn=ADMonsonry", "ADBtn/Text#1102", "CloseBtn=CloseBtn", "CloseBtn/Text#1038");
        Build.Row(shop, "nShopPanel/itemParent1", "nameT", "descT", "numberT", "Button/conT");
        Build.Row(shop, "nTalentPanel/itemParent2", "nameT", "descT", "lvT", "Button/conT");

        StarPanel star = Build.Panel<StarPanel>(canvas, "StarPanel", false,
            "btnPanel/StartBtn=StartAnima", "btnPanel/StartBtn/Text#1055", "btnPanel/tfBtn=tfBtn", "btnPanel/tfBtn/Text#1051",
            "-showAnima/Text1", "-showAnima/Text2", "-showAnima/Text3", "-showAnima/Text4",
            "-inputPanel", "inputPanel/Text#1079", "inputPanel/nInput", "inputPanel/QDBtn=QDClick", "inputPanel/QDBtn/Text#1053");
        // StarPanel is built after ShopPanel, so the shop can be given the star panel's object
        // only here, once both exist.
        shop.starPanel = star.gameObject;

        Build.Panel<BattlePanel>(canvas, "BattlePanel", true,
            "-StarPanel", "StarPanel/Title", "StarPanel/Body", "StarPanel/StarY_Btn=StarY_Btn", "StarPanel/StarY_Btn/Text#1061",
            "-StarBattle", "StarBattle/Title", "StarBattle/img_self", "StarBattle/img_enemy", "-animaObj",
            "-victoryPanel", "victoryPanel/Title#1062", "victoryPanel/Body", "victoryPanel/Body1", "victoryPanel/adBtn/Text#1068",
            "victoryPanel/CloseBtn=CloseVictory", "victoryPanel/CloseBtn/Text#1053",
            "-failPanel", "failPanel/Title#1063", "failPanel/enemyNumber:Text", "failPanel/Body1", "failPanel/Body2", "failPanel/Body3",
            "failPanel/Body4", "failPanel/Body5", "failPanel/adFailBtn/Text#1068", "failPanel/OverBtn=OverClick", "failPanel/OverBtn/Text#1067",
            "-clearancePanel", "clearancePanel/Title#1064", "clearancePanel/Body4", "clearancePanel/Body5",
            "clearancePanel/OverBtn=ClearanceClick", "clearancePanel/OverBtn/Text#1067");

        TipsPanel tips = Build.Panel<TipsPanel>(canvas, "TipsPanel", true,
            "-onePanel", "onePanel/Title", "onePanel/Body", "onePanel/CloseBtn=CloseOnePanel", "onePanel/CloseBtn/Text#1053",
            "-twoPanel", "twoPanel/Title", "twoPanel/Body", "twoPanel/YesBtn/Text#1053", "twoPanel/NoBtn=CloseTwoPanel", "twoPanel/NoBtn/Text#1054");
        // YesBtn's spec entries name no method, so it is wired here to CloseTwoPanel, the same
        // method the NoBtn entry names.
        Build.Wire(tips.transform.Find("twoPanel/YesBtn").gameObject, tips, "CloseTwoPanel");

        Build.Panel<PanelAnima>(canvas, "PanelAnima", true, "-animaPanel", "animaPanel/animaText", "-typingPanel", "typingPanel/nTxt");

        ReportUI report = Build.Panel<ReportUI>(canvas, "ReportUI", false,
            "list0:ScrollRect", "list0/content", "-celltextPrefab:Text", "BackBtn=BackClick", "BackBtn/Text#1038");
        // The scroll view's content is pointed by hand at its list0/content child, and the view is
        // sized to 700 by 1000. Both casts to RectTransform hold because every Transform in this
        // engine is a RectTransform.
        ScrollRect list = report.transform.Find("list0").GetComponent<ScrollRect>();
        list.content = (RectTransform)report.transform.Find("list0/content");
        ((RectTransform)list.transform).sizeDelta = new Vector2(700, 1000);
        canvas.GetComponent<ShowScorllT>().showUI = report;

        // These four button entries end in '=' with no method after it. The buttons' transforms
        // are then stored in SoundControl's fields below.
        SoundControl sound = Build.Panel<SoundControl>(canvas, "SoundControl", true,
            "PlayerMusicBtn=", "PlayerMusicBtn/Text#1080", "CleanMusicBtn=", "CleanMusicBtn/Text#1080",
            "PlayerSoundBtn=", "PlayerSoundBtn/Text#1084", "CleanSoundBtn=", "CleanSoundBtn/Text#1084");
        // Transform.Find returns null for a missing path, so a renamed child leaves the matching
        // field null.
        sound.PlayerMusicBtnObj = sound.transform.Find("PlayerMusicBtn");
        sound.CleanMusicBtnObj = sound.transform.Find("CleanMusicBtn");
        sound.PlayerSoundBtnObj = sound.transform.Find("PlayerSoundBtn");
        sound.CleanSoundBtnObj = sound.transform.Find("CleanSoundBtn");
        // The clip order is fixed: index 0 is Sound/bg and index 1 is Sound/keyboard.
        sound.sounds = new[] { Resources.Load<AudioClip>("Sound/bg"), Resources.Load<AudioClip>("Sound/keyboard") };

        // This panel sits outside the canvas, as a root object with no parent.
        ServerSDK.GameServerPanel server = Build.Panel<ServerSDK.GameServerPanel>(null, "ServerPanel", true,
            "GameListBtn=ShowGameList", "GameListBtn/Text#1107", "VersionBtn=ShowVersion", "VersionBtn/Text",
            "-ForceUpdate", "ForceUpdate/DownBtn=ForceDown", "ForceUpdate/DownBtn/Text#1018",
            "ForceUpdate/CloseBtn=CloseForceUpdate", "ForceUpdate/CloseBtn/Text#1038");
        // The version button shows "v" followed by Application.version, so a version string of 1.2
        // shows v1.2.
        server.transform.Find("VersionBtn/Text").GetComponent<Text>().text = "v" + Application.version;
        Build.Panel<ServerSDK.VersionControy>(server.transform, "VersionPanel", false,
            "vTxt1", "vTxt2", "downBtn=downBtn", "downBtn/Text#1018", "CloseBtn=CloseOBJ", "CloseBtn/Text#1038");
        ServerSDK.GameListControy games = Build.Panel<ServerSDK.GameListControy>(server.transform, "GameListPanel", false,
            "tsTxt#1107", "CloseBtn=CloseBtn", "CloseBtn/Text#1038");
        for (int i = 0; i < 3; i++)
        {
            // For i = 0 the spec is "-listParent/game0:Button=", so the three game buttons are
            // game0 to game2 under listParent.
            GameObject game = Build.Make(games.transform, "-listParent/game" + i + ":Button=", null);
            // Each button gets its own ItemBtnControy, and its click is wired to that component's
            // ClickDown.
            Build.Wire(game, game.AddComponent<ServerSDK.ItemBtnControy>(), "ClickDown");
            Build.Make(game.transform, null, "NameT", "descT1", "descT2");
        }

        // The Loader is created after ServerPanel and its children, so they already exist whenever
        // Loader.Awake calls InitUI.
        Build.Make(null, "Loader", null).AddComponent<Loader>();
        Build.Bind();
        main.ftBtn = main.transform.Find("tfBtn").GetComponent<Button>();
        // xlcPanel takes whatever train.itemParent holds at this point, after Build.Bind has run.
        main.xlcPanel = train.itemParent;
    }

    static void BuildTest()
    {
        Test test = Build.Panel<Test>(null, "Test", true, "nTxt", "StartBtn=BtnClick", "StartBtn/Text#1055");
        test.isDeletAll = true;
        Build.Bind();
    }

    /// <summary>
    /// The device language by the game's own rule, without choosing it yet (the first text lookup does).
    /// </summary>
    static LanguageControy.LanguageType DeviceLanguage()
    {
        // needType is saved before GetLangusgeType and written back after it, so it stays as it
        // was whatever the call changes. Only the returned device language leaves this method.
        LanguageControy.LanguageType now = LanguageControy.needType;
        LanguageControy.LanguageType device = LanguageControy.GetLangusgeType();
        LanguageControy.needType = now;
        return device;
    }

    public static string Setting(string name, string fallback)
    {
        // An unset or empty variable falls back, while any other value, even whitespace, is
        // returned unchanged. For example, with GAME_CHNL unset, Setting gives "1".
        string value = Environment.GetEnvironmentVariable(name);
        return string.IsNullOrEmpty(value) ? fallback : value;
    }
}

/// <summary>
/// What the loader scene did before the Game scene: the server panel, and once per run the
/// channel settings from the bundled file and then the server, showing the force update panel
/// when the running version is below the server's minimum.
/// </summary>
public class Loader : MonoBehaviour
{
    /// <summary>
    /// Static, so it survives scene loads. Awake sets it and Register clears it, which makes the
    /// server load run once per Register.
    /// </summary>
    public static bool started;

    void Awake()
    {
        // InitUI runs on every Loader wake, before the started check, so each Game load sets up
        // the server UI even when the load below is skipped.
        ServerSDK.CallServer.Instance.InitUI();
        if (started)
        {
            return;
        }
        started = true;
        // GAME_SERVER_URL overrides the built-in address when it is set and not empty.
        string url = Scenes.Setting("GAME_SERVER_URL", "http://127.0.0.1:8000/info.json");
        int chnl;
        // A value that is not an integer, such as "abc", falls back to channel 1, as an unset
        // variable already does through Setting.
        if (!int.TryParse(Scenes.Setting("GAME_CHNL", "1"), out chnl))
        {
            chnl = 1;
        }
        // The callback acts only when ForceUpd is true by the time it runs; otherwise the load
        // ends without showing anything.
        ServerSDK.CallServer.Instance.AsyncLoad(this, url, chnl, () =>
        {
            if (ServerSDK.CallServer.Instance.ForceUpd)
            {
                ServerSDK.CallServer.Instance.ShowForceUpd();
            }
        });
    }
}

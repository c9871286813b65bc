// Tests of the game's systems: pop-ups, sound, language, ads, analytics, server settings, saves and
// the Test scene, then the rules they rest on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using ServerSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Base for the system tests. On top of Play's Do and Text it adds console capture, visibility
/// checks, lookup by path, language rows and a local HTTP server.
/// </summary>
public abstract class SystemPlay : Play
{
    /// <summary>
    /// What the action wrote to the console (the log, the analytics and ad stand-ins, OpenURL).
    /// </summary>
    protected static string Log(Action action)
    {
        // The old writer is kept so the finally block can put it back even when the action throws.
        // Without this, later tests would keep writing into this StringWriter.
        TextWriter old = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(old);
        }
        // Only what was written while the action ran comes back. If the action throws, the
        // exception passes on and nothing is returned.
        return log.ToString();
    }

    /// <summary>
    /// Asks through the show command and returns true unless the reply says the path is hidden. The
    /// DoesNotContain check fails the test when the path names no object, so a mistyped path cannot
    /// pass as a hidden one.
    /// </summary>
    protected static bool Shown(string path)
    {
        string output = Do("show " + path);
        Assert.DoesNotContain("no object", output);
        return !output.Contains(path + " is hidden");
    }

    /// <summary>
    /// The object at path: a root's name, then child names.
    /// </summary>
    protected static Transform Find(string path)
    {
        // Splits at the first slash. For ServerPanel/GameListPanel/listParent the root is
        // ServerPanel and Transform.Find gets GameListPanel/listParent. A path with no slash gives
        // cut = -1, and Substring throws. First throws when no root has that name.
        int cut = path.IndexOf('/');
        GameObject root = Engine.Roots.First(r => r.name == path.Substring(0, cut));
        return root.transform.Find(path.Substring(cut + 1));
    }

    protected static XQ Row(string id)
    {
        // Returns the first languageList entry with this id. It throws when the list holds no such
        // entry, for example after the list has been cleared.
        return LanguageControy.languageList.First(x => x.id == id);
    }

    /// <summary>
    /// A copy of stubs/server served as the README says (python3 -m http.server) on a free port; the
    /// copy's addresses name that port instead of 8000. Extra files may be written into Dir.
    /// </summary>
    protected sealed class Server : IDisposable
    {
        readonly Process process;
        /// <summary>
        /// Each server gets a fresh temporary directory, and the HTTP server serves exactly what is
        /// in it.
        /// </summary>
        public readonly string Dir = Directory.CreateTempSubdirectory("server").FullName;
        public readonly string Url;

        public Server([CallerFilePath] string here = "")
        {
            // Port 0 lets the system choose a free port. The listener is stopped at once so python
            // can bind that port.
            TcpListener probe = new TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            // CallerFilePath gives this source file's path, so the stubs are found from any
            // working directory. Going two levels up from tests/Game.Tests reaches the folder
            // holding stubs/server.
            foreach (string file in Directory.GetFiles(Path.Combine(Path.GetDirectoryName(here), "..", "..", "stubs", "server")))
            {
                string to = Path.Combine(Dir, Path.GetFileName(file));
                // Only JSON files have the port-8000 address rewritten, so settings that point at
                // pages or images point at this server. Other files are copied unchanged.
                if (file.EndsWith(".json"))
                {
                    File.WriteAllText(to, File.ReadAllText(file).Replace("http://127.0.0.1:8000/", Url));
                }
                else
                {
                    File.Copy(file, to);
                }
            }
            // Redirecting the child's output keeps it off the test process's own console.
            ProcessStartInfo start = new ProcessStartInfo("python3") { RedirectStandardError = true, RedirectStandardOutput = true };
            foreach (string arg in new[] { "-m", "http.server", port.ToString(), "--bind", "127.0.0.1", "--directory", Dir })
            {
                start.ArgumentList.Add(arg);
            }
            process = Process.Start(start);
            // Standard error is read asynchronously and thrown away. http.server logs every
            // request there, and a pipe nobody reads could fill and stall it.
            process.ErrorDataReceived += (s, e) => { };
            process.BeginErrorReadLine();
            // Polls up to 100 times, 50 ms apart (about five seconds), and returns on the first
            // connection that succeeds. If none succeeds, the loop simply ends and the test goes
            // on.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                    {
                        return;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(50);
                }
            }
        }

        public void Dispose()
        {
            // Kills the python process and waits for it to exit, so its port is free before the
            // next test.
            process.Kill();
            process.WaitForExit();
        }
    }
}

public class SystemPopupTests : SystemPlay
{
    [Fact]
    public void TipsShowOneAndTwoButtonsAndTheQueuedOneAfterTheFirstCloses()
    {
        NewGame();
        // The two clicks raise two tips. One shows, with title and body from rows 2001 and 2002,
        // and the other waits alone in nTips.
        Do("click Canvas/MainPanel/AddMonsterBtn", "click Canvas/MainPanel/nextBtn10");
        Assert.Equal(Row("2001").English + " " + Row("2002").English, Text("Canvas/TipsPanel/twoPanel/Title") + " " + Text("Canvas/TipsPanel/twoPanel/Body"));
        Assert.Single(TipsPanel.nInstace.nTips);
        // Declining leaves diamonds at 0. Closing the first tip brings up the queued one in the
        // same two-button panel and empties the queue.
        Do("click Canvas/TipsPanel/twoPanel/NoBtn", "wait 1");
        Assert.Equal("0", Text("Canvas/MainPanel/masonryT"));
        Assert.True(Shown("Canvas/TipsPanel/twoPanel"));
        Assert.Empty(TipsPanel.nInstace.nTips);
        // Confirming the queued tip sets isUnlock to 1 and hides the ad mark on nextBtn10.
        // Diamonds stay at 0 and the panel closes.
        Yes();
        Assert.False(Shown("Canvas/MainPanel/nextBtn10/ADImg"));
        Assert.Equal(1, SelfData.nInstace.isUnlock);
        Assert.Equal("0", Text("Canvas/MainPanel/masonryT"));
        Assert.False(Shown("Canvas/TipsPanel/twoPanel"));

        // The ad button in KingPanel shows the one-button tip with text 1105 instead. Its close
        // button hides it after a second.
        Do("click Canvas/MainPanel/mwBtn", "click Canvas/KingPanel/adBtn", "wait 1");
        Assert.True(Shown("Canvas/TipsPanel/onePanel"));
        Assert.Equal(LanguageControy.GetTxt("1105"), Text("Canvas/TipsPanel/onePanel/Body"));
        Do("click Canvas/TipsPanel/onePanel/CloseBtn", "wait 1");
        Assert.False(Shown("Canvas/TipsPanel/onePanel"));
    }

    [Fact]
    public void ToastRestartsOnARepeatAndTypingShowsOneCharacterATime()
    {
        string toast = "Canvas/PanelAnima/animaPanel";
        // The first empty confirm shows the toast. The second, 1.5 s later, restarts it, so the
        // toast is still up one second after the repeat.
        Do("click Canvas/StarPanel/btnPanel/StartBtn", "wait 10", "click Canvas/StarPanel/inputPanel/QDBtn", "wait 1.5");
        Do("click Canvas/StarPanel/inputPanel/QDBtn", "wait 1");
        string text = LanguageControy.GetTxt("1039");
        Assert.True(Shown(toast));
        Assert.Equal(text, Text(toast + "/animaText"));
        // The width follows the text: 40 per character plus 200, height 88. A 10-character message
        // gives 600 by 88.
        Assert.Equal(new Vector2(40 * text.Length + 200, 88), ((RectTransform)Find(toast)).sizeDelta);
        // 2.5 s after the repeat the toast has gone, so it lasts more than one second and less
        // than 2.5 seconds per showing.
        Do("wait 1.5");
        Assert.False(Shown(toast));

        int done = 0;
        // TypingAnima shows the first character at once and adds one each step. "ab" appears after
        // 0.1 s.
        PanelAnima.nInstace.TypingAnima("abc", () => done++);
        Assert.Equal("a", Text("Canvas/PanelAnima/typingPanel/nTxt"));
        Do("wait 0.1");
        Assert.Equal("ab", Text("Canvas/PanelAnima/typingPanel/nTxt"));
        // A second later the whole text is in nTxt, the callback has run exactly once, and the
        // typing panel is hidden.
        Do("wait 1");
        Assert.Equal(1, done);
        Assert.Equal("abc", PanelAnima.nInstace.nTxt.text);
        Assert.False(Shown("Canvas/PanelAnima/typingPanel"));
    }
}

public class SystemSoundTests : SystemPlay
{
    [Fact]
    public void SwitchesAreKeptAcrossRuns()
    {
        string sound = "Canvas/SoundControl/";
        Assert.True(Shown(sound + "CleanMusicBtn") && Shown(sound + "CleanSoundBtn"));
        Assert.False(Shown(sound + "PlayerMusicBtn") || Shown(sound + "PlayerSoundBtn"));
        // Switching music and sound off swaps each Clean button for its Player button and silences
        // the AudioSource.
        Do("click " + sound + "CleanMusicBtn", "click " + sound + "CleanSoundBtn");
        Assert.True(Shown(sound + "PlayerMusicBtn") && Shown(sound + "PlayerSoundBtn"));
        Assert.Equal(0, SoundControl.nInstace.GetComponent<AudioSource>().volume);

        // Restarting the scene reads the switches back. The background track starts looping at
        // volume 0 and the off-state buttons show.
        string log = Log(() => Scenes.Start("Game"));
        Assert.Contains("Sound: bg (loop), volume 0", log);
        Assert.True(Shown(sound + "PlayerMusicBtn") && Shown(sound + "PlayerSoundBtn"));
        Assert.False(Shown(sound + "CleanMusicBtn") || Shown(sound + "CleanSoundBtn"));
        Assert.Equal(0, SoundControl.nInstace.GetComponent<AudioSource>().volume);

        // Switching both back on and restarting gives volume 1, so both states survive a restart.
        Do("click " + sound + "PlayerMusicBtn", "click " + sound + "PlayerSoundBtn");
        log = Log(() => Scenes.Start("Game"));
        Assert.Contains("Sound: bg (loop), volume 1", log);
        Assert.True(Shown(sound + "CleanMusicBtn") && Shown(sound + "CleanSoundBtn"));
        Assert.Equal(1, SoundControl.nInstace.GetComponent<AudioSource>().volume);
    }
}

public class SystemLanguageTests : SystemPlay
{
    [Fact]
    public void TextsFollowTheDeviceLanguageAndTheSwitch()
    {
        // LANG is set to a Traditional Chinese locale and needType is reset to 未初始化, so the next
        // start picks the language from the device.
        Environment.SetEnvironmentVariable("LANG", "zh_TW.UTF-8");
        LanguageControy.needType = LanguageControy.LanguageType.未初始化;
        Scenes.Start("Game");
        string street = "Canvas/MainPanel/syjBtn/Text";
        // The street button then shows the Traditional text of 1016, and only logo3Img is visible.
        Assert.Equal(Row("1016").Traditional, Text(street));
        Assert.True(Shown("Canvas/MainPanel/logo3Img"));
        Assert.False(Shown("Canvas/MainPanel/logo1Img") || Shown("Canvas/MainPanel/logo2Img"));

        // A LanguageTest object with needType 英文 switches the language when it runs. The 0.05 s
        // wait lets it run, and texts and logos follow.
        new GameObject("Switch").AddComponent<LanguageTest>().needType = LanguageControy.LanguageType.英文;
        Do("wait 0.05");
        Assert.Equal(Row("1016").English, Text(street));
        Assert.True(Shown("Canvas/MainPanel/logo2Img"));
        Assert.False(Shown("Canvas/MainPanel/logo3Img"));

        string chinese = Row("1016").Chinese;
        // GetLanguage maps a text from any column to the current language. With English chosen,
        // the Chinese text of 1016 gives the English one.
        Assert.Equal(Row("1016").English, LanguageControy.GetLanguage(chinese));
        // After switching to 中文 the same text maps to itself, and GetID finds its row id.
        LanguageControy.UpdateShowTxt(LanguageControy.LanguageType.中文);
        Assert.Equal(chinese, Text(street));
        Assert.True(Shown("Canvas/MainPanel/logo1Img"));
        Assert.Equal(chinese, LanguageControy.GetLanguage(chinese));
        Assert.Equal("1016", LanguageControy.GetID(chinese));

        // Before any lookup has loaded the table: a translation, and a language chosen at the start.
        XQ row = Row("1016");
        // After resetting needType, GetLanguage loads the language again. With LANG still set to
        // zh_TW.UTF-8 it answers in Traditional.
        LanguageControy.needType = LanguageControy.LanguageType.未初始化;
        Assert.Equal(row.Traditional, LanguageControy.GetLanguage(chinese));
        // Clearing languageList as well leaves nothing loaded when LanguageTest starts. The row
        // was fetched first because Row would throw on the empty list.
        LanguageControy.needType = LanguageControy.LanguageType.未初始化;
        LanguageControy.languageList.Clear();
        new GameObject("Start").AddComponent<LanguageTest>().needType = LanguageControy.LanguageType.英文;
        Do("wait 0.05");
        Assert.Equal(row.English, Text(street));
    }

    [Fact]
    public void LookupsOfWhatIsMissingGiveEmptyText()
    {
        // From the unset state, the first GetTxt answers in English and leaves needType at 英文.
        LanguageControy.needType = LanguageControy.LanguageType.未初始化;
        Assert.Equal(Row("1016").English, LanguageControy.GetTxt("1016"));
        Assert.Equal(LanguageControy.LanguageType.英文, LanguageControy.needType);
        // Unknown keys and texts give empty strings instead of throwing, also after switching to
        // 繁体.
        Assert.Equal("", LanguageControy.GetTxt("no such key"));
        Assert.Equal("", LanguageControy.GetID("no such text"));
        Assert.Equal("", LanguageControy.GetLanguage("no such text"));
        LanguageControy.UpdateShowTxt(LanguageControy.LanguageType.繁体);
        Assert.Equal("", LanguageControy.GetLanguage("no such text"));
        // Known text still maps across, here to the Traditional column.
        Assert.Equal(Row("1016").Traditional, LanguageControy.GetLanguage(Row("1016").Chinese));
    }
}

public class SystemAdsTests : SystemPlay
{
    [Fact]
    public void AdsUseThePlatformConfigShowAndReportOnce()
    {
        // Starting the scene initialises ads with the app id from the platform config, then loads
        // an interstitial and a rewarded ad. The asserts read these steps from the console.
        string log = Log(() => Scenes.Start("Game"));
        Assert.Contains("initSDK a_demo_adr done", log);
        Assert.Contains("interstitial load p_insert_adr loaded", log);
        Assert.Contains("rewarded load p_reward_adr", log);
        // Each show reports its AdvertCode once through the callback. CanInsert and CanReward stay
        // true afterwards, so another ad is ready.
        List<AdvertCode> codes = new List<AdvertCode>();
        Assert.True(AdsControl.Instance.CanInsert());
        Assert.True(AdsControl.Instance.ShowInsert(codes.Add));
        Assert.True(AdsControl.Instance.CanInsert());
        Assert.True(AdsControl.Instance.CanReward());
        Assert.True(AdsControl.Instance.ShowReward(codes.Add));
        Assert.Equal(new[] { AdvertCode.Insert, AdvertCode.Reward }, codes);
        Assert.True(AdsControl.Instance.CanReward());

        // Without a config no ad loads, and no diamonds come without an ad.
        log = Log(() => { new GameObject("Ads").AddComponent<AdsControl>(); Engine.Frame(); });
        Assert.Contains("Ads Config None", log);
        Assert.False(AdsControl.Instance.CanReward());
        Assert.False(AdsControl.Instance.ShowReward(codes.Add));
        Assert.False(AdsControl.Instance.ShowInsert(codes.Add));
        // Failed shows still call back, each with AdvertCode.None, after the earlier Insert and
        // Reward.
        Assert.Equal(new[] { AdvertCode.None, AdvertCode.None }, codes.Skip(2));
        // In a fresh game, confirming the add-monster offer gives no diamonds and shows toast
        // 1100.
        NewGame();
        Do("click Canvas/MainPanel/AddMonsterBtn");
        Yes();
        Assert.Equal("0", Text("Canvas/MainPanel/masonryT"));
        Assert.Equal(LanguageControy.GetTxt("1100"), Text("Canvas/PanelAnima/animaPanel/animaText"));
    }
}

public class SystemAnalyticsTests : SystemPlay
{
    [Fact]
    public void StartEventsAndPagesReachUmeng()
    {
        // The app key comes from GAME_UMENG_KEY. It is cleared in finally so later starts in this
        // process run without it.
        Environment.SetEnvironmentVariable("GAME_UMENG_KEY", "key19");
        string log;
        try
        {
            log = Log(() => Scenes.Start("Game"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_UMENG_KEY", null);
        }
        // Start logs the key from the variable and the platform name.
        Assert.Contains("Umeng Start key19 android", log);

        NewGame();
        // The next-time button logs timeEvent with value 0, and the confirmed add-monster offer
        // logs event1.
        log = Log(() => { Do("click Canvas/MainPanel/NextTimeBtn", "click Canvas/MainPanel/AddMonsterBtn"); Yes(); });
        Assert.Contains("Umeng Event timeEvent 0", log);
        Assert.Contains("Umeng Event event1", log);

        // Page calls log in call order. UmengGameExample starts analytics with its own key on its
        // first frame and then logs the two level events.
        log = Log(() =>
        {
            CallUmeng.Instance.StarPanel("Shop");
            CallUmeng.Instance.EndPanel("Shop");
            UmengGameExample example = new GameObject("Example").AddComponent<UmengGameExample>();
            Engine.Frame();
            example.SetLeve(3);
            example.SetLBLeve(2);
        });
        // The log is split on \n and a trailing \r is dropped, so the comparison holds for either
        // line ending.
        Assert.Equal(new[] { "Umeng PageBegin Shop", "Umeng PageEnd Shop", "Umeng Start YOUR_UMENG_APP_KEY Android",
            "Umeng Event level 3", "Umeng Event lb_leve 2" }, log.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')));

        // Without an app key analytics is not started.
        GameObject quiet = new GameObject("Quiet");
        // The object is created inactive so CallUmeng's Unity startup only runs on activation
        // inside Log. With no key set, it logs Umeng Ident None and never starts.
        quiet.SetActive(false);
        quiet.AddComponent<CallUmeng>();
        log = Log(() => quiet.SetActive(true));
        Assert.Contains("Umeng Ident None", log);
        Assert.DoesNotContain("Umeng Start", log);
    }
}

public class SystemServerTests : SystemPlay
{
    [Fact]
    public void BundledSettingsThenTheServersVersionGamesAndForcedUpdate()
    {
        // Channel "1" of the bundled info text asset is what the panels show before any server has
        // answered.
        Hashtable bundled = (Hashtable)((Hashtable)MiniJSON.jsonDecode(Resources.Load<TextAsset>("info").text))["1"];
        Do("click ServerPanel/VersionBtn", "click ServerPanel/GameListBtn");
        Assert.Equal("最新版本:" + bundled["maxver"], Text("ServerPanel/VersionPanel/vTxt2"));
        // Bundled games are listed in descending wij order, as Names computes.
        Assert.Equal(Names(bundled), Games());

        using (Server server = new Server())
        {
            Hashtable served = (Hashtable)((Hashtable)MiniJSON.jsonDecode(File.ReadAllText(Path.Combine(server.Dir, "info.json"))))["1"];
            // GAME_SERVER_URL points the next start at the served stub settings.
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url + "info.json");
            Scenes.Start("Game");
            // 0.1 s of frames lets the request finish. The served info.json does not force an
            // update.
            Do("wait 0.1");
            Assert.False(Shown("ServerPanel/ForceUpdate"));
            Do("click ServerPanel/VersionBtn");
            // The version panel shows the running version and the served maxver, and its download
            // button opens updurl.
            Assert.Equal("当前版本:" + Application.version, Text("ServerPanel/VersionPanel/vTxt1"));
            Assert.Equal("最新版本:" + served["maxver"], Text("ServerPanel/VersionPanel/vTxt2"));
            Assert.Contains("OpenURL: " + served["updurl"], Log(() => Do("click ServerPanel/VersionPanel/downBtn")));

            // The 0.5 s wait gives time for the icons to download. Every listed entry must end up
            // with a sprite.
            Do("click ServerPanel/GameListBtn", "wait 0.5");
            List<string> names = Names(served);
            Assert.Equal(names, Games());
            for (int i = 0; i < names.Count; i++)
            {
                Assert.NotNull(Find("ServerPanel/GameListPanel/listParent/game" + i).GetComponent<Image>().sprite);
            }
            // game0 holds the first name in wij order, and clicking it opens that game's url.
            Hashtable first = ((ArrayList)served["rcmlist"]).Cast<Hashtable>().First(g => (string)g["name"] == names[0]);
            Assert.Contains("OpenURL: " + first["url"], Log(() => Do("click ServerPanel/GameListPanel/listParent/game0")));

            // A minimum version above the running one forces the update.
            File.WriteAllText(Path.Combine(server.Dir, "force.json"),
                "{\"1\": {\"minver\": \"9.0.0\", \"maxver\": \"9.0.0\", \"updurl\": \"" + server.Url + "force.html\"}}");
            // The file holds only version fields and updurl, under the same channel "1".
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url + "force.json");
            Scenes.Start("Game");
            Do("wait 0.1");
            Assert.True(Shown("ServerPanel/ForceUpdate"));
            Assert.Contains("OpenURL: " + server.Url + "force.html", Log(() => Do("click ServerPanel/ForceUpdate/DownBtn")));
            // CloseBtn hides the forced-update panel again.
            Do("click ServerPanel/ForceUpdate/CloseBtn");
            Assert.False(Shown("ServerPanel/ForceUpdate"));
        }
    }

    static List<string> Names(Hashtable settings)
    {
        // Sorts by wij, descending. A missing wij is null, and Convert.ToInt32 turns null into 0,
        // so the entry sorts last. OrderByDescending is stable, so ties keep file order.
        return ((ArrayList)settings["rcmlist"]).Cast<Hashtable>().OrderByDescending(g => Convert.ToInt32(g["wij"]))
            .Select(g => (string)g["name"]).ToList();
    }

    static List<string> Games()
    {
        List<string> names = new List<string>();
        // Only active children count, read in child order. Each child is addressed by the name
        // gameN, with N its index, so children must be named game0, game1 and so on in order.
        Transform list = Find("ServerPanel/GameListPanel/listParent");
        for (int i = 0; i < list.childCount; i++)
        {
            if (list.GetChild(i).gameObject.activeSelf)
            {
                names.Add(Text("ServerPanel/GameListPanel/listParent/game" + i + "/NameT"));
            }
        }
        return names;
    }

    [Fact]
    public void SettingsParsingAndVersionComparison()
    {
        using (Server server = new Server())
        {
            // Fields every entry needs besides id, name and url. Entries C (no url) and D
            // (non-numeric id) are meant to be dropped.
            string game = "\"icon\": \"i\", \"desc1\": \"a\", \"desc2\": \"b\"";
            File.WriteAllText(Path.Combine(server.Dir, "rules.json"), "{"
                + "\"2\": {\"minver\": \"1.0.1\", \"maxver\": \"2.0.0\", \"updurl\": \"u\", \"payflag\": 1, \"adsflag\": 0, \"shrflag\": -1, \"rcmlist\": ["
                + "{\"id\": 1, \"name\": \"A\", " + game + ", \"url\": \"x\", \"wij\": 5}, {\"id\": 2, \"name\": \"B\", " + game + ", \"url\": \"y\"},"
                + "{\"id\": 3, \"name\": \"C\", " + game + ", \"wij\": 9}, {\"id\": \"four\", \"name\": \"D\", " + game + ", \"url\": \"z\"},"
                + "{\"id\": 5, \"name\": \"E\", " + game + ", \"url\": \"w\", \"wij\": 7}]},"
                + "\"3\": {\"minver\": \"1.1.0\", \"maxver\": \"1.1.0\", \"payflag\": 0, \"adsflag\": 1, \"shrflag\": 0},"
                + "\"4\": {\"minver\": \"0.9.9\", \"maxver\": \"0.9.9\"}, \"7\": {\"minver\": \"1.1\", \"maxver\": \"1.1\"},"
                + "\"5\": {\"minver\": \"1.0.0\", \"maxver\": \"1.0.10\"},"
                + "\"6\": {\"minver\": \"2.0.0\", \"maxver\": \"2.0.0\", \"updurl\": \"\"}}");
            CallServer settings = CallServer.Instance;
            // The version checks below rely on the running version being 1.0.0.
            Assert.Equal("1.0.0", Application.version);

            // Channel 2: minver 1.0.1 is above 1.0.0, so the update is forced and needed. payflag
            // 1 allows pay, adsflag 0 turns ads off, and shrflag -1 still allows sharing. E (wij
            // 7), A (5) and B (none, so 0) remain.
            Load(server.Url + "rules.json", 2);
            Assert.True(settings.ForceUpd && settings.NeedUpd);
            Assert.True(settings.CanPay && !settings.CanAds && settings.CanShr);
            Assert.Equal(new[] { "E", "A", "B" }, settings.RcmList.Select(g => g.Name));

            // Channel 3 forces on minver 1.1.0. It flips the flags, and having no updurl it keeps
            // "u" from channel 2.
            Load(server.Url + "rules.json", 3);
            Assert.True(settings.ForceUpd && settings.NeedUpd);
            Assert.True(!settings.CanPay && settings.CanAds && !settings.CanShr);
            Assert.Equal("u", settings.UpdUrl);

            // 0.9.9 is below the running version, so neither flag is set.
            Load(server.Url + "rules.json", 4);
            Assert.False(settings.ForceUpd || settings.NeedUpd);

            // A two-part version such as 1.1 sets neither flag.
            Load(server.Url + "rules.json", 7);
            Assert.False(settings.ForceUpd || settings.NeedUpd);

            // maxver 1.0.10 is newer than 1.0.0 while minver equals it, so an update is needed but
            // not forced.
            Load(server.Url + "rules.json", 5);
            Assert.False(settings.ForceUpd);
            Assert.True(settings.NeedUpd);

            // minver 2.0.0 would force an update, but the empty updurl leaves both flags off.
            Load(server.Url + "rules.json", 6);
            Assert.False(settings.ForceUpd || settings.NeedUpd);

            // No settings for the channel, or no server: the earlier ones stay.
            Load(server.Url + "rules.json", 9);
            Load("http://127.0.0.1:1/info.json", 9);
            Assert.Equal("2.0.0", settings.VerNew);
            Assert.False(settings.CanUpd);
            Assert.Equal(new[] { "E", "A", "B" }, settings.RcmList.Select(g => g.Name));
        }
    }

    static void Load(string url, int chnl)
    {
        // The callback must have run within 0.1 s of frames, also when the channel is missing or
        // the server cannot be reached.
        bool ended = false;
        CallServer.Instance.AsyncLoad(DataManager.nInstace, url, chnl, () => ended = true);
        Do("wait 0.1");
        Assert.True(ended);
    }

    [Fact]
    public void RecomDataNeedsEveryFieldAndWholeNumbers()
    {
        // id is given as a long and wij is left out. Parse gives ID 4 and Wij 0.
        Hashtable game = new Hashtable { ["id"] = 4L, ["name"] = "N", ["icon"] = "I", ["desc1"] = "D1", ["desc2"] = "D2", ["url"] = "U" };
        RecomData data = RecomData.Parse(game);
        Assert.Equal(new object[] { 4, "N", "I", "D1", "D2", "U", 0 }, new object[] { data.ID, data.Name, data.Icon, data.Desc1, data.Desc2, data.Url, data.Wij });
        // A numeric string wij is accepted: "12" gives 12.
        game["wij"] = "12";
        Assert.Equal(12, RecomData.Parse(game).Wij);

        // Null input, or any one required key missing, gives null. Only wij is optional.
        Assert.Null(RecomData.Parse(null));
        foreach (string key in new[] { "id", "name", "icon", "desc1", "desc2", "url" })
        {
            Hashtable missing = (Hashtable)game.Clone();
            missing.Remove(key);
            Assert.Null(RecomData.Parse(missing));
        }
        // A fractional wij such as 1.5 rejects the entry. wij is then set back to 1 so that only
        // the non-numeric id fails.
        game["wij"] = 1.5;
        Assert.Null(RecomData.Parse(game));
        game["wij"] = 1L;
        game["id"] = "x";
        Assert.Null(RecomData.Parse(game));
    }
}

public class SystemSaveTests : SystemPlay
{
    [Fact]
    public void KeysAreRegisteredSnapshotsRestoreAndSlotsAreRemoved()
    {
        NewGame();
        // savekeyName holds a JSON registry mapping each saved key to its value type. SelfData is
        // registered as string once a game starts.
        Hashtable registry = (Hashtable)MiniJSON.jsonDecode(PlayerPrefs.GetString(SaveData.savekeyName));
        Assert.Equal("string", registry["SelfData"]);
        // ProduceData captures every saved key as one string, taken here before any monster
        // exists.
        string snapshot = SaveData.ProduceData();

        // Recruiting a monster and passing time adds MonsterData and registers MaxTime as int.
        Do("click Canvas/MainPanel/zzBtn", "click Canvas/RacePanel/Scroll2/itemParent2/0/Button", "click Canvas/RacePanel/CloseBtn",
            "click Canvas/MainPanel/NextTimeBtn");
        Assert.True(PlayerPrefs.HasKey("MonsterData"));
        Assert.Equal("int", ((Hashtable)MiniJSON.jsonDecode(PlayerPrefs.GetString(SaveData.savekeyName)))["MaxTime"]);
        // LoadData restores the snapshot and removes keys it lacks, such as MonsterData. A restart
        // then shows the saved name, initial_gold coins, zero power and zero time.
        SaveData.LoadData(snapshot);
        Assert.False(PlayerPrefs.HasKey("MonsterData"));
        Scenes.Start("Game");
        Assert.Equal("Lord", Text("Canvas/MainPanel/nameT"));
        Assert.Equal(C_Other.nInstace.GetOther("initial_gold").number[0].ToString(), Text("Canvas/MainPanel/coinT"));
        Assert.Equal("0", Text("Canvas/MainPanel/attT"));
        Assert.Equal(0, SelfData.nInstace.nTime);

        try
        {
            // Slot keys are the base name, an underscore and SaveIndex, so index 2 gives
            // SelfAttribute_2. RemoveSave(2) must delete slot 2's three keys and leave slot 1
            // alone.
            SvaeKeyControy.SaveIndex = 2;
            Assert.Equal("SelfAttribute_2", SvaeKeyControy.GetSelfKey());
            PlayerPrefs.SetString(SvaeKeyControy.GetSelfKey(), "two");
            PlayerPrefs.SetString(SvaeKeyControy.GetTechnologyKey(), "two");
            PlayerPrefs.SetString(SvaeKeyControy.GetHistoryKey(), "two");
            SvaeKeyControy.SaveIndex = 1;
            PlayerPrefs.SetString(SvaeKeyControy.GetSelfKey(), "one");
            SvaeKeyControy.RemoveSave(2);
            Assert.False(PlayerPrefs.HasKey("SelfAttribute_2") || PlayerPrefs.HasKey("TechnologyKey_2") || PlayerPrefs.HasKey("HistoryKey_2"));
            Assert.Equal("one", PlayerPrefs.GetString("SelfAttribute_1"));
        }
        finally
        {
            // The index is reset whatever happens, because later tests use slot 1's keys.
            SvaeKeyControy.SaveIndex = 1;
        }
    }

    [Fact]
    public void GivingUpWipesTheRunButKeepsTheRecordsAndBestPower()
    {
        NewGame();
        Do("click Canvas/MainPanel/AddMonsterBtn");
        Yes();
        // Diamonds come from the confirmed offer, music is switched off and a monster adds power.
        // This way the wipe can be checked against each of them.
        Do("click Canvas/SoundControl/CleanMusicBtn", "click Canvas/MainPanel/zzBtn",
            "click Canvas/RacePanel/Scroll2/itemParent2/0/Button", "click Canvas/RacePanel/CloseBtn", "click Canvas/MainPanel/NextTimeBtn");
        string diamonds = Text("Canvas/MainPanel/masonryT");
        Assert.NotEqual("0", diamonds);
        long power = MonsterData.nInstace.GetAtt();
        Assert.True(power > 0);
        string best = LanguageControy.GetTxt("1077") + LanguageControy.GetTxt("1025");
        // SetClearanceNumber records the power as the best. The defeat panel's Body3 shows it
        // after texts 1077 and 1025.
        SelfData.nInstace.SetClearanceNumber(power);

        // Giving up from the statistics panel and confirming opens the defeat panel. OverBtn then
        // returns to the start panel.
        Do("click Canvas/MainPanel/tjBtn", "click Canvas/StatisticsPanel/fGameBtn");
        Yes();
        Assert.Equal(best + power, Text("Canvas/BattlePanel/failPanel/Body3"));
        Do("click Canvas/BattlePanel/failPanel/OverBtn");
        Assert.True(Shown("Canvas/StarPanel"));
        // Coins and power are wiped, while diamonds and the music switch survive.
        Assert.Equal("0", Text("Canvas/MainPanel/coinT"));
        Assert.Equal("0", Text("Canvas/MainPanel/attT"));
        Assert.Equal(diamonds, Text("Canvas/MainPanel/masonryT"));
        Assert.True(Shown("Canvas/SoundControl/PlayerMusicBtn"));
        Do("click Canvas/MainPanel/tjBtn");
        // The records keep 1 for numberT, maxTimeT and maxAttT, and the recorded power for
        // maxKingT.
        Assert.Equal(LanguageControy.GetTxt("1081") + 1, Text("Canvas/StatisticsPanel/numberT"));
        Assert.Equal(LanguageControy.GetTxt("1082") + 1, Text("Canvas/StatisticsPanel/maxTimeT"));
        Assert.Equal(LanguageControy.GetTxt("1109") + 1, Text("Canvas/StatisticsPanel/maxAttT"));
        Assert.Equal(LanguageControy.GetTxt("1083") + power, Text("Canvas/StatisticsPanel/maxKingT"));

        // The next run's defeat still shows the best power of the one before.
        Do("click Canvas/StatisticsPanel/CloseBtn");
        // A second game under another name gives up at once. Body2 shows 0 for this run, but Body3
        // still shows the earlier best.
        NewGame("Again");
        Do("click Canvas/MainPanel/tjBtn", "click Canvas/StatisticsPanel/fGameBtn");
        Yes();
        Assert.Equal(LanguageControy.GetTxt("1072") + LanguageControy.GetTxt("1025") + 0, Text("Canvas/BattlePanel/failPanel/Body2"));
        Assert.Equal(best + power, Text("Canvas/BattlePanel/failPanel/Body3"));
        // The wipes keep the key registry, so the next start still knows the run's keys.
        Assert.Equal("string", ((Hashtable)MiniJSON.jsonDecode(PlayerPrefs.GetString(SaveData.savekeyName)))["SelfData"]);
    }

    [Fact]
    public void EveryDataClassLoadsWhatItSaved()
    {
        NewGame();
        // Recruiting, unlocking a street item and passing time give most data classes something to
        // save. The direct setters below fill the classes the clicks do not reach.
        Do("click Canvas/MainPanel/zzBtn", "click Canvas/RacePanel/Scroll2/itemParent2/1/Button", "click Canvas/RacePanel/CloseBtn",
            "click Canvas/MainPanel/syjBtn", "click Canvas/StreetPanel/itemParent/0/unlockBtn", "click Canvas/StreetPanel/CloseBtn",
            "click Canvas/MainPanel/NextTimeBtn", "wait 1");
        TrainData.nInstace.SetUnlock(0);
        TrainData.nInstace.SetRanksList(new dTrain { index = 0, nType = 1, monsterID = 2 });
        MazeData.nInstace.SetLevel(1, 2);
        MazeData.nInstace.SetRanksList(new ranksMaze { index = 0, monsterID = 2, captainID = 1 });
        SuperioData.nInstace.AddSuperio(SuperioData.nInstace.RandomSuperio().id);
        PackData.nInstace.AddTalentLevel(1);
        PackData.nInstace.SetAddEquip(1);
        dPack pack = PackData.nInstace.GetPack(C_pack.nInstace.itemPack.Keys.First());
        pack.number += 3;
        PackData.nInstace.SetNumber(pack);
        TeachData.nInstace.SetData(1, new dTeach { nType = 1, id = 1, number = 2 });
        SelfData.nInstace.SetAttLayer(0.1f);
        SelfData.nInstace.SetExp(7);
        // The shown coins, power and time are captured alongside the saved data, so the reload is
        // checked on screen as well as in storage.
        object[] shown = { Text("Canvas/MainPanel/coinT"), MonsterData.nInstace.GetAtt(), Text("Canvas/MainPanel/dicTimeT") };
        Hashtable before = (Hashtable)MiniJSON.jsonDecode(SaveData.ProduceData());

        // Restarting loads every class from PlayerPrefs, and the display must match what was shown
        // before.
        Scenes.Start("Game");
        Assert.Equal(shown, new object[] { Text("Canvas/MainPanel/coinT"), MonsterData.nInstace.GetAtt(), Text("Canvas/MainPanel/dicTimeT") });
        // Saving each class again writes its loaded state back. If loading and saving agree, every
        // key's value is unchanged.
        ShopData.nInstace.Save();
        SelfData.nInstace.Save();
        SelfData.nInstace.SaveBuff();
        MonsterData.nInstace.Save();
        MazeData.nInstace.Save();
        MazeData.nInstace.RankSave();
        SuperioData.nInstace.Save();
        TrainData.nInstace.Save();
        PackData.nInstace.Save_Pack();
        PackData.nInstace.Save_Equip();
        PackData.nInstace.Save_Talent();
        TeachData.nInstace.Save_Teach();
        Hashtable after = (Hashtable)MiniJSON.jsonDecode(SaveData.ProduceData());
        foreach (string key in new[] { "ShopData", "SelfData", "BuffData", "MonsterData", "MazeData", "RanksMazeData", "SuperioData",
            "TrainData", "PackData", "EquipData", "TalentData", "TeachData" })
        {
            // ProduceData names each saved key as name;string. The key is passed as the message,
            // and prefixed to both sides, so a failure names the class.
            Assert.True(before.ContainsKey(key + ";string"), key);
            Assert.Equal(key + " " + Canon(before[key + ";string"]), key + " " + Canon(after[key + ";string"]));
        }
    }

    /// <summary>
    /// A saved value in a form that does not depend on key order.
    /// </summary>
    static string Canon(object value)
    {
        // JSON inside a string is decoded so nested saves compare by content. Keys are sorted
        // ordinally and lists keep their order. Objects written with b before a, or a before b,
        // both give {a:[2],b:1}.
        if (value is string text && (text.StartsWith("{") || text.StartsWith("[")))
        {
            value = MiniJSON.jsonDecode(text);
        }
        if (value is Hashtable table)
        {
            return "{" + string.Join(",", table.Keys.Cast<object>().Select(k => k.ToString()).OrderBy(k => k, StringComparer.Ordinal)
                .Select(k => k + ":" + Canon(table[k]))) + "}";
        }
        if (value is ArrayList list)
        {
            return "[" + string.Join(",", list.Cast<object>().Select(Canon)) + "]";
        }
        // Scalars are formatted with the invariant culture, so 1.5 never becomes 1,5. Null gives
        // an empty string.
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}

public class SystemTestSceneTests : SystemPlay
{
    [Fact]
    public void TestSceneWipesEverySaveAndEntersTheGame()
    {
        NewGame();
        // The music switch is saved so the wipe can be seen to remove it.
        Do("click Canvas/SoundControl/CleanMusicBtn");
        // The host as a player starts it: the Test scene, its button, the end of input.
        Console.SetIn(new StringReader("show Test/StartBtn/Text\nclick Test/StartBtn\n"));
        // Main with Test runs that scene and reads commands from standard input until it ends. The
        // show command echoes the button's text, here text 1055.
        string log = Log(() => Program.Main(new[] { "Test" }));
        Assert.Contains("Test/StartBtn/Text: " + LanguageControy.GetTxt("1055"), log);
        // The button deletes every PlayerPrefs key, including SelfData and Music.
        Assert.False(PlayerPrefs.HasKey("SelfData") || PlayerPrefs.HasKey("Music"));
        // The wipe is written when the host ends, as Unity's player writes PlayerPrefs on quit.
        Assert.DoesNotContain("SelfData", File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA_DIR"), "prefs.json")));
        // Afterwards the Game scene is running with an empty name, 0 coins and music on.
        Assert.True(Shown("Canvas/StarPanel"));
        Assert.Equal("", Text("Canvas/MainPanel/nameT"));
        Assert.Equal("0", Text("Canvas/MainPanel/coinT"));
        Assert.True(Shown("Canvas/SoundControl/CleanMusicBtn"));
    }
}

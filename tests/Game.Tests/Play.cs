// The tests' way in: each test starts from an empty data folder, loads the Game scene through the
// host's builder and plays it by the host's commands, as a player would.
using System;
using System.Collections;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play
{
    protected Play()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory("game").FullName);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:1/info.json");
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        LanguageControy.needType = LanguageControy.LanguageType.未初始化;
        SaveData.saveKeys = new Hashtable();
        UnityEngine.Random.InitState(1);
        Scenes.Start("Game");
    }

    /// <summary>
    /// Runs the commands and gives what they printed.
    /// </summary>
    protected static string Do(params string[] lines)
    {
        StringWriter output = new StringWriter();
        foreach (string line in lines)
        {
            Commands.Run(line, output);
        }
        return output.ToString();
    }

    /// <summary>
    /// The text shown at path, or null when it is not shown.
    /// </summary>
    protected static string Text(string path)
    {
        foreach (string line in Do("show " + path).Split('\n'))
        {
            if (line.StartsWith(path + ": "))
            {
                return line.Substring(path.Length + 2).TrimEnd('\r');
            }
        }
        return null;
    }

    protected static void NewGame(string name = "Lord")
    {
        Do("click Canvas/StarPanel/btnPanel/StartBtn", "wait 10", "type Canvas/StarPanel/inputPanel/nInput " + name,
            "click Canvas/StarPanel/inputPanel/QDBtn");
    }

    /// <summary>
    /// Confirms the two-button pop-up and lets it close.
    /// </summary>
    protected static string Yes()
    {
        return Do("click Canvas/TipsPanel/twoPanel/YesBtn", "wait 1");
    }
}

// Stand-in for Unity's small services: UnityEngine.Application, Debug, Time, Screen, SystemInfo,
// PlayerPrefs (kept in a file in the data folder), the attributes the scripts carry, and the
// namespaces UnityEngine.SceneManagement and UnityEngine.SocialPlatforms.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsEditor,
        IPhonePlayer,
        Android,
        LinuxPlayer
    }

    public enum SystemLanguage
    {
        Chinese,
        English,
        ChineseSimplified,
        ChineseTraditional
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        // From LANG: zh_TW and zh_HK traditional Chinese, other zh simplified, the rest English.
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                if (lang.StartsWith("zh_TW") || lang.StartsWith("zh_HK"))
                {
                    return SystemLanguage.ChineseTraditional;
                }
                return lang.StartsWith("zh") ? SystemLanguage.ChineseSimplified : SystemLanguage.English;
            }
        }

        // The game's version, as the player settings give it: the version of the game's scripts (src/Game.csproj).
        public static string version
        {
            get { return Assembly.Load("Game").GetName().Version.ToString(3); }
        }

        public static string dataPath
        {
            get { return DataFolder(true); }
        }

        public static string persistentDataPath
        {
            get { return DataFolder(true); }
        }

        // No browser here: the address is written to the console.
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        // The scene is loaded at the end of the frame.
        public static void LoadLevel(string name)
        {
            Engine.sceneToLoad = name;
        }

        // GAME_DATA_DIR, or a folder under the user's local data.
        internal static string DataFolder(bool create)
        {
            string folder = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "demonlord");
            }
            if (create)
            {
                Directory.CreateDirectory(folder);
            }
            return folder;
        }
    }

    // Messages go to standard output, where the host and the tests read them.
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        internal static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }
    }

    // The game clock, moved only by Engine.Frame.
    public static class Time
    {
        public static float deltaTime
        {
            get { return Engine.Step; }
        }
    }

    public static class Screen
    {
        public static int width
        {
            get { return 720; }
        }

        public static int height
        {
            get { return 1280; }
        }
    }

    public static class SystemInfo
    {
        // Stable for this machine: a hash of its machine id, or of its name.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : "";
                if (id == "")
                {
                    id = Environment.MachineName;
                }
                return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(id))).ToLowerInvariant();
            }
        }
    }

    // Ints and strings by key, written to prefs.json in the data folder by Save. When
    // GAME_DATA_DIR changes, the next call reads the new folder's file.
    public static class PlayerPrefs
    {
        static string folder;
        static Dictionary<string, object> values;

        static Dictionary<string, object> Values()
        {
            string now = Application.DataFolder(false);
            if (now != folder)
            {
                folder = now;
                values = Read(Path.Combine(now, "prefs.json"));
            }
            return values;
        }

        static Dictionary<string, object> Read(string file)
        {
            Dictionary<string, object> read = new Dictionary<string, object>();
            if (!File.Exists(file))
            {
                return read;
            }
            try
            {
                foreach (KeyValuePair<string, JsonElement> pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)))
                {
                    if (pair.Value.ValueKind == JsonValueKind.Number)
                    {
                        read[pair.Key] = pair.Value.GetInt32();
                    }
                    else
                    {
                        read[pair.Key] = pair.Value.GetString();
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("PlayerPrefs: " + file + " unreadable, starting empty: " + e.Message);
                read.Clear();
            }
            return read;
        }

        public static int GetInt(string key)
        {
            return Values().TryGetValue(key, out object value) && value is int number ? number : 0;
        }

        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
        }

        public static string GetString(string key)
        {
            return Values().TryGetValue(key, out object value) && value is string text ? text : "";
        }

        public static void SetString(string key, string value)
        {
            Values()[key] = value ?? "";
        }

        public static bool HasKey(string key)
        {
            return Values().ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values().Remove(key);
        }

        public static void DeleteAll()
        {
            Values().Clear();
        }

        public static void Save()
        {
            Dictionary<string, object> all = Values();
            string file = Path.Combine(Application.DataFolder(true), "prefs.json");
            File.WriteAllText(file, JsonSerializer.Serialize(all, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    // Marks a private field that Unity keeps (and Instantiate copies).
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }
}

// CallUmeng and BattlePanel name these namespaces and use nothing from them; a namespace needs a
// type to exist for another assembly.
namespace UnityEngine.SceneManagement
{
    internal static class Marker
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    internal static class Marker
    {
    }
}

// The toolkit, called as its callers would, in the Game scene.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;
using StbImageSharp;
using Umeng;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ToolDataTests : Play
{
    [Fact]
    public void SaveRecordGoesThroughCodeJsonAndParseBack()
    {
        Hashtable record = new Hashtable();
        // The record mixes collections passed through Encode with raw long, string and bool
        // values. All of it has to survive being written as JSON text into PlayerPrefs and read
        // back. The gold value 12345678901 is above the int range (2,147,483,647), so it only
        // comes back intact if the long is kept whole.
        record["ids"] = DataCodeTool.Encode(new List<int> { 3, 1, 2 });
        record["names"] = DataCodeTool.Encode(new HashSet<string> { "Lord", "魔王 \"q\"" });
        record["levels"] = DataCodeTool.Encode(new Dictionary<int, int> { { 1, 5 }, { 7, 2 } });
        record["rates"] = DataCodeTool.Encode(new Dictionary<string, double> { { "gold", 0.25 } });
        record["gold"] = 12345678901L;
        record["name"] = "Lord";
        record["on"] = true;
        PlayerPrefs.SetString("ToolRecord", MiniJSON.jsonEncode(record));
        // jsonDecode hands back the top-level object as a Hashtable. The cast uses "as", so any
        // other result becomes null, and every Parse below then falls back to its default.
        Hashtable back = MiniJSON.jsonDecode(PlayerPrefs.GetString("ToolRecord")) as Hashtable;

        DataParseTool.Parse(back, "ids", out List<int> ids);
        DataParseTool.Parse(back, "names", out HashSet<string> names);
        DataParseTool.Parse(back, "levels", out Dictionary<int, int> levels);
        DataParseTool.Parse(back, "rates", out Dictionary<string, double> rates);
        DataParseTool.Parse(back, "gold", out long gold);
        DataParseTool.Parse(back, "name", out string name);
        DataParseTool.Parse(back, "on", out bool on);
        // The list must come back in written order (3, 1, 2), not sorted.
        Assert.Equal(new[] { 3, 1, 2 }, ids);
        // A HashSet has no defined order, so it is compared with SetEquals. The second name holds
        // a quote and non-ASCII characters, which checks that escaping survives the round trip.
        Assert.True(names.SetEquals(new[] { "Lord", "魔王 \"q\"" }));
        Assert.Equal(new Dictionary<int, int> { { 1, 5 }, { 7, 2 } }, levels);
        // 0.25 is exact in binary, so an exact equality check is sound here.
        Assert.Equal(0.25, rates["gold"]);
        Assert.Equal(12345678901L, gold);
        Assert.Equal("Lord", name);
        Assert.True(on);

        // The second form fills the caller's own list, replacing what it held.
        List<int> mine = new List<int> { 9 };
        DataParseTool.Parse(back, "ids", mine);
        // The 9 the list held before is gone: this form clears the list before filling it.
        Assert.Equal(new[] { 3, 1, 2 }, mine);

        // Check filters in place, also when rejected items stand side by side.
        List<int> row = new List<int> { 2, 4, 4, 5, 6, 6, 7, 8 };
        // Check keeps the items the predicate accepts and removes the rest from the same list.
        // Trace: 2, 4, 4 are dropped, 5 stays, 6, 6 are dropped, 7 stays, 8 is dropped, giving 5,
        // 7. The repeated 4s and 6s catch an index that skips an item after a removal.
        DataCheckTool.Check(row, v => v % 2 == 1);
        Assert.Equal(new[] { 5, 7 }, row);
    }

    [Fact]
    public void ParsersFallBackOnMissingOrBadValues()
    {
        // Each entry is a separate bad case: "abc" is not a number, "none" holds null, "list"
        // holds a string where a list is expected, and "mixed" holds an int, a numeric string, a
        // fractional string, junk and a long. "map" has one good pair, one bad key and one bad
        // value.
        Hashtable table = new Hashtable { { "n", "abc" }, { "none", null }, { "list", "not a list" }, { "mixed", new ArrayList { 5, "6", "6.5", "x", 7L } },
            { "map", new Hashtable { { "1", "2" }, { "x", "3" }, { "4", "y" } } } };
        // A null table, a missing key and an unparseable value all give the default of 5.
        DataParseTool.Parse(null, "n", out int none, 5);
        DataParseTool.Parse(table, "gone", out int missing, 5);
        DataParseTool.Parse(table, "n", out int bad, 5);
        // For strings, both a missing key and a stored null give the default.
        DataParseTool.Parse(table, "gone", out string text, "init");
        DataParseTool.Parse(table, "none", out string nullText, "init");
        // "abc" is neither a bool nor a float, so both keep their given defaults.
        DataParseTool.Parse(table, "n", out bool badBool, true);
        DataParseTool.Parse(table, "n", out float badFloat, 1.5f);
        Assert.Equal(new[] { 5, 5, 5 }, new[] { none, missing, bad });
        Assert.Equal(new[] { "init", "init" }, new[] { text, nullText });
        Assert.True(badBool);
        Assert.Equal(1.5f, badFloat);

        int kept = 9;
        // The ref form only writes on success: a missing key and a bad value both leave 9 in
        // place.
        DataParseTool.Parse(table, "gone", ref kept);
        Assert.Equal(9, kept);
        DataParseTool.Parse(table, "n", ref kept);
        Assert.Equal(9, kept);
        string name = "Lord";
        // A stored null does not overwrite an existing string in the ref form.
        DataParseTool.Parse(table, "none", ref name);
        Assert.Equal("Lord", name);

        // A value of the wrong type gives an empty list rather than null. Assert.Empty would throw
        // on null.
        DataParseTool.Parse(table, "list", out List<int> wrongType);
        DataParseTool.Parse(table, "mixed", out List<int> mixed);
        DataParseTool.Parse(table, "map", out Dictionary<int, int> map);
        Assert.Empty(wrongType);
        // Only whole-number items survive: 5, "6" and 7L convert, while "6.5" and "x" are skipped
        // without stopping the rest.
        Assert.Equal(new[] { 5, 6, 7 }, mixed);
        // A map pair is kept only when both its key and its value parse. "x"→"3" and "4"→"y" are
        // dropped.
        Assert.Equal(new Dictionary<int, int> { { 1, 2 } }, map);

        // A null table leaves the caller's list alone; a missing key empties it.
        List<int> mine = new List<int> { 1 };
        // A null table returns before touching the list.
        DataParseTool.Parse(null, "mixed", mine);
        Assert.Equal(new[] { 1 }, mine);
        // A missing key still clears the caller's list, unlike the null-table case.
        DataParseTool.Parse(table, "gone", mine);
        Assert.Empty(mine);

        // Decode appends; Encode of nothing gives an empty, never null, collection.
        List<int> more = new List<int> { 1 };
        // Decode adds to what the list already holds: 1 stays and "2" is converted and appended.
        DataCodeTool.Decode(new ArrayList { "2" }, more);
        Assert.Equal(new[] { 1, 2 }, more);
        // The cast picks the List<string> overload for a null argument.
        Assert.Empty(DataCodeTool.Encode((List<string>)null));

        List<int> same = new List<int> { 1, 2 };
        // A null predicate and a null list are both accepted without an exception, and the list is
        // left as it was.
        DataCheckTool.Check(same, null);
        DataCheckTool.Check<int>(null, v => false);
        Assert.Equal(new[] { 1, 2 }, same);
    }

    [Fact]
    public void UmengJsonParsesChangesAndSerializes()
    {
        JSONNode doc = JSON.Parse(" {\"name\": \"Lord \\\"Q\\\" \\u9b54\\n\", \"day\": -2.5e1, \"list\": [1, \"two\", true, null, {\"k\": false}], \"none\": {}} ");
        Assert.True(doc.IsObject);
        Assert.Equal(4, doc.Count);
        Assert.Equal("\"Lord \\\"Q\\\" 魔\\n\"", doc["name"].ToString());
        // -2.5e1 is printed as -25, with no exponent or fraction.
        Assert.Equal("-25", doc["day"].ToString());
        JSONNode list = doc["list"];
        Assert.True(list.IsArray);
        Assert.Equal(5, list.Count);
        // Tag reports each child's kind in order, including a JSON null as NullValue rather than
        // as a missing node.
        Assert.Equal(new[] { JSONNodeType.Number, JSONNodeType.String, JSONNodeType.Boolean, JSONNodeType.NullValue, JSONNodeType.Object },
            list.Children.Select(n => n.Tag));
        Assert.Equal("false", list[4]["k"].ToString());

        // Change, add through a missing key and past the end, remove.
        doc["day"] = new JSONNumber(3);
        // doc["new"] does not exist yet and gives a placeholder. Writing a key into it creates
        // "new" as an object inside doc.
        doc["new"]["deep"] = new JSONString("x");
        // Index 9 is past the end of a 5-item array. The value is appended rather than padded with
        // nulls. Trace: 5 items plus "end" makes 6, then Remove(1) drops "two", leaving the 5
        // printed below.
        list[9] = new JSONString("end");
        list.Remove(1);
        doc.Remove("none");
        Assert.Equal("{\"deep\":\"x\"}", doc["new"].ToString());
        // Objects print with no spaces, while arrays print with "[ ", ", " and " ]".
        Assert.Equal("[ 1, true, null, {\"k\":false}, \"end\" ]", list.ToString());

        // The text parses back to the same document, which MiniJSON reads too.
        string text = doc.ToString();
        // Printing, parsing and printing again gives the same text.
        Assert.Equal(text, JSON.Parse(text).ToString());
        Hashtable mini = MiniJSON.jsonDecode(text) as Hashtable;
        Assert.Equal("Lord \"Q\" 魔\n", mini["name"]);
        // MiniJSON reads the whole number 3 as a boxed long, so it is compared with 3L.
        Assert.Equal(3L, mini["day"]);
        Assert.Equal("x", ((Hashtable)mini["new"])["deep"]);
        Assert.Equal(5, ((ArrayList)mini["list"]).Count);

        // Binary form: a tag byte before each node (2 object, 1 array, 4 number, 5 bool, 6 null,
        // 3 string), then the count and the items as BinaryWriter writes them.
        MemoryStream got = new MemoryStream();
        // Serialize writes through the given BinaryWriter into the memory stream, and the stream's
        // bytes are compared as they are.
        JSON.Parse("{\"a\": [1, true, null, \"s\"]}").Serialize(new BinaryWriter(got));
        byte[] want = { 2, 1, 0, 0, 0, 1, 97, 1, 4, 0, 0, 0, 4, 0, 0, 0, 0, 0, 0, 240, 63, 5, 1, 6, 3, 1, 115 };
        Assert.Equal(want, got.ToArray());
    }

    [Fact]
    public void UmengJsonRefusesBadTextAndReadsWithoutWriting()
    {
        // A trailing comma in an array is refused with a FormatException.
        Assert.Throws<System.FormatException>(() => JSON.Parse("[1,]"));

        JSONNode doc = JSON.Parse("{\"a\": [1], \"b\": 2}");
        // Reading through missing keys gives nodes tagged None at every level instead of throwing.
        Assert.Equal(JSONNodeType.None, doc["gone"]["deeper"].Tag);
        // An index past an array's end also gives a None-tagged node.
        Assert.Equal(JSONNodeType.None, doc["a"][5].Tag);
        // An integer index on an object gives null, unlike the None node an array gives.
        Assert.Null(doc[7]);
        doc[7] = new JSONNumber(1);
        // The write by integer index on the object leaves its printed text unchanged.
        Assert.Equal("{\"a\":[ 1 ], \"b\":2}", doc.ToString());
        // Removing a missing key or index returns null.
        Assert.Null(doc.Remove("gone"));
        Assert.Null(doc["a"].Remove(3));

        // A placeholder takes its place in the parent on its first write only.
        JSONNode later = doc["c"];
        // Adding with a null key turns the placeholder into an array and attaches it to doc as
        // "c". The second Add goes into that same array, so doc ends with three members, not four.
        later.Add(null, new JSONNumber(1));
        later.Add(null, new JSONNumber(2));
        Assert.Equal("[ 1, 2 ]", doc["c"].ToString());
        Assert.Equal(3, doc.Count);
    }
}

public class ToolDeviceTests : Play
{
    [Fact]
    public void SecretTimeDeviceAndPlatform()
    {
        // Md5Encrypt returns 32 lowercase hex characters. The non-ASCII input checks how the text
        // is turned into bytes before hashing.
        Assert.Equal("9098b617171e5464c43a69093fed6963", SecretTool.Md5Encrypt("abc"));
        Assert.Equal("111b8f7991cc639d9beb902c91c6f27c", SecretTool.Md5Encrypt("魔王"));
        // Expected text made by openssl enc -aes-128-ecb with the same key bytes.
        Assert.Equal("yV7YCtshrsWsnijZLhrKI5CK2tSG1IwMRbJfDitxhnC=", SecretTool.RijndaelEncrypt("Demon lord 魔王", "0123456789abcdef"));
        Assert.Equal("Demon lord 魔王", SecretTool.RijndaelDecrypt("yV7YCtshrsWsnijZLhrKI5CK2tSG1IwMRbJfDitxhnC=", "0123456789abcdef"));

        // TimeStamp is Unix seconds in UTC; two seconds either way covers the time between the two
        // reads.
        Assert.InRange(DatetmTool.TimeStamp() - System.DateTimeOffset.UtcNow.ToUnixTimeSeconds(), -2, 2);
        // GetZone is compared with the whole hours of the local UTC offset.
        Assert.Equal(System.DateTimeOffset.Now.Offset.Hours, DatetmTool.GetZone());

        // The first identifier is kept, so a later call gives it back even from a new run.
        string id = DeviceTool.UniqueCode();
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, id);
        // Once PlayerPrefs holds a value under this key, UniqueCode returns that value instead of
        // asking the device again.
        PlayerPrefs.SetString("DeviceTool.UniqueIdent", "kept-before");
        Assert.Equal("kept-before", DeviceTool.UniqueCode());

        // Not the editor (analytics are sent), and the platform checks agree with Application.platform.
        Assert.False(PlatformTool.IsEditor);
        Assert.True(PlatformTool.IsPCNoE);
        Assert.Equal(Application.platform == RuntimePlatform.Android, PlatformTool.IsAndroidNoE);
        Assert.Equal(Application.platform == RuntimePlatform.IPhonePlayer, PlatformTool.IsIOSNoE);
    }

    [Fact]
    public void SecretRefusesWrongKeyAndBadText()
    {
        string secret = SecretTool.RijndaelEncrypt("gold=500", "0123456789abcdef");
        // "short key" is 9 characters, not a valid key length, so encryption throws.
        Assert.ThrowsAny<CryptographicException>(() => SecretTool.RijndaelEncrypt("gold=500", "short key"));
        Assert.ThrowsAny<System.FormatException>(() => SecretTool.RijndaelDecrypt("not base64!", "0123456789abcdef"));
        // Decrypting with a different 16-character key is expected to throw rather than return
        // garbage.
        Assert.ThrowsAny<CryptographicException>(() => SecretTool.RijndaelDecrypt(secret, "fedcba9876543210"));
        // The 8-byte text pads to one 16-byte block, which is 24 Base64 characters. Dropping 4
        // leaves 20 characters, or 15 bytes, which is not a whole block, so decryption throws.
        Assert.ThrowsAny<CryptographicException>(() => SecretTool.RijndaelDecrypt(secret.Substring(4), "0123456789abcdef"));
    }

    [Fact]
    public void NetworkGetsAndPostsToThisMachine()
    {
        // GetIPv4 must return a parseable IPv4 address that is not loopback.
        Assert.True(IPAddress.TryParse(NetworkTool.GetIPv4(), out IPAddress v4));
        Assert.Equal(AddressFamily.InterNetwork, v4.AddressFamily);
        Assert.False(IPAddress.IsLoopback(v4));
        // GetIPv6 returns either an empty string or a valid IPv6 address.
        Assert.True(NetworkTool.GetIPv6() == "" || IPAddress.Parse(NetworkTool.GetIPv6()).AddressFamily == AddressFamily.InterNetworkV6);
        string escaped = NetworkTool.UrlEncode("魔王 & co/?=#");
        // Space, &, /, ?, =, # and every non-ASCII character must be escaped, and
        // WebUtility.UrlDecode must turn the result back into the original.
        Assert.DoesNotContain(escaped, c => " &/?=#".Contains(c) || c > 127);
        Assert.Equal("魔王 & co/?=#", WebUtility.UrlDecode(escaped));

        // Disposing the listener at the end of the block stops it, which ends the server's
        // background loop.
        using (HttpListener server = Serve(out string url))
        {
            List<string> got = new List<string>();
            // The server echoes "GET " plus the query's name value, which HttpListener has already
            // unescaped.
            NetworkTool.AsyncGet(TaskService.Instance, url + "hello?name=" + escaped, (ok, data) => got.Add(ok + " " + data));
            NetworkTool.AsyncPost(TaskService.Instance, url + "post", "name=魔王&gold=5", (ok, data) => got.Add(ok + " " + WebUtility.UrlDecode(data)));
            WWWForm form = new WWWForm();
            form.AddField("say", "a&b c");
            // The form's value is read back with ParseQueryString. "a&b c" only comes back whole
            // if the & inside the field was escaped; otherwise "say" would read "a".
            NetworkTool.AsyncPost(TaskService.Instance, url + "form", form, (ok, data) => got.Add(ok + " " + HttpUtility.ParseQueryString(data)["say"]));
            // The callbacks run through TaskService during Wait, and must arrive in the order the
            // calls were made.
            Engine.Wait(0.2f);
            Assert.Equal(new[] { "True GET 魔王 & co/?=#", "True name=魔王&gold=5", "True a&b c" }, got);
        }
    }

    [Fact]
    public void NetworkReportsFailures()
    {
        List<string> got = new List<string>();
        using (HttpListener server = Serve(out string url))
        {
            // A 404 is reported as ok false, with data holding the status text.
            NetworkTool.AsyncGet(TaskService.Instance, url + "missing", (ok, data) => got.Add(ok + " " + data.Contains("404")));
            // /made answers 201 with a body, yet this is reported as ok false with the body still
            // passed. The GET has no name parameter, so the body is "GET " and null.
            NetworkTool.AsyncGet(TaskService.Instance, url + "made", (ok, data) => got.Add(ok + " " + data));
            NetworkTool.AsyncPost(TaskService.Instance, url + "made", "x", (ok, data) => got.Add(ok + " " + data));
            NetworkTool.AsyncPost(TaskService.Instance, url + "missing", new WWWForm(), (ok, data) => got.Add(ok + " " + data.Contains("404")));
            Engine.Wait(0.2f);
        }
        // The port was free a moment ago and nothing listens on it now, so the connection fails.
        string closed = "http://127.0.0.1:" + FreePort() + "/";
        NetworkTool.AsyncGet(TaskService.Instance, closed, (ok, data) => got.Add(ok + " " + (data != "")));
        // A null callback must not throw, and it adds nothing to the list, which is why five
        // results are expected.
        NetworkTool.AsyncGet(TaskService.Instance, closed, null);
        Engine.Wait(0.2f);
        Assert.Equal(new[] { "False True", "False GET ", "False x", "False True", "False True" }, got);
    }

    [Fact]
    public void StorageAndCaptureWritePictures()
    {
        // White over red, each half a whole JPG block so its colours survive.
        Texture2D picture = new Texture2D(16, 32, TextureFormat.RGB24, false);
        // SetPixels fills from the bottom row up. The first 256 pixels (rows 0 to 15) are red and
        // the rest white, so red sits at the bottom.
        picture.SetPixels(Enumerable.Range(0, 512).Select(i => i < 256 ? new Color(1, 0, 0, 1) : Color.white).ToArray());
        string folder = StorageTool.DefaultPath();
        // Comparing full paths evens out separators. DefaultPath must be the GAME_DATA_DIR folder,
        // ending in a separator.
        Assert.Equal(Path.GetFullPath(System.Environment.GetEnvironmentVariable("GAME_DATA_DIR") + "/"), Path.GetFullPath(folder));
        Assert.True(StorageTool.SavePngDirt(folder + "dirt.png", picture));
        Assert.True(StorageTool.SavePngCopy(folder + "copy.png", picture));
        Assert.True(StorageTool.SaveJpgDirt(folder + "dirt.jpg", picture));
        Assert.True(StorageTool.SaveJpgCopy(folder + "copy.jpg", picture));
        foreach (string name in new[] { "dirt.png", "copy.png", "dirt.jpg", "copy.jpg" })
        {
            // Each saved file is decoded again, forcing three channels, so PNG and JPG compare
            // alike.
            ImageResult image = ImageResult.FromMemory(File.ReadAllBytes(folder + name), ColorComponents.RedGreenBlue);
            Assert.Equal((16, 32), (image.Width, image.Height));
            // Files hold the top row first.
            int tolerance = name.EndsWith(".png") ? 0 : 12;
            byte[] want = { 255, 255, 255, 255, 0, 0 };
            // The first pixel of the file is the top row (white). Offset 31 × 16 × 3 = 1488 is the
            // first pixel of the last row (red).
            byte[] got = image.Data.Take(3).Concat(image.Data.Skip(31 * 16 * 3).Take(3)).ToArray();
            Assert.All(Enumerable.Range(0, 6), i => Assert.InRange(got[i], want[i] - tolerance, want[i] + tolerance));
        }
        // A null texture and a folder that does not exist make the save return false instead of
        // throwing.
        Assert.False(StorageTool.SavePngDirt(folder + "none.png", null));
        Assert.False(StorageTool.SaveJpgDirt(folder + "no/such/folder.jpg", picture));

        // The screen capture: now, and at the end of a frame through a behaviour.
        string path = CaptureTool.FullScreen();
        Assert.Equal(folder + "screenshot.png", path);
        ImageResult screen = ImageResult.FromMemory(File.ReadAllBytes(path), ColorComponents.RedGreenBlue);
        Assert.Equal((Screen.width, Screen.height), (screen.Width, screen.Height));
        // The file is deleted here, so its return below shows that the delayed capture wrote it
        // again.
        File.Delete(path);
        string later = null;
        CaptureTool.FullScreen(TaskService.Instance, (ok, data) => later = ok + " " + data);
        // The delayed form does not call back at once; the callback only comes after a frame has
        // run.
        Assert.Null(later);
        Engine.Wait(0.1f);
        Assert.Equal("True " + path, later);
        Assert.True(File.Exists(path));
    }

    /// <summary>
    /// Binding port 0 lets the system choose a free port. Stopping the listener releases it for the
    /// caller.
    /// </summary>
    static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    // A server here: /missing answers 404, /made 201; GET gets its name back, POST its body.
    static HttpListener Serve(out string url)
    {
        url = "http://127.0.0.1:" + FreePort() + "/";
        HttpListener server = new HttpListener();
        server.Prefixes.Add(url);
        server.Start();
        Task.Run(() =>
        {
            while (server.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // GetContext throws once the listener is stopped or disposed, and returning
                    // then ends the loop.
                    context = server.GetContext();
                }
                catch (System.Exception)
                {
                    return;
                }
                string path = context.Request.Url.AbsolutePath;
                context.Response.StatusCode = path == "/missing" ? 404 : path == "/made" ? 201 : 200;
                // The body is read on every request; for GET it is empty and is not used.
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                byte[] answer = Encoding.UTF8.GetBytes(context.Request.HttpMethod == "GET" ? "GET " + context.Request.QueryString["name"] : body);
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        });
        return server;
    }
}

public class ToolTimeTests : Play
{
    /// <summary>
    /// An empty class used only as the pool's item type, so this pool's single instance holds only
    /// this test's objects.
    /// </summary>
    class Thing
    {
    }

    [Fact]
    public void PoolTasksAndTimers()
    {
        ObjectPool<Thing> pool = ObjectPool<Thing>.Instance;
        // An empty pool with no factory gives null.
        Assert.Null(pool.Alloc());
        Thing made = pool.Alloc(() => new Thing());
        Assert.NotNull(made);
        pool.Deloc(made);
        // Returning null is ignored, so the next Alloc still gives back the object returned just
        // before it.
        pool.Deloc((Thing)null);
        Assert.Same(made, pool.Alloc(() => new Thing()));
        Thing a = new Thing();
        Thing b = new Thing();
        pool.Deloc(new[] { a, b });
        // a then b were returned, and b comes out first: the last one in is the first one out.
        Assert.Same(b, pool.Alloc());
        Assert.Same(a, pool.Alloc());
        Assert.Null(pool.Alloc());

        // A task runs its steps on the game clock, its first wait too, and reports its natural end;
        // so does a task with no steps.
        List<string> steps = new List<string>();
        bool? manual = null;
        bool? emptyManual = null;
        IEnumerator Work()
        {
            steps.Add("a");
            yield return new WaitForSeconds(1);
            steps.Add("b");
        }
        IEnumerator Empty()
        {
            yield break;
        }
        // CreateTask starts the task at once by default, yet no step has run on return. The first
        // step waits for a frame.
        TaskService.Task task = TaskService.Instance.CreateTask(Work, m => manual = m);
        TaskService.Instance.CreateTask(Empty, m => emptyManual = m);
        Assert.True(task.Running);
        Assert.Empty(steps);
        Engine.Wait(0.5f);
        Assert.Equal(new[] { "a" }, steps);
        // false means the task ended on its own; a task with no steps ends within the first half
        // second.
        Assert.False(emptyManual);
        Engine.Wait(0.7f);
        Assert.Equal(new[] { "a", "b" }, steps);
        // The wait of one second is on the game clock: at 0.5 s only "a" has run, and by 1.2 s "b"
        // has too.
        Assert.False(manual);
        Assert.False(task.Running);

        // A countdown calls back each second with the time left, then finishes.
        DownTimer timer = new GameObject("Timer").AddComponent<DownTimer>();
        List<int> left = new List<int>();
        int ends = 0;
        // The tick callback runs at once with 3 left, then once a second. Two seconds in, it has
        // seen 3, 2, 1.
        Assert.True(timer.StartTimer(3, () => left.Add(timer.RestTime), () => ends++));
        Engine.Wait(2);
        Assert.Equal(new[] { 3, 2, 1 }, left);
        Assert.Equal(0, ends);
        Engine.Wait(1);
        Assert.Equal(1, ends);
        // The end callback runs after three seconds, and no tick is made with 0 left.
        Assert.Equal(3, left.Count);

        // An object with a timer hides itself after its time.
        GameObject toast = new GameObject("Toast");
        // ShowTime is set after AddComponent has already run Awake and OnEnable, so the timer
        // reads it no earlier than Start.
        toast.AddComponent<ObjectTimer>().ShowTime = 1;
        Engine.Wait(0.9f);
        Assert.True(toast.activeSelf);
        Engine.Wait(0.2f);
        Assert.False(toast.activeSelf);
    }

    [Fact]
    public void TasksAndTimersStopPauseAndRefuse()
    {
        int count = 0;
        bool? manual = null;
        IEnumerator Forever()
        {
            while (true)
            {
                count++;
                yield return null;
            }
        }
        // The last argument false creates the task without starting it.
        TaskService.Task task = TaskService.Instance.CreateTask(Forever, m => manual = m, false);
        Engine.Wait(0.2f);
        Assert.Equal(0, count);
        Assert.False(task.Running);
        task.Start();
        Engine.Wait(0.2f);
        Assert.True(count > 0);
        task.Pause();
        int paused = count;
        Engine.Wait(0.2f);
        Assert.Equal(paused, count);
        task.Conti();
        Engine.Wait(0.2f);
        Assert.True(count > paused);
        task.Stop();
        // One frame is let pass after Stop before the count is read, so any step already under way
        // in that frame is not counted against the stop.
        Engine.Frame();
        int stopped = count;
        Engine.Wait(0.2f);
        Assert.Equal(stopped, count);
        // true means the task ended through Stop rather than on its own.
        Assert.True(manual);
        // Stopped and started again within one frame, only the new run goes on.
        task.Start();
        Engine.Frame();
        task.Stop();
        task.Start();
        Engine.Wait(0.1f);
        int once = count;
        Engine.Frame();
        // If Stop and Start in one frame left two runs going, a frame would add 2; exactly 1 shows
        // a single run.
        Assert.Equal(once + 1, count);

        DownTimer timer = new GameObject("Timer").AddComponent<DownTimer>();
        int ends = 0;
        // A time of 0 is refused.
        Assert.False(timer.StartTimer(0, null, () => ends++));
        Assert.True(timer.StartTimer(2, null, () => ends++));
        // A second start while the timer runs is refused, and the running two-second count goes
        // on.
        Assert.False(timer.StartTimer(5, null, () => ends++));
        Engine.Wait(1);
        timer.StopTimer();
        Engine.Wait(2);
        // StopTimer cancels the end callback, even after waiting past the original end.
        Assert.Equal(0, ends);
        // After a stop, the same timer accepts a new start.
        Assert.True(timer.StartTimer(1, null, () => ends++));
        Engine.Wait(1);
        Assert.Equal(1, ends);
    }
}

public class ToolUiTests : Play
{
    /// <summary>
    /// The object starts inactive, so fields can be set on components added to it before they wake
    /// up on SetActive(true).
    /// </summary>
    static GameObject Hidden(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static Sprite Picture()
    {
        // Each call makes its own Sprite, so IndexOf over ShowSprites tells the frames apart.
        return Sprite.Create(new Texture2D(1, 1, TextureFormat.RGB24, false), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
    }

    static UIVertex At(float y)
    {
        // The colour is set so the gradient has something to overwrite.
        return new UIVertex { position = new Vector3(0, y, 0), color = new Color32(9, 9, 9, 9) };
    }

    [Fact]
    public void UiPiecesPlayOnTheGameClock()
    {
        // Three quick clicks make one multi-click; a pause starts the count again.
        GameObject clickObj = new GameObject("Secret");
        Button secret = clickObj.AddComponent<Button>();
        UIMultiClick multi = clickObj.AddComponent<UIMultiClick>();
        multi.ClickCount = 3;
        int multis = 0;
        multi.OnMultiClick.AddListener(() => multis++);
        for (int i = 0; i < 7; i++)
        {
            Engine.Click(secret);
        }
        // Seven clicks with ClickCount 3: the 3rd and 6th make multi-clicks, and the 7th stays
        // counted.
        Assert.Equal(2, multis);
        // After the real-time pause the pending 7th click no longer counts. It then takes three
        // new clicks, not two, to reach the third multi-click.
        System.Threading.Thread.Sleep(600);
        Engine.Click(secret);
        Engine.Click(secret);
        Assert.Equal(2, multis);
        Engine.Click(secret);
        Assert.Equal(3, multis);

        // On a screen taller than the reference the listed parts grow by the ratio.
        GameObject canvas = Hidden("Canvas2");
        canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(720, 1080);
        Transform top = new GameObject("Top").transform;
        top.localScale = new Vector3(0.5f, 0.5f, 1);
        UIScaling scaling = canvas.AddComponent<UIScaling>();
        scaling.tfms = new[] { top };
        scaling.gdHeight = 80;
        canvas.SetActive(true);
        // x goes from 0.5 to 0.6, a factor of 1.2, while z is left at 1.
        Assert.Equal(0.6f, top.localScale.x, 3);
        Assert.Equal(1f, top.localScale.z);

        // Text colours run from black at the bottom to white at the top.
        UguiGradient gradient = new GameObject("Label").AddComponent<UguiGradient>();
        VertexHelper mesh = new VertexHelper();
        mesh.AddUIVertexTriangleStream(new List<UIVertex> { At(10), At(0), At(20) });
        gradient.ModifyMesh(mesh);
        List<UIVertex> coloured = new List<UIVertex>();
        mesh.GetUIVertexStream(coloured);
        // Vertex 1 is lowest (y 0) and turns black, vertex 2 is highest (y 20) and turns white,
        // and vertex 0 at y 10 falls about halfway, 126 to 129 of 255.
        Assert.Equal(new byte[] { 0, 0, 0, 255 }, Rgba(coloured[1].color));
        Assert.Equal(new byte[] { 255, 255, 255, 255 }, Rgba(coloured[2].color));
        Assert.InRange(coloured[0].color.r, 126, 129);

        // A pulsing button grows, turns at its largest and shrinks, until switched off.
        GameObject pulse = new GameObject("Pulse");
        ScaleAnimate animate = pulse.AddComponent<ScaleAnimate>();
        Engine.Wait(0.5f);
        // Half a second in, the scale has grown to 1.1; two seconds later it has turned and shrunk
        // to about 0.9.
        Assert.Equal(1.1f, pulse.transform.localScale.x, 0.001f);
        Engine.Wait(2);
        Assert.Equal(0.9f, pulse.transform.localScale.x, 0.015f);
        float still = pulse.transform.localScale.x;
        animate.OpenState = false;
        Engine.Wait(1);
        // With OpenState off the scale stays where it was.
        Assert.Equal(still, pulse.transform.localScale.x);

        // Frames follow one another, then the image hides; looping starts over.
        GameObject frameObj = Hidden("Frames");
        FrameAnima frames = frameObj.AddComponent<FrameAnima>();
        frames.ShowImage = new GameObject("Img").AddComponent<Image>();
        frames.ShowSprites = new[] { Picture(), Picture(), Picture() };
        frames.FrameTime = 0.1f;
        // Empty random arrays keep the frames out of random showing.
        frames.randomShow = new int[0];
        frames.randomTime = new int[0];
        frameObj.SetActive(true);
        frames.Show();
        // Frames 0, 1 and 2 play once, 0.1 s each. With LoopFlag left unset the image then hides.
        Assert.Equal(new[] { 0, 1, 2 }, Played(frames, 2));
        Assert.False(frames.ShowImage.gameObject.activeSelf);

        // Panels pop up from small and shrink away, then the callback given on show runs.
        Transform panel = Hidden("Panel").transform;
        int closed = 0;
        UIAnima.ShowPanelAnima(panel, () => closed++);
        // Showing starts the panel at scale 0.3 and has it at full size within 0.6 s.
        Assert.Equal(0.3f, panel.localScale.x, 3);
        Engine.Wait(0.6f);
        Assert.Equal(1f, panel.localScale.x, 3);
        UIAnima.HidPanelAnima(panel);
        Engine.Wait(0.25f);
        // Hiding takes longer than 0.25 s and ends within 0.6 s, with the object turned inactive
        // and the callback given to Show run once.
        Assert.True(panel.gameObject.activeSelf);
        Engine.Wait(0.35f);
        Assert.False(panel.gameObject.activeSelf);
        Assert.Equal(1, closed);
        // The callback runs once, not again on a later hide; a panel shown again while it shrinks
        // stays shown.
        void HideTwiceAndReopen(System.Action<Transform> hide, System.Action<Transform> show)
        {
            hide(panel);
            Engine.Wait(0.6f);
            hide(panel);
            Engine.Wait(0.25f);
            show(panel);
            Engine.Wait(0.6f);
            Assert.True(panel.gameObject.activeSelf);
        }
        HideTwiceAndReopen(UIAnima.HidPanelAnima, p => UIAnima.ShowPanelAnima(p));
        Assert.Equal(1, closed);
        Anima.ShowPanelAnima(panel, () => closed += 10);
        Engine.Wait(0.6f);
        Assert.Equal(1f, panel.localScale.x, 3);
        Anima.HidPanelAnima(panel);
        Engine.Wait(0.6f);
        Assert.False(panel.gameObject.activeSelf);
        HideTwiceAndReopen(Anima.HidPanelAnima, p => Anima.ShowPanelAnima(p));
        // Anima's callback also runs once, so closed ends at 1 + 10 = 11.
        Assert.Equal(11, closed);

        // A rising note moves up to 200 over two seconds and hides; a repeat starts it over.
        Transform note = new GameObject("Note").transform;
        Anima.ShowAnima1(note, "note");
        Engine.Wait(1.5f);
        // The rise is even: 1.5 s of the 2 s reaches 150 of 200.
        Assert.Equal(150f, note.localPosition.y, 0.5f);
        // Calling again midway starts over, so the note is still shown one second later and hides
        // only about two seconds after the repeat, at y 200.
        Anima.ShowAnima1(note, "note");
        Engine.Wait(1);
        Assert.True(note.gameObject.activeSelf);
        Engine.Wait(1.1f);
        Assert.False(note.gameObject.activeSelf);
        Assert.Equal(200f, note.localPosition.y, 3);
    }

    [Fact]
    public void GuideLiftsEachStepAndRemembersTheEnd()
    {
        GameObject guideObj = Hidden("Guide");
        GuideControl guide = guideObj.AddComponent<GuideControl>();
        GameObject dark = Hidden("Bg");
        GameObject flash = Hidden("Flash");
        flash.AddComponent<Image>();
        guide.BgImg = dark;
        guide.AnimaImg = flash.transform;
        Button first = new GameObject("First").AddComponent<Button>();
        Button second = new GameObject("Second").AddComponent<Button>();
        GameObject mark1 = new GameObject("Mark1");
        GameObject mark2 = new GameObject("Mark2");
        // The first step also lifts a plain label; the first button has a click of its own and the
        // second its own Canvas, both kept after the guide.
        GameObject label = new GameObject("Label");
        int own = 0;
        first.onClick.AddListener(() => own++);
        Canvas ownCanvas = second.gameObject.AddComponent<Canvas>();
        // One guide, "street", with two steps. The first lifts the button and a plain label and
        // shows two marks; the second lifts the button that already has its own Canvas.
        guide.Items = new[]
        {
            new GuideControl.GuideItem
            {
                Key = "street",
                objs = new[]
                {
                    new GuideControl.objList { Objs = new[] { first.gameObject, label }, images = new[] { mark1, new GameObject("Mark3") } },
                    new GuideControl.objList { Objs = new[] { second.gameObject }, images = new[] { mark2 } }
                }
            }
        };
        guideObj.SetActive(true);
        // The flash image must not catch clicks, or it would block the lifted buttons beneath it.
        Assert.False(flash.GetComponent<Image>().raycastTarget);

        int over = 0;
        Assert.False(guide.IsFinish("street"));
        guide.StartGuide("street", () => over++);
        // Starting shows the dark background and the flash.
        Assert.True(dark.activeSelf);
        Assert.True(flash.activeSelf);
        Canvas lifted = first.GetComponent<Canvas>();
        Assert.True(lifted.overrideSorting);
        // The step's button gets a Canvas that sorts above the background's Canvas, so it shows
        // and takes clicks over the dark layer.
        Assert.True(lifted.sortingOrder > dark.GetComponent<Canvas>().sortingOrder);
        // The mark is moved under the lifted button.
        Assert.Same(first.transform, mark1.transform.parent);

        Engine.Click(first);
        Engine.Frame();
        // One frame after the click, the Canvas and GraphicRaycaster added for the step are gone
        // and the mark is hidden.
        Assert.Null(first.GetComponent<Canvas>());
        Assert.Null(first.GetComponent<GraphicRaycaster>());
        Assert.False(mark1.activeSelf);
        Assert.Same(first.gameObject, guide.lastBtn);
        Assert.True(second.GetComponent<Canvas>().sortingOrder > lifted.sortingOrder);
        Assert.Equal(0, over);

        Engine.Click(second);
        Engine.Frame();
        Assert.Equal(1, over);
        Assert.False(dark.activeSelf);
        Assert.False(flash.activeSelf);
        // The Canvas the button already had is left in place, while the one added to the label is
        // removed.
        Assert.Same(ownCanvas, second.GetComponent<Canvas>());
        Assert.Null(label.GetComponent<Canvas>());
        Engine.Click(first);
        // Both clicks on the first button reached its own listener, so the guide does not swallow
        // the button's click.
        Assert.Equal(2, own);
        Assert.True(guide.IsFinish("street"));
        // Finishing stores 1 under "Guide_" plus the key.
        Assert.Equal(1, PlayerPrefs.GetInt("Guide_street"));

        // An unknown guide does nothing on screen but lets the caller go on.
        guide.StartGuide("nowhere", () => over++);
        // An unknown key calls the callback at once and records no finish.
        Assert.Equal(2, over);
        Assert.False(dark.activeSelf);
        Assert.False(guide.IsFinish("nowhere"));
    }

    [Fact]
    public void FramesShownAtRandomComeBack()
    {
        // Random showing: hidden first, then loops its set number of times, hides, and comes back.
        GameObject frameObj = Hidden("Frames");
        FrameAnima frames = frameObj.AddComponent<FrameAnima>();
        frames.ShowImage = new GameObject("Img").AddComponent<Image>();
        frames.ShowSprites = new[] { Picture(), Picture() };
        frames.FrameTime = 0.1f;
        frames.LoopFlag = true;
        frames.randomTime = new[] { 1, 2 };
        frames.randomShow = new[] { 1, 2 };
        frameObj.SetActive(true);
        Engine.Wait(0.9f);
        // In random showing the image starts hidden and appears between 0.9 s and 1.05 s.
        Assert.False(frames.ShowImage.gameObject.activeSelf);
        Engine.Wait(0.15f);
        Assert.True(frames.ShowImage.gameObject.activeSelf);
        // With LoopFlag it plays 0, 1 twice, then hides, and shows again about 1.1 s later.
        Assert.Equal(new[] { 0, 1, 0, 1 }, Played(frames, 2));
        Assert.False(frames.ShowImage.gameObject.activeSelf);
        Engine.Wait(1.1f);
        Assert.True(frames.ShowImage.gameObject.activeSelf);
    }

    static byte[] Rgba(Color32 c)
    {
        // Color32 is turned into a byte array so Assert.Equal compares channel by channel.
        return new[] { c.r, c.g, c.b, c.a };
    }

    // The frames shown, by index, over at most that many seconds or until the image hides.
    static List<int> Played(FrameAnima frames, float seconds)
    {
        // The list starts with the frame shown now. Each later frame is added only when the index
        // changes while the image is shown, and the loop runs at most seconds / Engine.Step
        // frames, stopping early once the image hides.
        List<int> shown = new List<int> { System.Array.IndexOf(frames.ShowSprites, frames.ShowImage.sprite) };
        for (int i = 0; i < seconds / Engine.Step && frames.ShowImage.gameObject.activeSelf; i++)
        {
            Engine.Frame();
            int now = System.Array.IndexOf(frames.ShowSprites, frames.ShowImage.sprite);
            if (frames.ShowImage.gameObject.activeSelf && now != shown[shown.Count - 1])
            {
                shown.Add(now);
            }
        }
        return shown;
    }
}

public class ToolRuleTests : Play
{
    [Fact]
    public void RowsPicturesDrawsAndTables()
    {
        // List rows: the template is reused first, then copied with its children.
        Transform parent = new GameObject("itemParent").transform;
        GameObject template = new GameObject("row");
        template.transform.SetParent(parent);
        template.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        template.SetActive(false);
        Text label = new GameObject("nameT").AddComponent<Text>();
        label.transform.SetParent(template.transform);
        label.text = "template";
        // Index 0 gives back the template itself and turns it active.
        Assert.Same(template.transform, GameConfig.GetParentItem(parent, 0));
        Assert.True(template.activeSelf);
        Transform copy = GameConfig.GetParentItem(parent, 1);
        Assert.Same(parent, copy.parent);
        Assert.Equal(2, parent.childCount);
        // The copy sits under the same parent at scale 1, not the template's 0.5.
        Assert.Equal(1f, copy.localScale.x);
        Text copied = copy.Find("nameT").GetComponent<Text>();
        Assert.Equal("template", copied.text);
        copied.text = "second";
        // The copy's child Text is its own object: changing it leaves the template's text alone.
        Assert.Equal("template", label.text);
        // Asking for index 1 again returns the same copy instead of making another.
        Assert.Same(copy, GameConfig.GetParentItem(parent, 1));

        // Every picture the tables name loads, each caller with its own copy.
        Sprite once = GameScript.GetImg("Picture/Empty");
        Assert.NotNull(once);
        // GetImg makes a new Sprite on each call.
        Assert.NotSame(once, GameScript.GetImg("Picture/Empty"));
        // Every picture path named in the monster and maze weapon tables must load.
        Assert.All(C_Monster.nInstace.itemMonster.Values, m => Assert.NotNull(GameScript.GetImg(m.picture)));
        Assert.All(C_maze.nInstace.mazeWeapon.Values, w => Assert.NotNull(GameScript.GetImg(w.picture)));

        // Draws: a range without its top, one of a list, the first of a list.
        UnityEngine.Random.InitState(3);
        // Kind 1 draws from the range with its top left out: 3 to 5 from 3 and "6". Strings and
        // longs are accepted as numbers.
        Assert.Equal(new[] { 3, 4, 5 }, Draws(() => GameScript.GetRandom(1, new ArrayList { 3, "6" })));
        Assert.Equal(new[] { 8, 9 }, Draws(() => GameScript.GetRandom(2, new ArrayList { "8", 9L })));
        // Kind 3 always gives the list's first item.
        Assert.Equal(new[] { 4 }, Draws(() => GameScript.GetRandom(3, new ArrayList { 4, 5 })));
        Assert.Equal(new[] { 2, 5, 9 }, Draws(() => LoadData.RandomNumber(new ArrayList { 2, 5, 9 })));
        // RandomNumber picks one item from a list of three or more, but treats a two-item list as
        // a range with its top left out.
        Assert.Equal(new[] { 3, 4, 5 }, Draws(() => LoadData.RandomNumber(new ArrayList { 3, 6 })));
        // A single count n gives 1 to n, with n included.
        Assert.Equal(new[] { 1, 2, 3, 4 }, Draws(() => LoadData.RandomNumber(4)));

        // The tables: the file as it is, and both maze loaders read every row.
        string folder = Path.Combine(System.AppContext.BaseDirectory, "Resources", "Data");
        // GetDataTxt returns the file text unchanged.
        Assert.Equal(File.ReadAllText(Path.Combine(folder, "other.json")), LoadData.GetDataTxt("other"));
        C_Maze maze = new C_Maze();
        foreach (JsonElement row in Rows(folder, "maze_item"))
        {
            // maze_item rows are looked up by id, then by level.
            maze_item item = C_maze.nInstace.mazeItem[row.GetProperty("id").GetInt32()][row.GetProperty("level").GetInt32()];
            Assert.Equal(row.GetProperty("cost").GetInt32(), item.cost);
            Assert.Equal(row.GetProperty("effect").GetSingle(), item.effect);
            // The row's name is a text key, given through LanguageControy.GetTxt, and must not
            // come out empty.
            Assert.Equal(LanguageControy.GetTxt(row.GetProperty("name").GetString()), item.name);
            Assert.NotEqual("", item.name);
            Assert.Equal(item.name, maze.maze_items[item.id].name);
        }
        foreach (JsonElement row in Rows(folder, "maze_stat"))
        {
            // maze_stats are indexed by day, then by level.
            Assert.Equal(row.GetProperty("stat_times").GetSingle(), maze.maze_stats[row.GetProperty("day").GetInt32()][row.GetProperty("lv").GetInt32()].stat_times);
        }
        foreach (JsonElement row in Rows(folder, "maze_weapon"))
        {
            int id = row.GetProperty("weapon").GetInt32();
            float[] stat = row.GetProperty("stat").EnumerateArray().Select(s => s.GetSingle()).ToArray();
            // Each weapon's stat array must match the file, item by item.
            Assert.Equal(stat, maze.maze_weapons[id].stat);
        }
    }

    [Fact]
    public void LookupsOfWhatIsNotThere()
    {
        Assert.Null(GameScript.GetImg("Picture/NoSuchPicture"));
        // An unknown kind of draw gives 0.
        Assert.Equal(0, GameScript.GetRandom(4, new ArrayList { 1, 2 }));
        // A one-item list gives 0 instead of that item.
        Assert.Equal(0, LoadData.RandomNumber(new ArrayList { 7 }));
        // An unknown key gives an entry whose number list is empty.
        Assert.Empty(C_Other.nInstace.GetOther("no_such_key").number);

        // Commander grades: lower bound in, upper bound out; past every range, the last grade.
        List<superior_quality> grades = C_Superior.nInstace.superiorQuality;
        foreach (superior_quality grade in grades)
        {
            Assert.Equal(grade.level, C_Superior.nInstace.GetStengthLevel((int)grade.stength[0]));
            // A grade's lower strength bound is inside it and its upper bound is outside; upper
            // minus 1 is still inside.
            Assert.Equal(grade.level, C_Superior.nInstace.GetStengthLevel((int)grade.stength[1] - 1));
            Assert.Equal(grade.level, C_Superior.nInstace.GetBreedLevel((int)grade.effect[0]));
        }
        // Strength past every range gets the last grade.
        Assert.Equal(grades[grades.Count - 1].level, C_Superior.nInstace.GetStengthLevel((int)grades[grades.Count - 1].stength[1] + 5));

        // Save data: a maze building never raised is level 1; unlocking a training slot again keeps
        // its monster; a lost equipment ident is reused.
        Assert.Equal(1, MazeData.nInstace.GetLevel(4));
        TrainData.nInstace.SetRanksList(new dTrain { index = 2, nType = 0, monsterID = 3 });
        TrainData.nInstace.SetUnlock(2);
        // Unlocking slot 2 keeps monster 3, which was set before the unlock.
        Assert.Equal(3, TrainData.nInstace.trainList[2].monsterID);
        for (int i = 0; i < 3; i++)
        {
            PackData.nInstace.SetAddEquip(1);
        }
        PackData.nInstace.equipList.Remove(2);
        // After adding idents 1, 2 and 3 and losing 2, the next add takes 2 again rather than 4.
        PackData.nInstace.SetAddEquip(1);
        Assert.Equal(new[] { 1, 2, 3 }, PackData.nInstace.equipList.Keys.OrderBy(k => k));
        List<float> table = C_maze.nInstace.mazeWeapon[1].stat;
        // Each piece's stat lies between 0.8 and 1.19 times the first stat of maze weapon 1, the 1
        // passed to SetAddEquip. The 1e-6 allows for float rounding.
        Assert.All(PackData.nInstace.equipList.Values, e => Assert.InRange(e.stat, table[0] * 0.8f - 1e-6f, table[0] * 1.19f + 1e-6f));
    }

    static int[] Draws(System.Func<int> draw)
    {
        // The distinct values seen over 300 draws, sorted, so a test compares the set of outcomes.
        return Enumerable.Range(0, 300).Select(i => draw()).Distinct().OrderBy(v => v).ToArray();
    }

    static IEnumerable<JsonElement> Rows(string folder, string table)
    {
        // Each table file is a JSON array of rows, enumerated from its root.
        return JsonDocument.Parse(File.ReadAllText(Path.Combine(folder, table + ".json"))).RootElement.EnumerateArray();
    }
}

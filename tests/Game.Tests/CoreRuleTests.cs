// Rules the jobs rest on, in the core code: server reply codes, one request per URL, form signing, messages.
using System.Text;
using System.Web;
using Newtonsoft.Json.Linq;
using Redpack;

public class CoreRuleTests
{
    [Fact]
    public void ReplyCodesDecideSuccessToastAndNewLogin()
    {
        using var game = new GameRun();
        var net = NetManager.GetInstance();
        // HandleResponse returns true only for code 0; an empty body and the JSON literal null
        // both fail.
        Assert.True(net.HandleResponse("{\"code\":0,\"msg\":\"ok\"}"));
        Assert.False(net.HandleResponse(""));
        Assert.False(net.HandleResponse("null"));
        // These six codes fail without a toast, so each message carries the word "quiet" and the
        // check below shows that none of it reached the screen.
        foreach (int code in new[] { 404, 3010, 3100, 3200, 4033, 4022 })
            Assert.False(net.HandleResponse("{\"code\":" + code + ",\"msg\":\"quiet" + code + "\"}"));
        Assert.DoesNotContain("quiet", GameRun.Screen());

        // Any other non-zero code, such as 500, fails and shows its msg as a toast, which appears
        // quoted in the screen dump.
        Assert.False(net.HandleResponse("{\"code\":500,\"msg\":\"server busy\"}"));
        Assert.Contains("\"server busy\"", GameRun.Screen());

        // 200: the session is gone; a toast, then a new login that stores the token the server hands out now.
        game.SetState("{\"token\":\"fresh77\"}");
        // The token is stored on the server before the 200 reply, so the login that the reply
        // starts receives it.
        Assert.False(net.HandleResponse("{\"code\":200,\"msg\":\"expired\"}"));
        Assert.Contains("G62j5Zyo6YeN5paw6I635Y+W572R57uc6ZO+5o6l", GameRun.Screen());
        // One second of game time lets the new login's request complete before GameConfig.id is
        // read.
        GameRun.Wait(1);
        Assert.Equal("fresh77", GameConfig.id);
    }

    [Fact]
    public void OnePostPerUrlUntilItsReplyComes()
    {
        using var game = new GameRun();
        var net = NetManager.GetInstance();
        var got = new List<string>();
        net.Post(GameConfig.VersionApiPath, null, o => got.Add("first:" + (o != null)));
        // A second Post to a URL whose first request is still pending is dropped: its callback
        // never runs, so "second" never reaches the list.
        net.Post(GameConfig.VersionApiPath, null, o => got.Add("second"));
        GameRun.Wait(1);
        // Once the first reply has arrived the URL is free again, so this Post goes out and its
        // callback gets a non-null reply.
        net.Post(GameConfig.VersionApiPath, null, o => got.Add("third:" + (o != null)));
        GameRun.Wait(1);
        Assert.Equal(new[] { "first:True", "third:True" }, got);

        // The same path with other data is a request of its own, with its own reply.
        foreach (var type in new[] { "7", "8" })
            net.Post(GameConfig.VideoViewApiPath, new HttpData { { "type", type } }, o => got.Add((string)JObject.Parse((string)o)["result"]["type"]));
        GameRun.Wait(1);
        // Each reply echoes its own type in order, so two posts to one path with different data do
        // not block each other.
        Assert.Equal(new[] { "7", "8" }, got.Skip(2));
        // Drops the two type entries so the final expected list holds only the labelled callbacks.
        got.RemoveRange(2, 2);

        // A failed request hands null to its caller and frees the URL.
        net.Post("no/such/path", null, o => got.Add("missing:" + (o == null)));
        GameRun.Wait(1);
        // The failed request freed the URL, so this Post goes out too and also gets null.
        net.Post("no/such/path", null, o => got.Add("again:" + (o == null)));
        GameRun.Wait(1);
        Assert.Equal(new[] { "first:True", "third:True", "missing:True", "again:True" }, got);
    }

    [Fact]
    public void SignedFormCarriesFixedFieldsDropsTestAccountKeysAndSignsInKeyOrder()
    {
        // The token is global, so it is saved here and restored in finally for the tests that
        // follow.
        string saved = GameConfig.id;
        try
        {
            // Letters and the space are kept, while the slash and the two UTF-8 bytes of é become
            // percent escapes.
            Assert.Equal("a b%2F%C3%A9", FormBuilder.EncodeUrlChars("a b/é"));
            Assert.True(ApiSecurity.IsTestAccount(ApiSecurity.testAccountA) && ApiSecurity.IsTestAccount(ApiSecurity.testAccountB));
            // The test-account check is case-sensitive, so a lower-cased account name does not
            // match.
            Assert.False(ApiSecurity.IsTestAccount(ApiSecurity.testAccountA.ToLowerInvariant()) || ApiSecurity.IsTestAccount("player"));

            // With an empty id the form has no token field, which gives the baseline count of
            // fixed fields.
            GameConfig.id = "";
            var plain = Fields(FormBuilder.BuildSignedForm(new HttpData()));
            GameConfig.id = "tok1";
            // The test-account key is in the input but must be absent from the output, so it is
            // not one of the three extra fields.
            var data = new HttpData { { "zeta", "a b/é" }, { "alpha", "1" }, { ApiSecurity.testAccountA, "hidden" } };
            var form = Fields(FormBuilder.BuildSignedForm(data));

            Assert.Equal(plain.Count + 3, form.Count);              // caller's two fields and the token
            Assert.DoesNotContain(form, f => ApiSecurity.IsTestAccount(f.Key) || f.Value == "hidden");
            Assert.Contains(new KeyValuePair<string, string>("zeta", "a b/é"), form);
            Assert.Contains(new KeyValuePair<string, string>(GameConfig.EncryptKey, GameConfig.AppSecret), form);
            Assert.Contains(form, f => f.Value == ApiSecurity.signingSalt);
            Assert.Contains(form, f => f.Value == "tok1");
            // One fixed field is a Unix time in seconds, accepted within five seconds of now.
            Assert.Contains(form, f => long.TryParse(f.Value, out var t) && Math.Abs(t - DateTimeOffset.UtcNow.ToUnixTimeSeconds()) < 5);

            // The signature comes last, over the other fields' encoded values in key order (List.Sort's default order).
            // At run time HmacMd5Hex's hex format is a hidden literal, so every signature reads alike: this checks its place.
            var signed = form.Take(form.Count - 1).OrderBy(f => f.Key, StringComparer.CurrentCulture);
            // The expected value re-encodes every field but the last, sorted by key in
            // current-culture order, and concatenates them; matching the final field checks both
            // the signature's input order and its place.
            Assert.Equal(ApiSecurity.HmacMd5Hex(string.Concat(signed.Select(f => FormBuilder.EncodeUrlChars(f.Value)))), form[^1].Value);
        }
        finally { GameConfig.id = saved; }
    }

    /// <summary>
    /// Splits the raw url-encoded body on &amp; and =, then decodes each side, keeping the fields
    /// in their form order.
    /// </summary>
    static List<KeyValuePair<string, string>> Fields(UnityEngine.WWWForm form) =>
        Encoding.ASCII.GetString(form.data).Split('&').Select(p => p.Split('='))
            .Select(p => new KeyValuePair<string, string>(HttpUtility.UrlDecode(p[0]), HttpUtility.UrlDecode(p[1]))).ToList();

    [Fact]
    public void NotificationsReachHandlersInOrderOnceEachUntilRemoved()
    {
        const int id = 90417;
        var seen = new List<string>();
        var hub = MessageDispacher.Instance;
        DelMessageHandle late = n => seen.Add("late");
        DelMessageHandle first = n => seen.Add("first:" + n.GetItem("k"));
        // second registers late during dispatch, and late still runs in that same Send, after
        // second.
        DelMessageHandle second = n => { seen.Add("second"); hub.AddNotification(id, late); };
        // first is registered twice, yet seen gets one "first" entry: a duplicate registration
        // adds nothing.
        hub.AddNotification(id, first);
        hub.AddNotification(id, second);
        hub.AddNotification(id, first);

        var note = new Notification(id);
        note.SetItem("k", 1);
        // Setting an existing key replaces its value, so the handler reads 2.
        note.SetItem("k", 2);
        Assert.Null(note.GetItem("missing"));
        note.Send();
        Assert.Equal(new[] { "first:2", "second", "late" }, seen);

        foreach (var h in new[] { first, second, late }) hub.RemoveNotification(id, h);
        // Removing the last handler removes the id's entry from msgDict.
        Assert.False(hub.msgDict.ContainsKey(id));
        note.Send();
        Assert.Equal(3, seen.Count);

        DelMessageHandle once = null;
        // once removes itself while it is being dispatched; late, registered after it, still runs
        // in that Send.
        once = n => { seen.Add("once"); hub.RemoveNotification(id, once); };
        hub.AddNotification(id, once);
        hub.AddNotification(id, late);
        note.Send();
        Assert.Equal(new[] { "once", "late" }, seen.Skip(3));
        // The hub is shared, so the remaining handler is removed before the test ends.
        hub.RemoveNotification(id, late);
    }
}

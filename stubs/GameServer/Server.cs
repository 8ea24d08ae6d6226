// Stands in for the game's server API: one user in memory, each path the client posts (its literal as sent), no signature check.
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer;

public class ServerState
{
    readonly string baseUrl;
    readonly JObject state;   // the whole state: user, config, version, draw, fuka, sign, share, kebab, stats, linkup, day
    readonly Dictionary<string, Func<Dictionary<string, string>, JObject>> routes = new();
    readonly object gate = new();

    // Draw prizes in turn: prizeType (1 resolves through gold_type), gold_type, gold, game_gold, money.
    static readonly int[][] DrawPrizes = { new[] { 0, 0, 100, 0 }, new[] { 1, 1, 0, 300 }, new[] { 2, 0, 0, 0 }, new[] { 1, 0, 150, 0 }, new[] { 3, 0, 50, 0 } };
    // Scratch-card prizes in turn: type (2 = red packet), gold_type (0 cash/gold, else copper), gold, game_gold.
    static readonly int[][] CardPrizes = { new[] { 0, 0, 200, 0 }, new[] { 1, 1, 0, 500 }, new[] { 2, 0, 0, 0 } };

    public string Version => (string)state["version"]["param1"];

    public ServerState(string baseUrl, string version)
    {
        this.baseUrl = baseUrl;
        state = JObject.FromObject(new
        {
            user = new
            {
                id = 10001, nickname = "Player10001", avatar = baseUrl + "img/avatar.png", gold = 0, money = 0.0,
                continuity_sign = 0, last_sign_in = 0, today_gold_double_count = 0, today_coin_double_count = 0,
                currtime = 0, last_receive_bouns = 0, receive_new_user_gold = 0, remaining_challenge_times = 3,
                remaining_look_times = 3, wx_bound = 0, online_time = 0, offline_at = 0, status = 1,
                user_game = new { layout = new { }, coin_order = new { }, currency = 0.0, level = 1 },
            },
            config = new
            {
                // one slot per ad type, two more feed slots (panels ask for the 2nd and 3rd feed ad)
                ad_List = new[] { 0, 1, 2, 3, 4, 5, 0, 0 }.Select((t, i) => new { sign = "ad" + i, refresh_time = 0, type = t }),
                limit = new { gold_video_count = 5, coin_video_count = 5 },
                chaihongbao = new { cooling_time = 600 },
                lianlian = new { game_time = 60, delay_time = 10, delay_props = 2, prompt_props = 2, look_times = 3,
                    max_reward_1 = 4, max_reward_2 = 6, max_reward_3 = 8, max_reward_4 = 10, max_reward_5 = 12, max_reward_6 = 14 },
                new_user_gold = 500,
            },
            version = new { param1 = version ?? "1.0.0", param3 = 0, param4 = 0, param6 = new[] { "New food", "Fixes" }, downinfo = baseUrl + "apk/game.apk" },
            draw = new { be_left = 30, daily = 30, prize_draw_box = new[] { 5, 10, 20, 30 }.Select(c => new { count = c, is_receive = 0, gold = c * 20 }) },
            fuka = new { cards = new object[0], next_id = 1, prize = 0, refresh_interval = 4, total_conut = 6, slot = "" },
            sign = new { list = Enumerable.Range(1, 7).Select(d => new { day = d, type = d == 7 ? 1 : 0, gold = d == 7 ? 0 : d * 100, money = d == 7 ? 0.3 : 0.0 }) },
            share = new { code = "K7Q2M9", texts = new[] { "Open the food street with me, code K7Q2M9" }, inviter = "",
                images = Enumerable.Range(1, 3).Select(i => new { img = baseUrl + "img/share" + i + ".png", content = "Share picture " + i, update_time = DateTime.Today.ToString("yyyy-MM-dd") }) },
            kebab = new { upper = 10, claimed = 0 },
            notices = new[] { "Player20002 got a dividend crab", "Player30003 cashed out 0.3" },
            stats = new { video_views = new { } },
            linkup = new object[0],   // the levels of the last card-pair game sent
            day = "",
            token = "token10001",
        });
        Routes();
    }

    // Sets fields of the state (JSON merged into it, arrays replaced); answers the whole state.
    public string TestState(string json)
    {
        lock (gate)
        {
            if (!string.IsNullOrWhiteSpace(json))
                state.Merge(JObject.Parse(json), new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
            return state.ToString(Formatting.None);
        }
    }

    // The reply body for a posted path, or null when the path is unknown.
    public string Answer(string path, Dictionary<string, string> form)
    {
        if (!routes.TryGetValue(path, out var handler)) return null;
        lock (gate)
        {
            NewDay();
            // A request with a session token other than the one the last login issued: log in again (code 200).
            if (form.TryGetValue("GW9rZW4=", out var token) && token != (string)state["token"] && !Open.Contains(path))
                return Fail(200, "session expired").ToString(Formatting.None);
            return handler(form).ToString(Formatting.None);
        }
    }

    // Paths answered without a session: the version check and the login.
    static readonly HashSet<string> Open = new() { "gnBlbi9nZXRWZXJzaW9u", "jm9tbW9uL2xvZ2lu" };

    JObject User => (JObject)state["user"];
    static int Now => (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    static JObject Ok(object result) => new JObject { ["code"] = 0, ["msg"] = "ok", ["result"] = result == null ? JValue.CreateNull() : JToken.FromObject(result) };
    static JObject Fail(int code, string msg) => new JObject { ["code"] = code, ["msg"] = msg, ["result"] = JValue.CreateNull() };
    static int Num(Dictionary<string, string> form, params string[] names) =>
        names.Select(n => form.TryGetValue(n, out var v) && int.TryParse(v, out var i) ? (int?)i : null).FirstOrDefault(i => i != null) ?? 0;
    void Add(JToken o, string key, double delta) => o[key] = (double)o[key] + delta;
    void AddInt(JToken o, string key, int delta) => o[key] = (int)o[key] + delta;

    void On(Func<Dictionary<string, string>, JObject> handler, string path) => routes[path] = handler;

    // Daily counters start again on a new day.
    void NewDay()
    {
        string today = DateTime.Now.ToString("yyyy-MM-dd");
        if ((string)state["day"] == today) return;
        state["day"] = today;
        User["today_gold_double_count"] = 0;
        User["today_coin_double_count"] = 0;
        User["remaining_challenge_times"] = 3;
        User["remaining_look_times"] = (int)state["config"]["lianlian"]["look_times"];
        state["draw"]["be_left"] = state["draw"]["daily"];
        foreach (var box in state["draw"]["prize_draw_box"]) box["is_receive"] = 0;
        state["kebab"]["claimed"] = 0;
    }

    JObject UserInfo()
    {
        User["currtime"] = Now;
        return (JObject)User.DeepClone();
    }

    void Routes()
    {
        // version and login
        On(f => Ok(state["version"]), "gnBlbi9nZXRWZXJzaW9u");
        // a disabled account (user.status 0) is refused with the server's message
        On(f => (int)User["status"] == 0 ? Fail(4001, "account disabled")
            : Ok(new { token = state["token"], user_info = UserInfo(), config = state["config"], version = state["version"] }), "jm9tbW9uL2xvZ2lu");
        On(f =>
        {
            User["wx_bound"] = 1;
            User["nickname"] = "WxPlayer" + User["id"];
            return Ok(UserInfo());
        }, "jm9tbW9uL2JpbmR3ZWl4aW4=");

        // reports: online seconds; a watched video (the type field under each literal the client sends)
        On(f =>
        {
            AddInt(User, "online_time", Num(f, "qW5fbGluZQ=="));
            return Ok(new { online_time = User["online_time"] });
        }, "iWZ0ZW4vc2V0T25MaW5l");
        On(f =>
        {
            string type = new[] { "VXlwZQ==", "cnlwZQ==", "3XlwZQ==", "rXlwZQ==", "type" }.Select(k => f.GetValueOrDefault(k)).FirstOrDefault(v => v != null) ?? "";
            var views = state["stats"]["video_views"];
            views[type] = ((int?)views[type] ?? 0) + 1;
            if (type == "102") AddInt(User, "today_coin_double_count", 1);   // the hourly-coin video (CoinDialog)
            return Ok(new { type, count = views[type] });
        }, "mHNlci92aWV3VmlkZW8=");

        // new-user red packet: once
        On(f =>
        {
            if ((int)User["receive_new_user_gold"] == 1) return Fail(3010, "new-user red packet already received");
            User["receive_new_user_gold"] = 1;
            User["last_receive_bouns"] = Now;
            int gold = (int)state["config"]["new_user_gold"];
            AddInt(User, "gold", gold);
            return Ok(new { gold });
        }, "mHNlci9uZXdVc2VyUmVjZWl2ZQ==");

        // kebab claim: type 0 plain, 1 double, 2 triple; a daily upper bound
        On(f =>
        {
            var k = state["kebab"];
            if ((int)k["claimed"] >= (int)k["upper"]) return Fail(4022, "no more kebab rewards today");
            int type = Num(f, "type"), gold = Num(f, "gold"), got = gold * (type + 1);
            AddInt(k, "claimed", 1);
            AddInt(User, "gold", got);
            return Ok(new { user_upper = (int)k["upper"] - (int)k["claimed"], gold, is_video = type > 0 ? 1 : 0, receive_gold = got, user_gold = User["gold"] });
        }, "Often/setKebab");

        // lucky wheel
        On(f => Ok(DrawData()), "vXJpemVkcmF3L2dldERhdGE=");
        On(f => Ok(DrawData()), "vXJpemVkcmF3L2dldFByaXpl");
        On(f =>
        {
            var d = state["draw"];
            if ((int)d["be_left"] <= 0) return Fail(3010, "no draws left today");
            int[] p = DrawPrizes[Used() % DrawPrizes.Length];
            int mul = Num(f, "mode") == 1 ? 2 : 1, gold = p[2] * mul, game_gold = p[3] * mul;
            AddInt(d, "be_left", -1);
            AddInt(User, "gold", gold);
            Add(User["user_game"], "currency", game_gold);
            if (p[0] == 2) Add(User, "money", 0.3);
            if (mul == 2 && gold > 0) AddInt(User, "today_gold_double_count", 1);   // the client counts doubled gold only
            return Ok(new { gold, game_gold });
        }, "vXJpemVkcmF3L3JlY2VpdmU=");
        On(f =>
        {
            int count = Num(f, "count");
            var box = state["draw"]["prize_draw_box"].FirstOrDefault(b => (int)b["count"] == count);
            if (box == null) return Fail(3100, "no such box");
            if (Used() < count) return Fail(3200, "box not unlocked yet");
            if ((int)box["is_receive"] == 1) return Fail(3200, "box already opened");
            box["is_receive"] = 1;
            AddInt(User, "gold", (int)box["gold"]);
            return Ok((int)box["gold"]);
        }, "vXJpemVkcmF3L29wZW5Cb3g=");

        // scratch cards
        On(f => Ok(CardData()), "i3VrYS9nZXREYXRh");
        On(f =>
        {
            var fk = state["fuka"];
            int id = Num(f, "id");
            var card = fk["cards"].FirstOrDefault(c => (int)c["id"] == id);
            if (card == null) return Fail(3100, "no such card");
            card.Remove();
            int[] p = CardPrizes[(int)fk["prize"] % CardPrizes.Length];
            int mul = Num(f, "mode") == 1 ? 2 : 1, gold = 0, game_gold = 0;
            if (p[0] == 2) Add(User, "money", (double)card["money"]);
            else if (p[1] == 0) gold = p[2] * mul;
            else game_gold = p[3] * mul;
            AddInt(User, "gold", gold);
            Add(User["user_game"], "currency", game_gold);
            if (mul == 2 && p[1] == 0) AddInt(User, "today_gold_double_count", 1);
            AddInt(fk, "prize", 1);
            return Ok(new { gold, game_gold });
        }, "i3VrYS9yZWNlaXZl");

        // sharing: texts, images (read through JObject under the literal keys), invitation binding
        On(f => Ok(state["share"]["texts"]), "dWhhcmUvc2hhcmU=");
        On(f =>
        {
            var result = new JObject
            {
                ["i25jcnlwdF9jb2Rl"] = state["share"]["code"],
                ["nWhhcmVfaW1nX2xpc3Q="] = new JArray(state["share"]["images"].Select(i => new JObject
                {
                    ["h21n"] = i["img"], ["jW9udGVudA=="] = i["content"], ["m3BkYXRlX3RpbWU="] = i["update_time"],
                })),
            };
            return new JObject { ["code"] = 0, ["msg"] = "ok", ["jW9kZQ=="] = 0, ["nGVzdWx0"] = result };
        }, "0GhhcmUvaW5kZXg=");
        On(f =>
        {
            string code = f.GetValueOrDefault("qmhhcmVfc3Ry") ?? "";
            if (code == "" || code == (string)state["share"]["code"]) return Fail(4022, "invalid invitation code");
            if ((string)state["share"]["inviter"] != "") return Fail(3200, "invitation already bound");
            state["share"]["inviter"] = "Player" + code;
            return Ok(state["share"]["inviter"]);
        }, "n3JpZW5kL2ludml0YXRpb25Vc2Vy");

        // dividend data and notifications
        On(f =>
        {
            double level = (int)User["user_game"]["level"];
            return Ok(new
            {
                day_reward = 0.05 * level, y_reward = 0.04 * level, personal = Math.Min(1.0, level / 38.0),
                bonus_crab = new[] { "Player20002", "Player30003" }.Select(n => new { nickname = n, day_reward = (0.05 * level).ToString("0.00"), avatar = baseUrl + "img/" + n + ".png" }),
            });
        }, "user/bonusCrab");
        On(f => Ok(state["notices"].Select(n => new { name = (string)n })), "Open/notice");

        // sign-in: list, daily claim (2001 when already signed today), video gold within the daily limit
        On(f => Ok(new { list = state["sign"]["list"], continuity_sign = User["continuity_sign"], last_sign_in = User["last_sign_in"] }), "nmlnbi9saXN0");
        On(f =>
        {
            if (DateTimeOffset.FromUnixTimeSeconds((int)User["last_sign_in"]).LocalDateTime.Date == DateTime.Today)
                return Fail(2001, "already signed today");
            int day = (int)User["continuity_sign"] % 7 + 1;
            var award = state["sign"]["list"][day - 1];
            User["continuity_sign"] = day;
            User["last_sign_in"] = Now;
            AddInt(User, "gold", (int)award["gold"]);
            Add(User, "money", (double)award["money"]);
            return Ok(new { gold = (int)award["gold"], sign_num = day });
        }, "nmlnbi9yZWNlaXZl");
        On(f =>
        {
            if ((int)User["today_gold_double_count"] >= (int)state["config"]["limit"]["gold_video_count"]) return Fail(4033, "video gold used up today");
            int gold = 100 * Math.Max(1, (int)User["continuity_sign"]);
            AddInt(User, "today_gold_double_count", 1);
            AddInt(User, "gold", gold);
            return Ok(new { gold });
        }, "nmlnbi92aWRlb0dvbGQ=");

        // merge board kept on the server (read back at login) and the leave time
        On(f =>
        {
            User["user_game"]["layout"] = JToken.Parse(f.GetValueOrDefault("layout") ?? "{}");
            if (double.TryParse(f.GetValueOrDefault("currency"), System.Globalization.CultureInfo.InvariantCulture, out var coin)) User["user_game"]["currency"] = coin;
            return Ok(null);
        }, "Often/layout");
        On(f =>
        {
            User["offline_at"] = Now;
            return Ok(null);
        }, "Often/setOffLine");

        // food street
        On(f => Ok(new { level = User["user_game"]["level"], currency = User["user_game"]["currency"], online_time = User["online_time"], inviter = state["share"]["inviter"] }),
            "k3JpZW5kL2RlbGljaW91c1N0cmVldA==");

        // card-pair game: reward from the base64 game data, more attempts by video
        On(f =>
        {
            if ((int)User["remaining_challenge_times"] <= 0) return Fail(4022, "no attempts left");
            var games = JArray.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(f.GetValueOrDefault("1mFtZV9kYXRh") ?? "")));
            int pairs = games.Sum(g => ((string)g["layout"] ?? "").Split("Tg==", StringSplitOptions.RemoveEmptyEntries)
                .Sum(e => int.TryParse(e.Split("PA==").Last(), out var n) ? n : 0));
            float game_gold = pairs * 10;
            state["linkup"] = games;
            AddInt(User, "remaining_challenge_times", -1);
            Add(User["user_game"], "currency", game_gold);
            return Ok(new { game_gold, remaining_times = User["remaining_challenge_times"] });
        }, "3WlhbmxpYW4vZ2V0UmV3YXJk");
        On(f =>
        {
            if ((int)User["remaining_look_times"] <= 0) return Fail(4022, "no more video attempts today");
            AddInt(User, "remaining_look_times", -1);
            AddInt(User, "remaining_challenge_times", 1);
            return Ok(new { remaining_look_times = User["remaining_look_times"], remaining_challenge_times = User["remaining_challenge_times"] });
        }, "+mlhbmxpYW4vbG9va1ZpZGVv");
    }

    int Used() => (int)state["draw"]["daily"] - (int)state["draw"]["be_left"];

    // The wheel state: chances left, the prize the next draw gives, the four boxes.
    JObject DrawData()
    {
        var d = state["draw"];
        int[] p = DrawPrizes[Used() % DrawPrizes.Length];
        return new JObject
        {
            ["be_left"] = d["be_left"], ["prizeType"] = p[0], ["gold_type"] = p[1], ["gold"] = p[2], ["game_gold"] = p[3],
            ["prize_draw_box"] = new JArray(d["prize_draw_box"].Select(b => new JObject { ["count"] = b["count"], ["is_receive"] = b["is_receive"] })),
        };
    }

    // The card list, refilled to total_conut at the start of each refresh_interval-hour slot; cards share three designs.
    JObject CardData()
    {
        var fk = state["fuka"];
        int interval = Math.Max(1, (int)fk["refresh_interval"]);
        string slot = DateTime.Today.ToString("yyyy-MM-dd") + "/" + DateTime.Now.Hour / interval;
        if ((string)fk["slot"] != slot)
        {
            fk["slot"] = slot;
            var cards = (JArray)fk["cards"];
            while (cards.Count < (int)fk["total_conut"])
            {
                int id = (int)fk["next_id"];
                fk["next_id"] = id + 1;
                cards.Add(new JObject { ["id"] = id, ["money"] = Math.Round(0.1 * (id % 5 + 1), 2), ["url"] = baseUrl + "img/card" + id % 3 + ".png" });
            }
        }
        int[] p = CardPrizes[(int)fk["prize"] % CardPrizes.Length];
        return new JObject
        {
            ["fuka"] = fk["cards"].DeepClone(), ["type"] = p[0], ["gold_type"] = p[1], ["gold"] = p[2], ["game_gold"] = p[3],
            ["refresh_interval"] = fk["refresh_interval"], ["total_conut"] = fk["total_conut"],
        };
    }
}

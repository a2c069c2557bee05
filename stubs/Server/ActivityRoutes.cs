// Stand-in for the game's activity service: the running activities of data/activities.json (the sign-in calendar, the pay
// event, the football cup) as one player sees them, and the claim of the sign-in calendar's day, once a day (UTC).
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandInServer
{
    public partial class Routes
    {
        // ActivityType and ActivityStatus as the game numbers them.
        const int SignIn = 1, Pay = 3, FootBall = 4;
        const int NotReceive = 1, CanReceive = 2, Finished = 3;

        Reply Activity(string path, JsonObject req, JsonObject me)
        {
            var data = _files.Load("activities.json");
            var sign = data["signIn"];
            if (path == "/activity/data")
            {
                var list = new JsonArray();
                if (sign != null) list.Add(SignInState(sign, me));
                long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                var pay = data["pay"];
                if (pay != null && Running(pay, now))
                    list.Add(new JsonObject
                    {
                        ["type"] = Pay, ["id"] = (int)Num(pay["id"]), ["st"] = Seconds(pay["start"]), ["et"] = Seconds(pay["end"]), ["status"] = NotReceive,
                        ["reward"] = pay["reward"].DeepClone(), ["condition"] = pay["condition"].DeepClone(),
                    });
                var cup = data["footBall"];
                if (cup != null && Running(cup, now))
                    list.Add(new JsonObject { ["type"] = FootBall, ["id"] = (int)Num(cup["id"]), ["status"] = NotReceive, ["openTimeStamp"] = Seconds(cup["end"]) - now });
                return Reply.Json(Ok(new JsonObject { ["activities"] = list }));
            }
            if (path == "/activity/reward")
            {
                if (sign == null || (int)Num(req["id"]) != (int)Num(sign["id"])) return Reply.Error("no such activity");
                var state = me["signIn"] as JsonObject ?? new JsonObject { ["days"] = 0, ["last"] = "" };
                if ((string)state["last"] == Today) return Reply.Error("already claimed today");
                me["signIn"] = new JsonObject { ["days"] = (int)Num(state["days"]) + 1, ["last"] = Today };
                return Reply.Json(Ok(new JsonObject { ["activity"] = new JsonObject { ["result"] = 1 } }));
            }
            return Reply.Error("unknown route " + path, 404);
        }

        static string Today { get { return DateTime.UtcNow.ToString("yyyy-MM-dd"); } }

        // Today's day of the calendar: the one after the days claimed, or the one claimed today; the calendar starts again after its last day.
        static JsonObject SignInState(JsonNode sign, JsonObject me)
        {
            var rewards = sign["reward"].AsArray();
            var state = me["signIn"];
            int days = state == null ? 0 : (int)Num(state["days"]);
            bool claimed = state != null && (string)state["last"] == Today;
            int day = rewards.Count == 0 ? 0 : ((claimed ? days - 1 : days) % rewards.Count);
            return new JsonObject
            {
                ["type"] = SignIn, ["id"] = (int)Num(sign["id"]), ["day"] = day, ["status"] = claimed ? Finished : CanReceive, ["reward"] = rewards.DeepClone(),
            };
        }

        static long Seconds(JsonNode date)
        {
            return DateTimeOffset.Parse((string)date, System.Globalization.CultureInfo.InvariantCulture).ToUnixTimeSeconds();
        }

        static bool Running(JsonNode activity, long now)
        {
            return Seconds(activity["start"]) <= now && now < Seconds(activity["end"]);
        }
    }
}

// The backend stand-in's profile route: the player's own profile edits and the price of a new name.
using System.Linq;
using System.Text.Json.Nodes;

namespace StandInServer
{
    public partial class Routes
    {
        // A player's clan is the backend's: what a client sends of it is not taken (nor a name, but through a profile update).
        public static readonly string[] ClanFields = { "clanId", "clanName", "clanTag", "clanIcon" };

        // Takes the profile fields of the player's record (the economy is the account sync's). A new name uses a free
        // change while the economy has one, else costs the shared nameChangePrice in diamonds; the answer holds what is left.
        Reply ProfileUpdate(JsonObject player, JsonObject sent)
        {
            if (sent == null) return Reply.Error("no player");
            if (!(player["economy"] is JsonObject)) player["economy"] = new JsonObject();
            var economy = player["economy"].AsObject();
            string name = (string)sent["username"];
            int free = (int)Num(economy["freeNameChanges"]), diamonds = (int)Num(economy["diamonds"]);
            if (name != null && name != (string)player["username"])
            {
                int price = (int)Num(_files.Load("shared.json")["nameChangePrice"]);
                if (free > 0) economy["freeNameChanges"] = --free;
                else if (diamonds < price) return Reply.Error("not enough diamonds");
                else economy["diamonds"] = diamonds -= price;
            }
            foreach (var kv in sent.ToArray())
                if (kv.Key != "id" && kv.Key != "device" && kv.Key != "created" && kv.Key != "economy" && !ClanFields.Contains(kv.Key)) player[kv.Key] = kv.Value?.DeepClone();
            return Reply.Json(Ok(new JsonObject
            {
                ["player"] = player.DeepClone(),
                ["diamonds"] = diamonds,
                ["freeNameChanges"] = free,
            }));
        }
    }
}

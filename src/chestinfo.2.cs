/*
 * Holds one chest's reward (coins, diamonds, parts and skins) along with its placement and upgrade
 * flags, and reads and writes it as JSON. Each entry of the "parts" array becomes a chestpart that
 * handles its own fields.
 */
using System.Collections.Generic;
using SimpleJson;

public class chestinfo
{
    public bool claimed;
    public int coins;
    public int diamonds;
    public bool isUpgraded;
    public int placement;
    public string source;
    public bool userUpgraded;
    public int starCount;
    public string roomID;
    public List<chestpart> chests;
    public JsonArray chestskins;

    public chestinfo()
    {
    }

    public void init()
    {
        claimed = false;
        coins = 0;
        diamonds = 0;
        isUpgraded = false;
        placement = 0;
        source = string.Empty;
        userUpgraded = false;
        starCount = 0;
        roomID = string.Empty;
        chests = new List<chestpart>();
        chestskins = new JsonArray();
    }

    public void initWithJsonObject(JsonObject obj)
    {
        init();
        claimed = obj.GetBool("claimed", false);
        coins = obj.GetInt("coins", 0);
        diamonds = obj.GetInt("diamonds", 0);
        isUpgraded = obj.GetBool("isUpgraded", false);
        placement = obj.GetInt("placement", 0);
        source = obj.GetString("source", string.Empty);
        userUpgraded = obj.GetBool("userUpgraded", false);
        // JSON keys differ from field names in both directions: roomID uses "roomid" and starCount
        // uses "startcount".
        roomID = obj.GetString("roomid", string.Empty);
        // Each item must be a JsonObject, since it is cast directly.
        JsonArray array = obj.GetArray("parts");
        foreach (object item in array)
        {
            chestpart inst = new chestpart();
            inst.initWithJsonObject((JsonObject)item);
            chests.Add(inst);
        }
        starCount = obj.GetInt("startcount", 0);
        JsonArray skins = obj.GetArray("skins");
        // Without a "skins" key, chestskins stays the empty array from init.
        if (skins != null)
            chestskins = skins;
    }

    public void writeToJson(JsonObject obj)
    {
        obj.Add("claimed", claimed);
        obj.Add("coins", coins);
        obj.Add("diamonds", diamonds);
        obj.Add("isUpgraded", isUpgraded);
        obj.Add("placement", placement);
        obj.Add("source", source);
        obj.Add("userUpgraded", userUpgraded);
        obj.Add("startcount", starCount);
        JsonArray array = new JsonArray();
        foreach (var item in chests)
        {
            JsonObject temp = new JsonObject();
            item.writeToJson(temp);
            array.Add(temp);
        }
        obj.Add("parts", array);
        // chestskins is filled from "skins" when read, so a round trip keeps the skins.
        obj.Add("skins", chestskins);
        obj.Add("roomid", roomID);
    }
}

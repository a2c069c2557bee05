/*
 * Holds one part awarded from a chest and maps it to the short JSON keys car, coins, part and
 * isNeedAddPT.
 */
using SimpleJson;

public class chestpart
{
    public string partscar;
    public bool partscarUnlocked;
    public int partscoins;
    public bool partsisDuplicate;
    public int partindex;
    public bool isNeedAddPityTimer;

    public chestpart()
    {
    }

    public void init()
    {
        partscar = string.Empty;
        partscarUnlocked = false;
        partscoins = 0;
        partsisDuplicate = false;
        partindex = 0;
        isNeedAddPityTimer = false;
    }

    public void initWithJsonObject(JsonObject obj)
    {
        init();
        partscar = obj.GetString("car", string.Empty);
        partscarUnlocked = obj.GetBool("carUnlocked", false);
        partscoins = obj.GetInt("coins", 0);
        partsisDuplicate = obj.GetBool("isDuplicate", false);
        partindex = obj.GetInt("part", 0);
        // An absent key leaves the flag false from init, but writeToJson always writes it.
        if (obj.ContainsKey("isNeedAddPT"))
        {
            isNeedAddPityTimer = obj.GetBool("isNeedAddPT", false);
        }
    }

    public void writeToJson(JsonObject obj)
    {
        obj.Add("car", partscar);
        obj.Add("carUnlocked", partscarUnlocked);
        obj.Add("coins", partscoins);
        obj.Add("isDuplicate", partsisDuplicate);
        obj.Add("part", partindex);
        obj.Add("isNeedAddPT", isNeedAddPityTimer);
    }
}

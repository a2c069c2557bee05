/*
 * Plain serializable records for activity payloads: RewardData holds one reward entry and
 * ActivityCondition holds the unlock requirements. Each is filled by Parse from a SimpleJson
 * object and written back by WriteToJson with the same keys, so a round trip keeps the values.
 * RewardData also looks up its item definition when first asked.
 */
using SimpleJson;

[System.Serializable]
public class RewardData {
    public int itemId;
    public ItemType itemType;
    public int itemNum;

    private ItemData _itemData;
    public RewardData() { }
    /// <summary>
    /// Looks up the item definition by itemId on first read and caches it. A null result is not
    /// cached, so the lookup runs again next time, and a filled cache is kept even if itemId
    /// changes later.
    /// </summary>
    public ItemData ItemData{
        get {
            if (_itemData == null) {
                _itemData = LocalDataManager.Instance.GetItemDataById(itemId);
            }
            return _itemData;
        }
    }
    public void Parse(JsonObject jsonObject) {
        this.itemId = jsonObject.GetInt("item", 0);
        this.itemType = (ItemType)jsonObject.GetInt("type", 0);
        this.itemNum = jsonObject.GetInt("num", 0);
    }

    public JsonObject WriteToJson() {
        JsonObject rewardJson = new JsonObject();
        rewardJson.Add("item", this.itemId);
        rewardJson.Add("type", (int)this.itemType);
        rewardJson.Add("num", this.itemNum);
        return rewardJson;
    }
}

public class ActivityCondition {
    public string productId;
    public int openLevel;
    public ActivityCondition() { }

    public void Parse(JsonObject jsonObject) {
        this.openLevel = jsonObject.GetInt("openLevel", 0);
        this.productId = jsonObject.GetString("productId", string.Empty);
    }

    public JsonObject WriteToJson() {
        JsonObject conditionJson = new JsonObject();
        conditionJson.Add("openLevel", this.openLevel);
        conditionJson.Add("productId", this.productId);
        return conditionJson;
    }
}

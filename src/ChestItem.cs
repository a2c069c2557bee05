// One reward inside an opened chest (coins, diamonds, a car part or a skin); a duplicate part carries what it is sold for.
public class ChestItem
{
    public ChestItemType type;
    public int value;
    public string carName;
    public bool isNew = true;
    public int duplicateValue;
    public ChestItem toSellItem;
}

// The chest being opened: where it came from, its look, its rewards and how it is being upgraded.
using System.Collections.Generic;

public class ChestHelperChest
{
    public int index;
    public string chestSource;
    public ChestType type;
    public int startCount;
    public bool isUpgraded;
    public bool isVideoUpgrade;
    public List<ChestItem> chestItems = new List<ChestItem>();
}

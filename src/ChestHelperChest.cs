// GENERATED SKELETON (game: type of ChestHelper.Chest (synthetic name - the real type name is not visible in the sources)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class ChestHelperChest
{
    public List<dynamic> chestItems;
    public string chestSource;
    public bool isUpgraded;
    public bool isVideoUpgrade;
    public int startCount;
    public ChestType type;
}

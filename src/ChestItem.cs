// GENERATED SKELETON (game data) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class ChestItem
{
    public string carName;
    public dynamic duplicateValue;
    public bool isNew;
    public ChestItem toSellItem;
    public ChestItemType type;
    public int value;
}

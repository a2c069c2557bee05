// GENERATED SKELETON (game data) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class ItemData
{
    public virtual bool IsEqualsItemValue(List<string> a0) { return default; }
    public string nameId1;
    public string nameId2;
    public string nameId3;
    public dynamic ResourceData;
}

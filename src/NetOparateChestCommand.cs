// GENERATED SKELETON (game net command (Singleton<>)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class NetOparateChestCommand
{
    public static NetOparateChestCommand Instance;
    public virtual void giveBonusChest() { }
    public virtual void giveChest(int a0, bool a1, string a2, bool a3) { }
    public virtual void OparateCareerChest(string a0, SimpleJson.JsonObject a1, dynamic a2) { }
    public virtual void OparateGetCareerChest(string a0, SimpleJson.JsonObject a1, dynamic a2) { }
}

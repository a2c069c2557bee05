// GENERATED SKELETON (game analytics (Infoc) table) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class InfocSignIn : InfocBase
{
    protected override void SetTableName() { }
    protected override void SetInfocKeys() { }
    public InfocSignIn() { }
    public static dynamic GetSignInInfocDatas(dynamic a0, int a1) { return default; }
}

// GENERATED SKELETON (game analytics (Infoc) table) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class InfocTraining : InfocBase
{
    protected override void SetTableName() { }
    protected override void SetInfocKeys() { }
    public InfocTraining() { }
}

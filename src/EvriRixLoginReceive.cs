// GENERATED SKELETON (game/SDK (see EvriRixUtils.cs)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class EvriRixLoginReceive
{
    public static EvriRixLoginReceive Instance;
    public virtual void OnSendShareMessage(string a0, string a1) { }
}

// GENERATED SKELETON (OneSignal Unity SDK (global namespace)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class OSNotificationOpenedResult
{
    public dynamic notification;
}

// GENERATED SKELETON (game net) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public static partial class ReceiveSocketData
{
    public static event Action<string, byte[], long> OnReceivedData;
}

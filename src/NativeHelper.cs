// GENERATED SKELETON (game native bridge (Singleton<>)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class NativeHelper
{
    public dynamic TotalMemory;
}

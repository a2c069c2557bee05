// GENERATED SKELETON (game) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public static partial class SingletonInstanceController
{
    public static void ClearDontDestory() { }
}

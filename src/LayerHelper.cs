// GENERATED SKELETON (game) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public static partial class LayerHelper
{
    public static int groundLayer;
    public static int groundMeshLayer;
    public static int playerLayer;
}

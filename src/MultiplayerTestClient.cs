// GENERATED SKELETON (game debug) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class MultiplayerTestClient : UnityEngine.MonoBehaviour
{
    public static MultiplayerTestClient Instance;
}

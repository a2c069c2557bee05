// GENERATED SKELETON (game) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class GhostViewer
{
    public static Highscore GetGhostFromText(UnityEngine.TextAsset a0) { return default; }
}

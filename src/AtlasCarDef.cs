// GENERATED SKELETON (game data) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class AtlasCarDef
{
    public AtlasCarDef() { }
    public bool ghost;
    public UnityEngine.MeshRenderer[] renderers;
    public string skinName;
    public bool uvDirty;
}

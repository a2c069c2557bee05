// One car drawn into the skin atlas: its renderers, skin name, ghost flag and whether its UVs need remapping.
using UnityEngine;

public class AtlasCarDef
{
    public bool ghost;
    public MeshRenderer[] renderers;
    public string skinName;
    public bool uvDirty;
}

// GENERATED SKELETON (game data) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class AtlasSkin
{
    public AtlasSkin() { }
    public UnityEngine.Vector2 pos;
    public UnityEngine.Vector2 size;
    public UnityEngine.GameObject skinInstance;
}

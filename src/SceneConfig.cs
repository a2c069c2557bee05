// GENERATED SKELETON (game data) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class SceneConfig
{
    public string country;
    public string friendlyName;
    public bool hiddenLevel;
    public string length;
    public bool lockedLevel;
    public UnityEngine.Sprite NationalFlag;
    public bool personalLevel;
    public UnityEngine.Sprite sceneIcon;
    public string sceneIds;
    public string sceneName;
    public string type;
}

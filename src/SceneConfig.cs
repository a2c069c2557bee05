// Description of one track scene: its scene name, display names, country, length, surface type and flags.
using System;
using UnityEngine;

[Serializable]
public class SceneConfig
{
    public string sceneName;
    public string sceneIds;
    public string friendlyName;
    public string country;
    public string length;
    public string type;
    public bool hiddenLevel;
    public bool lockedLevel;
    public bool personalLevel;
    public Sprite sceneIcon;
    public Sprite NationalFlag;
}

// GENERATED SKELETON (game data) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class CarSkinDef
{
    public UnityEngine.Color baseColor;
    public CarInfo car;
    public GameDefine.SaleCategory category;
    public string friendlyName;
    public UnityEngine.Color patternColor;
    public UnityEngine.Sprite patternSprite;
    public int price;
    public string uniqueID;
}

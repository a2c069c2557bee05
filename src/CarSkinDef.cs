// One paint job of a car: id, name, colours, pattern, price and sale category.
using System;
using UnityEngine;

[Serializable]
public class CarSkinDef
{
    public string uniqueID;
    public string friendlyName;
    public CarInfo car;
    public GameDefine.SaleCategory category;
    public int price;
    public Color baseColor = Color.white;
    public Color patternColor = Color.white;
    public Sprite patternSprite;
}

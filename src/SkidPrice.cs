// GENERATED SKELETON (game data) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class SkidPrice
{
    public SkidPrice() { }
    public int _price;
    public string _skintype;
}

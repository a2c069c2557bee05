// GENERATED SKELETON (game data) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class UnlockCarPart
{
    public string carName;
    public CarManager.CarPart part;
    public UnityEngine.Sprite sprite;
}

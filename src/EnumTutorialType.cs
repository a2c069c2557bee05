// GENERATED SKELETON (game) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public enum EnumTutorialType
{
    AutomaticDrive,
    AutomaticDriveToNitrogenUse,
    Finish,
    FinishTrain,
    MapAnimation,
    NitrogenAdd,
    NitrogenCollection,
    NitrogenUse,
    Particle,
    Picture,
    PictureRotate,
    Talk,
    Target,
    TurnLeft,
    TurnRight
}

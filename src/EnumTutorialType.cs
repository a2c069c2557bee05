// Kinds of in-race tutorial steps.
public enum EnumTutorialType
{
    /// <summary>
    /// The values follow this order, from Talk = 0 up to FinishTrain = 14.
    /// </summary>
    Talk,
    Picture,
    PictureRotate,
    MapAnimation,
    Target,
    TurnLeft,
    TurnRight,
    AutomaticDrive,
    AutomaticDriveToNitrogenUse,
    NitrogenCollection,
    NitrogenAdd,
    NitrogenUse,
    Particle,
    Finish,
    FinishTrain
}

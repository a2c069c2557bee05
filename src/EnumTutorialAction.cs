// Whether a tutorial trigger activates a step or finishes it.
public enum EnumTutorialAction
{
    Active,
    Finish
}

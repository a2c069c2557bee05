// Size of a profile picture to fetch.
public enum ProfilePictureSize
{
    SMALL,
    LARGE
}

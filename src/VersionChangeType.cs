// What a version-change notice is about: a new car or a new map.
public enum VersionChangeType
{
    Car,
    Map
}

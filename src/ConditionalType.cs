// How several conditions combine: all of them or any of them.
public enum ConditionalType
{
    And,
    Or
}

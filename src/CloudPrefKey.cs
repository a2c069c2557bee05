// Keys of shared cloud settings that are named in code rather than as strings.
public enum CloudPrefKey
{
    bundlepack1_coins,
    bundlepack1_diamonds
}

/// <summary>
/// Empty type with only a parameterless constructor; it holds no data.
/// </summary>
public class chestskin
{
    public chestskin()
    {
    }
}

// Price of a car skin and its skin type ("common", "rare", "free"), as computed by the local economy.
public class SkidPrice
{
    public int _price;
    public string _skintype;
}

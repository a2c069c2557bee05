// A car part given as a career track reward.
using UnityEngine;

public class UnlockCarPart
{
    public int track;
    public string carName;
    public CarManager.CarPart part;
    public Sprite sprite;
}

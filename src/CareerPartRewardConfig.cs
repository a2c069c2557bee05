// Which car part each career track (by show id) rewards, read from the remote "careerPartRewards" table ({"<showId>": {"car", "part"}}).
using System.Collections.Generic;
using SimpleJson;

public class CareerPartRewardConfig
{
    public static CareerPartRewardConfig Instance = new CareerPartRewardConfig();

    // An empty entry (no car) when the track rewards no part.
    public UnlockCarPart getUnlockPartByTrack(int showId)
    {
        UnlockCarPart part = new UnlockCarPart { track = showId, carName = string.Empty };
        JsonObject table = CloudPlayerPrefs.SharedInstance != null ? CloudPlayerPrefs.SharedInstance.GetJson("careerPartRewards") : null;
        JsonObject row = table != null ? table.GetJson(showId.ToString()) : null;
        if (row != null)
        {
            part.carName = row.GetString("car", string.Empty);
            part.part = (CarManager.CarPart)row.GetInt("part", 0);
        }
        return part;
    }
}

// Popup content for a time-trial record: time, rank, car and country of the record.
using I2.Loc;
using TMPro;
using UnityEngine;

public class TimeTrialPopupHelper : MonoBehaviour
{
    public TextMeshProUGUI timeText;
    public TextMeshProUGUI rankText;
    public TextMeshProUGUI carText;
    public TextMeshProUGUI countryText;

    public void SetInfo(Highscore score, string time)
    {
        timeText.text = time;
        rankText.text = "#" + score.rank;
        // Records can name a car this build does not have; the raw name is shown then.
        CarInfo car = CarManager.Instance.GetCarByName(score.car);
        carText.text = car != null ? ScriptLocalization.Get(car.carDisplayName) : score.car;
        countryText.text = score.country;
    }
}

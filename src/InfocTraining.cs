// Analytics table "training": tutorial steps reached (step key).
using System.Collections.Generic;

public class InfocTraining : InfocBase
{

    protected override void SetTableName()
    {
        _androidTableName = "skidstorm_training";
        _iosTableName = "skidstormios_training";
    }

    protected override void SetInfocKeys()
    {
        _infocKeys = new List<string> { "training_step" };
    }
}

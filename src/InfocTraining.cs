// Analytics table "training": tutorial steps reached (step key).
using System.Collections.Generic;

public class InfocTraining : InfocBase
{

    protected override void SetTableName()
    {
        _androidTableName = "training";
        _iosTableName = "ios_training";
    }

    protected override void SetInfocKeys()
    {
        _infocKeys = new List<string> { "training_step" };
    }
}

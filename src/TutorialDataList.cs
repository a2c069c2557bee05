/*
 * Tutorial step table held in the base list, with lookup by id and conversion of a parsed
 * Hashtable row into TutorialData.
 */
using System.Collections;
using UnityEngine;

public class TutorialDataList : AssetData<TutorialData>
{
    public TutorialData GetDataById(int id)
    {
        // The first row with the id wins; no match logs an error and returns null.
        TutorialData tutorialData = dataList.Find(delegate (TutorialData test) { return test.id == id; });

        if (tutorialData != null)
            return tutorialData;

        Debug.LogError("can't find MatchingTime by id " + id);
        return null;
    }

    protected override object ConvertData(object go)
    {
        Hashtable obj = go as Hashtable;
        // Some column names differ from the field names: openNext fills nextId and level fills
        // activeTutorialLevel. isCompel is true only for 1. waitTime must arrive as a boxed float
        // and the int fields as boxed ints, or the unboxing throws.
        return new TutorialData()
        {
            id = (int)obj["id"],
            preId = (int)obj["preId"],
            nextId = (int)obj["openNext"],
            isCompel = (int)obj["isCompel"] == 1,
            save = (int)obj["save"],
            activeTutorialLevel = (string)obj["level"],
            finishTutorialLevel = (string)obj["finishTutorialLevel"],
            activeId = (string)obj["activeId"],
            finishId = (string)obj["finishId"],
            skipId = (string)obj["skipId"],
            tipIds = (string)obj["tipIds"],
            uiType = (int)obj["uiType"],
            buttonPath = (string)obj["buttonPath"],
            buttonType = (int)obj["buttonType"],
            waitCommandID = (int)obj["waitCommandID"],
            waitTime = (float)obj["waitTime"],
            audio = (string)obj["audio"]
        };

    }
}

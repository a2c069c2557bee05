// One row of the tutorial table: a tutorial step, its links to other steps, its trigger levels and UI.
[System.Serializable]
public class TutorialData
{
    public int id;
    public int preId;
    public int nextId;
    public bool isCompel;
    public int save;
    public string activeTutorialLevel;
    public string finishTutorialLevel;
    public string activeId;
    public string finishId;
    public string skipId;
    public string tipIds;
    public int uiType;
    public string buttonPath;
    public int buttonType;
    public int waitCommandID;
    public float waitTime;
    public string audio;
}

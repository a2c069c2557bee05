// GENERATED SKELETON (game data) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class TutorialData
{
    public TutorialData() { }
    public string activeId;
    public string activeTutorialLevel;
    public string audio;
    public string buttonPath;
    public int buttonType;
    public string finishId;
    public string finishTutorialLevel;
    public int id;
    public bool isCompel;
    public int nextId;
    public int preId;
    public int save;
    public string skipId;
    public string tipIds;
    public int uiType;
    public int waitCommandID;
    public float waitTime;
}

/*
 * Serializable pause settings: time-scale easing toggle and timings, end value, camera view offset
 * and operation timeout.
 */
using UnityEngine;

[System.Serializable]
public class TutorialPauseItem  
{
    //开启timeScale
    public bool timeScale;
    //timeScale
    public float timeScaleTimeIn;
    public float timeScaleTimeOut;
    public float timeScaleEndValue;
    //摄像机offset
    public float cameraViewOffset;
    //操作超时时间
    public float operateFailureTime;


}

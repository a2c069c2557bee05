using UnityEngine;

/// <summary>
/// Serialized so that designers can author tutorial steps in the inspector; PauseImmediate and
/// PauseFade split the pause flag on pauseItem.timeScale.
/// </summary>
[System.Serializable]
public class TutorialItem
{
    public int Id;
    //此项配置的前置tutorial
    public int preId;
    //教学类型
    public EnumTutorialType tutorialType;
    //出发准备完毕之后, ready go 之前
    public bool readyGo;
    //是否暂停比赛 
    public bool pause;
    //文本表id
    public string[] textIds;
    //文本显示时间 <=0 表示不用倒计时自动消除 需要进一步条件
    public float time;
    //显示的头顶图片
    public GameObject obj;
    //时间坐标下暂停的信息配置
    public TutorialPauseItem pauseItem;
    //重复说
    public bool repetition;
    //这里会关联任务表 infoid
    public int infocKey;
    //立即暂停
    public bool PauseImmediate
    {
        get
        {
            // Reads pauseItem, so a pausing item needs a pauseItem assigned; at most one of the
            // two pause modes is ever true.
            return pause && !pauseItem.timeScale;
        }
    }
    //渐进暂停
    public bool PauseFade
    {
        get
        {
            return pause && pauseItem.timeScale;
        }
    }
}

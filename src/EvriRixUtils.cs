/*
 * Forwards share requests and app-install checks from Unity to static methods of a Java helper
 * class on Android. Initialize creates a component on a GameObject named "LoginUtil". Its Awake
 * keeps the first instance in Instance, builds the Java object and survives scene loads, so Init
 * must have run before any other method is called. Install checks return the Java boolean as it
 * is. Each share call passes the caller's arguments through unchanged after the shared Android
 * context, and shareCallBack only logs what it receives.
 */
using UnityEngine;

/// <summary>
/// Singleton bridge to the Java class "com.privifen.share.EvriRixUtils"; every share and install
/// check is a static call on that class, so nothing here works off Android.
/// </summary>
public class EvriRixUtils : MonoBehaviour
{

    /// <summary>
    /// Set once by the first Awake; a later copy of the component leaves it unchanged and never
    /// runs Init.
    /// </summary>
    public static volatile  EvriRixUtils Instance = null;  //單例模式 
    private static GameObject s_gameobject;

    private AndroidJavaObject _AndroidObject;
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;

            this.Init();

            // unity内置函数，保证切换场景时不销毁  
            DontDestroyOnLoad(this.gameObject);
        }
    }

    //  初始化LoginUtil。  
    public static void Initialize()
    {
        // Does nothing once Instance is set. Otherwise it reuses or creates the "LoginUtil" object
        // and adds the component, whose Awake finishes the setup.
        if (Instance == null)
        {
            Debug.Log("Initialize PriviFenShare");
            GameObject go = GameObject.Find("LoginUtil");
            if (go == null)
            {
                go = new GameObject("LoginUtil");
            }
            if (go != null)
            {
                go.AddComponent<EvriRixUtils>();
            }
        }
    }


    /// <summary>  
    /// 初始化android层面调用的工具类  
    /// </summary>  
    public void Init()
    {
        Debug.Log("EvriRixUtils.Init()");
        // The object serves as a handle for CallStatic; every call below goes through CallStatic,
        // so the Java methods reached are static ones.
        _AndroidObject = new AndroidJavaObject("com.privifen.share.EvriRixUtils");
    }

    #region 是否安装相应app

    /// <summary>
    /// 是否安装messenger
    /// </summary>
    public bool IsMessengerInstalled()
    {
        // Each install check is a fresh synchronous call into Java; nothing is cached on the Unity
        // side.
        return _AndroidObject.CallStatic<bool>("isMessengerInstalled");
    }

    /// <summary>
    /// 是否安装facebook
    /// </summary>
    public bool IsFacebookInstalled()
    {
        return _AndroidObject.CallStatic<bool>("isFacebookInstalled");
    }

    /// <summary>
    /// 是否安装twitter
    /// </summary>
    public bool IsTwitterInstalled()
    {
        return _AndroidObject.CallStatic<bool>("isTwitterInstalled");
    }

    /// <summary>
    /// 是否安装微信
    /// </summary>
    public bool IsWechatInstalled()
    {
        return _AndroidObject.CallStatic<bool>("isWechatInstalled");
    }

    /// <summary>
    /// 是否安装QQ
    /// </summary>
    public bool IsQQInstalled()
    {
        return _AndroidObject.CallStatic<bool>("isQQInstalled");
    }

    /// <summary>
    /// 是否安装新浪微博
    /// </summary>
   public bool IsSinaWeiboInstalled()
    {
        return _AndroidObject.CallStatic<bool>("isSinaWeiboInstalled");
    }

    /// <summary>
    /// 分享网页到FaceBook时间线
    /// </summary>
    /// <param name="sceneType">分享场景类型，具体参见MobSplatformSdk.SceneType的定义</param>
    /// <param name="webPageUrl">连接地址</param>
    /// <param name="title">标题</param>
    /// <param name="description">描述</param>
    /// <param name="imageUrl">缩略图路径</param>
    public void ShareWebPageUrlToFacebookTimeLine(int sceneType,
            string webPageUrl, string title, string description,
            string imageUrl)
    {
        // Every share passes the Android context from PriviFenSDKUtils.SingletonHolder; that holder
        // must be set up before any share call.
        _AndroidObject.CallStatic("shareWebPageUrlToFacebookTimeLine", PriviFenSDKUtils.SingletonHolder.instance_context, sceneType, webPageUrl, title, description, imageUrl);
    }

    /// <summary>
    /// 分享图片到FaceBook时间线，
    /// </summary>
    /// <param name="sceneType">分享场景类型，具体参见MobSplatformSdk.SceneType的定义</param>
    /// <param name="imagePath">本地图片路径</param>
    public void ShareImageToFacebookTimeLine( int sceneType,string imagePath)
    {
        // Image shares take a path to a local file, whereas the web-page shares take an image URL.
        _AndroidObject.CallStatic("shareImageToFacebookTimeLine", PriviFenSDKUtils.SingletonHolder.instance_context, sceneType, imagePath);
    }

    public void share()
    {
        // Sends a Messenger web-page share with fixed sample arguments, scene 0 and an empty image
        // URL.
        ShareWebPageUrlToFacebookMessenger(0, "www.baidu.com", "aaaaa", "aaaaaa", "");
    }

    /// <summary>
    /// 分享网页到FaceBook的Messenger
    /// </summary>
    /// <param name="sceneType">分享场景类型，具体参见MobSplatformSdk.SceneType的定义</param>
    /// <param name="webPageUrl">连接地址</param>
    /// <param name="title">标题</param>
    /// <param name="description">描述</param>
    /// <param name="imageUrl">缩略图路径</param>
    public void ShareWebPageUrlToFacebookMessenger(int sceneType,
                                                       string webPageUrl, string title, string description,
                                                       string imageUrl)
    {
                // Same argument order as the Facebook timeline web share; only the Java method
                // differs.
                _AndroidObject.CallStatic("shareWebPageUrlToFacebookMessenger", PriviFenSDKUtils.SingletonHolder.instance_context, sceneType,webPageUrl, title, description, imageUrl);
    }

    /// <summary>
    /// 分享图片到FaceBook的Messenger，
    /// </summary>
    /// <param name="sceneType">分享场景类型，具体参见MobSplatformSdk.SceneType的定义</param>
    ///  <param name="imagePath">本地图片路径</param>
    public void ShareImageToFacebookMessenger( int sceneType,string imagePath)
    {
                // Same shape as the timeline image share: context, scene type, local image path.
                _AndroidObject.CallStatic("shareImageToFacebookMessenger", PriviFenSDKUtils.SingletonHolder.instance_context, sceneType, imagePath);
    }


    /// <summary>
    /// 分享到Twitter
    /// </summary>
    public void ShareToTwitter(int sceneType, string description, string targetUrl, string imgPath)
    {
        // Twitter takes description, target URL and image path in that order, unlike the Facebook
        // calls, which put the URL first.
        _AndroidObject.CallStatic("shareToTwitter", PriviFenSDKUtils.SingletonHolder.instance_context, sceneType, description, targetUrl, imgPath);
    }

    /// <summary>
    /// 分享Text信息到微信
    /// </summary>
    public void  ShareTextToWechat(int sceneType, string text, int targetScene)
    {
        // sceneType and targetScene are both forwarded unchanged, so the Java side decides what
        // each value means.
        _AndroidObject.CallStatic("shareTextToWechat", PriviFenSDKUtils.SingletonHolder.instance_context, sceneType, text, targetScene);
    }

    /// <summary>
    /// 分享图片到微信
    /// </summary>
    public void ShareImageToWechat(int sceneType, string imagePath, int targetScene)
    {
        _AndroidObject.CallStatic("shareImageToWechat", PriviFenSDKUtils.SingletonHolder.instance_context, sceneType, imagePath, targetScene);
    }


    /// <summary>
    /// 分享网页到微信
    /// </summary>
    public void  ShareWebPageUrlToWechat(int sceneType, string title,
                                                       string description, string webPageUrl,
                                                       string thumbImagePath, int targetScene)
    {
        // The WeChat web share orders its strings as title, description, URL, thumbnail, while the
        // Facebook web shares order them as URL, title, description, image. All are plain strings,
        // so mixing up the order still compiles.
        _AndroidObject.CallStatic("shareWebPageUrlToWechat", PriviFenSDKUtils.SingletonHolder.instance_context, sceneType, title, description, webPageUrl, thumbImagePath, targetScene);
    }

    /// <summary>
    /// 分享Text信息到qq，可选择朋友、空间及收藏。
    /// 朋友：sceneType  = 0，空间：sceneType  = 1 ，收藏：sceneType = 2(请用MobSplatformSdk.SceneType中常量声明方便将来切换其他平台；)
    /// </summary>
    public void ShareTextToQQ(int sceneType, string text, int targetScene )//1为空间 0为好友 2为收藏
    {
        // Unlike the other QQ shares, this one supplies a fixed app name instead of taking it from
        // the caller.
        string appName = "arrow.io";
        _AndroidObject.CallStatic("shareTextToQQ", PriviFenSDKUtils.SingletonHolder.instance_context, sceneType, appName, text, targetScene);
    }

    /// <summary>
    /// 分享图片到qq，可选择朋友、空间及收藏
    /// </summary>
    public void ShareImageToQQ(int sceneType, string appName, string localImagePath, int targetScene)
    {
        // The app name comes from the caller here and goes before the image path.
        _AndroidObject.CallStatic("shareImageToQQ", PriviFenSDKUtils.SingletonHolder.instance_context, sceneType, appName, localImagePath, targetScene);
    }

    /// <summary>
    /// 分享网页到qq
    /// </summary>
    public void ShareWebPageUrlToQQ(int sceneType, string appName, string title,
                                                                                                                            string summary, string imageUrl, string targetUrl, int targetScene)
    {
        // QQ's web share adds an app name and puts the image URL before the target URL.
        _AndroidObject.CallStatic("shareWebPageUrlToQQ", PriviFenSDKUtils.SingletonHolder.instance_context,
            sceneType, appName, title, summary, imageUrl, targetUrl, targetScene);
    }

    /// <summary>
    /// 分享Text信息到sinaweibo
    /// </summary>
    /// <param name="text">要分享的文字信息</param>
    /// <param name="targetScene"> 为0 代表单聊 为1 代表群聊</param>
    public void ShareTextToSinaWeibo(int sceneType, string text, int targetScene)
    {
        // Same sceneType, text, targetScene shape as the WeChat text share.
        _AndroidObject.CallStatic("shareTextToSinaWeibo", PriviFenSDKUtils.SingletonHolder.instance_context, sceneType, text, targetScene);
    }

    /// <summary>
    /// 分享图片到新浪微博,targetScene 为0 代表单聊 为1 代表群聊
    /// </summary>
    public void ShareImageToSinaWeibo(int sceneType, string imagePath, int targetScene)
    {
        _AndroidObject.CallStatic("shareImageToSinaWeibo", PriviFenSDKUtils.SingletonHolder.instance_context, sceneType, imagePath, targetScene);
    }

    /// <summary>
    /// 分享网页到新浪微博，单聊群聊
    /// </summary>
    public void ShareWebPageUrlToSinaWeibo(int sceneType, string title,
                                   string description, string webPageUrl,
                                   string thumbImagePath, int targetScene)
    {
        // Same argument order as ShareWebPageUrlToWechat, so the two take identical arguments.
        _AndroidObject.CallStatic("shareWebPageUrlToSinaWeibo", PriviFenSDKUtils.SingletonHolder.instance_context, sceneType, title, description, webPageUrl, thumbImagePath, targetScene);
    }


    /// <summary>
    /// 调起系统分享
    /// </summary>
    /// <param name="msg">要发送的text消息</param>
    /// <param name="imgPath">要发送的图片本地路径</param>
    /// <param name="sceneType">分享来源的界面标示，可用常量可以为MobSplatformSdk.BRAG_</param>
    public void ShareToSystem(int sceneType, string msg, string imgPath)
    {
        // Logs whether the context holder is set before forwarding, so the log shows its state
        // next to each system share.
        Debug.Log("PriviFenSDKUtils.SingletonHolder.instance_context!=null    " + (PriviFenSDKUtils.SingletonHolder.instance_context != null));
        _AndroidObject.CallStatic("shareToSystem", PriviFenSDKUtils.SingletonHolder.instance_context, sceneType, msg, imgPath);
    }

    //  回调执行方法。  


    public void shareCallBack(string result)
    {
        // Logs the raw result with no separator, so "ok" shows as "shareCallBackok".
        Debug.Log("shareCallBack" + result);
    }

    #endregion

}

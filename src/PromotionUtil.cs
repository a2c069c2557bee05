/*
 * Wraps a static Java helper class on Android through one AndroidJavaObject, created when the
 * singleton initializes. Initialization fills a map from the game's language codes to the helper's
 * codes, marks Unity as initialized on the Java side and sends the default language. Each
 * successful login then sends the mapped current language. The other methods forward
 * rewarded-video checks and requests and free-space queries. onVideoClosed receives the Java
 * side's close notice as a string and passes it to the callback stored by showRewardedVideo.
 */
using System;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;


public class PromotionUtil : SingletonMono<PromotionUtil>
{
    private const string DEFAULT_LANGUAGE = "en";

    private Action<bool> videoCallBack;

    /// <summary>
    /// The map is static and filled by Add, which throws on a duplicate key, so DicLanguagesInit
    /// can succeed only once per process.
    /// </summary>
    private static Dictionary<string, string> m_dicLanguages = new Dictionary<string, string>();
    private static AndroidJavaObject m_AndroidObject;

    public override void OnSingletonInit()
    {
        U2.Debugger.LogFormatColor("red", "PromotionUtil OnSingletonInit");

        initPromotion();

        Backend.OnLogin += OnLogin;
    }

    void OnDestroy()
    {
        Backend.OnLogin -= OnLogin;
    }

    private void OnLogin(bool b)
    {
        if (b)
        {
            string language = getCurrentLanguage();
            changeLanguage(language, DEFAULT_LANGUAGE);
        }
    }

    private void DicLanguagesInit()
    {
        m_dicLanguages.Add("en", "en"); //English
        m_dicLanguages.Add("de", "de"); //German
        m_dicLanguages.Add("fr", "fr"); //French
        m_dicLanguages.Add("es", "es"); //Spanish
        // Most codes pass through unchanged; only "pt-BR" and "zh" are renamed, to "pt" and
        // "zh_cn".
        m_dicLanguages.Add("pt-BR", "pt"); //Portuguese (Brazilian)
        m_dicLanguages.Add("it", "it"); //Italian
        m_dicLanguages.Add("ja", "ja"); //Japanese (experimental)
        m_dicLanguages.Add("ko", "ko"); //Korean;
        m_dicLanguages.Add("zh", "zh_cn"); //Chinese (Simplified)
        m_dicLanguages.Add("id", "id"); //Indonesian
        m_dicLanguages.Add("nl", "nl"); //Dutch
        m_dicLanguages.Add("ru", "ru"); //Russian
        m_dicLanguages.Add("th", "th"); //Thai
        m_dicLanguages.Add("ar", "ar"); //Arabic
    }

    private string getCurrentLanguage()
    {
        string language = DEFAULT_LANGUAGE;
        SettingsManager.Setting setLanguage = SettingsManager.Instance.Find("language");
        if (setLanguage != null)
        {
            string current = setLanguage.GetValue();
            // TryGetValue sets language to null for an unlisted code, so the default is restored
            // in that case.
            if (!m_dicLanguages.TryGetValue(current, out language))
                language = DEFAULT_LANGUAGE;
        }

        return language;
    }

    public void init()
    {

    }

    private void initPromotion()
    {
        DicLanguagesInit();

        // Must be created before changeLanguage runs, because every bridge call goes through this
        // object.
        m_AndroidObject = new AndroidJavaObject("com.cmplay.internalpush.CMPPromotionUtils");
        string language = DEFAULT_LANGUAGE;

        m_AndroidObject.CallStatic("setUnityInit", true);
        changeLanguage(language, DEFAULT_LANGUAGE);

        Debug.Log("jdoe : initPromotion");
    }

    /// <summary>
    /// change language
    /// </summary>
    /// <param name="currentLanguage">当前item语言</param>
    public void ChangeLanguage(string currentLanguage)
    {
        string language = DEFAULT_LANGUAGE;
        if (m_dicLanguages != null)
        {
            // Example: "pt-BR" sends "pt", while an unlisted code such as "sv" sends "en".
            if (!m_dicLanguages.TryGetValue(currentLanguage, out language))
                language = DEFAULT_LANGUAGE;
        } 

        changeLanguage(language, DEFAULT_LANGUAGE);
    }

    private void changeLanguage(string currentLanguage, string defultLanguage)
    {
        m_AndroidObject.CallStatic("changeLanguage", currentLanguage, defultLanguage);
    }

	// 顶部推广
	public bool  canShowHitTopRewardedVideo(int scene, bool isClicked)
	{
        return m_AndroidObject.CallStatic<bool>("canShowHitTopRewardedVideo", scene , isClicked);
    }

	public void  showHitTopRewardedVideo(int sence)
	{
        m_AndroidObject.CallStatic("showHitTopRewardedVideo", sence);
    }

    //内部推广
    public bool canShowRewardedVideo(int scene, bool isClicked)
    {
        bool canShow = m_AndroidObject.CallStatic<bool>("canShowRewardedVideo", scene, isClicked);
        return canShow;
    }

    public bool showRewardedVideo(int scene, Action<bool> videoCallBack)
    {
        // Only the latest callback is kept. Each call replaces the previous one, and it is not
        // cleared after use.
        this.videoCallBack = videoCallBack;
        Debug.Log("jdoe : 显示内推广告");

        return m_AndroidObject.CallStatic<bool>("showRewardedVideo", scene);
    }

    //当前缓存目录剩余磁盘空间
    public long GetCanMemory()
    {
        U2.Debugger.LogFormatColor("red", "Application.dataPath = {0}", Application.dataPath);

        // Queries free space for a fixed path; the logged dataPath is not passed to the Java side.
        long _canMem = m_AndroidObject.CallStatic<long>("getPathMemory", "/data/data/");
        return _canMem;
    }

    /// <summary>
    /// 是否有足够的内存存放目标大小的资源
    /// </summary>
    /// <param name="mb">需要检测的大小</param>
    /// <param name="freedMem">需要释放的内存空间</param>
    /// <returns></returns>
    public bool IsEnoughSpace(float mb, ref long freedMem)
    {
        U2.Debugger.LogFormatColor("red", "Application.persistentDataPath = {0}", Application.persistentDataPath);

        bool _canMem = true;
        float temp = (long)m_AndroidObject.CallStatic<long>("getPathMemory", Application.persistentDataPath);
        // Bytes are floored to whole megabytes; for example, 52428800 bytes become 50.
        temp = (long)(Mathf.Floor(temp / 1024f / 1024f));
        if (temp < mb)
        {
            _canMem = false;
            if (temp <= 0)
                temp = 0;
            // Example: needing 80 MB with 50 MB free sets freedMem to 30. When space suffices,
            // freedMem keeps the caller's value.
            freedMem = (long)(mb - temp);
        }
        U2.Debugger.Log("IsCanMem(" + mb + "," + freedMem + ")----------->long:" + temp + ",_canMem :" + _canMem + ",freedMem :" + freedMem);
        return _canMem;
    }

    /// <summary>
    /// androidPlatForm call back
    /// </summary>
    public void onVideoClosed(string isCompleteView)
    {
        Debug.Log("jdoe + 内推回调 " + isCompleteView );

        if (videoCallBack != null)
        {
            bool status = false;
            // TryParse ignores case. Any text other than "true" or "false" leaves status false, so
            // the callback reports an incomplete view.
            bool.TryParse(isCompleteView, out status);
            videoCallBack(status);
        }
    }
}

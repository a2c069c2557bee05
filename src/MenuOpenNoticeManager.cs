/*
 * Decides whether a menu's notice may still pop up, counting whole days from the first time that
 * menu was checked. The first check stores the current UTC timestamp in a JSON object keyed by the
 * menu name and saves the object as a string under one SystemSafety key. OnSingletonInit reloads
 * it, and IsShowMenuOpenNotice compares the elapsed days with the per-menu interval table.
 */
using System.Collections.Generic;
using U2;

public class MenuOpenNoticeManager : Singleton<MenuOpenNoticeManager>
{
	
    private static readonly string Key_MenuOpenNotice_Cache = "MenuOpenNoticeCache";

    /// <summary>
    /// 可以在此配置各菜单再次开启的时间间隔
    /// </summary>
    private static Dictionary<MenuState, float> MenuOpenNoticeConfig = new Dictionary<MenuState, float>
    {
        //某个菜单再次开启的时间间隔     eg:{MenuState.MainScene, 3.00f} 表示主界面再次开启的间隔时间是3天
        { MenuState.FRIEND, 3.00f },
        
    };

    /// <summary>
    /// 当前配置
    /// </summary>
    private SimpleJson.JsonObject _menuOpenNoticeCaches = new SimpleJson.JsonObject();

    public MenuOpenNoticeManager()
    {

    }

	public override void OnSingletonInit()
	{
        // If this leaves the cache null, GetMenuOpenTimeStap creates a fresh object on its next
        // call.
        _menuOpenNoticeCaches = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>(SystemSafety.GetValue<string>(Key_MenuOpenNotice_Cache, null));
    }

    #region 判断能否自动弹出菜单界面
    /// <summary>
    /// 获取该菜单再次开启这间隔限制时间，若没有设置则不限时间间隔
    /// </summary>
    private float GetOpenConfigByMenuState(MenuState menuState)
    {
        float configValue = 0f;
        if(!MenuOpenNoticeConfig.TryGetValue(menuState, out configValue))
        {
            configValue = 0f;
        }

        return configValue;
    }



    /// <summary>
    /// 该界面关闭时的时间戳，若是第一次打开界面则把当前时间戳缓存起来（储存）
    /// </summary>
    /// <returns>The menu open time stap.</returns>
    private long GetMenuOpenTimeStap(MenuState menuState)
    {
        long timeStap = TimeUtils.GetUtcTimeStamp();
		
        if (_menuOpenNoticeCaches != null)
        {
            if (_menuOpenNoticeCaches.ContainsKey(menuState.ToString()))
            {
                // An existing entry is returned as is and never overwritten, so the interval
                // counts from the first query.
                timeStap = _menuOpenNoticeCaches.GetLong(menuState.ToString(), 0L);
            }
            else
            {
                _menuOpenNoticeCaches.Add(menuState.ToString(), timeStap);
                // The whole object is re-saved each time a new menu is added.
                SystemSafety.SetValue<string>(Key_MenuOpenNotice_Cache, _menuOpenNoticeCaches.ToString());
            }
        }
        else
        {
            _menuOpenNoticeCaches = new SimpleJson.JsonObject();
            _menuOpenNoticeCaches.Add(menuState.ToString(), timeStap);
            SystemSafety.SetValue<string>(Key_MenuOpenNotice_Cache, _menuOpenNoticeCaches.ToString());
        }

        return timeStap;
    }

    /// <summary>
    /// 通知能否弹出菜单界面
    /// </summary>
    public bool IsShowMenuOpenNotice(MenuState menuState)
    {
        //获取界面关闭时的时间戳
        var timeStap = GetMenuOpenTimeStap(menuState);

        //根据菜单界面判断能否弹出互动二级界面
        if ((System.DateTime.UtcNow - TimeUtils.GetUtcTime(timeStap)).Days >= GetOpenConfigByMenuState(menuState))
        {
            return false;
        }

        return true;
    }
    #endregion
}

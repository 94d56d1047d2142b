/*
 * Two implementations of the analytics interface. UmengForAndroid forwards each call through
 * AndroidJavaClass to static Java methods on MobclickAgent and UMGameAgent, or to the current
 * activity. Each method checks IsInit first; when it is false, it logs an error under
 * FilterType.Umeng and posts nothing. UmengForIOS has the same methods with empty bodies, so there
 * every call does nothing.
 */
using UnityEngine;
using External;
using Utilities;

public class UmengForAndroid : External.IUmInterface
{
    /// <summary>
    /// Field initializers run when the object is constructed, so these Java lookups happen once per
    /// instance.
    /// </summary>
    AndroidJavaObject _mobclickAgent = new AndroidJavaClass("com.umeng.analytics.MobclickAgent");
    AndroidJavaObject _umConfigure = new AndroidJavaClass("com.umeng.commonsdk.UMConfigure");
    AndroidJavaObject _umGameAgent = new AndroidJavaClass("com.umeng.analytics.game.UMGameAgent");
    /// <summary>
    /// The current activity is read once here and passed to onPause, onResume and postEventValue.
    /// </summary>
    AndroidJavaObject _unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
    /// <summary>
    /// Starts true, so calls post unless a caller sets it to false.
    /// </summary>
    public bool IsInit = true;

    /// <summary>
    /// 普通事件友盟
    /// </summary>
    public void PostOnEvent(string id, string val)
    {
        if (IsInit)
        {
            // This method fetches the activity again on each call instead of using _unityPlayer.
            AndroidJavaClass u3d = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = u3d.GetStatic<AndroidJavaObject>("currentActivity");

            // Sends id and val, with the activity as the first argument.
            _mobclickAgent.CallStatic("onEvent", currentActivity, id, val);
        }
        else
            MonoSingleton<Logger>.Instance.Error(id + " post filed, Umeng is not init!", FilterType.Umeng);
    }

    /// <summary>
    /// 关卡开始传递友盟游戏统计
    /// </summary>
    public void PostStartLevel(string data)
    {
        // startLevel, finishLevel and failLevel each take only the level string.
        if (IsInit)
            _umGameAgent.CallStatic("startLevel", data);
        else
            MonoSingleton<Logger>.Instance.Error(data + " post filed, Umeng is not init!", FilterType.Umeng);
    }

    /// <summary>
    /// 关卡完成统计
    /// </summary>
    public void PostFinishLevel(string data)
    {
        if (IsInit)
            _umGameAgent.CallStatic("finishLevel", data);
        else
            MonoSingleton<Logger>.Instance.Error(data + " post filed, Umeng is not init!", FilterType.Umeng);
    }

    /// <summary>
    /// 关卡失败统计
    /// </summary>
    public void PostFailLevel(string data)
    {
        if(IsInit)
            _umGameAgent.CallStatic("failLevel", data);
        else
            MonoSingleton<Logger>.Instance.Error(data + " post filed, Umeng is not init!", FilterType.Umeng);
    }

    /// <summary>
    /// 游戏购买统计
    /// </summary>
    /// <param name="item"> 物品名称 </param>
    /// <param name="price"> 物品价格 </param>
    public void PostBuy(string item, double price)
    {
        // The quantity is fixed at 1, and the price comes from the caller; PostUse does the same.
        if(IsInit)
            _umGameAgent.CallStatic("buy", item, 1, price);
        else
            MonoSingleton<Logger>.Instance.Error(item + " post filed, Umeng is not init!", FilterType.Umeng);
    }

    /// <summary>
    /// 游戏使用统计
    /// </summary>
    public void PostUse(string item, double price)
    {
        if(IsInit)
            _umGameAgent.CallStatic("use", item, 1, price);
        else
            MonoSingleton<Logger>.Instance.Error(item + " post filed, Umeng is not init!", FilterType.Umeng);
    }

    /// <summary>
    /// 游戏奖励统计
    /// </summary>
    public void PostBonus(double price, int type, string item = "")
    {
        // An empty item selects bonus(price, type); any other item calls bonus(item, 1, price,
        // type).
        if(item == "")
        {
            if(IsInit)
                _umGameAgent.CallStatic("bonus", price, type);
            else
                MonoSingleton<Logger>.Instance.Error($"{price} post filed, Umeng is not init!", FilterType.Umeng);
        }
        else
        {
            if (IsInit)
                _umGameAgent.CallStatic("bonus", item, 1, price, type);
            else
                MonoSingleton<Logger>.Instance.Error($"{item} post filed, Umeng is not init!", FilterType.Umeng);
        }
            
    }

    public void PostEventValue(string id, string val)
    {
        // This is an instance call on the activity object, so the activity class must define
        // postEventValue.
        if(IsInit)
            _unityPlayer.Call("postEventValue", id, val);
        else
            MonoSingleton<Logger>.Instance.Error(id + " post filed, Umeng is not init!", FilterType.Umeng);
    }

    public void OnProfileSignIn(string id)
    {
        // The profile sign-in and sign-off calls pass no activity.
        if(IsInit)
            _umGameAgent.CallStatic("onProfileSignIn", id);
        else
            MonoSingleton<Logger>.Instance.Error(id + " post filed, Umeng is not init!", FilterType.Umeng);
    }

    public void OnProfileSignOff()
    {
        if(IsInit)
            _umGameAgent.CallStatic("onProfileSignOff");
        else
            MonoSingleton<Logger>.Instance.Error("exit post filed, Umeng is not init!", FilterType.Umeng);
    }

    public void OnPause(string tips)
    {
        // Only the activity is sent to onPause; OnResume follows the same pattern.
        if(IsInit)
            _umGameAgent.CallStatic("onPause", _unityPlayer);
        else
            MonoSingleton<Logger>.Instance.Error("onPause post filed, Umeng is not init!", FilterType.Umeng);
    }
    public void OnResume(string tips)
    {
        if(IsInit)
            _umGameAgent.CallStatic("onResume", _unityPlayer);
        else
            MonoSingleton<Logger>.Instance.Error("onResume post filed, Umeng is not init!", FilterType.Umeng);
    }
}


/// <summary>
/// Every member is empty, so calls return without posting or logging.
/// </summary>
public class UmengForIOS : External.IUmInterface
{
    public void OnPause(string tips)
    {
        
    }

    public void OnProfileSignIn(string id)
    {
        
    }

    public void OnProfileSignOff()
    {
        
    }

    public void OnResume(string tips)
    {
        
    }

    public void PostBonus(double price, int type, string item = "")
    {
        
    }

    public void PostBuy(string item, double price)
    {
        
    }

    public void PostEventValue(string id, string val)
    {
        
    }

    public void PostStartLevel(string data)
    {
        
    }
    public void PostFinishLevel(string data)
    {
        
    }
    public void PostFailLevel(string data)
    {
        
    }

    public void PostOnEvent(string id, string val)
    {
        
    }

    public void PostUse(string item, double price)
    {
        
    }
}

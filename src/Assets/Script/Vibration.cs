/*
 * Reaches the current Unity activity through JNI, asks it for Android's vibrator service and
 * vibrates for the given milliseconds; if the activity or the service is missing, nothing happens.
 */
using UnityEngine;

/// <summary>
/// 手机震动，经Android的Vibrator服务
/// </summary>
public static class Vibration
{
    /// <summary>
    /// 震动
    /// </summary>
    /// <param name="milliseconds">毫秒数</param>
    public static void Vibrate(long milliseconds)
    {
        var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        var vibrator = currentActivity?.Call<AndroidJavaObject>("getSystemService", "vibrator");
        if (vibrator != null)
        {
            vibrator.Call("vibrate", milliseconds);
        }
    }
}

using UnityEngine;

/// <summary>
/// 平台工具
/// </summary>
public class PlatformTool
{
    /// <summary>
    /// 判断是否是编辑器环境
    /// </summary>
    public static bool IsEditor
    {
        get
        {
            return
#if UNITY_EDITOR || UNITY_EDITOR_WIN || UNITY_EDITOR_OSX
    true
#else
    false
#endif
                ;
        }
    }

    /// <summary>
    /// 判断是否是安卓平台
    /// </summary>
    public static bool IsAndroid
    {
        get
        {
            return
#if UNITY_ANDROID
    true
#else
    false
#endif
                ;
        }
    }

    /// <summary>
    /// 判断是否是安卓平台
    /// 非编辑器环境
    /// </summary>
    public static bool IsAndroidNoE
    {
        get { return IsAndroid && !IsEditor; }
    }

    /// <summary>
    /// 判断是否是苹果平台
    /// </summary>
    public static bool IsIOS
    {
        get
        {
            return
#if UNITY_IOS
    true
#else
    false
#endif
                ;
        }
    }

    /// <summary>
    /// 判断是否是苹果平台
    /// 非编辑器环境
    /// </summary>
    public static bool IsIOSNoE
    {
        get { return IsIOS && !IsEditor; }
    }

    /// <summary>
    /// 判断是否是PC平台
    /// </summary>
    public static bool IsPC
    {
        get
        {
            return
#if UNITY_STANDALONE
    true
#else
    false
#endif
                ;
        }
    }

    /// <summary>
    /// 判断是否是PC平台
    /// 非编辑器环境
    /// </summary>
    public static bool IsPCNoE
    {
        get { return IsPC && !IsEditor; }
    }
}

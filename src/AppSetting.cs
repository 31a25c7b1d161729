using UnityEngine;

/// <summary>
/// The app's settings; GameMain sets remote in Awake and overwrites it from the remote app config.
/// </summary>
public class AppSetting
{
    public static RemoteSetting remote;
}

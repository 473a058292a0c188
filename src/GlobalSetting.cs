using UnityEngine;

/// <summary>
/// Settings of the running game.
/// </summary>
public static class GlobalSetting
{
    //设备内存(MB)
    public static int deviceRAMSize { get { return SystemInfo.systemMemorySize; } }

    //退出游戏提示框是否打开
    public static bool isExitGameBoxOpend = false;

    public static GameLanguage game_Language = GameLanguage.English;
}

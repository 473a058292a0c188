/// <summary>
/// A single instance, created on first call, that only holds one scene-UI value for other code to
/// set and read.
/// </summary>
public class StarPlayerDataManager
{
    //关闭球星界面后返回的界面
    public GameSceneUI lastGameSceneUI;

    private static StarPlayerDataManager _instance = null;
    public static StarPlayerDataManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new StarPlayerDataManager();
        }
        return _instance;
    }
}

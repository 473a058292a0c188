/// <summary>
/// One lazily created instance carrying a single flag, false at start, for refreshing the main
/// screen's button icons.
/// </summary>
public class MainWindowManager
{
    //主界面按钮图标需要刷新
    public bool isUpdateMainButtonIconNow = false;

    private static MainWindowManager _instance = null;
    public static MainWindowManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new MainWindowManager();
        }
        return _instance;
    }
}

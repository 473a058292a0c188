/// <summary>
/// A single instance, created on first call, that holds one flag for other code to set and read.
/// </summary>
public class NewsNoticeManager
{
    //滚动新闻是否正在显示
    public bool bShowingBroadcastUI = false;

    private static NewsNoticeManager _instance = null;
    public static NewsNoticeManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new NewsNoticeManager();
        }
        return _instance;
    }
}

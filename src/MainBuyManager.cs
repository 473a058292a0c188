/// <summary>
/// An empty class whose only member is its lazily created shared instance.
/// </summary>
public class MainBuyManager
{
    private static MainBuyManager _instance = null;
    public static MainBuyManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new MainBuyManager();
        }
        return _instance;
    }
}

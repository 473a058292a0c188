/// <summary>
/// A single lazily created instance holding AccountID and IRoleID, both zero until something sets
/// them.
/// </summary>
public class AccountInfo
{
    public uint AccountID;
    public long IRoleID;

    private static AccountInfo _instance = null;
    public static AccountInfo GetInstance()
    {
        if (_instance == null)
        {
            _instance = new AccountInfo();
        }
        return _instance;
    }
}

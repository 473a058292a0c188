/// <summary>
/// One stack of the bag as the server sends it.
/// </summary>
public class BagItemInfo
{
    public ulong guid;
    public uint itemID;
    public uint num;
}

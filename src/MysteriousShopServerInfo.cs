/// <summary>
/// The mysterious shop as the server keeps it.
/// </summary>
public class MysteriousShopServerInfo
{
    public uint refresh_limit;
    public uint refresh_times;
    public ulong last_refresh_time;
    public uint num;
    public MysteriousGoodsServerInfo[] goodsList;
}

/// <summary>
/// One goods of the mysterious shop: its position, id and whether it is exchanged.
/// </summary>
public class MysteriousGoodsServerInfo
{
    public byte position;
    public uint goods_id;
    public byte exchange;
}

/// <summary>
/// Row of the shop table (data/shopcity.txt); gift packs are looked up by their goods index.
/// </summary>
public class ShopCity_Item_Info
{
    public uint goods_index;
    public string shop_item_name;
    public uint icon_id;
}

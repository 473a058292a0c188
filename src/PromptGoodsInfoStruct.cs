/// <summary>
/// One goods entry: type (2 gift pack, 8 player, 98 NPC, 9 to 11 equipment and chips, else an
/// item), id and count; a class, so a change is seen by every holder.
/// </summary>
public class PromptGoodsInfoStruct
{
    public int goods_type;
    public uint goods_id;
    public int goods_num;
    public ulong goods_guid;
    public uint goods_index;
}

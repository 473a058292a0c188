/// <summary>
/// One owned piece of equipment as the server sends it, or a table template (guid 0).
/// </summary>
public class EquipListInfo
{
    public ulong equip_guid;
    public uint equip_ItemID;
    public ushort equip_inten_Lv;
    public short equip_quility;
    public byte equip_eposition;
    public uint equip_icon;
    public string equip_name;
}

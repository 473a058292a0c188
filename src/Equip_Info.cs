/// <summary>
/// Row of the equipment table (data/equip.txt): up to four attributes, each worth intensity times
/// level plus base.
/// </summary>
public class Equip_Info
{
    public uint equiq_id;
    public ushort equip_base_lv;
    public uint attribute_1_id;
    public float attribute_1_value_intensity;
    public float attribute_1_value_base;
    public uint attribute_2_id;
    public float attribute_2_value_intensity;
    public float attribute_2_value_base;
    public uint attribute_3_id;
    public float attribute_3_value_intensity;
    public float attribute_3_value_base;
    public uint attribute_4_id;
    public float attribute_4_value_intensity;
    public float attribute_4_value_base;
}

/// <summary>
/// Row of the player attribute names (data/player_attr.txt).
/// </summary>
public class Player_Attr_Info
{
    public uint attr_id;
    public string attr_desc;
}

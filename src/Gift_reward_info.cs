/// <summary>
/// Row of the gift table (data/gift.txt): six reward slots, a type of 0 is an empty slot.
/// </summary>
public class Gift_reward_info
{
    public uint gift_id;
    public string gift_name;
    public int reward_item1_type;
    public uint reward_item1_id;
    public uint reward_item1_num;
    public int reward_item2_type;
    public uint reward_item2_id;
    public uint reward_item2_num;
    public int reward_item3_type;
    public uint reward_item3_id;
    public uint reward_item3_num;
    public int reward_item4_type;
    public uint reward_item4_id;
    public uint reward_item4_num;
    public int reward_item5_type;
    public uint reward_item5_id;
    public uint reward_item5_num;
    public int reward_item6_type;
    public uint reward_item6_id;
    public uint reward_item6_num;
}

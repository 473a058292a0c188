/// <summary>
/// A team of the winter cup bracket; index is its slot (0 to 15), -1 for none.
/// </summary>
public class gold_cup_team_info
{
    public int index = -1;
    public ulong playerguid;
    public string name = string.Empty;
    public ushort lv;
}

/// <summary>
/// One goods of a winter cup reward.
/// </summary>
public class win_gold_list
{
    public int type;
    public uint ItemId;
    public int Num;
}

/// <summary>
/// Row of the bingo reward table (data/bingo_reward.txt): the gift for a number of bingos.
/// </summary>
public class bingo_reward_info
{
    public ushort bingo_num;
    public uint gift_id;
}

/// <summary>
/// Row of the overall-time table (data/overall_time.txt): the marks the n-th light costs.
/// </summary>
public class Overall_time_info
{
    public int times;
    public uint cost_bingo_mark;
}

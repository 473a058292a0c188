namespace DataCenter
{
    /// <summary>
    /// Row of the draw event's rank rewards (data/select_rank.txt).
    /// </summary>
    public class Select_Rank_Info
    {
        public uint select_id;
        public uint reward_gift_id;
        public string rank_details;
    }

    /// <summary>
    /// Row of the draw event's featured player (data/select_player.txt).
    /// </summary>
    public class SelectPlayer_Info
    {
        public uint select_id;
        public uint select_player_img_id;
    }
}

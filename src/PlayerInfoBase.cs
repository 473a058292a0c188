/// <summary>
/// Row of the player table (data/player.txt).
/// </summary>
public class PlayerInfoBase
{
    public uint player_id;
    public string player_name;
    public short quality;
    public uint head_img_id;
    public string card_img;     //card face sprite
    public uint card_exp;       //experience the card gives in position training
}

/// <summary>
/// Row of the NPC table (data/npc.txt).
/// </summary>
public class NPCPlayerInfo
{
    public short npc_id;
    public string player_name;
    public short quality;
    public uint head_img_id;
}

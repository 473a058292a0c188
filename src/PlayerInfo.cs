/// <summary>
/// A player card: its model in the player table.
/// </summary>
public class PlayerInfo
{
    public uint PlayerModelID;
}

/// <summary>
/// A player of the role's roster.
/// </summary>
public class TeamPlayerInfo
{
    public ulong id;
    public PlayerInfo player;
}

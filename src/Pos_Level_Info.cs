/// <summary>
/// Row of the position levels (data/pos_level.txt): the experience a level needs to rise.
/// </summary>
public class Pos_Level_Info
{
    public ushort level;
    public uint need_exp;
}

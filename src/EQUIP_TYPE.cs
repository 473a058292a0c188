/// <summary>
/// Item types of the item table; goods types 8 to 11 of a goods entry use the same numbers.
/// </summary>
public enum EQUIP_TYPE
{
    PLAYER_EQUIP = 8,
    PLAYER_EQUIP_CHIP = 9,
    EQUIP = 10,
    EQUIP_CHIP = 11,
    EQUIP_STAR = 12,        //star cards, used from StarPlayerUI
    EQUIP_PRACTICE = 13,    //practice items, used from UseSelectGoodsUI
}

public enum EQUIP_SYSTEM
{
    EQUIP_SYSTEM_MAIN = 1,
}

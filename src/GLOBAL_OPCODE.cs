/// <summary>
/// Opcodes of the requests (CG_) the client sends and the replies (GC_) the servers send.
/// </summary>
public enum GLOBAL_OPCODE : ushort
{
    //全局服务器
    GC_ACCOUNT_LOGIN_P = 2001,
    //游戏服务器登录
    CG_LOGIN_GS_P = 1002,
    GC_LOGIN_GS_P = 2002,
    CG_GET_CHARACTER_LIST_P = 1003,
    GC_GET_CHARACTER_LIST_P = 2003,
    CG_ROLE_LOGIN_P = 1004,
    GC_ROLE_INFO_P = 2004,
    GC_BAG_LIST_P = 2005,
    GC_EQUIP_LIST_P = 2006,
    //背包
    CG_USE_ITEM_P = 1101,
    GC_USE_ITEM_P = 2101,
    GC_USE_ITEM_SELECT_P = 2102,
    //宾果
    CG_BINGO_REWARD_P = 1201,
    GC_BINGO_REWARD_P = 2201,
    CG_BINGO_LIGHT_P = 1202,
    GC_BINGO_LIGHT_P = 2202,
    //神秘商店
    CG_GETMYSTERIOUS_INFO_P = 1301,
    GC_GETMYSTERIOUS_INFO_P = 2301,
    CG_EXCHANGE_ITEM_P = 1302,
    GC_EXCHANGE_ITEM_P = 2302,
    CG_REFRESH_SHOP_P = 1303,
    GC_REFRESH_SHOP_P = 2303,
    //领奖中心
    CG_AWARD_RECEIVE_P = 1401,
    GC_AWARD_RECEIVE_P = 2401,
    GC_AWARD_INFO_P = 2402,
    //限时选秀排行
    CG_LIMIT_SELECT_INFO_P = 1501,
    GC_LIMIT_SELECT_INFO_P = 2501,
    //冬季金杯
    CG_WGC_CHALLENGE_P = 1601,
    GC_WGC_CHALLENGE_P = 2601,
    CG_WGC_WIN_P = 1602,
    GC_WGC_ROUND_P = 2602,
    CG_WGC_RESET_P = 1603,
    GC_WGC_INFO_P = 2603,
    GC_WGC_AWARD_P = 2604,
}

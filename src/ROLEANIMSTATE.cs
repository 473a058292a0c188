/// <summary>
/// Values of the players' Animator parameter "IsAnimState".
/// </summary>
public enum ROLEANIMSTATE
{
    RCS_WAIT = 0,
    RCS_EXECUTE_WAIT_ONE = 1,
    RCS_BOARD_PREPARE_BALL = 2,
    RLRT_REBOUND_HOLD_HIGH = 3,
    RCS_STEAL_FAIL = 4,
    RCS_STEAL_BY_TACKLE = 5,
    RCS_STEAL_SUCC = 6,
}

public enum ROLETYPE
{
    eroletype_npc = 1,
}

/// <summary>
/// Values of the players' Animator parameter "iDunk".
/// </summary>
public enum DunkType
{
    NONE = 0,
    ROLE_USEPATH = 1,
}

public enum EnumBasketBallState
{
    BASKETBALL_LEAVE_HAND,
    BASKETBALL_ON_HAND,
    BASKETBALL_REBOUND,
}

public enum BACKBOARDANIMTYPE
{
    EBACKBOARD_ANIM_SHOT,
    EBACKBOARD_ANIM_STAND,
    EBACKBOARD_ANIM_HIT,
    EBACKBOARD_ANIM_DUNK,
}

public enum BASKETBALLANIMTYPE
{
    EBASKETBALL_ANIM_CRICKET,
    EBASKETBALL_ANIM_JUMP,
    EBASKETBALL_ANIM_MARBLES,
}

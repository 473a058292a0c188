using System.Collections.Generic;

/// <summary>
/// Position training: the role's positions and their levels, the position being trained, the cards
/// picked to feed it and the growth they give.
/// </summary>
public class PosTrainingMgr
{
    public class PosInfo
    {
        public byte pos;
        public ushort level;
        public uint exp;
    }

    public List<ulong> m_selectedCardList = new List<ulong>();
    public ulong m_curSelectCardId;
    public bool isClick = false;
    public uint growExp;        //所选卡牌提供的经验
    public ushort growLevel;    //加上经验后达到的等级

    private byte specialPos;
    private List<PosInfo> posList = new List<PosInfo>();

    private static PosTrainingMgr _instance = null;
    public static PosTrainingMgr GetInstance()
    {
        if (_instance == null)
        {
            _instance = new PosTrainingMgr();
        }
        return _instance;
    }

    public void SetPosInfo(byte trainedPos, List<PosInfo> positions)
    {
        specialPos = trainedPos;
        posList = positions;
    }

    public PosInfo GetPosInfoByID(byte pos)
    {
        return posList.Find(p => p.pos == pos);
    }

    public byte GetSpecialPos()
    {
        return specialPos;
    }

    public void AddSelectedPlayer(ulong cardId)
    {
        if (!m_selectedCardList.Contains(cardId))
        {
            m_selectedCardList.Add(cardId);
        }
    }

    public void DelSelectedPlayer(ulong cardId)
    {
        m_selectedCardList.Remove(cardId);
    }

    /// <summary>
    /// Each selected card gives its player's card_exp; the trained position's level then rises
    /// while its experience reaches the pos_level table's need_exp for that level.
    /// </summary>
    public void GetGrowExpAndLevel()
    {
        growExp = 0;
        foreach (ulong cardId in m_selectedCardList)
        {
            TeamPlayerInfo card = RoleManager.getInstance().GetTeamPlayerByID(cardId);
            growExp += StandardDataScript.GetInstance().GetPlayerBaseInfoByID(card.player.PlayerModelID).card_exp;
        }
        PosInfo pos = GetPosInfoByID(specialPos);
        growLevel = pos.level;
        uint exp = pos.exp + growExp;
        Pos_Level_Info levelInfo = StandardDataScript.GetInstance().GetPosLevelInfo(growLevel);
        while (levelInfo.level != 0 && exp >= levelInfo.need_exp)
        {
            exp -= levelInfo.need_exp;
            growLevel++;
            levelInfo = StandardDataScript.GetInstance().GetPosLevelInfo(growLevel);
        }
    }
}

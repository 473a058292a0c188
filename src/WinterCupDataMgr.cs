using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The winter golden cup as the game server sends it: 16 teams by bracket slot and the winners of
/// each finished round, named by its match count (8, 4, 2, 1). Replies raise the flags that
/// WinterGoldenCupUI handles and clears.
/// </summary>
public class WinterCupDataMgr
{
    public class WinInfo
    {
        public List<win_gold_list> ls_item = new List<win_gold_list>();
    }

    public bool INI = false;            //新的一届金杯(重置后)
    public ushort ITYPE = 255;          //刚结束的轮次，255 = 无
    public int ISOUT = 0;               //玩家被淘汰
    public bool getRequestChallenge = false;
    public bool IRW = false;            //获得奖励
    public WinInfo m_winInfo = new WinInfo();

    private const byte CUP_RUNNING = 0;
    private const byte CUP_NEW = 1;
    private const byte CUP_OVER = 2;

    private byte cupState = CUP_NEW;
    private List<gold_cup_team_info> teamList = new List<gold_cup_team_info>();
    private Dictionary<ushort, List<ulong>> raceDic = new Dictionary<ushort, List<ulong>>();

    private static WinterCupDataMgr _instance = null;
    public static WinterCupDataMgr GetInstance()
    {
        if (_instance == null)
        {
            _instance = new WinterCupDataMgr();
        }
        return _instance;
    }

    public List<gold_cup_team_info> getWinterCupTeamInfo()
    {
        return teamList;
    }

    public gold_cup_team_info getTeamInfoByID(ulong playerGuid)
    {
        return teamList.Find(t => t.playerguid == playerGuid) ?? new gold_cup_team_info();
    }

    //该轮胜者
    public List<ulong> getRaceInfoByType(ushort type)
    {
        List<ulong> winners;
        return raceDic.TryGetValue(type, out winners) ? winners : new List<ulong>();
    }

    public bool NewOrEndRace()
    {
        return cupState != CUP_RUNNING;
    }

    /// <summary>
    /// The team the player meets in the first unfinished round: the one left in the other half of
    /// the player's group; index -1 when there is none.
    /// </summary>
    public gold_cup_team_info getRivalIndex()
    {
        gold_cup_team_info self = getTeamInfoByID((ulong)RoleManager.getInstance().m_userInfo.characterGuid);
        ushort round = 8;
        while (round >= 1 && raceDic.ContainsKey(round))
        {
            round /= 2;
        }
        if (round < 1 || self.index < 0 || !IsInRound(self, round))
        {
            return new gold_cup_team_info();
        }
        int groupSize = 16 / round;
        int half = groupSize / 2;
        int groupStart = self.index / groupSize * groupSize;
        int otherStart = self.index - groupStart < half ? groupStart + half : groupStart;
        foreach (gold_cup_team_info team in teamList)
        {
            if (team.index >= otherStart && team.index < otherStart + half && IsInRound(team, round))
            {
                return team;
            }
        }
        return new gold_cup_team_info();
    }

    //是否进入该轮(上一轮的胜者)
    private bool IsInRound(gold_cup_team_info team, ushort round)
    {
        return round == 8 || getRaceInfoByType((ushort)(round * 2)).Contains(team.playerguid);
    }

    //挑战对手：u64 对手
    public void ChallengeRival()
    {
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_WGC_CHALLENGE_P, BitConverter.GetBytes(getRivalIndex().playerguid));
    }

    //飞天：直接赢下本轮
    public void WinRival()
    {
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_WGC_WIN_P, new byte[0]);
    }

    public void WinterGoldenCupReset()
    {
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_WGC_RESET_P, new byte[0]);
    }

    /// <summary>
    /// Cup state: u8 state (0 running, 1 new, 2 over); u8 n, n×(i32 slot, u64 guid, u16 length +
    /// UTF-8 name, u16 level); u8 rounds, per round u16 match count, u8 n, n×u64 winner.
    /// </summary>
    public void OnCupInfo(byte[] buffer)
    {
        int index = 0;
        byte state = buffer[index];
        index += sizeof(byte);
        List<gold_cup_team_info> teams = new List<gold_cup_team_info>();
        byte num = buffer[index];
        index += sizeof(byte);
        for (int i = 0; i < num; i++)
        {
            gold_cup_team_info team = new gold_cup_team_info();
            team.index = BitConverter.ToInt32(buffer, index);
            index += sizeof(int);
            team.playerguid = BitConverter.ToUInt64(buffer, index);
            index += sizeof(ulong);
            ushort length = BitConverter.ToUInt16(buffer, index);
            index += sizeof(ushort);
            team.name = Encoding.UTF8.GetString(buffer, index, length);
            index += length;
            team.lv = BitConverter.ToUInt16(buffer, index);
            index += sizeof(ushort);
            teams.Add(team);
        }
        Dictionary<ushort, List<ulong>> races = new Dictionary<ushort, List<ulong>>();
        byte roundNum = buffer[index];
        index += sizeof(byte);
        for (int i = 0; i < roundNum; i++)
        {
            ushort type = BitConverter.ToUInt16(buffer, index);
            index += sizeof(ushort);
            races[type] = ReadWinners(buffer, ref index);
        }
        teamList = teams;
        raceDic = races;
        cupState = state;
        INI = true;
    }

    /// <summary>
    /// A finished round: u16 match count, u8 n, n×u64 winner, i32 tickets left. A player who
    /// played it and is not among the winners is out, and so is the cup after the final.
    /// </summary>
    public void OnRoundResult(byte[] buffer)
    {
        int index = 0;
        ushort type = BitConverter.ToUInt16(buffer, index);
        index += sizeof(ushort);
        List<ulong> winners = ReadWinners(buffer, ref index);
        RoleManager.getInstance().WGCNUM = BitConverter.ToInt32(buffer, index);

        gold_cup_team_info self = getTeamInfoByID((ulong)RoleManager.getInstance().m_userInfo.characterGuid);
        bool played = self.index >= 0 && IsInRound(self, type);
        raceDic[type] = winners;
        if (played && !winners.Contains(self.playerguid))
        {
            cupState = CUP_OVER;
            ISOUT = 1;
        }
        if (type == 1)
        {
            cupState = CUP_OVER;
        }
        ITYPE = type;
    }

    private static List<ulong> ReadWinners(byte[] buffer, ref int index)
    {
        List<ulong> winners = new List<ulong>();
        byte num = buffer[index];
        index += sizeof(byte);
        for (int i = 0; i < num; i++)
        {
            winners.Add(BitConverter.ToUInt64(buffer, index));
            index += sizeof(ulong);
        }
        return winners;
    }

    //挑战回应：u32 错误码(0 = 进入比赛)
    public void OnChallenge(byte[] buffer)
    {
        if (BitConverter.ToUInt32(buffer, 0) == 0)
        {
            getRequestChallenge = true;
        }
    }

    /// <summary>
    /// Reward: u8 n, n×(i32 type, u32 id, i32 count).
    /// </summary>
    public void OnAward(byte[] buffer)
    {
        WinInfo info = new WinInfo();
        int index = 0;
        byte num = buffer[index];
        index += sizeof(byte);
        for (int i = 0; i < num; i++)
        {
            win_gold_list item = new win_gold_list();
            item.type = BitConverter.ToInt32(buffer, index);
            index += sizeof(int);
            item.ItemId = BitConverter.ToUInt32(buffer, index);
            index += sizeof(uint);
            item.Num = BitConverter.ToInt32(buffer, index);
            index += sizeof(int);
            info.ls_item.Add(item);
        }
        m_winInfo = info;
        IRW = true;
    }
}

/*
 * OnRoleInfo walks the role-data buffer once with a running offset. It fills the private counters
 * and the public roster, bingo and ticket fields, and hands the position-training part to
 * PosTrainingMgr. The getters and lookups below only read that state. Until a role-data answer to
 * sendLoginPacketToServer has been handled, they return their defaults: zero and empty lists.
 * Every read uses BitConverter, so multi-byte values are in the machine's byte order.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The logged-in role: its team, roster, counters, bingo and cup tickets, from the role data the
/// game server sends after the role login.
/// </summary>
public class RoleManager
{
    /// <summary>
    /// Holds only the role guid, which is the first value read from the role data.
    /// </summary>
    public class UserInfo
    {
        public long characterGuid;
    }

    public class BingoInfo
    {
        public List<ushort> bingo_Reward = new List<ushort>();     //已领取的宾果奖励(宾果数)
        public List<ushort> bingo_Active = new List<ushort>();     //已点亮的格子(从1开始)
        public ulong bingo_EndTime;                                 //活动结束时间(秒)
    }

    public UserInfo m_userInfo = new UserInfo();
    /// <summary>
    /// OnRoleInfo replaces this object and the roster list as a whole. A reference kept to an old
    /// one won't see later updates.
    /// </summary>
    public BingoInfo m_bingoinfo = new BingoInfo();
    public List<TeamPlayerInfo> m_AllRole = new List<TeamPlayerInfo>();
    public int WGCNUM = 0;          //冬季金杯门票
    public int BingoLightNum = 0;   //已点亮次数

    /// <summary>
    /// Written only by OnRoleInfo and read through the getters below.
    /// </summary>
    private long teamId;
    private int groupLv;
    private int vipLv;
    private uint addSpeedCard;
    private uint soul;
    private int evolve;

    private static RoleManager _instance = null;
    public static RoleManager getInstance()
    {
        if (_instance == null)
        {
            _instance = new RoleManager();
        }
        return _instance;
    }

    /// <summary>
    /// Role login: i64 role id; the game server answers with the role data.
    /// </summary>
    public void sendLoginPacketToServer()
    {
        // The payload is just the role id's bytes from BitConverter.
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_ROLE_LOGIN_P, BitConverter.GetBytes(AccountInfo.GetInstance().IRoleID));
    }

    /// <summary>
    /// Role data: i64 guid, i64 team id, u16 group level, u16 VIP level, u32 speed cards, u32 soul,
    /// i32 evolve stones, i32 cup tickets; u16 n, n×(u64 player id, u32 model id); u16 n, n×u16
    /// claimed bingo rewards; u16 n, n×u16 lit cells; i32 lights; u64 bingo end time; u8 trained
    /// position; u8 n, n×(u8 position, u16 level, u32 exp).
    /// </summary>
    public void OnRoleInfo(byte[] buffer)
    {
        // The offset must advance by exactly each field's size, in the order of the summary above,
        // or every later read shifts. A buffer shorter than the layout throws partway, after the
        // earlier fields have already been overwritten.
        int index = 0;
        m_userInfo.characterGuid = BitConverter.ToInt64(buffer, index);
        index += sizeof(long);
        teamId = BitConverter.ToInt64(buffer, index);
        index += sizeof(long);
        // The u16 values widen into int fields, so groupLv and vipLv are never negative.
        groupLv = BitConverter.ToUInt16(buffer, index);
        index += sizeof(ushort);
        vipLv = BitConverter.ToUInt16(buffer, index);
        index += sizeof(ushort);
        addSpeedCard = BitConverter.ToUInt32(buffer, index);
        index += sizeof(uint);
        soul = BitConverter.ToUInt32(buffer, index);
        index += sizeof(uint);
        evolve = BitConverter.ToInt32(buffer, index);
        index += sizeof(int);
        WGCNUM = BitConverter.ToInt32(buffer, index);
        index += sizeof(int);

        // The roster is built in a new list and swapped in whole, so a throw inside the loop
        // leaves the previous m_AllRole in place. Each entry carries only its id and a PlayerInfo
        // with the model id set.
        List<TeamPlayerInfo> players = new List<TeamPlayerInfo>();
        ushort num = BitConverter.ToUInt16(buffer, index);
        index += sizeof(ushort);
        // Each player takes 12 bytes (u64 + u32). For example, num 2 consumes 2 + 2×12 = 26 bytes,
        // counting from the count itself.
        for (int i = 0; i < num; i++)
        {
            TeamPlayerInfo player = new TeamPlayerInfo();
            player.id = BitConverter.ToUInt64(buffer, index);
            index += sizeof(ulong);
            player.player = new PlayerInfo();
            player.player.PlayerModelID = BitConverter.ToUInt32(buffer, index);
            index += sizeof(uint);
            players.Add(player);
        }
        m_AllRole = players;

        // The bingo data uses the same build-then-swap as the roster. BingoLightNum, however, is
        // written straight to its field before the swap.
        BingoInfo bingo = new BingoInfo();
        bingo.bingo_Reward = ReadUShortList(buffer, ref index);
        bingo.bingo_Active = ReadUShortList(buffer, ref index);
        BingoLightNum = BitConverter.ToInt32(buffer, index);
        index += sizeof(int);
        bingo.bingo_EndTime = BitConverter.ToUInt64(buffer, index);
        index += sizeof(ulong);
        m_bingoinfo = bingo;

        // Both counts here are single bytes, so there are at most 255 positions, each 7 bytes long
        // (u8 + u16 + u32).
        byte specialPos = buffer[index];
        index += sizeof(byte);
        List<PosTrainingMgr.PosInfo> posList = new List<PosTrainingMgr.PosInfo>();
        byte posNum = buffer[index];
        index += sizeof(byte);
        for (int i = 0; i < posNum; i++)
        {
            PosTrainingMgr.PosInfo pos = new PosTrainingMgr.PosInfo();
            pos.pos = buffer[index];
            index += sizeof(byte);
            pos.level = BitConverter.ToUInt16(buffer, index);
            index += sizeof(ushort);
            pos.exp = BitConverter.ToUInt32(buffer, index);
            index += sizeof(uint);
            posList.Add(pos);
        }
        // Position data isn't kept in this class. PosTrainingMgr receives the trained position and
        // the parsed list.
        PosTrainingMgr.GetInstance().SetPosInfo(specialPos, posList);
    }

    /// <summary>
    /// Reads a u16 count, then that many u16 values, and leaves index just past them. For example,
    /// count 3 consumes 2 + 3×2 = 8 bytes. The ref parameter is how the caller's offset keeps
    /// moving.
    /// </summary>
    private static List<ushort> ReadUShortList(byte[] buffer, ref int index)
    {
        List<ushort> list = new List<ushort>();
        ushort num = BitConverter.ToUInt16(buffer, index);
        index += sizeof(ushort);
        for (int i = 0; i < num; i++)
        {
            list.Add(BitConverter.ToUInt16(buffer, index));
            index += sizeof(ushort);
        }
        return list;
    }

    public long GetCurTeamID()
    {
        return teamId;
    }

    public int GetGroupLv()
    {
        return groupLv;
    }

    public int GetVipLV()
    {
        return vipLv;
    }

    public uint GetPlayerAddSpeedCard()
    {
        return addSpeedCard;
    }

    public uint getPlayerSoul()
    {
        return soul;
    }

    public int getPlayerEvolve()
    {
        return evolve;
    }

    /// <summary>
    /// Returns the first roster entry with this id, or the type's default when none matches.
    /// </summary>
    public TeamPlayerInfo GetTeamPlayerByID(ulong id)
    {
        return m_AllRole.Find(p => p.id == id);
    }

    //该型号的球员卡
    public PlayerInfo GetPlayerBaseDataByModleId(uint modelId)
    {
        // Builds a fresh PlayerInfo with only the model id set. Nothing is looked up in the roster
        // or the tables.
        PlayerInfo player = new PlayerInfo();
        player.PlayerModelID = modelId;
        return player;
    }

    //拥有该型号的球员数量
    public uint GetSameModelPlayerNum(uint modelId, bool reserved1, bool reserved2, bool reserved3, bool reserved4)
    {
        // Counts roster entries with a matching model, so each copy of the same card adds 1.
        // Returns zero before role data arrives.
        uint num = 0;
        foreach (TeamPlayerInfo player in m_AllRole)
        {
            if (player.player.PlayerModelID == modelId)
            {
                num++;
            }
        }
        return num;
    }

    //该宾果数的奖励是否已领取
    public bool getBingoRewardByType(ushort bingoNum)
    {
        // A membership test on the claimed list from the last role data. A bingo number listed
        // twice still just gives true.
        return m_bingoinfo.bingo_Reward.Contains(bingoNum);
    }

    //该格子是否已点亮
    public bool getBingoActiveById(int id, bool reserved)
    {
        // The id is cast to ushort, so values outside 0–65535 wrap around. For example, 65537
        // checks cell 1.
        return m_bingoinfo.bingo_Active.Contains((ushort)id);
    }
}

/*
 * Connect opens a TcpClient, stores the new Connection and starts a background Receive thread for
 * it. Receive reads each header and body with ReadFully, zeroes heartbeatTime, and hands both to
 * Dispatch. Dispatch asks GetHandler for the current slot and invokes it. SendToGameServer frames
 * a body the same way and writes it under a lock on the connection. The constructor fills the
 * data-manager slots and screens fill the rest; a slot still null makes its replies only log a
 * warning. The closed flag, set by Close or by a receive thread that ends, is what the
 * connect-state getters report.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

/// <summary>
/// The game's TCP client: one connection to the global server and one to the game server. A packet
/// is [u16 body length][u16 opcode][body] in BitConverter's byte order. A receive thread per
/// connection reads whole packets and calls the handler set for the reply's opcode, on that thread.
/// </summary>
public class NetWorkManager
{
    /// <summary>
    /// All six delegate types share one signature: a handler taking the raw reply body without its
    /// header.
    /// </summary>
    public delegate void GC_USE_ITEM_P(byte[] buffer);
    public delegate void GC_USE_ITEM_SELECT_P(byte[] buffer);
    public delegate void GC_GETMYSTERIOUS_INFO_P(byte[] buffer);
    public delegate void GC_EXCHANGE_ITEM_P(byte[] buffer);
    public delegate void GC_REFRESH_SHOP_P(byte[] buffer);
    public delegate void GC_MSG_P(byte[] buffer);

    //界面设置的消息回调
    public GC_USE_ITEM_P OnUseBagItem;
    public GC_USE_ITEM_SELECT_P OnUseItemSelectInfo;
    public GC_GETMYSTERIOUS_INFO_P OnReceiveMysteriousInfo;
    public GC_EXCHANGE_ITEM_P OnExchangeMysteriousItem;
    public GC_REFRESH_SHOP_P OnRefreshMysteriousShop;
    public GC_MSG_P OnBingoRewardInfo;
    //断线重连时的登录消息回调
    public GC_MSG_P ReConnect_OnAccount_Login_Resp;
    /// <summary>
    /// Read only while isReConnecting is true; the same login replies are dropped at any other
    /// time.
    /// </summary>
    public GC_MSG_P ReConnect_OnAccount_Login_Gs_Resp;
    public GC_MSG_P ReConnect_OnGetCharacter_List_Resp;
    //数据管理器的消息回调
    public GC_MSG_P OnRoleInfo;
    public GC_MSG_P OnBagList;
    public GC_MSG_P OnEquipList;
    public GC_MSG_P OnBingoLight;
    public GC_MSG_P OnAwardInfo;
    public GC_MSG_P OnAwardReceive;
    public GC_MSG_P OnLimitSelectInfo;
    public GC_MSG_P OnWinterCupInfo;
    public GC_MSG_P OnWinterCupRound;
    public GC_MSG_P OnWinterCupChallenge;
    public GC_MSG_P OnWinterCupAward;

    //断线重连状态
    public bool isReConnectActive = false;
    public bool isStartReConnectImmediately = false;
    /// <summary>
    /// Of these flags, only isReConnecting is read here: GetHandler checks it on every login reply.
    /// </summary>
    public bool isReConnecting = false;
    public bool canReupdateFunctionUI = false;
    //距上次收到消息的时间，收到任何消息都清零
    public float heartbeatTime = 0;

    private class Connection
    {
        public TcpClient client;
        public NetworkStream stream;
        /// <summary>
        /// Set once and never cleared; a reconnect makes a new Connection rather than reopening
        /// this one.
        /// </summary>
        public bool closed;
    }

    private Connection globalServer;
    private Connection gameServer;

    /// <summary>
    /// Only the data-manager slots are filled here. GetHandler reads every slot again for each
    /// packet, so a screen that assigns its handler later still gets the next reply.
    /// </summary>
    public NetWorkManager()
    {
        OnRoleInfo = delegate(byte[] buffer) { RoleManager.getInstance().OnRoleInfo(buffer); };
        OnBagList = delegate(byte[] buffer) { EquipSystemMgr.GetInstance().OnBagList(buffer); };
        OnEquipList = delegate(byte[] buffer) { EquipSystemMgr.GetInstance().OnEquipList(buffer); };
        OnAwardInfo = delegate(byte[] buffer) { AwardCenterManager.GetInstance().OnAwardInfo(buffer); };
        OnAwardReceive = delegate(byte[] buffer) { AwardCenterManager.GetInstance().OnAwardReceive(buffer); };
        OnLimitSelectInfo = delegate(byte[] buffer) { DataCenter.SelectionDataManager.GetInstance().OnLimitSelectInfo(buffer); };
        OnWinterCupInfo = delegate(byte[] buffer) { WinterCupDataMgr.GetInstance().OnCupInfo(buffer); };
        OnWinterCupRound = delegate(byte[] buffer) { WinterCupDataMgr.GetInstance().OnRoundResult(buffer); };
        OnWinterCupChallenge = delegate(byte[] buffer) { WinterCupDataMgr.GetInstance().OnChallenge(buffer); };
        OnWinterCupAward = delegate(byte[] buffer) { WinterCupDataMgr.GetInstance().OnAward(buffer); };
    }

    private static NetWorkManager _instance = null;
    public static NetWorkManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new NetWorkManager();
        }
        return _instance;
    }

    #region 连接
    //全局服务器地址来自设置 globalServerIp/globalServerPort
    public bool ConnectGlobalServer()
    {
        // The settings are read at call time, so a changed global address applies from the next
        // connect on.
        return Connect(ref globalServer, PlayerPrefs.GetString("globalServerIp"), PlayerPrefs.GetInt("globalServerPort"));
    }

    public bool ConnectGameServer(string ip, int port)
    {
        return Connect(ref gameServer, ip, port);
    }

    public void DisGlobalServerConnect(int reason)
    {
        Close(globalServer);
    }

    public void DisGameServerConnect(int reason)
    {
        Close(gameServer);
    }

    public bool GetGlobalConnectState()
    {
        return globalServer != null && !globalServer.closed;
    }

    public bool GetServerConnectState()
    {
        return gameServer != null && !gameServer.closed;
    }

    /// <summary>
    /// The old connection is closed before the attempt, so after a failed connect none is open and
    /// the getter reports false. On success the new Connection is stored before its thread starts.
    /// </summary>
    private bool Connect(ref Connection connection, string ip, int port)
    {
        Close(connection);
        try
        {
            Connection c = new Connection();
            c.client = new TcpClient();
            c.client.Connect(ip, port);
            c.stream = c.client.GetStream();
            connection = c;
            Thread thread = new Thread(Receive);
            // A background thread does not keep the process alive at exit.
            thread.IsBackground = true;
            thread.Start(c);
            return true;
        }
        catch (Exception e)
        {
            Debug.Log("连接服务器失败 " + ip + ":" + port + " " + e.Message);
            return false;
        }
    }

    private void Close(Connection connection)
    {
        if (connection != null && !connection.closed)
        {
            // closed is set before the socket closes, so the read error this causes in the receive
            // thread ends it as a normal close. A second Close does nothing.
            connection.closed = true;
            connection.client.Close();
        }
    }
    #endregion

    #region 收发
    public void SendToGameServer(GLOBAL_OPCODE opcode, byte[] body)
    {
        // Copied once so the check, the lock and the write all use the same connection, even if
        // Connect swaps the field meanwhile.
        Connection c = gameServer;
        if (c == null || c.closed)
        {
            Debug.LogWarning("游戏服务器未连接，消息未发送:" + opcode);
            return;
        }
        // A 2-byte body makes a 6-byte packet: its length field (2) in bytes 0-1, the opcode in
        // bytes 2-3, then the body.
        byte[] packet = new byte[4 + body.Length];
        int index = 0;
        BitConverter.GetBytes((ushort)body.Length).CopyTo(packet, index);
        index += sizeof(ushort);
        BitConverter.GetBytes((ushort)opcode).CopyTo(packet, index);
        index += sizeof(ushort);
        body.CopyTo(packet, index);
        // Several threads may send; the lock keeps one packet's bytes from interleaving with
        // another's. A failed write is only logged, and that message is lost.
        lock (c)
        {
            try
            {
                c.stream.Write(packet, 0, packet.Length);
            }
            catch (Exception e)
            {
                Debug.LogWarning("发送失败:" + opcode + " " + e.Message);
            }
        }
    }

    private void Receive(object state)
    {
        Connection c = (Connection)state;
        byte[] header = new byte[4];
        try
        {
            while (ReadFully(c.stream, header))
            {
                // A zero body length is valid: ReadFully returns at once and the handler gets an
                // empty array.
                byte[] body = new byte[BitConverter.ToUInt16(header, 0)];
                GLOBAL_OPCODE opcode = (GLOBAL_OPCODE)BitConverter.ToUInt16(header, sizeof(ushort));
                if (!ReadFully(c.stream, body))
                {
                    break;
                }
                // Zeroed on this receive thread for every whole packet, from either server.
                heartbeatTime = 0;
                Dispatch(opcode, body);
            }
        }
        catch (Exception)
        {
            //连接已关闭
        }
        // Reached on end of stream, a short body or any read error, so the getters then report the
        // link as down.
        c.closed = true;
    }

    private static bool ReadFully(NetworkStream stream, byte[] buffer)
    {
        int read = 0;
        while (read < buffer.Length)
        {
            // Read may return fewer bytes than asked, so the loop runs until the buffer is full; a
            // return of 0 means the peer closed, giving false.
            int n = stream.Read(buffer, read, buffer.Length - read);
            if (n <= 0)
            {
                return false;
            }
            read += n;
        }
        return true;
    }

    private void Dispatch(GLOBAL_OPCODE opcode, byte[] body)
    {
        // A handler fault is logged, not rethrown, so one bad reply does not end the receive loop.
        // DynamicInvoke wraps the fault in TargetInvocationException, hence the inner exception in
        // the log.
        Delegate handler = GetHandler(opcode);
        if (handler == null)
        {
            Debug.LogWarning("消息没有处理:" + opcode);
            return;
        }
        try
        {
            handler.DynamicInvoke(body);
        }
        catch (Exception e)
        {
            Debug.LogError("处理消息出错:" + opcode + " " + (e.InnerException ?? e));
        }
    }

    // Login replies reach the reconnect handlers only while reconnecting.
    private Delegate GetHandler(GLOBAL_OPCODE opcode)
    {
        // Any opcode not listed gives null, as does any listed slot still unset; Dispatch logs and
        // drops those replies.
        switch (opcode)
        {
            case GLOBAL_OPCODE.GC_ACCOUNT_LOGIN_P: return isReConnecting ? ReConnect_OnAccount_Login_Resp : null;
            case GLOBAL_OPCODE.GC_LOGIN_GS_P: return isReConnecting ? ReConnect_OnAccount_Login_Gs_Resp : null;
            case GLOBAL_OPCODE.GC_GET_CHARACTER_LIST_P: return isReConnecting ? ReConnect_OnGetCharacter_List_Resp : null;
            case GLOBAL_OPCODE.GC_ROLE_INFO_P: return OnRoleInfo;
            case GLOBAL_OPCODE.GC_BAG_LIST_P: return OnBagList;
            case GLOBAL_OPCODE.GC_EQUIP_LIST_P: return OnEquipList;
            case GLOBAL_OPCODE.GC_USE_ITEM_P: return OnUseBagItem;
            case GLOBAL_OPCODE.GC_USE_ITEM_SELECT_P: return OnUseItemSelectInfo;
            case GLOBAL_OPCODE.GC_BINGO_REWARD_P: return OnBingoRewardInfo;
            case GLOBAL_OPCODE.GC_BINGO_LIGHT_P: return OnBingoLight;
            case GLOBAL_OPCODE.GC_GETMYSTERIOUS_INFO_P: return OnReceiveMysteriousInfo;
            case GLOBAL_OPCODE.GC_EXCHANGE_ITEM_P: return OnExchangeMysteriousItem;
            case GLOBAL_OPCODE.GC_REFRESH_SHOP_P: return OnRefreshMysteriousShop;
            case GLOBAL_OPCODE.GC_AWARD_INFO_P: return OnAwardInfo;
            case GLOBAL_OPCODE.GC_AWARD_RECEIVE_P: return OnAwardReceive;
            case GLOBAL_OPCODE.GC_LIMIT_SELECT_INFO_P: return OnLimitSelectInfo;
            case GLOBAL_OPCODE.GC_WGC_INFO_P: return OnWinterCupInfo;
            case GLOBAL_OPCODE.GC_WGC_ROUND_P: return OnWinterCupRound;
            case GLOBAL_OPCODE.GC_WGC_CHALLENGE_P: return OnWinterCupChallenge;
            case GLOBAL_OPCODE.GC_WGC_AWARD_P: return OnWinterCupAward;
        }
        return null;
    }
    #endregion
}

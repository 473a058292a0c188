using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Award packages from the game server, and the claim of one package or all of them.
/// </summary>
public class AwardCenterManager
{
    public class AwardInfo
    {
        public ulong awardID;
        public uint awardName;      //名称的提示文字id
        public uint awardTime;      //1970年起的秒数
        public string awardContent; //"type,id,num|type,id,num"
    }

    public enum ReceiveState
    {
        eRS_None,
        eRS_Waiting,
        eRS_Success,
        eRS_Failed,
    }

    public enum RequestType
    {
        eRT_ReceiveOne = 1,
        eRT_ReceiveAll = 2,
    }

    public List<AwardInfo> awardInfoList = new List<AwardInfo>();
    public ReceiveState receiveState = ReceiveState.eRS_None;
    public ulong receiveAwardID;    //0 = 全部领取
    public uint errorNo;

    private static AwardCenterManager _instance = null;
    public static AwardCenterManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new AwardCenterManager();
        }
        return _instance;
    }

    /// <summary>
    /// Claim: u16 request type, u64 package id (0 for all). The state waits for the answer.
    /// </summary>
    public void SendRequestReceive(ushort type, ulong awardId = 0)
    {
        byte[] buffer = new byte[10];
        int index = 0;
        BitConverter.GetBytes(type).CopyTo(buffer, index);
        index += sizeof(ushort);
        BitConverter.GetBytes(awardId).CopyTo(buffer, index);
        receiveState = ReceiveState.eRS_Waiting;
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_AWARD_RECEIVE_P, buffer);
    }

    /// <summary>
    /// One package: u64 id, u32 name id, u32 time, u16 length + UTF-8 content.
    /// </summary>
    public void OnAwardInfo(byte[] buffer)
    {
        AwardInfo info = new AwardInfo();
        int index = 0;
        info.awardID = BitConverter.ToUInt64(buffer, index);
        index += sizeof(ulong);
        info.awardName = BitConverter.ToUInt32(buffer, index);
        index += sizeof(uint);
        info.awardTime = BitConverter.ToUInt32(buffer, index);
        index += sizeof(uint);
        ushort length = BitConverter.ToUInt16(buffer, index);
        index += sizeof(ushort);
        info.awardContent = Encoding.UTF8.GetString(buffer, index, length);
        awardInfoList.Add(info);
    }

    /// <summary>
    /// Claim answer: u32 error (0 = claimed), u64 claimed package id (0 for all).
    /// </summary>
    public void OnAwardReceive(byte[] buffer)
    {
        int index = 0;
        uint error = BitConverter.ToUInt32(buffer, index);
        index += sizeof(uint);
        if (error == 0)
        {
            receiveAwardID = BitConverter.ToUInt64(buffer, index);
            //领取的礼包移出列表，全部领取时清空
            awardInfoList.RemoveAll(a => receiveAwardID == 0 || a.awardID == receiveAwardID);
            receiveState = ReceiveState.eRS_Success;
        }
        else
        {
            errorNo = error;
            receiveState = ReceiveState.eRS_Failed;
        }
    }
}

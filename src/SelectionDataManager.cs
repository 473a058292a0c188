/*
 * RequestLimitSelectInfo sends the current event id to the game server. When the reply arrives,
 * OnLimitSelectInfo decodes it into one ranking list and one own draw count per event. The two
 * public lists are parallel: index i in each belongs to the same event, in the reply's order.
 * bGetLimitSelectInfo becomes true only after a full decode, and nothing here resets it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ProtoBuf;
using Games.GlobeDefine;

namespace DataCenter
{
    /// <summary>
    /// The limited draw events' rankings from the game server.
    /// </summary>
    public class SelectionDataManager
    {
        /// <summary>
        /// Must be set before RequestLimitSelectInfo, which sends it as 4 bytes.
        /// </summary>
        public uint curActivitySelectionID;     //当前选秀活动
        public bool bGetLimitSelectInfo = false;
        public List<List<GC_LIMIT_SELECT_INFO>> m_serverLimitSelectInfoList = new List<List<GC_LIMIT_SELECT_INFO>>();
        public List<uint> mySelectTotalTimes = new List<uint>();

        private static SelectionDataManager _instance = null;
        public static SelectionDataManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new SelectionDataManager();
            }
            return _instance;
        }

        //请求排行：u32 当前活动
        public void RequestLimitSelectInfo()
        {
            NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_LIMIT_SELECT_INFO_P, BitConverter.GetBytes(curActivitySelectionID));
        }

        /// <summary>
        /// u16 events; per event u32 my draw count, u16 n, n×(u16 length + protobuf entry).
        /// </summary>
        public void OnLimitSelectInfo(byte[] buffer)
        {
            // Results are built in locals and assigned only at the end. A malformed buffer that
            // throws midway leaves the previous lists and the flag untouched.
            List<List<GC_LIMIT_SELECT_INFO>> rankList = new List<List<GC_LIMIT_SELECT_INFO>>();
            List<uint> timesList = new List<uint>();
            int index = 0;
            ushort eventNum = BitConverter.ToUInt16(buffer, index);
            index += sizeof(ushort);
            for (int i = 0; i < eventNum; i++)
            {
                timesList.Add(BitConverter.ToUInt32(buffer, index));
                index += sizeof(uint);
                List<GC_LIMIT_SELECT_INFO> entries = new List<GC_LIMIT_SELECT_INFO>();
                ushort num = BitConverter.ToUInt16(buffer, index);
                index += sizeof(ushort);
                for (int j = 0; j < num; j++)
                {
                    // Each entry is prefixed by its length, and index skips exactly that many
                    // bytes whatever the deserializer reads. For example, a 10-byte entry moves
                    // index by 12 in all.
                    ushort length = BitConverter.ToUInt16(buffer, index);
                    index += sizeof(ushort);
                    // The MemoryStream covers only this entry's bytes, so the protobuf reader
                    // stops at the entry's end.
                    entries.Add(Serializer.Deserialize<GC_LIMIT_SELECT_INFO>(new MemoryStream(buffer, index, length)));
                    index += length;
                }
                rankList.Add(entries);
            }
            m_serverLimitSelectInfoList = rankList;
            mySelectTotalTimes = timesList;
            bGetLimitSelectInfo = true;
        }
    }
}

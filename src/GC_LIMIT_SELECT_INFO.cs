using ProtoBuf;

namespace Games.GlobeDefine
{
    /// <summary>
    /// One entry of a draw event's ranking, as the server encodes it.
    /// </summary>
    [ProtoContract]
    public class GC_LIMIT_SELECT_INFO
    {
        [ProtoMember(1)]
        public string name;
        [ProtoMember(2)]
        public ulong team_guid;
        [ProtoMember(3)]
        public uint total_select_times;
    }
}

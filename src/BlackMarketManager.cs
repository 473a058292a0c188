/*
 * Keeps one lazily created manager that talks to the game server about the mysterious shop. Each
 * Request method sends a small byte payload that starts with a uint 1. The handlers that
 * SetOnMsgFunc registers parse the replies into shopServerInfo, errorNum and exchangePosList, then
 * raise isGetServerShopInfo or bExchangeGoods for callers to poll. A refresh reply updates the
 * cached shop info in place, so an info reply must have arrived first.
 */
using UnityEngine;
using System.Collections.Generic;

 public class BlackMarketManager
{
    /// <summary>
    /// Created on the first GetInstance call and dropped by DisposeInstance.
    /// </summary>
    private static BlackMarketManager _instance;

    private NetWorkManager m_netManager;
    /// <summary>
    /// Null until the first info reply; later refresh replies only replace its goods list.
    /// </summary>
    private MysteriousShopServerInfo shopServerInfo;

    /// <summary>
    /// Set by both the info and the refresh handlers and never cleared in this class, so the caller
    /// must reset it before waiting again.
    /// </summary>
    public bool isGetServerShopInfo;
    public bool bExchangeGoods;
    public uint errorNum;

    /// <summary>
    /// Grows by one position per successful exchange reply and is emptied only by ResetAllData.
    /// </summary>
    public List<int> exchangePosList;//该次兑换中兑换成功的商品位置

    public bool bRequestRefreshServerShopInfoByDiamond;//是否请求刷新服务端神秘商店 /是通过钻石

    public BlackMarketManager()
    {
        exchangePosList = new List<int>();
    }

    public static BlackMarketManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new BlackMarketManager();
        }
        return _instance;
    }

    /// <summary>
    /// Handlers already registered on NetWorkManager stay bound to the old object until
    /// SetOnMsgFunc runs on the new one.
    /// </summary>
    public static void DisposeInstance()
    {
        _instance = null;
    }

    /// <summary>
    /// Plain assignment replaces any handler previously set on these NetWorkManager fields.
    /// </summary>
    public void SetOnMsgFunc()
    {
        m_netManager = NetWorkManager.GetInstance();
        m_netManager.OnReceiveMysteriousInfo = new NetWorkManager.GC_GETMYSTERIOUS_INFO_P(OnReceiveMysteriousInfo);
        m_netManager.OnExchangeMysteriousItem = new NetWorkManager.GC_EXCHANGE_ITEM_P(OnExchangeMysteriousItem);
        m_netManager.OnRefreshMysteriousShop = new NetWorkManager.GC_REFRESH_SHOP_P(OnRefreshMysteriousShop);
    }

    #region 神秘商店

    //读取服务器上缓存的神秘商店信息
    public void RequestMysteriousInfo()
    {
        int offset = 0;
        // The payload is only the uint 1; the offset advance is not used afterwards.
        byte[] sendBuffer = new byte[sizeof(uint)];
        System.BitConverter.GetBytes((uint)1).CopyTo(sendBuffer, offset);
        offset += sizeof(uint);

        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GETMYSTERIOUS_INFO_P, sendBuffer);
    }

    void OnReceiveMysteriousInfo(byte[] buffer)
    {
        // If the first uint is not 1, this empty info with a null goodsList still replaces the
        // cache and the flag is still raised.
        MysteriousShopServerInfo info = new MysteriousShopServerInfo();
        int offset = 0;
        uint success = System.BitConverter.ToUInt32(buffer, offset);
        if (success == 1)
        {
            offset += sizeof(uint);
            info.refresh_limit = System.BitConverter.ToUInt32(buffer, offset);
            offset += sizeof(uint);
            info.refresh_times = System.BitConverter.ToUInt32(buffer, offset);
            offset += sizeof(uint);
            info.last_refresh_time = System.BitConverter.ToUInt64(buffer, offset);
            offset += sizeof(ulong);
            info.num = System.BitConverter.ToUInt32(buffer, offset);
            offset += sizeof(uint);
            info.goodsList = new MysteriousGoodsServerInfo[info.num];
            for (int index = 0; index < info.num; index++)
            {
                MysteriousGoodsServerInfo goodsInfo = new MysteriousGoodsServerInfo();

                goodsInfo.position = buffer[offset];
                offset += sizeof(byte);
                goodsInfo.goods_id = System.BitConverter.ToUInt32(buffer, offset);
                offset += sizeof(uint);
                goodsInfo.exchange = buffer[offset];
                offset += sizeof(byte);

                info.goodsList[index] = goodsInfo;
            }
        }

        shopServerInfo = info;
        isGetServerShopInfo = true;
    }

    //获得神秘商店信息
    public MysteriousShopServerInfo GetMysteriousShopServerInfo()
    {
        return shopServerInfo;
    }

    //兑换指定位置的道具 服务器返回兑换的结果 有成功的可能 也有可能是失败的
    public void RequestExchangeGoods(byte exchangePos)
    {
        int offset = 0;
        // Five bytes: the uint 1 followed by the shop position to exchange.
        byte[] sendBuffer = new byte[sizeof(uint) + sizeof(byte)];
        System.BitConverter.GetBytes((uint)1).CopyTo(sendBuffer, offset);
        offset += sizeof(uint);
        sendBuffer[offset] = exchangePos;
        offset += sizeof(byte);

        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_EXCHANGE_ITEM_P, sendBuffer);
    }

    void OnExchangeMysteriousItem(byte[] buffer)
    {
        int offset = 0;
        errorNum = System.BitConverter.ToUInt32(buffer, offset);
        offset += sizeof(uint);

        // Only with errorNum 0 and a second uint equal to 1 is the exchanged position read from
        // the following byte.
        if (errorNum == 0)
        {
            uint success = System.BitConverter.ToUInt32(buffer, offset);
            if (success == 1)
            {
                offset += sizeof(uint);
                exchangePosList.Add(buffer[offset]);
                offset += sizeof(byte);
            }
        }

        // Raised whatever the outcome, so callers must check errorNum and exchangePosList to tell
        // success from failure.
        bExchangeGoods = true;
    }

    //请求刷新神秘商店 要发请求
    public void RequestRefreshMysteriousShop()
    {
        int offset = 0;
        byte[] sendBuffer = new byte[sizeof(uint)];
        System.BitConverter.GetBytes((uint)1).CopyTo(sendBuffer, offset);
        offset += sizeof(uint);

        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_REFRESH_SHOP_P, sendBuffer);
    }

    void OnRefreshMysteriousShop(byte[] buffer)
    {
        int offset = 0;
        errorNum = System.BitConverter.ToUInt32(buffer, offset);
        offset += sizeof(uint);

        // The success uint is read before errorNum is checked, so both must pass before any goods
        // are parsed.
        uint success = System.BitConverter.ToUInt32(buffer, offset);
        if (success == 1)
        {
            offset += sizeof(uint);
            // Only num and goodsList are rewritten; refresh_limit and last_refresh_time keep their
            // earlier values.
            if (errorNum == 0)
            {
                shopServerInfo.num = System.BitConverter.ToUInt32(buffer, offset);
                offset += sizeof(uint);
                shopServerInfo.goodsList = new MysteriousGoodsServerInfo[shopServerInfo.num];
                for (int index = 0; index < shopServerInfo.num; index++)
                {
                    MysteriousGoodsServerInfo goodsInfo = new MysteriousGoodsServerInfo();

                    goodsInfo.position = buffer[offset];
                    offset += sizeof(byte);
                    goodsInfo.goods_id = System.BitConverter.ToUInt32(buffer, offset);
                    offset += sizeof(uint);
                    goodsInfo.exchange = buffer[offset];
                    offset += sizeof(byte);

                    shopServerInfo.goodsList[index] = goodsInfo;
                }

                // This class never sets the flag, so the caller must set it before sending a
                // diamond refresh.
                if (bRequestRefreshServerShopInfoByDiamond) // 如果是通过砖石刷新的神秘商店 服务端默认我们已经扣除了砖石 所以这边增加一次神秘商店的刷新次数
                {
                    shopServerInfo.refresh_times++;
                }
            }
        }

        // Raised even when the refresh failed, with errorNum carrying the server code.
        isGetServerShopInfo = true;
    }

    /// <summary>
    /// Leaves shopServerInfo and isGetServerShopInfo untouched.
    /// </summary>
    public void ResetAllData()
    {
        bExchangeGoods = false;
        errorNum = 0;
        exchangePosList.Clear();
    }
    #endregion
}

/*
 * Scripts server replies for the mystery shop's info, exchange and refresh requests, and checks
 * what the shop manager stores from them. Answer serves the script and then calls SetOnMsgFunc on
 * the manager. A test then sends a request and steps until the matching flag on the manager turns
 * true. The failing case shows that zero or error results leave no goods and no exchanged
 * positions behind.
 */
using Xunit;

public class ShopTests : GameTest
{
    static BlackMarketManager Shop { get { return BlackMarketManager.GetInstance(); } }

    void Answer(string script)
    {
        Serve(script);
        Shop.SetOnMsgFunc();
    }

    [Fact]
    public void InfoExchangeAndRefreshFillTheShop()
    {
        // Each "on" line names a request, and the reply after it is sent back. The 2301 reply must
        // give refresh_limit 5, refresh_times 2, two goods, and goods 30002 with exchange 1.
        Answer("on 1301\n reply 2301 u32:1 u32:5 u32:2 u64:1700000000 u32:2 u8:1 u32:30001 u8:0 u8:2 u32:30002 u8:1\n"
               + "on 1302\n reply 2302 u32:0 u32:1 u8:2\non 1303\n reply 2303 u32:0 u32:1 u32:1 u8:3 u32:20001 u8:0\n");
        Shop.RequestMysteriousInfo();
        StepUntil(() => Shop.isGetServerShopInfo);
        MysteriousShopServerInfo info = Shop.GetMysteriousShopServerInfo();
        Assert.Equal("5 2 1700000000 2 30002 1", info.refresh_limit + " " + info.refresh_times + " " + info.last_refresh_time + " " + info.num
                     + " " + info.goodsList[1].goods_id + " " + info.goodsList[1].exchange);
        Shop.RequestExchangeGoods(2);
        StepUntil(() => Shop.bExchangeGoods);
        Assert.Equal(new[] { 2 }, Shop.exchangePosList);
        // The flag is cleared so that the wait below ends only on the refresh reply, not on the
        // earlier info reply.
        Shop.isGetServerShopInfo = false;
        Shop.bRequestRefreshServerShopInfoByDiamond = true;
        Shop.RequestRefreshMysteriousShop();
        StepUntil(() => Shop.isGetServerShopInfo);
        // This reads the same info object fetched before the refresh, so the refresh reply must
        // update that object in place: refresh_times 3, and a single good at position 3.
        Assert.Equal("3 1 3 20001", info.refresh_times + " " + info.num + " " + info.goodsList[0].position + " " + info.goodsList[0].goods_id);
        Assert.Equal(Bytes(1u, (byte)2), Requests(GLOBAL_OPCODE.CG_EXCHANGE_ITEM_P)[0].body);
        Assert.Equal(Bytes(1u), Requests(GLOBAL_OPCODE.CG_REFRESH_SHOP_P)[0].body);
        // ResetAllData must empty the exchanged positions and clear the exchange flag.
        Shop.ResetAllData();
        Assert.Empty(Shop.exchangePosList);
        Assert.False(Shop.bExchangeGoods);
    }

    [Fact]
    public void FailedInfoAndExchangeLeaveNothingBehind()
    {
        // The info reply carries only u32:0, and the exchange reply starts with 7.
        Answer("on 1301\n reply 2301 u32:0\non 1302\n reply 2302 u32:7 u32:1 u8:2\n");
        Shop.RequestMysteriousInfo();
        StepUntil(() => Shop.isGetServerShopInfo);
        Assert.Null(Shop.GetMysteriousShopServerInfo().goodsList);
        Shop.RequestExchangeGoods(2);
        StepUntil(() => Shop.bExchangeGoods);
        // The exchange flag still turns true on failure, but the error is kept in errorNum and no
        // position is added.
        Assert.Equal(7u, Shop.errorNum);
        Assert.Empty(Shop.exchangePosList);
    }
}

/*
 * Lets the player choose how many of one inventory item to use, then sends a use request to the
 * game server. Show receives the item record, and InitUI and InitLabel fill the window from it and
 * from the static data tables. The record and the chosen count curBuyNum are the state every
 * button reads. The plus and minus buttons go through SetBuyNum, which keeps the count within
 * bounds. The confirm button packs the item guid and count into a packet, opens a blocking layer,
 * sends the packet and closes the window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BatchUseGoodsUI : UIRootControl
{

    UILabel goodsNum;
    /// <summary>
    /// Item record passed to Show. InitUI lowers its goods_num to the per-use cap, and SetBuyNum
    /// and the confirm packet then read the capped value.
    /// </summary>
    private PromptGoodsInfoStruct goodsStruct;
    UILabel goodsName;
    UILabel totalUsableNum;
    UILabel usableNum;

    //当前购买数量
    int curBuyNum;

    /// <summary>
    /// 初始化控件
    /// </summary>
    private void InitUI()
    {
        //名称
        goodsName = transform.FindChild("Body/Bg_GoodsIcon/Lb_GoodsName").GetComponent<UILabel>();
        //物品数量
        goodsNum = transform.FindChild("Body/Bg_GoodsNum/Lb_num").GetComponent<UILabel>();
        //可使用数量
        usableNum = transform.FindChild("Body/Lb_UsableNum").GetComponent<UILabel>();
        // This label is filled before the cap below, so it shows the full count held while the
        // selectable range stops at 20. For example, with 35 held this label shows 35, but the
        // count can only reach 20.
        usableNum.text = string.Format(UnityHelp.GetTipsStringById(10034), goodsStruct.goods_num);

        //一次使用20个
        goodsStruct.goods_num = goodsStruct.goods_num > 20 ? 20 : goodsStruct.goods_num;
        //可使用总数量
        totalUsableNum = transform.FindChild("Body/Lb_TotalUsableNum").GetComponent<UILabel>();
        totalUsableNum.text = UnityHelp.GetTipsStringById(10035);

        //物品icon
        transform.FindChild("Body/Bg_GoodsIcon/ItemGoodsUI").GetComponent<ItemGoodsUI>().SetGoodsInfo(goodsStruct, false, null, false, false);

        string name;
        short quality;

        // Name and quality come from a different table for each goods_type. Type 8 reads the
        // player table, type 2 reads the shop table keyed by goods_index rather than goods_id, and
        // every other type reads the item table.
        switch (goodsStruct.goods_type)
        {
            //球员
            case 8:
                PlayerInfoBase playerInfoBase = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(goodsStruct.goods_id);
                
                name = playerInfoBase.player_name;
                quality = playerInfoBase.quality;

                break;
            //礼包
            case 2:
                ShopCity_Item_Info shopCityItemInfo =
                    StandardDataScript.GetInstance().GetClientShopCityItemInfoByGoodsIndex(goodsStruct.goods_index);

                name = shopCityItemInfo.shop_item_name;
                quality = 5;
                
                break;
            //物品
            default:
                Item_Base_Info item_Base_Info = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(goodsStruct.goods_id);
                name = item_Base_Info.item_name;
                quality = item_Base_Info.item_quality;
                break;
        }

        //名称
        transform.FindChild("Body/Bg_GoodsIcon/Lb_GoodsName").GetComponent<UILabel>().text = UnityHelp.QualityColorArray[quality - 1] + name + "[-]";


        //设置数量
        SetBuyNum(1);
    }

    /// <summary>
    /// 初始化文字
    /// </summary>
    private void InitLabel()
    {
        //使用物品
        transform.FindChild("Header/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14060);

        //确认使用
        transform.FindChild("Body/Btn_Determine/Lb_Determine").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14060);
        //取消
        transform.FindChild("Body/Btn_Cancel/Lb_Cancel").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(11001);
        //请选择使用数量
        transform.FindChild("Body/Lb_SelectNum").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(10033);
    }

    /// <summary>
    /// 显示批量使用物品页面
    /// </summary>
    /// <param name="param"></param>
    public void Show(object param = null)
    {
        UnityHelp.PlayWindowScaleInAniamtion(gameObject);
        // Must be set before InitUI, which reads the record for the labels, the icon and the cap.
        goodsStruct = (PromptGoodsInfoStruct)param;

        InitUI();
        InitLabel();
    }

    /// <summary>
    /// 隐藏UI
    /// </summary>
    public void Hide()
    {
        // Only the scale-out animation is started here; the object is not destroyed.
        UnityHelp.PlayWindowScaleOutAnimation(gameObject);
    }

    /// <summary>
    /// 设置数量
    /// </summary>
    private void SetBuyNum(int num)
    {
        // Clamps the count to 1..goods_num. With a cap of 20 and a count of 15, ten-add asks for
        // 25 and gets 20; with a count of 5, ten-reduce asks for -5 and gets 1. If goods_num is 0,
        // the first branch wins and the count shows 0.
        if (num > goodsStruct.goods_num)
        {
            curBuyNum = goodsStruct.goods_num;
        }
        else if (num < 1)
        {
            curBuyNum = 1;
        }
        else
        {
            curBuyNum = num;
        }

        goodsNum.text = curBuyNum.ToString();
    }


    /// <summary>
    /// 按钮响应委托
    /// </summary>
    /// <param name="btnName"></param>
    public override void ButtonClick(string btnName)
    {
        base.ButtonClick(btnName);

        switch (btnName)
        {
            case "Btn_TenAdd":
                SetBuyNum(curBuyNum + 10);
                break;
            case "Btn_OneAdd":
                SetBuyNum(curBuyNum + 1);
                break;
            case "Btn_TenReduce":
                SetBuyNum(curBuyNum - 10);
                break;
            case "Btn_OneReduce":
                SetBuyNum(curBuyNum - 1);
                break;
            //确认使用
            case "Btn_Determine":
                // The payload is 12 bytes: the guid at offset 0, taking the 8 bytes the index
                // skips, then curBuyNum as a 4-byte int at offset 8. Both are written in the
                // platform byte order that BitConverter uses.
                byte[] bytesBuffer = new byte[12];
                Int32 index = 0;
                BitConverter.GetBytes(goodsStruct.goods_guid).CopyTo(bytesBuffer, index);
                index += 8;
                BitConverter.GetBytes(curBuyNum).CopyTo(bytesBuffer, index);
                GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, "", 1f, 100);

                //发送消息包
                NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_USE_ITEM_P, bytesBuffer);

                Debug.Log("发送使用背包物品的消息包至服务器");
                // The window closes right after sending; no reply is awaited here.
                Hide();
                break;

            case "Btn_Cancel":
            case "Btn_Close":
            case "Mask":
                Hide();
                break;
        }
    }
}

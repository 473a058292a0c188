/*
 * Shows one goods cell with an icon, a quality-coloured name, a count and a background, and opens
 * a detail window for it when tapped. SetGoodsInfo resolves the display data from the static
 * tables by goods type, starts the icon load, and sets the labels and background. It then stores
 * the record and id that OnClick later reads. OnClick picks a detail window by goods type, so the
 * type stored by SetGoodsInfo decides which one opens.
 */
using UnityEngine;

public class ItemGoodsUI : UIRootControl
{
    private uint item_id;
    /// <summary>
    /// Copy of the last record passed to SetGoodsInfo that got past the icon checks. For plain
    /// items, its goods_type holds the item table type rather than the type that was passed in.
    /// </summary>
    private PromptGoodsInfoStruct goodsInfoStruct;

    //鼠标点击后是否打开详细信息
    private bool isPressShowDetail;
    /// <summary>
    /// Parent for detail windows; SetGoodsInfo falls back to this cell's UI root when none is
    /// given.
    /// </summary>
    private Transform _detailUIParent;

    private DataManager _commonDataManager;

    private void SetGoodsInfoStruct(PromptGoodsInfoStruct GoodsInfo)
    {
        goodsInfoStruct = GoodsInfo;
    }

    public PromptGoodsInfoStruct GetGoodsInfoStruct()
    {
        return goodsInfoStruct;
    }

    private void Awake()
    {
        _commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
    }

    private void OnClick()
    {
        // Stays false unless SetGoodsInfo ran to the end with detail enabled, so a cell that was
        // never filled ignores clicks.
        if (isPressShowDetail)
        {
            if (goodsInfoStruct.goods_type == 8)
            {
                PlayerInfo playerInfo = RoleManager.getInstance().GetPlayerBaseDataByModleId(goodsInfoStruct.goods_id);
                GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("PlayerDetailInfoUI", playerInfo);
            }
            else if (goodsInfoStruct.goods_type == 2)
            {
                // Passes item_id, which SetGoodsInfo copies from goods_id.
                _commonDataManager.OpenFunctionUI("GiftPackDetailInfoUI", item_id);
            }
            else if (goodsInfoStruct.goods_type == 10)
            {
                Item_Base_Info item_base_Info = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(goodsInfoStruct.goods_id);
                Equip_Info equip_info = StandardDataScript.GetInstance().GetEquipInfoByID(goodsInfoStruct.goods_id);
                EquipListInfo equip_info_data = new EquipListInfo();
                equip_info_data.equip_ItemID = item_base_Info.item_id;
                equip_info_data.equip_quility = item_base_Info.item_quality;
                // The equipment detail is built only from static data, using position 0 and the
                // table's base level.
                equip_info_data.equip_eposition = 0;

                equip_info_data.equip_icon = item_base_Info.icon_id;
                equip_info_data.equip_inten_Lv = equip_info.equip_base_lv;
                equip_info_data.equip_name = item_base_Info.item_name;
                _commonDataManager.OpenFunctionUI("EquipInfoUI", equip_info_data, null, null, null, _detailUIParent);
            }
            else
            {
                _commonDataManager.OpenFunctionUI("GoodsDetailInfoUI", goodsInfoStruct, null, null, null, _detailUIParent);
            }
        }
    }

    public void SetGoodsItemId(uint id)
    {
        item_id = id;
    }

    /// <summary>
    /// 设置物品信息
    /// </summary>
    /// <param name="promptGoodsInfoStruct">物品</param>
    /// <param name="isPressedDetailInfo">是否可以点击显示详细信息</param>
    public void SetGoodsInfo(PromptGoodsInfoStruct promptGoodsInfoStruct, bool isPressedDetailInfo = true, Transform detailUIParent = null, bool isShowName = true, bool isShowNum = true)
    {
        uint icon_id = 0;

        string name = string.Empty;
        short quality = 0;

        UISprite iconSprite = transform.FindChild("Sp_Item").GetComponent<UISprite>();

        // Type 8 is a player and 98 is an NPC looked up with goods_id cast to short. Type 2 is a
        // shop gift found by goods_index, and every other type is an item from the item table.
        switch (promptGoodsInfoStruct.goods_type)
        {
            //球员
            case 8:
                PlayerInfoBase playerInfoBase = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(promptGoodsInfoStruct.goods_id);
                
                icon_id = playerInfoBase.head_img_id;
                name = playerInfoBase.player_name;
                quality = playerInfoBase.quality;

                iconSprite.width = 77;
                iconSprite.height = 77;
                // A zero icon id logs an error and returns before the labels, the detail flag and
                // the stored record are set, so the cell keeps its earlier state.
                if (0 == icon_id)
                {
                    Debug.LogError("球员ID = " + promptGoodsInfoStruct.goods_id + ",icon_id = 0");
                    return;
                }
                break;
            case 98:
                NPCPlayerInfo npcPlayerInfo = StandardDataScript.GetInstance().GetNpcInfoByID((short)promptGoodsInfoStruct.goods_id);

                icon_id = npcPlayerInfo.head_img_id;
                name = npcPlayerInfo.player_name;
                quality = npcPlayerInfo.quality;

                iconSprite.width = 77;
                iconSprite.height = 77;
                if (0 == icon_id)
                {
                    Debug.LogError("球员ID = " + promptGoodsInfoStruct.goods_id + ",icon_id = 0");
                    return;
                }
                break;
            //礼包
            case 2:
                ShopCity_Item_Info shopCityItemInfo =
                    StandardDataScript.GetInstance().GetClientShopCityItemInfoByGoodsIndex(promptGoodsInfoStruct.goods_index);

                icon_id = shopCityItemInfo.icon_id;
                name = shopCityItemInfo.shop_item_name;
                quality = 5;

                if (0 == icon_id)
                {
                    Debug.LogError("礼包ID = " + promptGoodsInfoStruct.goods_id + ",icon_id = 0");
                    return;
                }
                break;
            //物品
            default:
                Item_Base_Info item_Base_Info = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(promptGoodsInfoStruct.goods_id);
                icon_id = item_Base_Info.icon_id;
                name = item_Base_Info.item_name;
                quality = item_Base_Info.item_quality;

                // Replaces the type with the item table's type, so the chip icon, the background
                // and the later OnClick branch all follow the table. For example, an item whose
                // table type is 10 gets the equipment background and opens EquipInfoUI.
                promptGoodsInfoStruct.goods_type = item_Base_Info.item_type;

                if (0 == icon_id)
                {
                    Debug.LogError("物品ID = " + promptGoodsInfoStruct.goods_id + ",icon_id = 0");
                    return;
                }
                break;
        }

        // Fetched here while still null, so SetGoodsInfo also works when called before Awake has
        // run.
        if (_commonDataManager == null)
        {
            _commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        }
        Task.TaskDelegate m_Del = _commonDataManager.LoadImgAndSetInSprite(icon_id, iconSprite);
        Task task = new Task(m_Del, true);
        // Player and NPC icons are sized 77 before loading, and every icon is set to 74 once the
        // load task finishes.
        task.Finished += delegate(bool manual)
        {
            iconSprite.width = 74;
            iconSprite.height = 74;
        };

        if (isShowName)
        {
            UILabel lb_Name = transform.FindChild("Lb_Name").GetComponent<UILabel>();
            // These three languages get a 28-high name label with two lines; all others get a
            // 20-high label with one line.
            if(GlobalSetting.game_Language == GameLanguage.Vietnamese ||GlobalSetting.game_Language == GameLanguage.Thai || GlobalSetting.game_Language == GameLanguage.English)
            {

                lb_Name.height = 28;
                lb_Name.maxLineCount = 2;
                lb_Name.text = PublicFunction.GetInstance().GetColorNameByQuality(name, quality);

            }
            else
            {
                lb_Name.height =  20;
                lb_Name.maxLineCount = 1;
                lb_Name.text = PublicFunction.GetInstance().GetColorNameByQuality(name, quality);
            }
            
        }
        else
        {
            transform.FindChild("Lb_Name").gameObject.SetActive(false);
        }
        if (isShowNum)
        {
            UILabel lb_Num = transform.FindChild("Lb_Num").GetComponent<UILabel>();
            lb_Num.text = "" + promptGoodsInfoStruct.goods_num;
        }
        else
        {
            transform.FindChild("Lb_Num").gameObject.SetActive(false);
        }
        isPressShowDetail = isPressedDetailInfo;

        // A null parent falls back to the root of this cell's UI hierarchy.
        _detailUIParent = detailUIParent != null ? detailUIParent : NGUITools.GetRoot(gameObject).transform;

        // The chip marker is shown only for types 9 and 11, judged after the item type replacement
        // above.
        transform.FindChild("Sp_ChipIcon").gameObject.SetActive(promptGoodsInfoStruct.goods_type == 9 || promptGoodsInfoStruct.goods_type == 11);

        // Types 8, 9 and 98 use the head-icon frame for their quality, types 10 and 11 use the
        // equipment frame, and all others use the goods frame. For example, quality 3 on a plain
        // item gives the sprite "bg_goods_3".
        if (promptGoodsInfoStruct.goods_type == 8 || promptGoodsInfoStruct.goods_type == 9 || promptGoodsInfoStruct.goods_type == 98)
        {
            PublicFunction.SetHeadIconBg(transform.FindChild("Sp_ItemBg"), (EPLAYERQUALITY)quality);
        }
        else if (promptGoodsInfoStruct.goods_type == 10 || promptGoodsInfoStruct.goods_type == 11)
        {
            AssetsManager.GetInstance().SetUIAtlas(transform.FindChild("Sp_ItemBg").GetComponent<UISprite>(), "ItemIcon01Atlas", "bg_equip_" + quality, true);
        }
        else
        {
            AssetsManager.GetInstance().SetUIAtlas(transform.FindChild("Sp_ItemBg").GetComponent<UISprite>(), "ItemIcon01Atlas", "bg_goods_" + quality, true);
        }

        // Stored last, after all display work, so an early return above leaves the previous id and
        // record in place.
        SetGoodsItemId(promptGoodsInfoStruct.goods_id);
        SetGoodsInfoStruct(promptGoodsInfoStruct);
    }
}

/*
 * Lists the player's bag as one row per item id and sends item-use requests to the game server.
 * Show registers the page-hide and network reply handlers, then a coroutine loads the row template
 * and calls ShowList, which merges stacks, appends role-held counters and fills commonList with
 * SetItem and OnClickItem. A click passes a series of requirement checks and then either opens
 * another screen or writes sendMsgPara and sends it behind a block layer. The reply handlers parse
 * the packet into usedBagItem and errorNo and raise isUseBagItemSuccess. Update then closes the
 * block layer, shows the awards or the error, and rebuilds the list at its current offset.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System;

public class BagListUI : UIRootControl
{
    /// <summary>
    /// Must be assigned in the scene: Show reads its CommonList, and LoadPrefabRes parents the row
    /// template under it.
    /// </summary>
    public UIScrollView scrollView;

    /// <summary>
    /// Reply data from a successful use: the packet's id, its record count and the awards keyed by
    /// goods_id. awardDic is created in Show, so Show must run before any reply is parsed.
    /// </summary>
    struct UsedBagItem
    {
        public ulong id;
        public uint num;
        public Dictionary<uint, PromptGoodsInfoStruct> awardDic;
    }

    /// <summary>
    /// Both reply handlers set this, even on error, and Update clears it. It is how reply results
    /// reach the UI code, one Update pass per reply.
    /// </summary>
    private bool isUseBagItemSuccess = false;
    /// <summary>
    /// Status of the latest reply, shared by both handlers. 0 means success; Update shows any other
    /// value as an error note.
    /// </summary>
    private uint errorNo = 0;

    private DataManager commonDataManager;
    private CommonList commonList;

    private UsedBagItem usedBagItem = new UsedBagItem();

    /// <summary>
    /// Holds 1 from its initializer. The single-use path writes it into the request as the count.
    /// </summary>
    private uint itemUseNum = 1;

    /// <summary>
    /// Request body: the stack guid in bytes 0 to 7 and the use count in bytes 8 to 11. It is kept
    /// as a field so PromptBoxResponse can send the same bytes again.
    /// </summary>
    private byte[] sendMsgPara = new byte[12];

    public void Show(System.Object param = null)
    {
        UIPageManager.GetInstance().HideUiPages();
        UIPageManager.GetInstance().OnUIPageHide += Hide;

        // Plain assignment replaces any handler already set for these replies, so this screen
        // becomes their only receiver until Hide removes them.
        NetWorkManager.GetInstance().OnUseBagItem = new NetWorkManager.GC_USE_ITEM_P(OnUseBagItem);
        NetWorkManager.GetInstance().OnUseItemSelectInfo = new NetWorkManager.GC_USE_ITEM_SELECT_P(OnUseSelectItem);

        commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        usedBagItem.awardDic = new Dictionary<uint, PromptGoodsInfoStruct>();

        commonList = scrollView.GetComponent<CommonList>();

        gameObject.SetActive(true);
        // Rows appear only after this coroutine has the template and calls ShowList.
        StartCoroutine(LoadPrefabRes());

        transform.FindChild("BG/Sprite/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(14066);
    }

    public void Hide()
    {
        UIPageManager.GetInstance().OnUIPageHide -= Hide;
        // Removing a freshly built delegate works because delegates compare equal by target and
        // method.
        NetWorkManager.GetInstance().OnUseBagItem -= new NetWorkManager.GC_USE_ITEM_P(OnUseBagItem);
        NetWorkManager.GetInstance().OnUseItemSelectInfo -= new NetWorkManager.GC_USE_ITEM_SELECT_P(OnUseSelectItem);

        gameObject.SetActive(false);
        UnityEngine.Object.Destroy(gameObject);
    }

    /// <summary>
    /// Loads the row template bundle only when it isn't cached yet, then places one copy named
    /// "Item" under the scroll view before ShowList fills the list. If the asset is missing, it
    /// logs and stops, and the list stays empty.
    /// </summary>
    IEnumerator LoadPrefabRes()
    {
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("CommonListItemUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("CommonListItemUI", "sceneUI/MainUI/CommonListItemUI.unity3d", false));
        }
        GameObject listItemPre = AssetsManager.GetInstance().GetUIObject("CommonListItemUI");
        if (listItemPre == null) { Debug.Log("CommonListItemUI 加载失败"); yield break; }
        Transform listItem = UnityEngine.Object.Instantiate(listItemPre.transform) as Transform;
        listItem.name = "Item";
        listItem.parent = scrollView.transform;
        listItem.localPosition = Vector3.zero;
        listItem.localScale = Vector3.one;
        ShowList();
    }

    /// <summary>
    /// One list row: every stack sharing an itemID, with num summed over them and itemList holding
    /// each stack. OnClickItem acts on itemList[0].
    /// </summary>
    public struct MergedBagitem
    {
        public uint itemID;
        public uint num;
        public List<BagItemInfo> itemList;
    }
    /// <summary>
    /// Rebuilds the whole list from scratch. offset is handed to commonList.Init, so a refresh from
    /// Update keeps the list's offset.
    /// </summary>
    void ShowList(int offset = 0)
    {
        commonList.Clear();

        MergedBagitem itemData = new MergedBagitem();

        List<BagItemInfo> itemList = SortList(EquipSystemMgr.GetInstance().GetBagList());
        Dictionary<uint, MergedBagitem> allItem = new Dictionary<uint, MergedBagitem>();
        for (int i = 0; i < itemList.Count; i++)
        {
            // MergedBagitem is a struct, so the summed num only sticks because previewData is
            // written back below; the Add to itemList reaches the shared list either way. Example:
            // stacks of item 5 holding 3 and 4 give one row with num 7 and two list entries.
            if (allItem.ContainsKey(itemList[i].itemID))
            {
                MergedBagitem previewData = allItem[itemList[i].itemID];
                previewData.num += itemList[i].num;
                previewData.itemList.Add(itemList[i]);
                allItem[itemList[i].itemID] = previewData;
            }
            else
            {
                // itemData is reused, but Add stores a copy and each new row gets its own list, so
                // rows share no state.
                itemData.itemID = itemList[i].itemID;
                itemData.num = itemList[i].num;
                itemData.itemList = new List<BagItemInfo>();
                itemData.itemList.Add(itemList[i]);
                allItem.Add(itemData.itemID, itemData);
            }
        }
        foreach (KeyValuePair<uint, MergedBagitem> item in allItem)
        {
            commonList.AddData(item.Value);
        }


        // Role-held counters that aren't bag stacks are added after the bag rows as extra rows
        // with guid 0 and a fixed itemID. Each is added only when its count is above zero.
        uint playersAddSpeedCardNum = RoleManager.getInstance().GetPlayerAddSpeedCard();
        if (playersAddSpeedCardNum > 0)
        {
            BagItemInfo roleAddSpeedCard = new BagItemInfo();
            roleAddSpeedCard.guid = 0;
            roleAddSpeedCard.itemID = 10001;
            roleAddSpeedCard.num = playersAddSpeedCardNum;

            itemData.itemID = 10001;
            itemData.num = playersAddSpeedCardNum;
            itemData.itemList = new List<BagItemInfo>();
            itemData.itemList.Add(roleAddSpeedCard);
            commonList.AddData(itemData);
        }

        playersAddSpeedCardNum = RoleManager.getInstance().getPlayerSoul();
        if (playersAddSpeedCardNum > 0)
        {
            BagItemInfo roleAddSpeedCard = new BagItemInfo();
            roleAddSpeedCard.guid = 0;
            roleAddSpeedCard.itemID = 120001;
            roleAddSpeedCard.num = playersAddSpeedCardNum;

            itemData.itemID = 120001;
            itemData.num = playersAddSpeedCardNum;
            itemData.itemList = new List<BagItemInfo>();
            itemData.itemList.Add(roleAddSpeedCard);

            commonList.AddData(itemData);
        }

        playersAddSpeedCardNum = (uint)RoleManager.getInstance().getPlayerEvolve();
        if (playersAddSpeedCardNum > 0)
        {
            BagItemInfo roleAddSpeedCard = new BagItemInfo();
            roleAddSpeedCard.guid = 0;
            roleAddSpeedCard.itemID = 10002;
            roleAddSpeedCard.num = playersAddSpeedCardNum;

            itemData.itemID = 10002;
            itemData.num = playersAddSpeedCardNum;
            itemData.itemList = new List<BagItemInfo>();
            itemData.itemList.Add(roleAddSpeedCard);

            commonList.AddData(itemData);
        }

        commonList.Init(SetItem, OnClickItem, offset);

        // Shown when neither bag stacks nor counters produced a row.
        if (commonList.isEmpty())
        {
            UnityHelp.ShowNoteUIByErrorID(this, 10025, null, gameObject.transform);
        }
    }

    /// <summary>
    /// Bubble sort by is_use, higher first. It reorders the given list in place and returns that
    /// same list. A swap happens only when the key is strictly smaller, so equal keys keep their
    /// order: is_use 0,1,1 becomes 1,1,0. Each comparison looks up the base info of both items.
    /// </summary>
    private List<BagItemInfo> SortList(List<BagItemInfo> bagList)
    {
        int len = bagList.Count;
        int i = 0;
        int j = 0;
        for (i = 1; i < len; i++)
        {
            for (j = 0; j < (len - i); j++)
            {
                Item_Base_Info itemBaseInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(bagList[j].itemID);
                Item_Base_Info nextItemBaseInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(bagList[j + 1].itemID);
                if(itemBaseInfo.is_use < nextItemBaseInfo.is_use)
                {
                    BagItemInfo temp = bagList[j];
                    bagList[j] = bagList[j + 1];
                    bagList[j + 1] = temp;
                }
            }
        }

        return bagList;
    }

    /// <summary>
    /// Consumes the flag raised by the reply handlers. The flag is cleared first, and the block
    /// layer opened before sending is closed whatever the result.
    /// </summary>
    void Update()
    {
        if (isUseBagItemSuccess)
        {
            isUseBagItemSuccess = false;
            commonDataManager.CloseBlocklayer();

            if (errorNo == 0)
            {
                List<PromptGoodsInfoStruct> awards = new List<PromptGoodsInfoStruct>();
                foreach (PromptGoodsInfoStruct item in usedBagItem.awardDic.Values)
                {
                    // Entries with this goods_id are also reported through TalkingDataPlug; every
                    // entry still goes to the prompt box.
                    if (item.goods_id == 30001)
                    {
                        GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDOnReward(item.goods_num, TalkingDataPlug.Reward.BagListUseItem);
                    }
                    awards.Add(item);
                }
                UnityHelp.ShowPromptBoxByGoods(this, 0, awards);

                // Rebuilt at the current offset so used stacks and counters show their new counts.
                ShowList(commonList.GetOffset());
            }
            else
            {
                // errorNo is narrowed to short for the note lookup.
                UnityHelp.ShowNoteUIByErrorID(this, (short)errorNo);
            }
        }
    }

    /// <summary>
    /// Row renderer handed to commonList.Init; data is the MergedBagitem given to AddData. Items
    /// whose is_use is 1 get the normal button with its tip text; others get no button.
    /// </summary>
    void SetItem(Transform item, System.Object data)
    {

        // 必须数据类型转换
        MergedBagitem itemInfo = ((MergedBagitem)data);

        CommonListItemUI.Custom_Pattern button;
        button = new CommonListItemUI.Custom_Pattern();

        Item_Base_Info itemBaseInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(itemInfo.itemID);
        button.button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_NONE;
        if (itemBaseInfo.is_use == 1)
        {
            button.button_type = CommonListItemUI.eBUTTON_TYPE.eBTN_NORMAL;
            button.button_text = UnityHelp.GetTipsStringById(14060);
        }

        item.GetComponent<CommonListItemUI>().ShowGoods(itemInfo, button, commonList);
        item.FindChild("Button/Normal_Btn").GetComponent<UIButtonControl>().SetContainerObj(null);
    }

    /// <summary>
    /// Click callback from commonList; only Normal_Btn acts. The checks run in order, and the first
    /// that fails shows a message and returns: role count, equip count, navigation items, level,
    /// VIP level, required items, required players. Practice items then go to a selection screen.
    /// Otherwise a count above 1 opens batch use, and a count of 1 sends the request directly.
    /// </summary>
    void OnClickItem(Transform item, System.Object data, string btnName)
    {
        if (btnName == "Normal_Btn")
        {
            // Message tags 2 and 3 here are the tags PromptBoxResponse switches on to route the
            // buttons.
            if (RoleManager.getInstance().m_AllRole.Count >= 100)
            {
                UnityHelp.ShowPromptBoxByErrorID(this, 2, 74, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE_AND_MIDDLE, -1, -1, UnityHelp.GetTipsStringById(1020), UnityHelp.GetTipsStringById(1021), string.Empty);
                return;
            }

            if (EquipSystemMgr.GetInstance().GetExistEquipList().Count >= 100)
            {
                UnityHelp.ShowPromptBoxByErrorID(this, 3, 90, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1, UnityHelp.GetTipsStringById(1021), string.Empty, string.Empty);
                return;
            }

            MergedBagitem itemInfo = item.GetComponent<CommonListItemUI>().goodsInfo;
            // Starts as the whole merged count; the requirement checks below can only lower it.
            uint useItemNum = itemInfo.num;

            Item_Base_Info itemBaseInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(itemInfo.itemID);
            // use_result_type 4 only opens another screen and never sends a use request. A
            // use_result_value other than PlayerUpUI opens nothing but still returns.
            if (itemBaseInfo.use_result_type == 4)
            {
                if(itemBaseInfo.item_type == (int)EQUIP_TYPE.EQUIP_STAR)
                {
                    StarPlayerDataManager.GetInstance().lastGameSceneUI = GameSceneUI.BagListUI;
                    commonDataManager.OpenFunctionUI("StarPlayerUI");
                }
                else
                {
                    GameSceneUI targetUI = (GameSceneUI)itemBaseInfo.use_result_value;
                    switch (targetUI)                
                    {
                    case GameSceneUI.PlayerUpUI:
                        commonDataManager.OpenFunctionUI("PlayerUpUI");
                        break;
                    }
                }
                return;
            }

            // A requirement of 0 means none, for both the level check and the VIP check.
            if (itemBaseInfo.use_require_lv > 0 && RoleManager.getInstance().GetGroupLv() < itemBaseInfo.use_require_lv)
            {
                UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(14061) + itemBaseInfo.use_require_lv, transform);
                return;
            }

            if (itemBaseInfo.use_require_vip_lv > 0 && RoleManager.getInstance().GetVipLV() < itemBaseInfo.use_require_vip_lv)
            {
                UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(14062) + itemBaseInfo.use_require_vip_lv, transform);
                return;
            }

            // use_require_item is read as "id,num". Any other shape, or a part that isn't a
            // number, skips the check.
            string[] itemRequire = itemBaseInfo.use_require_item.Split(',');
            if (itemRequire.Length == 2)
            {
                uint itemId;
                uint itemNum;
                if (uint.TryParse(itemRequire[0], out itemId) && uint.TryParse(itemRequire[1], out itemNum))
                {
                    uint itemExistNum = (uint)EquipSystemMgr.GetInstance().GetExistItemCountByEquipId(itemId);
                    if (itemExistNum < itemNum)
                    {
                        string tips = string.Format(PublicFunction.GetInstance().RemoveZero(UnityHelp.GetTipsStringById(14063)), itemRequire[1]);
                        UnityHelp.ShowNoteUIByMsg(this, tips + StandardDataScript.GetInstance().GetItemBaseInfoByItemID(itemId).item_name, transform);
                        return;
                    }
                    else
                    {
                        // Caps the count to what the held amount covers. Example: 5 in the row, 2
                        // needed per use, 6 held gives 10 > 6, so the count becomes 6 / 2 = 3. A
                        // per-use need of 0 never exceeds, so the division never runs with 0.
                        useItemNum = (useItemNum * itemNum > itemExistNum) ? (itemExistNum / itemNum) : useItemNum;
                    }
                }
            }

            // Same pattern as the item requirement, counting matching players instead.
            string[] playerRequire = itemBaseInfo.use_require_player.Split(',');
            if (playerRequire.Length == 2)
            {
                uint playerId;
                uint playerNum;
                if (uint.TryParse(playerRequire[0], out playerId) && uint.TryParse(playerRequire[1], out playerNum))
                {
                    uint playerExistNum = RoleManager.getInstance().GetSameModelPlayerNum(playerId, false, false, false, false);
                    if (playerExistNum < playerNum)
                    {
                        PlayerInfoBase playerInfo = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(playerId);
                        string qualityName = PublicFunction.GetInstance().GetColorNameByQuality(playerInfo.player_name, playerInfo.quality);
                        string tips = string.Format(PublicFunction.GetInstance().RemoveZero(UnityHelp.GetTipsStringById(14064)), playerRequire[1], qualityName);
                        UnityHelp.ShowNoteUIByMsg(this, tips, gameObject.transform,2.0f,true,true);
                        return;
                    }
                    else
                    {
                        useItemNum = (useItemNum * playerNum > playerExistNum) ? (playerExistNum / playerNum) : useItemNum;
                    }
                }
            }

            // The selection screen gets the first stack's guid and the item id as "guid|itemID",
            // e.g. "42|7".
            if (itemBaseInfo.item_type == (int)EQUIP_TYPE.EQUIP_PRACTICE)
            {
                BagItemInfo bagItem = itemInfo.itemList[0];
                string useSelectItemPara = (bagItem.guid).ToString() + "|" + (itemInfo.itemID).ToString();
                commonDataManager.OpenFunctionUI("UseSelectGoodsUI", useSelectItemPara);
                return;
            }

            // Batch use receives the capped count and the first stack's guid.
            if (useItemNum > 1)
            {
                PromptGoodsInfoStruct item_info = new PromptGoodsInfoStruct();
                item_info.goods_id = itemBaseInfo.item_id;
                item_info.goods_type = itemBaseInfo.item_type;
                item_info.goods_num = (int)useItemNum;
                item_info.goods_guid = itemInfo.itemList[0].guid;
                commonDataManager.OpenFunctionUI("BatchUseGoodsUI", item_info, null, new float[] { 0, -20, 0 });
            }
            else
            {
                // Matches the 12-byte layout: the guid from BitConverter in the platform byte
                // order, then the count at offset 8. The block layer stays up until Update closes
                // it when the reply arrives.
                sendMsgPara.Initialize();
                int index = 0;
                BitConverter.GetBytes(itemInfo.itemList[0].guid).CopyTo(sendMsgPara, index);
                index += sizeof(ulong);
                BitConverter.GetBytes(itemUseNum).CopyTo(sendMsgPara, index);

                commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform,string.Empty);
                NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_USE_ITEM_P, sendMsgPara);
                Debug.Log("发送使用背包物品的消息包至服务器");
            }

        }
    }

    /// <summary>
    /// Parses a use reply: a uint32 status, then, when it is 0, a uint64 id, a uint32 record count
    /// and that many 9-byte records (byte type, uint32 goods_id, int32 amount). The buffer must
    /// hold 16 + 9 × count bytes, or BitConverter throws. Duplicate goods_ids are summed: two
    /// records for 7 with 3 and 2 give one entry of 5. The flag is raised even on error so Update
    /// can show it.
    /// </summary>
    public void OnUseBagItem(byte[] buffer)
    {
        int index = 0;
        errorNo = BitConverter.ToUInt32(buffer, index);
        index += sizeof(UInt32);

        if (0 == errorNo)
        {
            usedBagItem.id = BitConverter.ToUInt64(buffer, index);
            index += sizeof(UInt64);

            usedBagItem.num = BitConverter.ToUInt32(buffer, index);
            index += sizeof(UInt32);

            usedBagItem.awardDic.Clear();
            for (int i = 0; i < usedBagItem.num; ++i)
            {
                PromptGoodsInfoStruct now_item_info = new PromptGoodsInfoStruct();

                now_item_info.goods_type = buffer[index];
                index += sizeof(byte);

                now_item_info.goods_id = BitConverter.ToUInt32(buffer, index);
                index += sizeof(UInt32);

                now_item_info.goods_num = BitConverter.ToInt32(buffer, index);
                index += sizeof(Int32);

                if (usedBagItem.awardDic.ContainsKey(now_item_info.goods_id))
                {
                    now_item_info.goods_num = now_item_info.goods_num + usedBagItem.awardDic[now_item_info.goods_id].goods_num;
                    usedBagItem.awardDic[now_item_info.goods_id] = now_item_info;
                }
                else
                {
                    usedBagItem.awardDic.Add(now_item_info.goods_id, now_item_info);
                }        
            }
        }
        isUseBagItemSuccess = true;
    }

    /// <summary>
    /// Same record layout as OnUseBagItem, but the count is a uint16 and the guid is read only to
    /// step past it, so records start at byte 14. Results go through the same awardDic and flag, so
    /// Update handles them the same way.
    /// </summary>
    public void OnUseSelectItem(byte[] buffer)
    {
        int index = 0;
        errorNo = BitConverter.ToUInt32(buffer, index);
        index += sizeof(UInt32);

        if (0 == errorNo)
        {
            usedBagItem.awardDic.Clear();

            ulong bagGuid = BitConverter.ToUInt64(buffer, index);
            index += sizeof(UInt64);

            ushort num = BitConverter.ToUInt16(buffer, index);
            index += sizeof(UInt16);

            for (int i = 0; i < num; ++i)
            {
                PromptGoodsInfoStruct now_item_info = new PromptGoodsInfoStruct();

                now_item_info.goods_type = buffer[index];
                index += sizeof(byte);

                now_item_info.goods_id = BitConverter.ToUInt32(buffer, index);
                index += sizeof(UInt32);

                now_item_info.goods_num = BitConverter.ToInt32(buffer, index);
                index += sizeof(Int32);

                if (usedBagItem.awardDic.ContainsKey(now_item_info.goods_id))
                {
                    now_item_info.goods_num = now_item_info.goods_num + usedBagItem.awardDic[now_item_info.goods_id].goods_num;
                    usedBagItem.awardDic[now_item_info.goods_id] = now_item_info;
                }
                else
                {
                    usedBagItem.awardDic.Add(now_item_info.goods_id, now_item_info);
                }
            }
        }
        isUseBagItemSuccess = true;
    }

	/// <summary>
	/// Routes prompt-box buttons by message tag. Tag 1 resends the stored sendMsgPara behind a
	/// block layer on confirm. Tag 2 is the role-count prompt from OnClickItem, with three
	/// destinations. Tag 3 is the equip-count prompt.
	/// </summary>
	public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        if( msgTag == 1)
        {
            if (resultTag == PROMPTBOXTAG.DETERMINE)
            {
                commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty);
                NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_USE_ITEM_P, sendMsgPara);
                Debug.Log("发送使用背包物品的消息包至服务器");
            }
        }
        else if(msgTag == 2)
        {
            switch (resultTag)
            {
                case PROMPTBOXTAG.CLOSE:
                    break;
                case PROMPTBOXTAG.DETERMINE:
                    commonDataManager.OpenFunctionUI("PosTraining");
                    break;
                case PROMPTBOXTAG.CANCLE:
                    commonDataManager.OpenFunctionUI("PlayerChooseListUI", (int)PrepareHeroTag.ownerHero);
                    break;
                case PROMPTBOXTAG.MIDDLE:
                    commonDataManager.OpenFunctionUI("PlayerChooseListUI", (int)PrepareHeroTag.updateHero);
                    break;
                default:
                    break;
            }
        }
        else if(msgTag == 3)
        {
            if (resultTag == PROMPTBOXTAG.DETERMINE)
            {
                commonDataManager.OpenFunctionUI("EquipSystemUI", (int)EQUIP_SYSTEM.EQUIP_SYSTEM_MAIN);
            }
        }
    }
}

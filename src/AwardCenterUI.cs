/*
 * Runs the award-center window. On Show it plays a scale-in animation, turns the manager's award
 * records into display packages, loads the row prefabs in a coroutine and then adds the packages
 * to a CommonList. Update polls the shared AwardCenterManager every frame: it builds packages for
 * records that arrived after the last counted index, and it reacts to the receive state set after
 * a claim request. For a claim it gathers the claimed goods, shows them in a prompt box and resets
 * the state. The list is initialised only once both the animation callback and ShowAwardList have
 * raised their flags, whichever comes first. Prompt-box responses send the error dialogs on to
 * other function windows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class AwardCenterUI : UIRootControl
{
    /// <summary>
    /// Display package for one award row: GenerateAwardItemInfo builds it from a manager record,
    /// and SetItem copies it onto an AwardListUI row; isLoaded marks that it has already been
    /// handed to the list.
    /// </summary>
    public class AwardListInfo
    {
        public ulong awardID;
        public uint awardName;
        public uint awardTime;
        public List<PromptGoodsInfoStruct> itemInfoList;
        public bool isLoaded;
    }


    private AwardCenterManager acManager;
    /// <summary>
    /// Count of manager records already turned into packages; Update compares it to the manager's
    /// count to find new ones, e.g. with 3 handled and 5 present it processes indices 3 and 4 and
    /// then stores 5.
    /// </summary>
    private int m_lastAwardIndex;
    public List<AwardListInfo> awardListContainer = new List<AwardListInfo>();//实际显示活动UI容器
    /// <summary>
    /// Set by the scale-in animation callback; together with isShowAwardList it gates
    /// commonList.Init in Update.
    /// </summary>
    bool isScaleInFinished = false;
    bool isShowAwardList = false;
    private DataManager commonDataManager;
    private CommonList commonList;

    /// <summary>
    /// Row callback passed to commonList.Init; data is expected to be one of the AwardListInfo
    /// objects added through AddData.
    /// </summary>
    void SetItem(Transform item, object data)
    {
        AwardListInfo info = (AwardListInfo)data;
        //设置挂载组件的属性 值
        item.GetComponent<AwardListUI>().awardID = info.awardID;
        item.GetComponent<AwardListUI>().awardName = info.awardName;
        item.GetComponent<AwardListUI>().awardTime = info.awardTime;
        item.GetComponent<AwardListUI>().itemInfoList = info.itemInfoList;
        //根据物品数量设置箭头显示
        if (info.itemInfoList.Count >= 4)
        {
            // Both arrows show only when a row has four or more goods, e.g. 3 goods hide both and
            // 4 show both.
            item.Find("Sp_Right_Arrow").GetComponent<UISprite>().gameObject.SetActive(true);
            item.Find("Sp_Left_Arrow").GetComponent<UISprite>().gameObject.SetActive(true);
        }
        else
        {
            item.Find("Sp_Right_Arrow").GetComponent<UISprite>().gameObject.SetActive(false);
            item.Find("Sp_Left_Arrow").GetComponent<UISprite>().gameObject.SetActive(false);
        }
        //显示
        item.GetComponent<AwardListUI>().Show();


        info.isLoaded = true;
    }

    void Update()
    {
        //当相框 渐出渐进动画结束并且显示列表为真的时候开始显示内容
        if (isScaleInFinished && isShowAwardList)
        {
            // Both flags are cleared before Init so the list is initialised once per pair of
            // flags, not every frame.
            isScaleInFinished = false;
            isShowAwardList = false;
            commonList.Init(SetItem);
        }

        //处理领取逻辑
        //当消息队列里还有值的情况下
        if (m_lastAwardIndex < acManager.awardInfoList.Count)                       //若记录的处理过的消息list数 小于 从网络来的消息数
        {
            for (int i = m_lastAwardIndex; i < acManager.awardInfoList.Count; i++)  //把没有接收的信息 通知
            {
                GenerateAwardItemInfo(acManager.awardInfoList[i]);
            }
            // The claim-all button is shown whenever new records arrive, since Show hides it when
            // the list starts empty.
            transform.Find("Sp_ReceiveAllBtn").gameObject.SetActive(true);
             
            SetAwardNum(acManager.awardInfoList.Count);
            // Reloading runs ShowAwardList again, which adds only packages not yet marked isLoaded
            // and raises isShowAwardList again.
            StartCoroutine(LoadAwardListUI());
            m_lastAwardIndex = acManager.awardInfoList.Count;
        }
        
        //和GS交互状态机
        if (acManager.receiveState == AwardCenterManager.ReceiveState.eRS_Success)
        {
            // Collects the goods just claimed so the prompt box can list them.
            List<PromptGoodsInfoStruct> itemInfoList = new List<PromptGoodsInfoStruct>();
            List<object> list = commonList.GetDataList();
            // A receiveAwardID of zero is handled as claim-all; any other value selects the one
            // row with that awardID.
            if (acManager.receiveAwardID == 0)
            {
                //全部领取时要把之前缓冲的物品合并
                Dictionary<uint, PromptGoodsInfoStruct> tempGoods = new Dictionary<uint, PromptGoodsInfoStruct>();
                foreach (object data in list)
                {
                    AwardListInfo info = (AwardListInfo)data;
                    foreach (PromptGoodsInfoStruct item in info.itemInfoList)
                    {
                        if (!tempGoods.ContainsKey(item.goods_id))
                        {
                            tempGoods.Add(item.goods_id, item);
                        }
                        else
                        {
                            // Duplicate goods ids are summed into the entry stored first, e.g.
                            // rows holding 100 and 50 of the same goods give one entry of 150.
                            tempGoods[item.goods_id].goods_num += item.goods_num;
                        }
                    }
                }
                // The list is cleared only after the merge, because the merge reads every row's
                // goods.
                commonList.Clear();
                foreach (KeyValuePair<uint, PromptGoodsInfoStruct> item in tempGoods)
                {
                    itemInfoList.Add(item.Value);
                }
            }
            else
            {
                for (int i = 0; i < list.Count; i++)
                {
                    AwardListInfo info = (AwardListInfo)list[i];
                    if (info.awardID == acManager.receiveAwardID)
                    {
                        foreach (PromptGoodsInfoStruct item in info.itemInfoList)
                        {
                            itemInfoList.Add(item);
                        }
                        // Only the first matching row is removed; break ends the scan.
                        commonList.RemoveItem(i);
                        break;
                    }
                }
            }
            // 领取后列表会变短, 记录的处理数随之对齐
            m_lastAwardIndex = acManager.awardInfoList.Count;

            // Resetting to eRS_None makes this branch run once per reply and lets the buttons send
            // a new request.
            acManager.receiveState = AwardCenterManager.ReceiveState.eRS_None;
            //接收成功以后显示已经接受了
            commonDataManager.CloseBlocklayer();
            // PromptBoxResponse has no case for tag 1, so this box only displays the goods.
            UnityHelp.ShowPromptBoxByGoods(this, 1, itemInfoList, null, PROMPTBOXTYPE.ONLY_DETERMINE, string.Empty, 0);

            foreach (PromptGoodsInfoStruct item in itemInfoList)
            {
                // Only the first entry with goods id 30001 is reported, with its amount, to the
                // scene manager's reward tracker.
                if (item.goods_id == 30001)
                {
                    GameObject.Find("_SceneManager").GetComponent<TalkingDataPlug>().TDOnReward(item.goods_num, TalkingDataPlug.Reward.AwardCenter);
                    break;
                }
            }
            acManager.receiveState = AwardCenterManager.ReceiveState.eRS_None;
            // When no rows are left the window hides itself and flags the main window to refresh
            // its button icons; otherwise the counter is redrawn.
            if (commonList.isEmpty())
            {
                MainWindowManager.GetInstance().isUpdateMainButtonIconNow = true;
                gameObject.SetActive(false);
            }
            else
            {
                SetAwardNum(acManager.awardInfoList.Count);
            }
        }
        else if (acManager.receiveState == AwardCenterManager.ReceiveState.eRS_Failed)
        {
            // Failure resets the state the same way; error 74 opens a dialog tagged 2 and error 90
            // one tagged 3, both handled in PromptBoxResponse, while other error numbers only
            // close the block layer.
            acManager.receiveState = AwardCenterManager.ReceiveState.eRS_None;

            commonDataManager.CloseBlocklayer();
            if (acManager.errorNo == 74)

            {
                UnityHelp.ShowPromptBoxByErrorID(this, 2, 74, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE_AND_MIDDLE, -1, -1,
                                             UnityHelp.GetTipsStringById(1020), UnityHelp.GetTipsStringById(1021), string.Empty);
            }
            if (acManager.errorNo == 90)
            {

                UnityHelp.ShowPromptBoxByErrorID(this, 3, 90, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE, -1, -1,
                                             UnityHelp.GetTipsStringById(1021), string.Empty, string.Empty);
            }
        }
    }

    ///显示活动中心列表 时调用  开始相对于父对象不动
    public void Show(object param = null)
    {
        // param is cast with as, so anything that is not a Transform becomes null and the window
        // is moved to the scene root.
        ResetLabel();
        transform.parent = param as Transform;

        // The callback only raises a flag and sets the mask alpha; list initialisation waits for
        // Update.
        EventDelegate.Callback ScaleInFinishedCallback = delegate()
        {
            isScaleInFinished = true;


            transform.Find("BG/Mask").GetComponent<UISprite>().alpha = 0.95f;

        };
        UnityHelp.PlayWindowScaleInAniamtion(gameObject, ScaleInFinishedCallback, transform.Find("BG/Mask").GetComponent<UISprite>());

        // Update and ButtonClick use these references, so Show must run before them.
        acManager = AwardCenterManager.GetInstance();
        commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
        commonList = transform.FindChild("Sv_AwardListContainer").GetComponent<CommonList>();

        //请求后解析需要显示的消息
        if (acManager.awardInfoList.Count > 0)
        {
            foreach (var item in acManager.awardInfoList)
            {
                GenerateAwardItemInfo(item);
            }
            // Advancing the index here keeps Update from building these records a second time.
            m_lastAwardIndex = acManager.awardInfoList.Count;
            transform.Find("Sp_ReceiveAllBtn").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("Sp_ReceiveAllBtn").gameObject.SetActive(false);
        }
        SetAwardNum(acManager.awardInfoList.Count);
        StartCoroutine(LoadAwardListUI());

    }

    void ResetLabel()
    {
        transform.FindChild("BG/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(24000);
        transform.FindChild("AwardNum/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(24001);
        transform.FindChild("Tip/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(24002);
        transform.FindChild("Sp_ReceiveAllBtn/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(24003);
    }


    /// <summary>
    /// 按钮响应
    /// </summary>
    /// <param name="btnName"></param>
    /// <param name="gameObject"></param>
    public override  void ButtonClick(string btnName, GameObject gameObject)
    {
        switch (btnName)
        {
            case "Sp_ReceiveAllBtn":
                // Claim-all is sent only when no request is pending; the block layer covers the UI
                // until Update sees the reply.
                if (acManager.receiveState == AwardCenterManager.ReceiveState.eRS_None)
                {
                    commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1.0f, 100);
                    GuideDataManager.GetInstance().ClickTriggerNextGuide();
                    acManager.SendRequestReceive((ushort)AwardCenterManager.RequestType.eRT_ReceiveAll);
                }
                break;
            case "Sp_CloseBtn":
            case "Mask":
                // The close button and the mask both play the scale-out animation with no
                // callback.
                UnityHelp.PlayWindowScaleOutAnimation(base.gameObject, null, transform.Find("BG/Mask").GetComponent<UISprite>());
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// 为开始相框+开始相框层(相框下的子物体层框UI层级)+ 内部子物体的层级框+覆盖上所有UI层(遮罩层 伪特效) 做准备
    /// </summary>
    void ShowAwardList()
    {
        // awardListContainer keeps every package generated so far. Only the ones not yet added are
        // added to the list, and marked at once, so a second load before the rows are built skips them.
        foreach (AwardListInfo info in awardListContainer)
        {
            if (!info.isLoaded)
            {
                commonList.AddData(info);
                info.isLoaded = true;
            }
        }
        // Update calls commonList.Init once this flag and the animation flag are both set.
        isShowAwardList = true;
    }

    //解析并生成信息
    void GenerateAwardItemInfo(AwardCenterManager.AwardInfo awardInfo)
    {
        // Empty content, or content that yields no goods, produces no package, so there can be
        // fewer rows than manager records.
        if (awardInfo.awardContent == string.Empty)
        {
            return;
        }

        List<PromptGoodsInfoStruct> itemList = UnityHelp.GetGoodsListFromString(awardInfo.awardContent, '|', ',');
        if (itemList.Count > 0)
        {
            AwardListInfo info = new AwardListInfo();
            info.awardID = awardInfo.awardID;
            info.isLoaded = false;
            info.itemInfoList = itemList;
            info.awardName = awardInfo.awardName;
            info.awardTime = awardInfo.awardTime;
            awardListContainer.Add(info);
        }
    }

    IEnumerator LoadAwardListUI()//加载UI资源
    {
        // Each bundle is loaded only if it is not already cached, and the nested coroutine is
        // awaited before the next check.
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("AwardListUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle(
                "AwardListUI", "sceneUI/MainUI/AwardListUI.unity3d", false));
        }
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
        {
            yield return StartCoroutine(AssetsManager.LoadAssetBundle(
                "ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d", false));
        }


        // A single template child named Item is created once under the list, and later loads reuse
        // it.
        if (commonList.transform.FindChild("Item") == null) 
        {
            GameObject listItemPre = AssetsManager.GetInstance().GetUIObject("AwardListUI");
            if (listItemPre == null)
            {
                Debug.Log("AwardListUI 加载失败");
                // On failure this stops before ShowAwardList, so no packages are added and the
                // list is not initialised.
                yield break;
            }
            Transform listItem = Instantiate(listItemPre.transform) as Transform;
            listItem.name = "Item";
            listItem.parent = commonList.transform;
            listItem.localPosition = Vector3.zero;
            listItem.localScale = Vector3.one;
        }
        ShowAwardList();//为开始相框+开始相框层(相框下的子物体层框UI层级)+ 内部子物体的层级框+覆盖上所有UI层
    }

    void SetAwardNum(int num)
    {
        // Draws up to three digit sprites from the decimal string, e.g. 42 shows N_4 and N_2 and
        // hides slot 2; a number above 999 shows only its first three digits.
        char[] charArray = num.ToString().ToCharArray();
        for (int i = 0; i < 3; i++)
        {
            if (i < charArray.Length)
            {
                UISprite sp = transform.Find("AwardNum/Sp_Num_" + i).GetComponent<UISprite>();
                sp.gameObject.SetActive(true);
                sp.atlas = AtlasManager.GetInstance().GetAtlas("NAtlas");
                sp.spriteName = "N_" + charArray[i];
            }
            else
            {
                transform.Find("AwardNum/Sp_Num_" + i).gameObject.SetActive(false);
            }
        }
    }
    #region 重写提示框点击反馈
    //跳转到具体请查看UIRootControl 和UImanager
    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        // Tag 2 is the error-74 dialog: determine, cancel and middle each open a different window,
        // and close does nothing.
        if (msgTag == 2) //关闭
        {
            switch (resultTag)
            {
                case PROMPTBOXTAG.CLOSE:
                    break;
                case PROMPTBOXTAG.DETERMINE:
                    commonDataManager.OpenFunctionUI("PosTraining");//调整阵型
                    break;
                case PROMPTBOXTAG.CANCLE:
                    commonDataManager.OpenFunctionUI("PlayerChooseListUI", (int)PrepareHeroTag.ownerHero);//出战球员
                    break;
                case PROMPTBOXTAG.MIDDLE:
                    commonDataManager.OpenFunctionUI("PlayerChooseListUI", (int)PrepareHeroTag.updateHero);//升级球员
                    break;
                default:
                    break;
            }
        }
        else if (msgTag == 3)
        {
            // Tag 3 is the error-90 dialog; only determine opens a window.
            if (resultTag == PROMPTBOXTAG.DETERMINE)
            {
                commonDataManager.OpenFunctionUI("EquipSystemUI", (int)EQUIP_SYSTEM.EQUIP_SYSTEM_MAIN);
            }
        }
    }
    #endregion
}

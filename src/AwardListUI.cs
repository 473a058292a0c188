/*
 * Draws one award row: Init rebuilds the grid of goods icons from itemInfoList and sets the title
 * and date, and the claim button sends a single-award request for awardID. With showItemNum at
 * zero or below, every goods entry gets its own icon and Update moves the scroll panel's clip each
 * frame against the parent panel's corners. With a positive showItemNum, a fixed set of slots is
 * reused and Reset fills them starting at m_curItemID. AwardCenterUI sets the public fields before
 * calling Show.
 */
using UnityEngine;
using System.Collections.Generic;

public class AwardListUI : UIRootControl
{
    public List<PromptGoodsInfoStruct> itemInfoList;

    public ulong awardID;
    public uint awardTime;
    public uint awardName;

    /// <summary>
    /// Slots reused when showItemNum is positive; Init fills them and Reset refreshes their
    /// contents.
    /// </summary>
    private Transform[] m_itemUIArray = new Transform[4];
    public UIScrollView scrollView;
    public UIGrid grid;
    public int showItemNum;
    private int m_curItemID = 0;
    private AwardCenterManager acManager;
    /// <summary>
    /// Margins used when Update shifts the clip offset against the parent panel's corners.
    /// </summary>
    public float clipOffsetTop = 74.0f;
    public float clipOffsetBottom = 80.0f;
    bool isFirstShow = true;

    void Update()
    {
        // Clip tracking applies only when every goods entry has its own icon.
        if (showItemNum <= 0)
        {
            if (isFirstShow)
            {
                // On the first frame after Show, the clip y is pushed to -1000 and the method
                // returns, so the panel is enabled only from the next frame.
                isFirstShow = false;
                transform.FindChild("ScrollView").GetComponent<UIPanel>().clipOffset = new Vector2(
                    transform.FindChild("ScrollView").GetComponent<UIPanel>().clipOffset.x, -1000.0f);
                return;
            }
            Vector3[] worldCorners = transform.parent.GetComponent<UIPanel>().worldCorners;
            Vector3 topPos = transform.FindChild("ScrollView/Grid_Item_Container").InverseTransformPoint(worldCorners[0]);
            Vector3 bottomPos = transform.FindChild("ScrollView/Grid_Item_Container").InverseTransformPoint(worldCorners[2]);

            // If the first corner's y is above -clipOffsetTop, the clip y becomes that y plus the
            // margin, e.g. -50 gives 24. Otherwise, if the third corner is below clipOffsetBottom,
            // it becomes that y minus the margin, e.g. 60 gives -20. If neither holds, it resets
            // to 0.
            if (topPos.y > -clipOffsetTop)
            {
                Vector2 tempTargetPos = transform.FindChild("ScrollView").GetComponent<UIPanel>().clipOffset;
                tempTargetPos.y = topPos.y + clipOffsetTop;
                transform.FindChild("ScrollView").GetComponent<UIPanel>().clipOffset = tempTargetPos;
            }else if(bottomPos.y < clipOffsetBottom)
            {
                Vector2 tempTargetPos = transform.FindChild("ScrollView").GetComponent<UIPanel>().clipOffset;
                tempTargetPos.y = bottomPos.y - clipOffsetBottom;
                transform.FindChild("ScrollView").GetComponent<UIPanel>().clipOffset = tempTargetPos;
            }else
            {
                transform.FindChild("ScrollView").GetComponent<UIPanel>().clipOffset = new Vector2(
                    transform.FindChild("ScrollView").GetComponent<UIPanel>().clipOffset.x, 0.0f);
            }
            transform.FindChild("ScrollView").GetComponent<UIPanel>().enabled = true;
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);

        Init();
        // The panel stays disabled until Update has set the clip, so a misplaced clip is never
        // drawn.
        if(showItemNum <= 0)
        {
            transform.FindChild("ScrollView").GetComponent<UIPanel>().enabled = false;
            isFirstShow = true;
        }
        
    }

    public void Init()
    {
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            // Destroy is deferred until the end of the frame, so DetachChildren removes the old
            // icons from the grid at once, keeping them out of the new layout.
            Destroy(grid.transform.GetChild(i).gameObject);
        }
        grid.transform.DetachChildren();
        acManager = AwardCenterManager.GetInstance();

        //获得ItemGoods父对象UI
        GameObject itemGoodsPre = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI");

        if (showItemNum <= 0)
        {
            for (int i = 0; i < itemInfoList.Count; i++)
            {
                Transform goodsItem = Instantiate(itemGoodsPre.transform) as Transform;
                // Each icon's own drag script is disabled and replaced with UICrossDragScrollView.
                goodsItem.gameObject.GetComponent<UIDragScrollView>().enabled = false;
                goodsItem.gameObject.AddComponent<UICrossDragScrollView>();
                goodsItem.parent = grid.transform;
                goodsItem.gameObject.SetActive(true);
                goodsItem.localPosition = Vector3.zero;
                goodsItem.localRotation = Quaternion.Euler(Vector3.zero);
                goodsItem.localScale = Vector3.one;
                goodsItem.GetComponent<ItemGoodsUI>().SetGoodsInfo(itemInfoList[i], true, NGUITools.GetRoot(gameObject).transform);
            }
            // repositionNow asks the grid to lay out the new icons.
            grid.repositionNow = true;
            
        }
        else
        {
            for (int i = 0; i < showItemNum; i++)
            {
                Transform	goodsItem = Instantiate(itemGoodsPre.transform) as Transform;
                goodsItem.parent = grid.transform;
                goodsItem.gameObject.SetActive(true);
                goodsItem.localPosition = Vector3.zero;
                goodsItem.localRotation = Quaternion.Euler(Vector3.zero);
                goodsItem.localScale = Vector3.one;
                m_itemUIArray[i] = goodsItem;
            }
            // Paged mode always restarts at the first goods entry.
            m_curItemID = 0;
            Reset();
        }
        // awardName is used as a tips-string id, cast to short.
        transform.FindChild("Lb_Title").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById((short)awardName);
        transform.FindChild("Btn_Receive/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12030);
        SetAwardTime();
    }

    public void Reset()//动态实现item滚动
    {
        for (int i = 0; i < showItemNum; i++)
        {
            // Slot i shows entry m_curItemID + i, e.g. with 6 goods, a start of 4 and 4 slots,
            // slots 0 and 1 show entries 4 and 5 and slots 2 and 3 are hidden.
            int itemID = m_curItemID + i;
            if (itemID < itemInfoList.Count)
            {
                m_itemUIArray[i].gameObject.SetActive(true);
                m_itemUIArray[i].GetComponent<ItemGoodsUI>().SetGoodsInfo(itemInfoList[itemID]);
            }
            else
            {
                m_itemUIArray[i].gameObject.SetActive(false);
            }

        }
    }
    

    public override void ButtonClick(string btnName, GameObject gameObject)
    {
        switch (btnName)
        {
            case "Btn_Receive":
                // The request is sent only when none is pending; AwardCenterUI's Update closes the
                // block layer when the reply arrives.
                if (acManager.receiveState == AwardCenterManager.ReceiveState.eRS_None)
                {
                    GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, string.Empty, 1.0f, 100);
                    acManager.SendRequestReceive((ushort)AwardCenterManager.RequestType.eRT_ReceiveOne, awardID);
                }
                break;
            default:
                break;
        }
    }
    

    void SetAwardTime()
    {
        // awardTime is read as Unix seconds with no time-zone conversion, e.g. 3600 gives hour 1
        // of the first day; only year, month, day and hour are shown, each followed by a tips
        // string.
        System.DateTime serverTime = new System.DateTime(1970, 1, 1);
        serverTime = serverTime.AddSeconds((int)awardTime);
        transform.FindChild("Lb_AwardTime").GetComponent<UILabel>().text =
        UnityHelp.GetTipsStringById(24005)                               
                                 + serverTime.Year
                                + UnityHelp.GetTipsStringById(24006)
                                 + serverTime.Month
                                 + UnityHelp.GetTipsStringById(24007)
                                 + serverTime.Day
                                 + UnityHelp.GetTipsStringById(24008)
                                 + serverTime.Hour
                                 + UnityHelp.GetTipsStringById(24009);
    }
}

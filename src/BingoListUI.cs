/*
 * One row of the bingo reward list. It shows a gift's name and goods, and its claim button sends
 * the row's key to the server. initView must set the key and gift id before Start, whose coroutine
 * reads GiftID; BingoAwardUI calls it right after instantiating the row. BingoAwardUI also drives
 * setBtnstate and setBtnLabel to show whether the reward can be claimed or was already taken.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BingoListUI : UIRootControl {
    Transform tfGrid;
    Transform tfName;
    Transform tfBtn;
    Transform tfBtnLabel;

    GameObject tempItemGoodsUI;

    uint giftid;
    public uint GiftID
    {
        get { return giftid; }
        set { giftid = value;}
    }

    ushort giftkey;
    public ushort GiftKey
    {
        get { return giftkey; }
        set { giftkey = value; }
    }

    void Awake()
    {
        tfGrid = transform.Find("ScrollView/Grid");

        tfName = transform.Find("Sp_BG/name");
        tfBtn = transform.Find("Btn_Receive");
        tfBtnLabel = tfBtn.Find("Label");


        
       
    }

	// Use this for initialization
    void Start()
    {
        StartCoroutine(LoadAwardListUI());
    }
	// Update is called once per frame
	void Update () {
	
	}

    public void initView(ushort key, uint id)
    {
        GiftKey = key;
        GiftID = id;
    }

    IEnumerator LoadAwardListUI()
    {
        // The goods cell prefab is loaded from its bundle only when it is not already cached.
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
        {
            //加载物品界面
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d"));
        }
        tempItemGoodsUI = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI");

     

        Gift_reward_info gift = StandardDataScript.GetInstance().GetGiftRewardById(GiftID);

        tfName.GetComponent<UILabel>().text = gift.gift_name;

        //礼包物品表
        List<PromptGoodsInfoStruct> itemInfoList = StandardDataScript.GetInstance().GetGiftGoodsListByGiftId(GiftID);
        for (int i = 0; i < itemInfoList.Count; i++)
        {
            Transform goodsItem = Instantiate(tempItemGoodsUI.transform) as Transform;
            // Each cell starts at the grid origin; the grid lays them out once repositionNow is
            // handled.
            goodsItem.parent = tfGrid;

            goodsItem.gameObject.SetActive(true);

            goodsItem.localPosition = Vector3.zero;
            goodsItem.localRotation = Quaternion.Euler(Vector3.zero);
            goodsItem.localScale = Vector3.one;

            // Cells open details on tap, with the detail window parented to this row's UI root.
            goodsItem.GetComponent<ItemGoodsUI>().SetGoodsInfo(itemInfoList[i], true, NGUITools.GetRoot(gameObject).transform);
        }
        tfGrid.GetComponent<UIGrid>().repositionNow = true;
    }
    public override void ButtonClick(string name, GameObject gameObject)
    {
        switch (name)
        {
            case "Btn_Receive":
                // Sends the row's bingo count key, not the gift id, as the reward to claim.
                sendReward(GiftKey);
                break;
            default:
                break;
        }
    }

    void sendReward(ushort id = 100)
    {
        if (id < 0)
        {
            return;
        }


        byte[] bytesBuffer = new byte[2];
        Int32 index = 0;
        // The two-byte payload is the key in platform byte order, sent on the same opcode the
        // receive-all button uses.
        BitConverter.GetBytes(id).CopyTo(bytesBuffer, index);
        index += sizeof(ushort);


        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_BINGO_REWARD_P, bytesBuffer);
    }

    public void setBtnstate(bool bl)
    {
        // The collider is toggled along with the sprite, so a disabled button also stops receiving
        // clicks.
        tfBtn.GetComponent<BoxCollider>().enabled = bl;

        if (bl)
        {
            tfBtn.GetComponent<UISprite>().spriteName = "btn_Normal_02";
        }
        else
        {
            tfBtn.GetComponent<UISprite>().spriteName = "btn_disable";
        }
    }

    public void setBtnLabel(bool bl)
    {
        if (bl)
        {
            tfBtnLabel.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(62);
        }
        else
        {
            tfBtnLabel.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12030);
        }
    }

}

/*
 * Shows a gift pack's rewards as a grid of goods icons. Show takes a boxed uint pack id, finds the
 * container and button, and sets the header. A coroutine then loads the goods prefab, retitles the
 * header with the pack name and offers six reward slots to AddItem, which shares the index counter
 * with it. With more than three icons, the backgrounds are enlarged for a second row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GiftPackDetailInfoUI : UIRootControl {
	GameObject itemPrefab;
	Transform goodsContainer;
	Transform buyBtn;
	private uint giftPackId;
	/// <summary>
	/// Number of icons placed so far. AddItem uses it for grid positions and CreateItems for the
	/// size check; CreateItems resets it to 0.
	/// </summary>
	int index;

	public void Show(System.Object param = null)
	{
		UnityHelp.PlayWindowScaleInAniamtion(gameObject);
		InitUI();
		InitLabel();
		// The unboxing needs param to be a boxed uint; null or another type throws.
		giftPackId = (uint)param;
		StartCoroutine(CreateItems());
	}

	void InitUI()
	{
		goodsContainer = transform.FindChild("Sp_Goods");
		buyBtn = transform.FindChild("Btn_Buy");
	}

	public void InitLabel()
	{
		transform.FindChild("HeadBg/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(27006);
	}

	public void Hide()
	{
		UnityHelp.PlayWindowScaleOutAnimation(gameObject);
	}

	IEnumerator CreateItems()
	{
		if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
		{
			yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d", false));
		}
		index = 0;
		Gift_reward_info giftInfo = StandardDataScript.GetInstance().GetGiftRewardById(giftPackId);
		transform.FindChild("HeadBg/Label").GetComponent<UILabel>().text = UnityHelp.COLORString_Quality_5 + giftInfo.gift_name + "[-]";
		itemPrefab = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI");
		AddItem(giftInfo.reward_item1_type, giftInfo.reward_item1_id, (int)giftInfo.reward_item1_num);
		AddItem(giftInfo.reward_item2_type, giftInfo.reward_item2_id, (int)giftInfo.reward_item2_num);
		AddItem(giftInfo.reward_item3_type, giftInfo.reward_item3_id, (int)giftInfo.reward_item3_num);
		AddItem(giftInfo.reward_item4_type, giftInfo.reward_item4_id, (int)giftInfo.reward_item4_num);
		AddItem(giftInfo.reward_item5_type, giftInfo.reward_item5_id, (int)giftInfo.reward_item5_num);
		AddItem(giftInfo.reward_item6_type, giftInfo.reward_item6_id, (int)giftInfo.reward_item6_num);
		// More than three icons means the second row is in use.
		if(index > 3)
		{
			Transform promptBg = transform.FindChild("PromptBoxBg");
			promptBg.GetComponent<UISprite>().height = 380;
			promptBg.GetComponent<BoxCollider>().center = new Vector3(0f,-219f,0f);
			promptBg.GetComponent<BoxCollider>().size = new Vector3(558f,306f,1f);
			transform.FindChild("Bg_Goods").GetComponent<UISprite>().height = 280;
		}
	}

	/// <summary>
	/// Slots with item_type 0 are skipped without advancing index, so filled slots pack without
	/// gaps. Icons go three per row at x -150, 0 and 150, each row 125 lower: index 4 lands at (0,
	/// -115).
	/// </summary>
	private void AddItem(int item_type,uint item_id,int item_num)
	{
		if(item_type != 0){
			Transform item = Instantiate(itemPrefab.transform) as Transform;
			item.parent = goodsContainer;
			item.localPosition = new Vector3(150 * (index %3) - 150,10 - 125 * (index / 3),0);
			item.localScale = Vector3.one;
			item.GetComponent<BoxCollider>().size = new Vector3(80,80,1);
			index ++;
			PromptGoodsInfoStruct goods_info = new PromptGoodsInfoStruct();
			goods_info.goods_type = item_type;
			goods_info.goods_id = item_id;
			goods_info.goods_num = item_num;
			item.gameObject.SetActive(true);
            item.GetComponent<ItemGoodsUI>().SetGoodsInfo(goods_info, true,null,true);
		}
	}

	public override void ButtonClick (string btnName)
	{
		base.ButtonClick (btnName);
		switch(btnName)
		{
		// Both the mask and the close button close the window.
		case "Mask":
		case "Btn_Close":
			Hide();
			break;
		}
	}
}

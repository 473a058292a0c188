/*
 * Shows a ranking panel for the current selection event. Show activates the object, and InitUI
 * fills the fixed labels, looks up the event's player info and starts the coroutines that build
 * the preview card and the reward list. Show then opens a block layer and requests ranking data.
 * Update polls SelectionDataManager's flag; once it is set, it closes the block layer, fills in
 * the player's own rank and builds up to 21 rank rows. ButtonClick either hides and destroys the
 * panel or opens the featured player's detail UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using Games.GlobeDefine;
using DataCenter;

public class SelectionRankUI : UIRootControl
{
	/// <summary>
	/// Set in InitUI from the _SceneManager object. It is later used for the card info, the block
	/// layer and opening the detail UI, so InitUI must run before any of those.
	/// </summary>
	private DataManager commonDataManager = null;
	
	/// <summary>
	/// The coroutines and ButtonClick read this, so they depend on Show having run InitUI first.
	/// </summary>
	private SelectPlayer_Info curActivitySelectionInfo = null;
	/// <summary>
	/// Hidden template row; UpdateRankItems clones it once per rank.
	/// </summary>
	Transform rankItem_prefab = null;
	
	void InitUI()
	{
		commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();

		rankItem_prefab = transform.FindChild("Sp_RightTop/SelectionRankItem");

		transform.FindChild("BG/Title").GetComponent<UILabel>().text = UnityHelp.COLORString_WHITE + UnityHelp.GetTipsStringById(2051) + "[-]";

		transform.FindChild("Sp_MyInfo/Label_MyRank").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2052);
		transform.FindChild("Sp_MyInfo/Label_MyTimes").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2054);

		transform.FindChild("Sp_Left/Btn_Preview/Label").GetComponent<UILabel>().text = UnityHelp.COLORString_BLACK + UnityHelp.GetTipsStringById(2055) + "[-]";

		transform.FindChild("Sp_RightTop/Title/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2056);

		// Resolves the event in two steps: the rank info for the current activity ID supplies the
		// select_id, and that select_id is used to fetch the player info.
		Select_Rank_Info selectRankInfo = StandardDataScript.GetInstance().GetSelectRankInfoBySelectId(SelectionDataManager.GetInstance().curActivitySelectionID);
		curActivitySelectionInfo = StandardDataScript.GetInstance().GetSelectPlayerInfoBySelectId(selectRankInfo.select_id);

		StartCoroutine(SetLeftPreviewCard());
		StartCoroutine(SetRightBottomRewardInfo());
	}

	IEnumerator SetLeftPreviewCard()
	{
		// Loads the bundle only when the asset is missing, and waits for the load before
		// instantiating.
		if (!AssetsManager.GetInstance().IsExistUIObjectAsset("SelectCard")) {
			yield return StartCoroutine(AssetsManager.LoadAssetBundle("SelectCard", "sceneUI/MainUI/SelectCard.unity3d", false));
		}

		GameObject CardPrefab = AssetsManager.GetInstance().GetUIObject("SelectCard", "");
		GameObject card = Instantiate(CardPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		card.transform.parent = transform.FindChild("Sp_Left");
		card.transform.localScale = Vector3.one * 0.7f;
		card.transform.localPosition = new Vector3(0f, 60f, 0f);
		// Naming the card SelectCard lines up with the SelectCard case in ButtonClick, which opens
		// the player detail UI.
		card.transform.name = "SelectCard";
		card.transform.GetComponent<UISprite>().depth = 2;

		// The card shows the event's featured player image; the coroutine runs after InitUI has
		// set curActivitySelectionInfo.
		commonDataManager.SetCardInfoByModelId(card.transform, curActivitySelectionInfo.select_player_img_id, 1, 0);

		UIButtonControl btnControlScript = card.AddComponent<UIButtonControl>();
		btnControlScript.uiRootControl = this;
		btnControlScript.bSendObject = false;

		// The card's tweens are disabled so that it keeps the scale and position set above.
		card.GetComponent<TweenAlpha>().enabled = false;
		card.GetComponent<TweenScale>().enabled = false;
		card.GetComponent<TweenPosition>().enabled = false;
	}

	IEnumerator SetRightBottomRewardInfo()
	{
		List<Select_Rank_Info> selectRankInfoList = StandardDataScript.GetInstance().GetSelectRankInfoList();
		string resultRewardString = "";
		string wordPaiming = UnityHelp.GetTipsStringById(18007);
		string wordKeHuoDe = UnityHelp.GetTipsStringById(2045);
		int lineCount = 0;

		// Only rows for this event contribute. Each one adds a single line with its rank text and
		// the name of its reward gift.
		foreach (Select_Rank_Info info in selectRankInfoList) {
			if (info.select_id == curActivitySelectionInfo.select_id) {
				Gift_reward_info giftRewardInfo = StandardDataScript.GetInstance().GetGiftRewardById(info.reward_gift_id);
				// The [rrggbb] tags colour text in NGUI labels and [-] closes them, so labels and
				// values alternate between two colours.
				resultRewardString += "[978573]" + wordPaiming + "[-]  [695a43]" + info.rank_details + "[-]  [978573]" + wordKeHuoDe + "[-] [695a43]" + giftRewardInfo.gift_name + "[-]\n";
				lineCount++;
			}
		}

		UILabel rewardLabel = transform.FindChild("Sp_RightBottom/Scroll View/Label_Reward").GetComponent<UILabel>();
		// Line count and collider use the count of the event's rows, at 22 units per line: 5 rows
		// give a 110-high collider centred at -55.
		rewardLabel.maxLineCount = lineCount;
		rewardLabel.text = resultRewardString;
		rewardLabel.GetComponent<BoxCollider>().center = new Vector3(287f, lineCount * -11, 0f);
		rewardLabel.GetComponent<BoxCollider>().size = new Vector3(574f, lineCount * 22, 0f);

		yield return null;
	}

	public void Show(object param = null)
	{
		gameObject.SetActive(true);

		InitUI();

		// The block layer stays open until Update sees that the ranking response has arrived.
		commonDataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, "", 1f, 100);

		SelectionDataManager.GetInstance().RequestLimitSelectInfo();
	}

	public void Hide()
	{
		gameObject.SetActive(false);

		//卸载在排行榜界面请求回来的资源
		AssetsManager.GetInstance ().UnloadUIAtlasbyUIName ("RankingListUIAtlas");
		//卸载UI资源
		Destroy (gameObject);
	}

	void Update()
	{
		if (SelectionDataManager.GetInstance().bGetLimitSelectInfo) {
			// Clearing the flag straight away means each response is handled in only one frame.
			SelectionDataManager.GetInstance().bGetLimitSelectInfo = false;

			commonDataManager.CloseBlocklayer();

			StartCoroutine(UpdateMyRankInfo());

			// Rank rows are built only when at least one list came back; the player's own info is
			// always refreshed.
			if (SelectionDataManager.GetInstance().m_serverLimitSelectInfoList.Count > 0) {
				StartCoroutine(UpdateRankItems());
			}
		}
	}

	IEnumerator UpdateRankItems()
	{
		int selectActivityNum = SelectionDataManager.GetInstance().m_serverLimitSelectInfoList.Count;
		// Only the first list is shown; selectActivityNum is not read after this.
		List<GC_LIMIT_SELECT_INFO> oneActivitySelectRankInfoList = SelectionDataManager.GetInstance().m_serverLimitSelectInfoList[0];

		int length = oneActivitySelectRankInfoList.Count;
		// Caps the rows at 21, so a list of 30 entries builds 21 rows.
		if (length > 21) {
			length = 21;
		}

		for (int i = 0; i < length; i++) {
			Transform rankItem = Instantiate(rankItem_prefab) as Transform;
			rankItem.gameObject.SetActive(true);
			SetRankItemInfoByRankOrder(rankItem, i);
		}

		transform.FindChild("Sp_RightTop/ProgressBar").GetComponent<UIProgressBar>().value = 0f;

		yield return null;
	}

	void SetRankItemInfoByRankOrder(Transform rankItem, int order)
	{
		GC_LIMIT_SELECT_INFO rankInfo = SelectionDataManager.GetInstance().m_serverLimitSelectInfoList[0][order];

		// The first place is parented outside the grid at a fixed spot, with wings, a gold frame
		// and the rank_1 sprite. Places two and three go into the grid with their own frame
		// colours and sprites.
		if (order == 0) {
			rankItem.parent = transform.FindChild("Sp_RightTop");
			rankItem.localScale = Vector3.one;
			rankItem.localPosition = new Vector3(0f, 92.9f, 0f);
			rankItem.FindChild("bg_leftWing").gameObject.SetActive(true);
			rankItem.FindChild("bg_rightWing").gameObject.SetActive(true);
			rankItem.FindChild("freamwork").GetComponent<UISprite>().color = new Color(1f, 0.847f, 0f);
			AssetsManager.GetInstance().SetUIAtlas(rankItem.FindChild("rankNum").GetComponent<UISprite>(), "RankingListUIAtlas", "rank_1", false);
		} else if (order == 1) {
			rankItem.parent = transform.FindChild("Sp_RightTop/Scroll View/Grid");
			rankItem.localScale = Vector3.one;
			rankItem.FindChild("freamwork").GetComponent<UISprite>().color = new Color(0.87f, 0.87f, 0.87f);
			AssetsManager.GetInstance().SetUIAtlas(rankItem.FindChild("rankNum").GetComponent<UISprite>(), "RankingListUIAtlas", "rank_2", false);
		} else if (order == 2) {
			rankItem.parent = transform.FindChild("Sp_RightTop/Scroll View/Grid");
			rankItem.localScale = Vector3.one;
			rankItem.FindChild("freamwork").GetComponent<UISprite>().color = new Color(0.976f, 0.537f, 0.02f);
			AssetsManager.GetInstance().SetUIAtlas(rankItem.FindChild("rankNum").GetComponent<UISprite>(), "RankingListUIAtlas", "rank_3", false);
		} else {
			rankItem.parent = transform.FindChild("Sp_RightTop/Scroll View/Grid");
			rankItem.localScale = Vector3.one;
			// For rank four onward the frame's atlas is cleared and the rank is drawn as digit
			// sprites.
			rankItem.FindChild("freamwork").GetComponent<UISprite>().atlas = null;
			AssetsManager.GetInstance().SetUIAtlas(rankItem.FindChild("rankNum").GetComponent<UISprite>(), "RankingListUIAtlas", "rank", true);

			int offsetX = 0;
			// Ranks shown with two digits are shifted left: order 8 displays 9 with offset 0, and
			// order 9 displays 10 with offset -6.
			if (order < 9) {
				offsetX = 0;
			} else {
				offsetX = -6;
			}
			UnityHelp.CreateNumSpriteByValue(rankItem.FindChild("rankNum"), "NAtlas", "rank_", order + 1, "N_", 22, 22, 9, offsetX, 14f, 0f, 0f, 1);
		}

		rankItem.FindChild("Label_name").GetComponent<UILabel>().text = rankInfo.name;
		rankItem.FindChild("Label_num").GetComponent<UILabel>().text = rankInfo.total_select_times + UnityHelp.GetTipsStringById(2060);

		// The grid is re-laid out after every row so that new rows take their places.
		transform.FindChild("Sp_RightTop/Scroll View/Grid").GetComponent<UIGrid>().Reposition();
	}

	IEnumerator UpdateMyRankInfo()
	{
		int order = 0;
		uint myTimes = 0;

		if (SelectionDataManager.GetInstance().m_serverLimitSelectInfoList.Count > 0) {
			List<GC_LIMIT_SELECT_INFO> oneActivitySelectRankInfoList = SelectionDataManager.GetInstance().m_serverLimitSelectInfoList[0];
			for (int i = 0; i < oneActivitySelectRankInfoList.Count; i++) {
				// The player's place is the 1-based index of the entry whose team_guid equals the
				// current team ID. If several entries match, the last one wins; 0 means the team
				// is not listed.
				if ((long)oneActivitySelectRankInfoList[i].team_guid == RoleManager.getInstance().GetCurTeamID()) {
					order = i + 1;
				}
			}
			// Without a list, myTimes stays 0 and the times label shows 0.
			myTimes = SelectionDataManager.GetInstance().mySelectTotalTimes[0];
		}

		// When the player is not on the list, tip 2053 is shown in place of a number.
		if (order == 0) {
			transform.FindChild("Sp_MyInfo/Value_MyRank").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2053);
			transform.FindChild("Sp_MyInfo/Value_MyTimes").GetComponent<UILabel>().text = myTimes + UnityHelp.GetTipsStringById(2060);
		} else {
			transform.FindChild("Sp_MyInfo/Value_MyRank").GetComponent<UILabel>().text = order.ToString();
			transform.FindChild("Sp_MyInfo/Value_MyTimes").GetComponent<UILabel>().text = myTimes + UnityHelp.GetTipsStringById(2060);
		}

		yield return null;
	}

	public override void ButtonClick(string btnName)
	{
		base.ButtonClick(btnName);

		switch (btnName) {
		case "Btn_Close":
		case "Mask":
			Hide();
			break;
		case "SelectCard":
		// Both the preview card and its button open details for the event's featured player.
		case "Btn_Preview":
			PlayerInfo playerInfo = RoleManager.getInstance().GetPlayerBaseDataByModleId(curActivitySelectionInfo.select_player_img_id);
			commonDataManager.OpenFunctionUI("PlayerDetailInfoUI", playerInfo, null, null, null, null);
			break;
		}
	}
}

/*
 * Drives a knockout bracket screen for a cup event: it fills the team slots, lights bracket lines
 * for the teams listed for each round, moves a marker to the local player's match, and sets the
 * round title and buttons. All data comes from the WinterCupDataMgr singleton. Update polls flags
 * that the manager raises, refreshes the matching parts and clears each flag, so each change is
 * drawn once. Buttons send requests to the manager or open prompt boxes, and confirmed prompts
 * return through PromptBoxResponse. Init, run from Awake, must cache the transforms before any
 * other method uses them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class WinterGoldenCupUI : UIRootControl
{
    private DataManager commonDataManager;

	private Transform teamInfo;
	private Transform shineLine;
	private Transform tipsPoint;

	private Transform ticketLb;
	private Transform title;
	private Transform TopTeam;

	// use for challenge
	private WinterCupDataMgr winterCupMgr;
	private MainBuyManager mainBuyMgr;
	private RoleManager roleMgr;

	private Transform btn_challenge;
	private Transform btn_reset;
	private Transform btn_fly;

    private Transform competition;
    private Transform challengenum;
    private Transform flynum;


	/// <summary>
	/// Set when a reset is confirmed; the next INI refresh then also clears the lines, the marker,
	/// the winner and the round title.
	/// </summary>
	private bool isReset;



	void Init()
	{
		roleMgr = RoleManager.getInstance();
		winterCupMgr = WinterCupDataMgr.GetInstance();
		mainBuyMgr = MainBuyManager.GetInstance();

        competition = transform.Find("competition");
		teamInfo = competition.Find("team_info");
		TopTeam = teamInfo.Find("top_tem");

		shineLine = competition.Find("com/line");
		tipsPoint = competition.Find("com/tips");

        ticketLb = transform.Find("PayUI_Ticket/Text_Box/Label");
		title = transform.Find("title");
		btn_challenge = transform.Find ("btn_challenge");
		btn_reset = transform.Find("btn_reset");
		btn_fly = transform.Find("btn_fly");
        challengenum = btn_challenge.Find("icon_cost/num");
        flynum = btn_fly.Find("icon_cost/num");
		btn_fly.Find("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2354);
		btn_reset.Find("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(1001);
		btn_challenge.Find("Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2260);
		transform.Find("btn_integral/Sprite/Label").GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2355);

        // Fixed cost labels that match the counts ButtonClick checks: one for a challenge, four
        // for a fly.
        challengenum.GetComponent<UILabel>().text = "1";
        flynum.GetComponent<UILabel>().text = "4";
	}

    //显示数据
    public void ticketInfo()
    {
        // Shows WGCNUM, the same count that the challenge and fly buttons are checked against.
        ticketLb.GetComponent<UILabel>().text = roleMgr.WGCNUM.ToString();
    }

	void titleInfo()
	{
		List<gold_cup_team_info> teamInfoList = winterCupMgr.getWinterCupTeamInfo();
		// While the team list is empty or the rival index is negative, nothing is written, so the
		// labels keep their previous text.
		if(teamInfoList.Count == 0)
		{
			return;
		}
		gold_cup_team_info rival = winterCupMgr.getRivalIndex();
		if(rival.index < 0)
		{
			return;
		}
		gold_cup_team_info self = winterCupMgr.getTeamInfoByID((ulong)roleMgr.m_userInfo.characterGuid);
		Transform nameLeft = title.Find("sp_left/lb_name");
		Transform nameRight = title.Find("sp_right/lb_name");
		nameLeft.GetComponent<UILabel>().text = self.name;
		nameRight.GetComponent<UILabel>().text = rival.name;
		Transform lvLeft = title.Find("sp_lv/sp_lv1/Label");
		lvLeft.GetComponent<UILabel>().text = self.lv.ToString();
		Transform lvRight = title.Find("sp_lv/sp_lv2/Label");
		lvRight.GetComponent<UILabel>().text = rival.lv.ToString();
	}

	void setButtonState()
	{
		// When NewOrEndRace is true, the challenge button is swapped for reset, and the fly button
		// loses its collider and is greyed to 80/255, so it cannot be clicked.
		if (winterCupMgr.NewOrEndRace())
		{
			btn_challenge.gameObject.SetActive (false);
			btn_reset.gameObject.SetActive (true);
			btn_fly.GetComponent<BoxCollider> ().enabled = false;
			btn_fly.GetComponent<UISprite>().color = new Color(80/255.0f, 80/255.0f, 80/255.0f);
		} else {
			btn_challenge.gameObject.SetActive (true);
			btn_reset.gameObject.SetActive (false);
			btn_fly.GetComponent<BoxCollider> ().enabled = true;
			btn_fly.GetComponent<UISprite>().color = Color.white;
		}
	}

	void setTeamInfo()
	{
		List<gold_cup_team_info> teamInfoList = winterCupMgr.getWinterCupTeamInfo();
		if(teamInfoList.Count == 0)
		{
			return;
		}
		for(int i = 0; i < teamInfoList.Count; ++i)
		{
			// Teams 0-7 fill left_team and 8-15 fill right_team: index 3 goes to left_team/team_4
			// and index 10 to right_team/team_3.
			int num = i / 8;
			string name = null;
			if( num == 0)
			{
				name = string.Format("left_team/team_{0}", i+1);
			}
			else
			{
				name = string.Format("right_team/team_{0}", i%8+1);
			}
			
			gold_cup_team_info value = teamInfoList[i];

			Transform oneTf = teamInfo.Find(name);
			setOneTeamInfo(oneTf, value);
		}

	}

	void setOneTeamInfo(Transform tf, gold_cup_team_info tmp)
	{
		tf.Find("lb_name").GetComponent<UILabel>().text = tmp.name;
		tf.Find("sp_lvl/lb_lvl").GetComponent<UILabel>().text = tmp.lv.ToString();

		// Slot colour is green for the local player, blue for the current rival and red for any
		// other team.
		gold_cup_team_info rival = winterCupMgr.getRivalIndex();
		if((long)tmp.playerguid != roleMgr.m_userInfo.characterGuid)
		{
			if(tmp.playerguid == rival.playerguid)
			{
				tf.Find("bg/bgcolor").GetComponent<UISprite>().spriteName = "vsbar_blue";
			}
			else
			{
				tf.Find("bg/bgcolor").GetComponent<UISprite>().spriteName = "vsbar_red";
			}
		}
		else
		{
			tf.Find("bg/bgcolor").GetComponent<UISprite>().spriteName = "vsbar_green";
		}

	}

    //载入调用的方法
    void Awake()
    {
		// Init has to run first because the scale-in animations and every later call use the
		// cached transforms.
		Init();

        UnityHelp.PlayWindowScaleInAniamtion(competition.gameObject, null, null, UnityHelp.GetFitScreenScale());
        UnityHelp.PlayWindowScaleInAniamtion(title.gameObject, null, null, UnityHelp.GetFitScreenScale());
    }

    void Start()
    {
		ticketInfo();
		setButtonState();
		setTeamInfo();
		titleInfo();
		// Round 0 sets the first-round title, and each setShineLine call that finds the local
		// player overwrites it. After rounds 8, 4, 2 and 1 run in this order, the title shows the
		// latest round that lists the player.
		setComTitleInfo(0);
		setShineLine(8);
		setShineLine(4);
		setShineLine(2);
		setShineLine(1);
    }

    //刷新数据
    void Update()
    {
        // INI triggers a full refresh; after a confirmed reset it also wipes the bracket back to
        // round one.
        if (winterCupMgr.INI)
        {
			winterCupMgr.INI = false;
			ticketInfo();
			setButtonState();
			setTeamInfo();
			titleInfo();

			if(isReset)
			{
				isReset = false;
				resetAllLine();
				resetAllTipsPoint();
				setWinnerInfo(false, null);
				setComTitleInfo(0);
			}
        }
        // 255 means no new round result; otherwise ITYPE is a round type as used by setShineLine,
        // whose lines and title are updated before the value is set back to 255.
        if (winterCupMgr.ITYPE != 255)
        {
            //判断胜利 显示下一关信息以及改变按钮状态
			titleInfo();
			setTeamInfo();
			setShineLine(winterCupMgr.ITYPE);
			setComTitleInfo(winterCupMgr.ITYPE);
			ticketInfo();
            winterCupMgr.ITYPE = 255;
        }
        if (winterCupMgr.ISOUT != 0)
        {
			winterCupMgr.ISOUT = 0;
			titleInfo();
			setTeamInfo();
			ticketInfo();
			setButtonState();
        }
		if (winterCupMgr.getRequestChallenge)
        {
			// The challenge request has been answered, so the screen leaves for the battle scene.
			// commonDataManager is assigned only by the challenge button, which opened the block
			// layer that is closed here.
			winterCupMgr.getRequestChallenge = false;         
			EnterPVEScene(MainSceneUI.WinterGoldenCupUI);
			commonDataManager.CloseBlocklayer();
        }
		if(winterCupMgr.IRW)
		{
			winterCupMgr.IRW = false;
			showAward();
		}
    }

	/// <summary>
	/// Hides only the first active marker it finds and rewinds its fade, so the fade plays again
	/// when the marker is shown.
	/// </summary>
	public void resetAllTipsPoint()
	{
		foreach (Transform child in tipsPoint)
		{ 
			if(child.gameObject.activeSelf)
			{
				child.GetComponent<TweenAlpha>().enabled = true;
				child.GetComponent<TweenAlpha>().ResetToBeginning();
				child.gameObject.SetActive(false);
				return;
			}
		}
	}

	/// <summary>
	/// Hides every line under left and right race1 to race3 and both centre lines, rewinding each
	/// TweenAlpha so the fade replays when setShineLine shows it again.
	/// </summary>
	public void resetAllLine()
	{
		Transform left1 = shineLine.FindChild("left/race1");
		foreach (Transform child in left1)
		{
			child.GetComponent<TweenAlpha>().enabled = true;
			child.GetComponent<TweenAlpha>().ResetToBeginning();
			child.gameObject.SetActive(false);
		}
		Transform left2 = shineLine.FindChild("left/race2");
		foreach (Transform child in left2)
		{
			child.GetComponent<TweenAlpha>().enabled = true;
			child.GetComponent<TweenAlpha>().ResetToBeginning();
			child.gameObject.SetActive(false);
		}
		
		Transform left3 = shineLine.FindChild("left/race3");
		foreach (Transform child in left3)
		{
			child.GetComponent<TweenAlpha>().enabled = true;
			child.GetComponent<TweenAlpha>().ResetToBeginning();
			child.gameObject.SetActive(false);
		}

		Transform right1 = shineLine.FindChild("right/race1");
		foreach (Transform child in right1)
		{
			child.GetComponent<TweenAlpha>().enabled = true;
			child.GetComponent<TweenAlpha>().ResetToBeginning();
			child.gameObject.SetActive(false);
		}
		Transform right2 = shineLine.FindChild("right/race2");
		foreach (Transform child in right2)
		{
			child.GetComponent<TweenAlpha>().enabled = true;
			child.GetComponent<TweenAlpha>().ResetToBeginning();
			child.gameObject.SetActive(false);
		}
		
		Transform right3 = shineLine.FindChild("right/race3");
		foreach (Transform child in right3)
		{
			child.GetComponent<TweenAlpha>().enabled = true;
			child.GetComponent<TweenAlpha>().ResetToBeginning();
			child.gameObject.SetActive(false);
		}

		Transform center1 = shineLine.FindChild("center/left");
		center1.GetComponent<TweenAlpha>().enabled = true;
		center1.GetComponent<TweenAlpha>().ResetToBeginning();
		center1.gameObject.SetActive(false);
		Transform center2 = shineLine.FindChild("center/right");
		center2.GetComponent<TweenAlpha>().enabled = true;
		center2.GetComponent<TweenAlpha>().ResetToBeginning();
		center2.gameObject.SetActive(false);
	}

    //显示..
    public void Show(object param = null)
    {
        UIPageManager.GetInstance().HideUiPages();
		// Hide is subscribed to the page manager's hide event, so a global hide closes this page;
		// Hide unsubscribes before Destroy so the event keeps no reference to the destroyed
		// object.
		UIPageManager.GetInstance().OnUIPageHide += this.Hide;
        gameObject.SetActive(true);
    }

    //隐藏..
    public void Hide()
    {
        gameObject.SetActive(false);
		UIPageManager.GetInstance().OnUIPageHide -= this.Hide;
		Destroy(gameObject);
    }

	//显示线
	void setShineLine(UInt16 type)//show line pic
	{
		// Makes two passes over the guids listed for round type 8, 4, 2 or 1: the first moves the
		// marker and the title for the local player, and the second lights a line for each listed
		// team.
		List<UInt64> infos = winterCupMgr.getRaceInfoByType(type);
		foreach(UInt64 index in infos)//show tips
		{
			gold_cup_team_info tmp = winterCupMgr.getTeamInfoByID(index);
			if((long)tmp.playerguid == roleMgr.m_userInfo.characterGuid)
			{
				resetAllTipsPoint();
				setComTitleInfo(type);
				string strTemp = null;
				if(type == 8)
				{//32 challenge 16
					if(tmp.index < 8)
					{
						// Example: index 5 gives l_tips3 and index 12 gives r_tips3, one marker
						// for each pair of slots.
						strTemp = string.Format("l_tips{0}", tmp.index/2 + 1);
					}
					else
					{
						strTemp = string.Format("r_tips{0}", tmp.index/2 - 3);
					}
				}
				else if(type == 4)
				{//16 challenge 8
					int num = tmp.index / 2;
					if(num < 4)
					{
						// Here the digit is appended after a 1: index 2 gives l_tips11 and index 9
						// gives r_tips11.
						strTemp = string.Format("l_tips1{0}", tmp.index/4 + 1);
					}
					else
					{
						strTemp = string.Format("r_tips1{0}", tmp.index/4 - 1);
					}
				}
				else if(type == 2)
				{//8 challenge 4
					// Indexes 0-7 give center1 and 8-15 give center2; round type 1 sets no marker.
					strTemp = string.Format("center{0}", tmp.index/8 + 1);
				}

				if(strTemp != null)
				{
					tipsPoint.Find(strTemp).gameObject.SetActive(true);
				}
			}
		}

		foreach(UInt64 index in infos)//show line pic
		{
			gold_cup_team_info tmp = winterCupMgr.getTeamInfoByID(index);
			string lineName = null;
			if(type == 8)
			{
				//32 challenge 16
				if(tmp.index < 8)
				{
					// Example: index 5 lights left/race1/6 and index 12 lights right/race1/5.
					lineName = string.Format("left/race1/{0}", tmp.index + 1);
				}
				else
				{
					lineName = string.Format("right/race1/{0}", tmp.index - 7);
				}
			}
			else if(type == 4)
			{
				//16 challenge 8
				int num = tmp.index / 2;
				if(num < 4)
				{
					// Index 9 gives num 4 and lights right/race2/1; index 2 gives num 1 and lights
					// left/race2/2.
					lineName = string.Format("left/race2/{0}", num + 1);
				}
				else
				{
					lineName = string.Format("right/race2/{0}", num - 3);
				}
			}
			else if(type == 2)
			{
				//8 challenge 4
				int num = tmp.index / 4;
				if(num < 2)
				{
					// Index 3 gives num 0 and lights left/race3/1; index 10 gives num 2 and lights
					// right/race3/1.
					lineName = string.Format("left/race3/{0}", num + 1);
				}
				else
				{
					lineName = string.Format("right/race3/{0}", num - 1);
				}
			}
			else if(type == 1)//winner
			{//4challenge 2
				// In the final, indexes below 8 light center/left and the others light
				// center/right, and the team's name is shown as winner.
				int num = tmp.index / 8;
				if(num < 1)
				{
					lineName = string.Format("center/left");
				}
				else
				{
					lineName = string.Format("center/right");
				}
				setWinnerInfo(true, tmp.name);
			}

			if(lineName != null)
			{
				Debug.Log(lineName + "     " + type);
				shineLine.Find(lineName).gameObject.SetActive(true);
			}
		}



	}

	/// <summary>
	/// true shows the winner icon with the given name; false restores the empty placeholder and
	/// ignores name.
	/// </summary>
	void setWinnerInfo(bool bl, string name)
	{
		if (bl)
		{
			TopTeam.Find("sp_top/sp_none").gameObject.SetActive(false);
			TopTeam.Find("sp_top/sp_icon").gameObject.SetActive(true);
			TopTeam.Find("sp_top/sp_icon/winner_name").GetComponent<UILabel>().text = name;
		} 
		else 
		{
			TopTeam.Find("sp_top/sp_none").gameObject.SetActive(true);
			TopTeam.Find("sp_top/sp_icon").gameObject.SetActive(false);
		}
	}

	void setComTitleInfo(UInt16 type)
	{
		Transform tf_title = title.Find("sp_com/lb_title");
		Transform tf_dis = title.Find("sp_com/lb_dsc");

		string dis = UnityHelp.GetTipsStringById(2339);
		string titleFormat = UnityHelp.GetTipsStringById(2340);

		// Maps the last finished round to the next one: 0 gives round 1 with 16 to 8, 8 gives
		// round 2 with 8 to 4, 4 gives round 3 with 4 to 2, and 2 gives round 4 with 2 to 1. Any
		// other value, including 1 after the final, clears both labels.
		if(type == 0)
		{
			tf_title.GetComponent<UILabel>().text = string.Format(titleFormat, 1);
			tf_dis.GetComponent<UILabel>().text = string.Format(dis, 16, 8);
		}
		else if(type == 8)
		{
			tf_title.GetComponent<UILabel>().text = string.Format(titleFormat, 2);
			tf_dis.GetComponent<UILabel>().text = string.Format(dis, 8, 4);
		}
		else if(type == 4)
		{
			tf_title.GetComponent<UILabel>().text = string.Format(titleFormat, 3);
			tf_dis.GetComponent<UILabel>().text = string.Format(dis, 4, 2);	
		}
		else if(type == 2)
		{
			tf_title.GetComponent<UILabel>().text = string.Format(titleFormat, 4);
			tf_dis.GetComponent<UILabel>().text = string.Format(dis, 2, 1);	
		}
		else
		{
			tf_title.GetComponent<UILabel>().text = string.Empty;
			tf_dis.GetComponent<UILabel>().text = string.Empty;
		}
		
		
	}

    //进入战斗场景
    void EnterPVEScene(MainSceneUI _autoToShowUI = MainSceneUI.NULL_UI)
    {
		// Releases the atlas, stores the screen to reopen and sets PVPScene as the load name, then
		// switches to LoadingSence, which reads that name to load the battle.
		AssetsManager.GetInstance().UnloadUIAtlasbyUIName("WinterGoldenCupAtlas");
        StandardDataScript.GetInstance().AutoToShowUI = _autoToShowUI;
        LoadingSenceName.GetInstance().SetLoadName("PVPScene");
        Application.LoadLevel("LoadingSence");
    }

    //按钮响应..
    public override void ButtonClick(string btnName)
    {
        switch (btnName)
        { 
           
            //button back
            case "btn_back":
				GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("MatchEntranceUI",null,null,null,null,null);
				AssetsManager.GetInstance().UnloadUIAtlasbyUIName("WinterGoldenCupAtlas");
                break;
			case "btn_fly":
				// A fly needs at least four counts; with fewer, an error prompt with tag 0
				// appears, otherwise a confirmation with tag 1 whose answer arrives in
				// PromptBoxResponse.
				if(roleMgr.WGCNUM < 4)
				{
					UnityHelp.ShowPromptBoxByErrorID(this, 0, 2343); //挑战次数不足，不能发动飞天
				}
				else
				{
					UnityHelp.ShowPromptBoxByErrorID(this, 1, 2341);
				}
				break;
			case "btn_challenge":
				if(roleMgr.WGCNUM < 1)
				{
					UnityHelp.ShowPromptBoxByErrorID(this, 0, 2342); //挑战次数不足，不能挑战
				}
				else
				{
					// The block layer stays up until Update sees getRequestChallenge and closes it
					// while leaving the screen.
					commonDataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
					commonDataManager.OpenBlocklayer(NGUITools.GetRoot(this.gameObject).transform, UnityHelp.GetTipsStringById(138), 1, 100);
					winterCupMgr.ChallengeRival();
				}
				break;
			case "btn_integral":
				GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("WGCRankingUI",null,null,null,null,null);
				break;
			case "btn_reset":
				// Reset only asks for confirmation; tag 2 leads to the reset in PromptBoxResponse.
				UnityHelp.ShowPromptBoxByErrorID(this, 2, 2344);
				break;
			case "Btn_Add_diamond":
				//open ticket ui
				GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("WGCTicketUI",transform,null,null,null,null);
				break;
			case "Mask":
                break;
        }
    }

	public override void PromptBoxResponse (short msgTag, PROMPTBOXTAG resultTag)
	{
		// Only confirmations act: tag 1 sends the fly request, and tag 2 sends the reset and marks
		// isReset for the next INI refresh. Tag 0 prompts, such as errors and rewards, get no
		// follow-up.
		switch(resultTag)
		{
			case PROMPTBOXTAG.DETERMINE:
			{
				if(msgTag == 1 )
				{
					//fly
					winterCupMgr.WinRival();
				}
				else if(msgTag == 2)
				{
					//reset
					winterCupMgr.WinterGoldenCupReset();
					isReset = true;
				}
				break;
			}
		}
	}

	void showAward()
	{
		List<PromptGoodsInfoStruct> giftList = new List<PromptGoodsInfoStruct>();

		// Each item of the win record becomes one goods entry, and all entries are shown in a
		// single prompt with tag 0.
		foreach( win_gold_list tmp in winterCupMgr.m_winInfo.ls_item)
		{
			PromptGoodsInfoStruct goodsInfo = new PromptGoodsInfoStruct();
			goodsInfo.goods_id = tmp.ItemId;
			goodsInfo.goods_type = tmp.type;
			goodsInfo.goods_num = tmp.Num;
			
			giftList.Add(goodsInfo);	
		}
		UnityHelp.ShowPromptBoxByGoods(this, 0, giftList);
	}

}

/*
 * Lists the rewards for reaching bingo counts, lets the player claim them, and shows what was
 * received. Awake maps each bingo count to its gift id from the static tables and hooks OnReward
 * to the network manager. Start then loads the row prefab and builds one BingoListUI row per
 * entry. Claim requests go out on CG_BINGO_REWARD_P; OnReward parses the reply into list_reward
 * and raises isRecive, after which Update refreshes the buttons, shows the prompt and updates the
 * count. sendObj, the BingoUI passed to Show, supplies the signed-in list and the claimable count.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BingoAwardUI : UIRootControl {

    Transform sendObj;


    private DataManager _dataManager;
    NetWorkManager _netManager;
    RoleManager _roleMgr;

    Transform TFscroll_view;


    /// <summary>
    /// Set by OnReward and cleared by Update, so one successful reply triggers one refresh on the
    /// following frame.
    /// </summary>
    bool isRecive = false;
    List<ushort> list_reward;

    /// <summary>
    /// Keyed by bingo count, with the matching gift id as the value. Row names and BingoListUI keys
    /// come from these keys.
    /// </summary>
    Dictionary<ushort, uint> dic_bingo;

    Transform awardLabel;
    Transform awardNum;
    Transform BGLabel;
    Transform btnAllLabel;


    void init()
    {
        _netManager = NetWorkManager.GetInstance();

        _dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();

        _roleMgr = RoleManager.getInstance();

        TFscroll_view = transform.Find("Scroll_View");

        awardLabel = transform.Find("AwardNum/Label");
        awardNum = transform.Find("AwardNum/num");
        BGLabel = transform.Find("BG/Label");
        btnAllLabel = transform.Find("Sp_ReceiveAll/Label");

        awardLabel.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2217);
        BGLabel.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(12050);
        btnAllLabel.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(24003);


        // This is a plain assignment, so this window replaces whatever handler the network manager
        // held for bingo reward replies.
        _netManager.OnBingoRewardInfo = OnReward;

        list_reward = new List<ushort>();

        dic_bingo = new Dictionary<ushort, uint>();
        getGiftRewardId();
    }

    void getGiftRewardId()
    {
        List<bingo_reward_info> datas = StandardDataScript.GetInstance().GetBingoRewardList();
        foreach (bingo_reward_info var in datas)
        {
            Gift_reward_info gift = StandardDataScript.GetInstance().GetGiftRewardById(var.gift_id);

            // Add throws if two table entries share a bingo_num, so the counts must be unique.
            dic_bingo.Add(var.bingo_num, gift.gift_id);
        }
    }

    void setAwardNum()
    {
        uint checknum = sendObj.GetComponent<BingoUI>().CheckReward();
        awardNum.GetComponent<UILabel>().text = checknum.ToString();
    }

    void CreateView()
    {
        StartCoroutine(LoadAwardListUI());
    }

    void Awake()
    {
        init();
    }

    // Use this for initialization
    void Start()
    {
        CreateView();
    }

    // Update is called once per frame
    void Update()
    {
        if(isRecive)
        {
            isRecive = false;

            setBtnState();
            showDialog();
            setAwardNum();
        }

    }


    public override void ButtonClick(string btnName, GameObject gameObject)
    {
        switch (btnName)
        {
            case "Sp_ReceiveAll":
                sendReward();
                break;
            case "Sp_CloseBtn":
                Hide();
                break;
            default:
                break;
        }
    }

    void Hide()
    {
        gameObject.SetActive(false);
        Destroy(gameObject);
    }
    public void Show(object param = null)
    {
        // sendObj must be a Transform holding a BingoUI; setAwardNum and setBtnState read it.
        sendObj = param as Transform;
        gameObject.SetActive(true);
    }

    IEnumerator LoadAwardListUI()
    {
        // The bundle is loaded only the first time; later openings reuse the cached UI object.
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("BingoListUI"))
        {
            //加载连签奖品资源文件
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("BingoListUI", "sceneUI/MainUI/BingoListUI.unity3d"));
        }


        GameObject listObj = AssetsManager.GetInstance().GetUIObject("BingoListUI");

        int index = 0;

        foreach (KeyValuePair<ushort, uint> var in dic_bingo)
        {
            Transform listItem = Instantiate(listObj.transform) as Transform;
            listItem.gameObject.SetActive(true);
            // Rows are named by their bingo count so that setBtnState can find them with
            // TFscroll_view.Find.
            listItem.name = var.Key.ToString();
            listItem.parent = TFscroll_view;
            // Stacks rows 165 units apart going downward, so the third row (index 2) sits at y =
            // -330.
            listItem.localPosition = new Vector3(0f, -165 * index, 0f);
            listItem.localScale = Vector3.one;

            listItem.GetComponent<BingoListUI>().initView(var.Key, var.Value);

            index++;
        }
        
        TFscroll_view.GetComponent<UIScrollView>().ResetPosition();
        // Runs only after every row exists, since setBtnState looks each row up by name.
        setBtnState();

        setAwardNum();
    }

    void OnReward(byte[] buffer)
    {
        int index = 0;

        // Reply layout: a 4-byte status, then a 2-byte count, then that many 2-byte reward keys. A
        // nonzero status leaves all state untouched. For example, status 0, count 2 and keys 3 and
        // 7 add 3 and 7 to both lists.
        uint flag = BitConverter.ToUInt32(buffer, index);
        index += 4;

      
        if (0 != flag)
        {
            return;
        }

        // Cleared so the prompt lists only this reply's rewards, while the role's bingo_Reward
        // keeps accumulating.
        list_reward.Clear();

        ushort size = BitConverter.ToUInt16(buffer, index);
        index += 2;

        ushort reward;

        for (int i = 0; i < size; i++)
        {
            reward = BitConverter.ToUInt16(buffer, index);

            list_reward.Add(reward);

            _roleMgr.m_bingoinfo.bingo_Reward.Add(reward);

            index += 2;
        }


        isRecive = true;
    }

    void showDialog()
    {
        List<PromptGoodsInfoStruct> _goodsList = new List<PromptGoodsInfoStruct>();

        foreach (ushort var in list_reward)
        {
            bingo_reward_info bingo = StandardDataScript.GetInstance().GetBingoRewardKey(var);

            List<PromptGoodsInfoStruct> list = StandardDataScript.GetInstance().GetGiftGoodsListByGiftId(bingo.gift_id);
            _goodsList.AddRange(list);
        }

        // A single prompt lists the goods of every gift granted in the last reply, merged into one
        // list.
        UnityHelp.ShowPromptBoxByGoods(this, 0, _goodsList, null, PROMPTBOXTYPE.ONLY_DETERMINE);

    }

    void sendReward(ushort id = 100)
    {
        if (id <0 )
        {
            return;
        }


        byte[] bytesBuffer = new byte[2];
        Int32 index = 0;
        // The two-byte payload is the id in platform byte order; the receive-all button sends the
        // default of 100.
        BitConverter.GetBytes(id).CopyTo(bytesBuffer, index);
        index += sizeof(ushort);
        

        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_BINGO_REWARD_P, bytesBuffer);
    }
    void setBtnState()
    {
        List<bingo_reward_info> rewardList = StandardDataScript.GetInstance().GetBingoRewardList();

        List<int> list_sign = sendObj.GetComponent<BingoUI>().list_Bingo;

        foreach (bingo_reward_info var in rewardList)
        {
            // A row is claimable only when the signed-in list has at least bingo_num entries and
            // the reward has not been taken yet. With 5 entries, a 7-count row stays disabled
            // while an untaken 3-count row is enabled.
            if (var.bingo_num > list_sign.Count || _roleMgr.getBingoRewardByType(var.bingo_num))
            {
                TFscroll_view.Find(var.bingo_num.ToString()).GetComponent<BingoListUI>().setBtnstate(false);
            }
            else
            {
                TFscroll_view.Find(var.bingo_num.ToString()).GetComponent<BingoListUI>().setBtnstate(true);
            }

            // The label shows the taken text whenever the role already has this reward, regardless
            // of the button state.
            if (_roleMgr.getBingoRewardByType(var.bingo_num))
            {
                TFscroll_view.Find(var.bingo_num.ToString()).GetComponent<BingoListUI>().setBtnLabel(true);
            }
            else
            {
                TFscroll_view.Find(var.bingo_num.ToString()).GetComponent<BingoListUI>().setBtnLabel(false);

            }
        }
     

    }
}

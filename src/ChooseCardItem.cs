/*
 * Represents one selectable player card in the training screen. SetCardInfo binds a player id and
 * fills the name, quality and head image, and OnClick toggles the card's selection in the shared
 * PosTrainingMgr. A click is refused with a prompt box while the special position's level is not
 * below the group level. After each accepted toggle the manager records this card as current,
 * recomputes growth experience and level, and has its isClick flag set.
 */
using UnityEngine;

public class ChooseCardItem : MonoBehaviour
{
    PosTrainingMgr m_TrainDataManager;
    bool m_bSelected;
    GameObject m_icon;
    UILabel m_cardName;
    UISprite m_cardImage;
    ulong m_cardId;
    private int m_cardQuality = 0;

    UIRootControl parentUIRootControl;

    /// <summary>
    /// Setting this only changes the flag, not the SelectedBox icon; ResetCardItem changes both.
    /// </summary>
    public bool BSelected
    {
        get { return m_bSelected; }
        set
        {
            m_bSelected = value;
        }
    }


    void Awake()
    {
        Init();
    }

    public void Init()
    {
        m_TrainDataManager = PosTrainingMgr.GetInstance();
        m_bSelected = false;

        m_icon = transform.Find("SelectedBox").gameObject;
        m_cardName = transform.Find("Name").GetComponent<UILabel>();
        m_cardImage = transform.Find("HeadImage").GetComponent<UISprite>();
    }
   

    public void OnClick()
    {
        // Example: special position level 10 with group level 10 blocks the click; the position
        // must be at level 9 or below to pass.
        if (m_TrainDataManager.GetPosInfoByID((byte)m_TrainDataManager.GetSpecialPos()).level >=
            RoleManager.getInstance().GetGroupLv())
        {
            UnityHelp.ShowPromptBoxByErrorID(parentUIRootControl, 1038, 1038, null, null, PROMPTBOXTYPE.ONLY_DETERMINE,-1,-1,
                                     UnityHelp.GetTipsStringById(1024),UnityHelp.GetTipsStringById(119), string.Empty,0);	
            return;
        }

        if (m_bSelected == false)
        {
            m_icon.SetActive(true);
            m_bSelected = true;
            m_TrainDataManager.AddSelectedPlayer(m_cardId);
            // Only selecting, not deselecting, advances the guide.
            GuideDataManager.GetInstance().ClickTriggerNextGuide();
        }
        else
        {
            m_icon.SetActive(false);
            m_bSelected = false;
            m_TrainDataManager.DelSelectedPlayer(m_cardId);
        }

        m_TrainDataManager.m_curSelectCardId = m_cardId;
        m_TrainDataManager.GetGrowExpAndLevel();
        m_TrainDataManager.isClick = true;
    }


    //复位
    public void ResetCardItem()
    {
        m_icon.SetActive(false);
        m_bSelected = false; 
    }

    public void SetCardInfo(ulong cardPlayerId,UIRootControl rootControl)
    {     
        m_cardId = cardPlayerId;
        parentUIRootControl = rootControl;

        // An id of 0 leaves the name, image and quality as they were.
        if (cardPlayerId > 0)
        {
            TeamPlayerInfo team = RoleManager.getInstance().GetTeamPlayerByID(cardPlayerId);
            PlayerInfoBase playerInfoBase = StandardDataScript.GetInstance().GetPlayerBaseInfoByID(team.player.PlayerModelID);
            m_cardQuality = playerInfoBase.quality;
            m_cardName.text = PublicFunction.GetInstance().GetColorNameByQuality(playerInfoBase.player_name, playerInfoBase.quality);
            // The head image loads in a coroutine run on this card, so it stops if the card is
            // disabled or destroyed; a "_SceneManager" object with a DataManager must exist.
            StartCoroutine(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(playerInfoBase.head_img_id, m_cardImage, string.Empty));
        }
    }
    public int GetCardQuality()
    {
        return m_cardQuality;
    }
}

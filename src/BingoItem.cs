/*
 * One tile on the bingo board. When tapped, it checks several conditions on the board's BingoUI
 * and then asks the player to confirm spending bingo marks to light it. The answer arrives in
 * PromptBoxResponse, which sends the light request through the same BingoUI. setBingoID and
 * setSendObj must run before any tap.
 */
using UnityEngine;

public class BingoItem : UIRootControl
{
    Transform sendObj;
    uint Bingo_id;


    private DataManager _dataManager;


    RoleManager _roleMgr;

    Transform label;

    void Awake()
    { 
        _dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>(); 
    
        _roleMgr = RoleManager.getInstance();

        label = transform.Find("shadow_2/label");
    }

    // Use this for initialization
    void Start()
    {
        label.GetComponent<UILabel>().text = UnityHelp.GetTipsStringById(2337);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void ButtonClick(string btnName)
    {

        // Checks the entry at Bingo_id + 1, so id 0 checks entry 1. When the check returns true,
        // error 2219 is shown and nothing else happens.
        if (_roleMgr.getBingoActiveById((int)Bingo_id + 1 ,false))
        {
            UnityHelp.ShowPromptBoxByErrorID(this, 0, 2219, null, null, PROMPTBOXTYPE.ONLY_CLOSE, -1, -1);
            return;
        }

        if (!sendObj.GetComponent<BingoUI>().Duang)
        {
            return;
        }

        if (sendObj.GetComponent<BingoUI>().CheckTime(1))
        {
            return;
        }
        if (sendObj.GetComponent<BingoUI>().CheckControl(1))
        {
            return;
        }

        // The cost is looked up for the next light, one past the current BingoLightNum.
        Overall_time_info bingoTimeInfo = StandardDataScript.GetInstance().GetOverallTimeInfoByTimes(_roleMgr.BingoLightNum+1);
        string NumberChange = bingoTimeInfo.cost_bingo_mark.ToString();
        UnityHelp.ShowPromptBoxByErrorID(this, 1, 2208, new string[] { NumberChange }, null, PROMPTBOXTYPE.ONLY_CLOSE, -1, -1);
        
    }


    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {

        switch (resultTag)
        {
            case PROMPTBOXTAG.DETERMINE:
                // Tag 1 marks the cost prompt opened in ButtonClick; other tags are ignored.
                if (msgTag == 1)
                {
                    sendObj.GetComponent<BingoUI>().SendClickLight(Bingo_id.ToString());
                }
                break;

            
        }
    }
    public void setBingoID(uint bid)
    {
        Bingo_id = bid;
    }

    public void setSendObj(Transform tf)
    {
        sendObj = tf;
    }

}

/*
 * Tests the winter cup page against a recorded server script: the bracket, the ticket checks,
 * reset and rewards. Open seeds the ticket count, replays the example script, waits until the cup
 * data holds all 16 teams, then opens the page and gives it half a second. After that, server.Push
 * sends single replies to move the bracket on. Slot reads a slot's colour sprite and Shown lists
 * the names of the active children under a path. Click clicks and then waits 0.4 s so the effects
 * of the click can be read.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class CupTests : GameTest
{
    const string Ui = "UI Root/WinterGoldenCupUI/";

    public CupTests() { Load("MainUI"); }

    // The example's cup: the player ("Me", guid 42) in slot 5 after rounds 8 and 4, rival slot 3.
    void Open(int tickets)
    {
        Role(tickets: tickets);
        // Any "reply 2004" in the script is sent as 9999 instead.
        Serve(File.ReadAllText("../../../../example/cup_server.txt").Replace("reply 2004", "reply 9999"));
        // The page opens only after the data holds 16 teams, so it is built from a full bracket.
        StepUntil(() => WinterCupDataMgr.GetInstance().getWinterCupTeamInfo().Count == 16);
        Data.OpenFunctionUI("WinterGoldenCupUI");
        EngineHost.StepSeconds(0.5f);
    }

    static string Slot(string side, int n) { return Find(Ui + "competition/team_info/" + side + "_team/team_" + n + "/bg/bgcolor").GetComponent<UISprite>().spriteName; }

    static string Shown(string path)
    {
        string shown = "";
        // Names are joined by spaces, for example "1 4 6 8" for the first-round lines.
        foreach (Transform child in Find(Ui + path).transform) if (child.gameObject.activeSelf) shown += child.name + " ";
        return shown.Trim();
    }

    static void Click(string path)
    {
        UICamera.Click(Find(path));
        EngineHost.StepSeconds(0.4f);
    }

    [Fact]
    public void CupShowsTheBracketAndAChallengeGoesToTheMatchAndBack()
    {
        bool hidden = false;
        // The flag shows that opening the cup hides the other open pages.
        UIPageManager.GetInstance().OnUIPageHide += delegate() { hidden = true; };
        Open(5);
        Assert.True(hidden);
        Assert.Equal("5 Me 25 Kings 23 Round 3 4 teams, 2 advance", Label(Ui + "PayUI_Ticket/Text_Box/Label") + " " + Label(Ui + "title/sp_left/lb_name") + " "
                     + Label(Ui + "title/sp_lv/sp_lv1/Label") + " " + Label(Ui + "title/sp_right/lb_name") + " " + Label(Ui + "title/sp_lv/sp_lv2/Label")
                     + " " + Label(Ui + "title/sp_com/lb_title") + " " + Label(Ui + "title/sp_com/lb_dsc"));
        // The player's slot 5 is shown under team_6.
        Assert.Equal("Me 25", Label(Ui + "competition/team_info/left_team/team_6/lb_name") + " " + Label(Ui + "competition/team_info/left_team/team_6/sp_lvl/lb_lvl"));
        Assert.Equal(Vector3.one, Find(Ui + "title").transform.localScale);
        Assert.True(Find(Ui + "btn_challenge").activeSelf && !Find(Ui + "btn_reset").activeSelf);
        Click(Ui + "btn_challenge");
        StepUntil(() => Application.loadedLevelName == "PVPScene");
        // The challenge carries 103 as a ulong, the same id that leads the pushed 2602 replies.
        Assert.Equal(Bytes(103ul), Requests(GLOBAL_OPCODE.CG_WGC_CHALLENGE_P)[0].body);
        // Going back to the main UI after the match must reopen the cup page and reset
        // AutoToShowUI to NULL_UI.
        Load("MainUI");
        EngineHost.Step(5);
        Assert.NotNull(GameObject.Find("WinterGoldenCupUI"));
        Assert.Equal(MainSceneUI.NULL_UI, StandardDataScript.GetInstance().AutoToShowUI);
    }

    [Fact]
    public void SlotsAreColouredAndEachRoundLightsItsLinesAndTip()
    {
        Open(5);
        // The player's slot is green, left slot 4 is blue, and the other two slots checked are
        // red.
        Assert.Equal("vsbar_green vsbar_blue vsbar_red vsbar_red", Slot("left", 6) + " " + Slot("left", 4) + " " + Slot("left", 5) + " " + Slot("right", 1));
        Assert.Equal("1 4 6 8", Shown("competition/com/line/left/race1"));
        Assert.Equal("1 3 6 8", Shown("competition/com/line/right/race1"));
        Assert.Equal("2 3", Shown("competition/com/line/left/race2"));
        Assert.Equal("1 4", Shown("competition/com/line/right/race2"));
        Assert.Equal("l_tips12", Shown("competition/com/tips"));
        Assert.False(Find(Ui + "competition/team_info/top_tem/sp_top/sp_icon").activeSelf);
        // This reply moves on a round. Third-round lines appear, the tip stays, reset replaces
        // challenge and fly is disabled.
        server.Push("reply 2602 u16:2 u8:2 u64:103 u64:115 i32:5");
        StepUntil(() => Shown("competition/com/line/right/race3") == "2");
        Assert.Equal("1", Shown("competition/com/line/left/race3"));
        Assert.Equal("l_tips12", Shown("competition/com/tips"));
        Assert.True(Find(Ui + "btn_reset").activeSelf && !Find(Ui + "btn_challenge").activeSelf);
        Assert.False(Find(Ui + "btn_fly").GetComponent<BoxCollider>().enabled);
        // A reply with a single id ends the cup. The center line points left, Kings is named the
        // winner and the round title is empty.
        server.Push("reply 2602 u16:1 u8:1 u64:103 i32:5");
        StepUntil(() => Shown("competition/com/line/center") == "left");
        Assert.Equal("Kings", Label(Ui + "competition/team_info/top_tem/sp_top/sp_icon/winner_name"));
        Assert.Equal("", Label(Ui + "title/sp_com/lb_title"));
    }

    [Fact]
    public void FlyAndChallengeNeedTheirTickets()
    {
        Open(3);
        Click(Ui + "btn_fly");
        Assert.Equal("Not enough tickets to fly", Label("UI Root/PromptBoxUI/Lb_Msg"));
        Click("UI Root/PromptBoxUI/Btn_Determine");
        // With WGCNUM at 4 the fly prompt offers four tickets. Confirming it shows center1 and
        // moves the title from Round 3 to Round 4.
        RoleManager.getInstance().WGCNUM = 4;
        Click(Ui + "btn_fly");
        Assert.Equal("Spend 4 tickets to win this round at once?", Label("UI Root/PromptBoxUI/Lb_Msg"));
        Click("UI Root/PromptBoxUI/Btn_Determine");
        StepUntil(() => Shown("competition/com/tips") == "center1");
        Assert.Equal("1 Round 4", Label(Ui + "PayUI_Ticket/Text_Box/Label") + " " + Label(Ui + "title/sp_com/lb_title"));
        // With WGCNUM at 0 the challenge is refused before any request is sent.
        RoleManager.getInstance().WGCNUM = 0;
        Click(Ui + "btn_challenge");
        Assert.Equal("Not enough tickets to challenge", Label("UI Root/PromptBoxUI/Lb_Msg"));
        Assert.Empty(Requests(GLOBAL_OPCODE.CG_WGC_CHALLENGE_P));
        // These three buttons each load their own page bundle, which the log records.
        foreach (string button in new[] { "btn_back", "btn_integral", "Btn_Add_diamond" }) Click(Ui + button);
        Assert.True(Logged("MatchEntranceUI.unity3d") && Logged("WGCRankingUI.unity3d") && Logged("WGCTicketUI.unity3d"));
    }

    [Fact]
    public void ResetClearsTheBracketAndARewardShowsItsGoods()
    {
        Open(5);
        // The reset button only shows after this reply, so the test waits for it before clicking.
        server.Push("reply 2602 u16:2 u8:2 u64:103 u64:115 i32:5");
        StepUntil(() => Find(Ui + "btn_reset").activeSelf);
        Click(Ui + "btn_reset");
        Assert.Equal("Start a new cup? The bracket is cleared.", Label("UI Root/PromptBoxUI/Lb_Msg"));
        Click("UI Root/PromptBoxUI/Btn_Determine");
        StepUntil(() => Find(Ui + "btn_challenge").activeSelf);
        // After reset the lines and tips are empty, the title goes back to Round 1 and the top
        // slot shows sp_none.
        Assert.Equal("|||Round 1", Shown("competition/com/line/left/race1") + "|" + Shown("competition/com/line/right/race3") + "|" + Shown("competition/com/tips")
                     + "|" + Label(Ui + "title/sp_com/lb_title"));
        Assert.True(Find(Ui + "competition/team_info/top_tem/sp_top/sp_none").activeSelf);
        // The reward reply's last field, 20, appears as the goods count in the prompt.
        server.Push("reply 2604 u8:1 i32:1 u32:30002 i32:20");
        StepUntil(() => Prompt() != null);
        EngineHost.Step(3);
        Assert.Equal("20", Label("UI Root/PromptBoxUI/Grid/ItemGoodsUI(Clone)/Lb_Num"));
    }
}

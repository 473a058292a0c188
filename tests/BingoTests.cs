/*
 * Tests for the bingo board and its reward list, run through the GameTest harness. The constructor
 * loads the main UI and seeds the role with the lit cells, the claimed rewards and the light
 * count. Board installs a scripted server, opens the board and returns its component. Each test
 * clicks through the UI and checks the rows, prompts, role data and requests sent. Row packs one
 * reward row into a single string, so a whole row can be compared at once.
 */
using UnityEngine;
using Xunit;

public class BingoTests : GameTest
{
    // Lit: row 0, column 0 and a diagonal (three bingos); reward 1 claimed; the event ends in 2100.
    static readonly ushort[] Lit = { 1, 2, 3, 4, 5, 6, 11, 16, 21, 7, 13, 19, 25 };

    public BingoTests()
    {
        Load("MainUI");
        // lights: 13 equals the number of entries in Lit. The three bingos it forms give
        // list_Bingo three entries in the first test.
        Role(rewards: new ushort[] { 1 }, lit: Lit, lights: 13, bingoEnd: 4102444800);
    }

    BingoUI Board(string script)
    {
        // The script is installed before the page opens, so replies are ready for anything the
        // page asks while opening. Step(4) lets that settle before the component is fetched.
        Serve(script);
        Data.OpenFunctionUI("BingoUI");
        EngineHost.Step(4);
        return Find("UI Root/BingoUI").GetComponent<BingoUI>();
    }

    static string Row(int bingos)
    {
        // Reward rows are named by the number of bingos they need, so Row(3) is the three-bingo
        // row.
        Transform row = Find("UI Root/BingoAwardUI/Scroll_View/" + bingos).transform;
        // The parts are y position, button sprite, collider state and label, for example "-165
        // btn_Normal_02 True Claim".
        return row.localPosition.y + " " + row.Find("Btn_Receive").GetComponent<UISprite>().spriteName + " " + row.Find("Btn_Receive").GetComponent<BoxCollider>().enabled
               + " " + row.Find("Btn_Receive/Label").GetComponent<UILabel>().text;
    }

    [Fact]
    public void RewardRowsFollowTheBingosAndClaimsRecordWhatCameBack()
    {
        // The script answers two 1201 requests in turn. The first gets u32 1, the second gets u32
        // 0 followed by the u16 values 2, 3 and 5.
        BingoUI board = Board("on 1201\n reply 2201 u32:1\non 1201\n reply 2201 u32:0 u16:2 u16:3 u16:5\n");
        Assert.Equal(3, board.list_Bingo.Count);
        UICamera.Click(Find("UI Root/BingoUI/Btn_Reward"));
        EngineHost.Step(8);
        // Rows sit 165 units apart. With three bingos, reward 1 is already claimed, 3 can be
        // claimed and 5 is still locked.
        Assert.Equal(new[] { "0 btn_disable False Claimed", "-165 btn_Normal_02 True Claim", "-330 btn_disable False Claim" }, new[] { Row(1), Row(3), Row(5) });
        Assert.Equal("1 Three Bingo Prize 2", Label("UI Root/BingoAwardUI/AwardNum/num") + " " + Label("UI Root/BingoAwardUI/Scroll_View/3/Sp_BG/name")
                     + " " + Find("UI Root/BingoAwardUI/Scroll_View/3/ScrollView/Grid").transform.childCount);
        UICamera.Click(Find("UI Root/BingoAwardUI/Scroll_View/3/Btn_Receive"));
        StepUntil(() => Requests(GLOBAL_OPCODE.CG_BINGO_REWARD_P).Count == 1);
        EngineHost.StepSeconds(0.3f);
        // Sending the claim by itself leaves the row claimable and opens no prompt.
        Assert.Equal("-165 btn_Normal_02 True Claim", Row(3));
        Assert.Null(Prompt());
        UICamera.Click(Find("UI Root/BingoAwardUI/Sp_ReceiveAll"));
        StepUntil(() => Prompt() != null);
        EngineHost.Step(3);
        // The single claim carries the row's bingo count, 3, while claim-all carries 100 instead
        // of a row count.
        Assert.Equal(Bytes((ushort)3), Requests(GLOBAL_OPCODE.CG_BINGO_REWARD_P)[0].body);
        Assert.Equal(Bytes((ushort)100), Requests(GLOBAL_OPCODE.CG_BINGO_REWARD_P)[1].body);
        Assert.Equal(3, Find("UI Root/PromptBoxUI/Grid").transform.childCount);
        Assert.Equal("-165 btn_disable False Claimed", Row(3));
        Assert.Equal("0", Label("UI Root/BingoAwardUI/AwardNum/num"));
        Assert.Equal(new ushort[] { 1, 3, 5 }, RoleManager.getInstance().m_bingoinfo.bingo_Reward);
        UICamera.Click(Find("UI Root/BingoAwardUI/Sp_CloseBtn"));
        EngineHost.Step();
        Assert.Null(GameObject.Find("BingoAwardUI"));
    }

    [Fact]
    public void CellsAskTheCostOfTheNextLightAndStopWhenTheyMust()
    {
        // The only reply scripted here answers 1202 with u32 0 and u16 9.
        BingoUI board = Board("on 1202\n reply 2202 u32:0 u16:9\n");
        UICamera.Click(Find("UI Root/BingoUI/Cells/Cell_0"));
        StepUntil(() => Prompt() != null);
        Assert.Equal("This cell is already lit", Label("UI Root/PromptBoxUI/Lb_Msg"));
        UICamera.Click(Find("UI Root/PromptBoxUI/Btn_Close"));
        // While Duang is false, a cell click is ignored. It is set back to true before the next
        // click.
        board.Duang = false;
        UICamera.Click(Find("UI Root/BingoUI/Cells/Cell_8"));
        EngineHost.StepSeconds(0.4f);
        Assert.Null(Prompt());
        board.Duang = true;
        UICamera.Click(Find("UI Root/BingoUI/Cells/Cell_8"));
        StepUntil(() => Prompt() != null);
        Assert.Equal("Light this cell for 40 bingo marks?", Label("UI Root/PromptBoxUI/Lb_Msg"));
        UICamera.Click(Find("UI Root/PromptBoxUI/Btn_Determine"));
        // Waits until the light count goes from 13 to 14 and the board accepts clicks again.
        StepUntil(() => RoleManager.getInstance().BingoLightNum == 14 && board.Duang);
        // Cell_8 sends 8 but cell id 9 becomes active, so cell objects count from 0 and cell ids
        // from 1.
        Assert.Equal(Bytes((ushort)8), Requests(GLOBAL_OPCODE.CG_BINGO_LIGHT_P)[0].body);
        Assert.True(RoleManager.getInstance().getBingoActiveById(9, false));
        // An end time of 1 puts the event in the past, so the next click on Cell_8 must not open a
        // prompt.
        Role(lit: Lit, bingoEnd: 1);
        EngineHost.StepSeconds(0.4f);
        UICamera.Click(Find("UI Root/BingoUI/Cells/Cell_8"));
        ushort[] all = new ushort[25];
        for (int i = 0; i < 25; i++) all[i] = (ushort)(i + 1);
        Role(lit: all, bingoEnd: 4102444800);
        Assert.True(board.CheckControl(1));
        Assert.Null(Prompt());
        // With all 25 cells lit there are 5 rows, 5 columns and 2 diagonals, which makes 12
        // bingos.
        Assert.Equal(12, board.list_Bingo.Count);
    }
}

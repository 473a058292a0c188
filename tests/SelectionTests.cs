/*
 * Drives the draw-ranking popup and the draw-card prefab through the running UI and checks what
 * they show. The constructor loads MainUI, sets up the role and sets activity 1. Rank then opens
 * SelectionRankUI and waits for its single info request. Only after that does it push a scripted
 * reply, so each test sees the screen both blocked and filled. The card test checks the card
 * prefab alone: which face it shows at each rotation, and how finishing the move updates the draw
 * screen.
 */
using System.Text;
using UnityEngine;
using Xunit;

public class SelectionTests : GameTest
{
    const string Ui = "UI Root/SelectionRankUI/";

    public SelectionTests()
    {
        Load("MainUI");
        Role();
        // This ID is what the ranking request sends: Rank asserts the request body is the single
        // uint 1.
        DataCenter.SelectionDataManager.GetInstance().curActivitySelectionID = 1;
    }

    // The ranking of one event: entries named Team1.., our team 9 at the given rank (0 = none).
    void Rank(int entries, int ownRank)
    {
        StringBuilder reply = new StringBuilder("reply 2501 u16:1 u32:390 u16:" + entries);
        for (int i = 1; i <= entries; i++)
            reply.Append(" GC_LIMIT_SELECT_INFO{name=Team" + i + ",team_guid=" + (i == ownRank ? 9 : 100 + i) + ",total_select_times=" + (600 - i) + "}");
        // The schema is served before the screen opens, so the entries pushed later can be parsed
        // by field number.
        Serve("message GC_LIMIT_SELECT_INFO name=1:string team_guid=2:uint64 total_select_times=3:uint32\n");
        Data.OpenFunctionUI("SelectionRankUI");
        // The test waits for the block layer and exactly one request before pushing. A reply
        // pushed earlier would arrive before anything is listening for it.
        StepUntil(() => GameObject.Find("BlockLayerUI") != null && Requests(GLOBAL_OPCODE.CG_LIMIT_SELECT_INFO_P).Count == 1);
        Assert.Equal(Bytes(1u), Requests(GLOBAL_OPCODE.CG_LIMIT_SELECT_INFO_P)[0].body);
        server.Push(reply.ToString());
    }

    /// <summary>
    /// Returns the child count as a string, so it can be compared with a text expectation.
    /// </summary>
    static string Rows(string path) { return Find(path).transform.childCount.ToString(); }

    [Fact]
    public void RankingShowsTheEventTheTopRowsAndMyRank()
    {
        Rank(25, 12);
        Assert.Equal("[ffffff]Draw Ranking[-]", Label(Ui + "BG/Title"));
        GameObject card = Find(Ui + "Sp_Left/SelectCard");
        Assert.Equal("CardFrameUIAtlas/card_1002 False", card.transform.Find("Backface").GetComponent<UISprite>().atlas.name + "/"
                     + card.transform.Find("Backface").GetComponent<UISprite>().spriteName + " " + card.GetComponent<TweenScale>().enabled);
        // Splitting on newline and subtracting one counts the line breaks in the reward text.
        // Three breaks are expected.
        Assert.Equal(3, Label(Ui + "Sp_RightBottom/Scroll View/Label_Reward").Split('\n').Length - 1);
        StepUntil(() => Label(Ui + "Sp_MyInfo/Value_MyRank") != string.Empty);
        EngineHost.Step(2);
        // Two extra steps after the rank appears give the block layer time to go away.
        Assert.Null(GameObject.Find("BlockLayerUI"));
        Assert.Equal("12 390 draws", Label(Ui + "Sp_MyInfo/Value_MyRank") + " " + Label(Ui + "Sp_MyInfo/Value_MyTimes"));
        Transform top = Find(Ui + "Sp_RightTop/SelectionRankItem(Clone)").transform;
        Assert.Equal("Team1 True rank_1 " + new Color(1f, 0.847f, 0f), top.Find("Label_name").GetComponent<UILabel>().text + " " + top.Find("bg_leftWing").gameObject.activeSelf
                     + " " + top.Find("rankNum").GetComponent<UISprite>().spriteName + " " + top.Find("freamwork").GetComponent<UISprite>().color);
        Transform grid = Find(Ui + "Sp_RightTop/Scroll View/Grid").transform;
        // Rank 1 goes in the separate top item, so the grid starts at rank 2. Of the 25 entries,
        // 20 rows are built, and child 1 is rank 3.
        Assert.Equal(20, grid.childCount);
        Assert.Equal("rank_3 Team3", grid.GetChild(1).Find("rankNum").GetComponent<UISprite>().spriteName + " " + grid.GetChild(1).Find("Label_name").GetComponent<UILabel>().text);
        Transform tenth = grid.GetChild(8).Find("rankNum");
        // Child 8 is rank 10, which is drawn as two digit sprites, N_1 at x -6 and N_0 at x 8.
        // Child 7 is rank 9, a single digit centred at x 0.
        Assert.Equal("N_1 -6 N_0 8", tenth.Find("rank_0").GetComponent<UISprite>().spriteName + " " + tenth.Find("rank_0").localPosition.x
                     + " " + tenth.Find("rank_1").GetComponent<UISprite>().spriteName + " " + tenth.Find("rank_1").localPosition.x);
        Assert.Equal(0f, grid.GetChild(7).Find("rankNum/rank_0").localPosition.x);
        UICamera.Click(card);
        EngineHost.Step(3);
        Assert.True(Logged("PlayerDetailInfoUI.unity3d"));
        // The memory size is set before closing. The test then expects the ranking atlas to no
        // longer be loaded once the popup is gone.
        EngineHost.SetMemorySize(512);
        UICamera.Click(Find(Ui + "Mask"));
        EngineHost.Step();
        Assert.Null(GameObject.Find("SelectionRankUI"));
        Assert.False(AssetsManager.GetInstance().IsExistUIAtlas("RankingListUIAtlas"));
    }

    [Fact]
    public void AnUnrankedTeamShowsTheNotRankedText()
    {
        Rank(3, 0);
        StepUntil(() => Label(Ui + "Sp_MyInfo/Value_MyRank") != string.Empty);
        Assert.Equal("Not ranked 390 draws", Label(Ui + "Sp_MyInfo/Value_MyRank") + " " + Label(Ui + "Sp_MyInfo/Value_MyTimes"));
        // With only 3 entries and no own rank, the grid holds ranks 2 and 3.
        Assert.Equal("2", Rows(Ui + "Sp_RightTop/Scroll View/Grid"));
    }

    [Fact]
    public void CardShowsItsBackWhileTurnedAwayAndTellsTheDrawScreenWhenItStops()
    {
        Data.OpenFunctionUI("CardSelectUI");
        EngineHost.Step(3);
        Run(AssetsManager.LoadAssetBundle("SelectCard", "sceneUI/MainUI/SelectCard.unity3d"));
        Transform card = (Object.Instantiate(AssetsManager.GetInstance().GetUIObject("SelectCard")) as GameObject).transform;
        Data.SetCardInfoByModelId(card, 1001, 1, 0);
        UISprite face = card.Find("Backface").GetComponent<UISprite>();
        string[] seen = new string[4];
        // Rotations of 100 and 200 must show the back: card_Back at depth 26, turned 180.
        // Rotations of 300 and 0 show the front, card_1001 at depth 0. One step after each
        // rotation lets the face update.
        float[] turns = { 100f, 200f, 300f, 0f };
        for (int i = 0; i < 4; i++)
        {
            card.localEulerAngles = new Vector3(0, turns[i], 0);
            EngineHost.Step();
            seen[i] = face.atlas.name + "/" + face.spriteName + " " + face.depth + " " + face.transform.localEulerAngles.y;
        }
        Assert.Equal(new[] { "CardFrameUIAtlas/card_Back 26 180", "CardFrameUIAtlas/card_Back 26 180", "CardUIAtlas/card_1001 0 0", "CardUIAtlas/card_1001 0 0" }, seen);
        // Finishing the move is expected to set the draw screen's finished and ten-card flags and
        // advance curIndexNum to 1.
        card.GetComponent<CardBackface>().CardMoveFinished();
        SelectionCardUI draw = Find("UI Root/CardSelectUI").GetComponent<SelectionCardUI>();
        Assert.True(draw.isCardMoveFinished && draw.isTenCardMove && draw.curIndexNum == 1);
    }
}

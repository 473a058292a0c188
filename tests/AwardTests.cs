/*
 * Exercises the award center: AwardCenterManager fills from scripted 2402 server replies,
 * AwardCenterUI lists them, and claims travel as CG_AWARD_RECEIVE_P requests answered by 2401
 * replies. The helpers serve a script, wait for the manager's list to fill and open the UI under
 * UI Root, then click with a fixed 0.4 s of game time after each click. The asserts read labels,
 * the digit sprites of the counter, requests the fake server received and the log.
 */
using UnityEngine;
using Xunit;

public class AwardTests : GameTest
{
    /// <summary>
    /// Each 2402 reply carries a u64 id, two u32 values and a goods string of '|'-separated
    /// kind,id,count triples. Package 12 has an empty string, and package 14 has a zero time and
    /// the string none.
    /// </summary>
    const string Packages = "connect\n reply 2402 u64:11 u32:24010 u32:1700000000 str:1,30001,100|1,30002,5\n reply 2402 u64:12 u32:24011 u32:1710000000 str:"
        + "\n reply 2402 u64:13 u32:24011 u32:1720000000 str:1,30001,50|8,1001,1|1,10001,2|1,20010,1\n reply 2402 u64:14 u32:24011 u32:0 str:none\n";
    const string List = "UI Root/AwardCenterUI/Sv_AwardListContainer";

    /// <summary>
    /// Runs before every test, so each one starts with the MainUI bundles loaded.
    /// </summary>
    public AwardTests() { Load("MainUI"); }

    static AwardCenterManager Awards { get { return AwardCenterManager.GetInstance(); } }

    /// <summary>
    /// Waits until the manager holds exactly the given number of packages before opening the UI, so
    /// the list is built from the full set; two frames then let the window set itself up.
    /// </summary>
    void Open(string script, int packages = 4)
    {
        Serve(script);
        StepUntil(() => Awards.awardInfoList.Count == packages);
        Data.OpenFunctionUI("AwardCenterUI", Find("UI Root").transform);
        EngineHost.Step(2);
    }

    static void Click(string path)
    {
        UICamera.Click(Find(path));
        EngineHost.StepSeconds(0.4f);
    }

    /// <summary>
    /// Joins the sprite names of the active digit sprites among Sp_Num_0 to Sp_Num_2; with a single
    /// active digit the result is one sprite name, such as N_5.
    /// </summary>
    static string Digits()
    {
        string digits = "";
        for (int i = 0; i < 3; i++)
        {
            GameObject digit = Find("UI Root/AwardCenterUI/AwardNum/Sp_Num_" + i);
            if (digit.activeSelf) digits += digit.GetComponent<UISprite>().spriteName;
        }
        return digits;
    }

    [Fact]
    public void AwardCenterListsPackagesAfterScalingInAndClaimsOne()
    {
        Open(Packages);
        // The push is handled off the game loop, so SpinUntil waits in real time for the fifth
        // package before stepping frames.
        server.Push("reply 2402 u64:15 u32:24010 u32:0 str:1,30002,1");
        Assert.True(System.Threading.SpinWait.SpinUntil(() => Awards.awardInfoList.Count == 5, 2000));
        EngineHost.Step();
        // Rows are absent one frame after opening and appear after the scale-in. The list then
        // shows four rows while the counter shows five packages.
        Assert.Null(Find(List).transform.Find("Item_0"));
        EngineHost.StepSeconds(0.3f);
        Assert.Equal(4, Find(List).transform.childCount);
        Assert.Equal("N_5", Digits());
        Assert.Equal("Daily login reward", Label(List + "/Item_0/Lb_Title"));
        // Two Receive clicks in a row produce a single request: the 20 ms sleep gives a second
        // request time to arrive. The body is the ushort 1 followed by package id 11.
        Click(List + "/Item_0/Btn_Receive");
        Click(List + "/Item_1/Btn_Receive");
        StepUntil(() => Requests(GLOBAL_OPCODE.CG_AWARD_RECEIVE_P).Count > 0);
        System.Threading.Thread.Sleep(20);
        Assert.Single(Requests(GLOBAL_OPCODE.CG_AWARD_RECEIVE_P));
        Assert.Equal(Bytes((ushort)1, 11ul), Requests(GLOBAL_OPCODE.CG_AWARD_RECEIVE_P)[0].body);
        Assert.NotNull(GameObject.Find("BlockLayerUI"));
        // A 2401 reply with result 0 for id 11 removes the block layer and opens a prompt with two
        // goods, one for each triple of package 11. The remaining rows move up, and the 100 in the
        // reward log matches the 30001 count.
        server.Push("reply 2401 u32:0 u64:11");
        StepUntil(() => GameObject.Find("PromptBoxUI") != null);
        Assert.Equal(2, Find("UI Root/PromptBoxUI/Grid").transform.childCount);
        Assert.Equal("Season reward", Label(List + "/Item_1/Lb_Title"));
        Assert.Null(GameObject.Find("BlockLayerUI"));
        Assert.True(Logged("TalkingData reward 100 from AwardCenter"));
        EngineHost.Step();
        Assert.Equal(3, Find(List).transform.childCount);
        Assert.Equal("N_4", Digits());
        Click("UI Root/PromptBoxUI/Btn_Determine");
        // A package pushed while the center is open is appended as the last row, and its u32 time
        // is shown in Lb_AwardTime.
        server.Push("reply 2402 u64:17 u32:24010 u32:1750000000 str:1,30001,1000");
        StepUntil(() => Find(List).transform.childCount == 4);
        Transform added = Find(List).transform.GetChild(3);
        Assert.Equal("N_5|Daily login reward|2025-6-15 15:00", Digits() + "|" + added.Find("Lb_Title").GetComponent<UILabel>().text + "|" + added.Find("Lb_AwardTime").GetComponent<UILabel>().text);
        // Reopening rebuilds the list from the manager, so the counter is back at five with four
        // rows, and Season reward now comes first.
        Click("UI Root/AwardCenterUI/Sp_CloseBtn");
        Data.OpenFunctionUI("AwardCenterUI", Find("UI Root").transform);
        EngineHost.StepSeconds(0.5f);
        Assert.Equal("N_5|Season reward|4", Digits() + "|" + Label(List + "/Item_0/Lb_Title") + "|" + Find(List).transform.childCount);
    }

    [Fact]
    public void ClaimAllMergesGoodsReportsGoldOnceAndHidesTheCenter()
    {
        // The second connect adds package 16, and the on 1401 block answers the claim request with
        // a 2401 success reply.
        Open(Packages + "connect\n reply 2402 u64:16 u32:24010 u32:0 str:1,30001,25\non 1401\n reply 2401 u32:0 u64:0\n", 5);
        EngineHost.StepSeconds(0.3f);
        Click("UI Root/AwardCenterUI/Sp_ReceiveAllBtn");
        Assert.Equal(1, GuideDataManager.GetInstance().curGuideStep);
        StepUntil(() => GameObject.Find("PromptBoxUI") != null);
        EngineHost.Step(3);
        // Receive-all merges equal goods across packages: 30001 gives 100 + 50 + 25 = 175. The
        // five cells are 30001, 30002, 1001, 10001 and 20010, and the reward is logged once.
        Assert.Equal("175", Label("UI Root/PromptBoxUI/Grid/ItemGoodsUI(Clone)/Lb_Num"));
        Assert.Equal(5, Find("UI Root/PromptBoxUI/Grid").transform.childCount);
        Assert.Single(EngineHost.logs.FindAll(l => l.Contains("TalkingData")));
        Assert.True(MainWindowManager.GetInstance().isUpdateMainButtonIconNow);
        Assert.False(Find("UI Root/AwardCenterUI").activeSelf);
    }

    [Fact]
    public void FailedClaimsOfferTheirShortcutsAndClaimAllWaitsForAPackage()
    {
        // The two 1401 replies fail with codes 74 and 90, in that order, one for each receive-all
        // below.
        Serve("on 1401\n reply 2401 u32:74\non 1401\n reply 2401 u32:90\n");
        Data.OpenFunctionUI("AwardCenterUI", Find("UI Root").transform);
        EngineHost.StepSeconds(0.3f);
        // With no packages the receive-all button is hidden and the counter reads N_0; a pushed
        // package shows it again.
        Assert.False(Find("UI Root/AwardCenterUI/Sp_ReceiveAllBtn").activeSelf);
        Assert.Equal("N_0", Digits());
        server.Push("reply 2402 u64:11 u32:24010 u32:0 str:1,30001,100");
        StepUntil(() => Digits() == "N_1");
        Assert.True(Find("UI Root/AwardCenterUI/Sp_ReceiveAllBtn").activeSelf);
        AwardCenterUI center = Find("UI Root/AwardCenterUI").GetComponent<AwardCenterUI>();
        Awards.SendRequestReceive((ushort)AwardCenterManager.RequestType.eRT_ReceiveAll);
        StepUntil(() => GameObject.Find("PromptBoxUI") != null);
        // The Replace normalises the longer button caption so that one comparison covers both
        // texts; Cancel on the code 74 prompt opens PlayerChooseListUI.
        Assert.Equal("Lineup|Starters", Label("UI Root/PromptBoxUI/Btn_Determine/Label").Replace("Adjust lineup", "Lineup") + "|" + Label("UI Root/PromptBoxUI/Btn_Cancel/Label"));
        Click("UI Root/PromptBoxUI/Btn_Cancel");
        Assert.True(Logged("PlayerChooseListUI.unity3d"));
        Awards.SendRequestReceive((ushort)AwardCenterManager.RequestType.eRT_ReceiveAll);
        StepUntil(() => GameObject.Find("PromptBoxUI") != null);
        // The code 90 prompt hides its middle button, and Determine opens EquipSystemUI.
        Assert.False(Find("UI Root/PromptBoxUI/Btn_Middle").activeSelf);
        Click("UI Root/PromptBoxUI/Btn_Determine");
        Assert.True(Logged("EquipSystemUI.unity3d"));
        // Calls the prompt handler directly with tag 2 for DETERMINE and MIDDLE; after three
        // frames PosTraining has been loaded.
        center.PromptBoxResponse(2, PROMPTBOXTAG.DETERMINE);
        center.PromptBoxResponse(2, PROMPTBOXTAG.MIDDLE);
        EngineHost.Step(3);
        Assert.True(Logged("PosTraining.unity3d"));
    }

    [Fact]
    public void AwardRowsScrollTheirGoodsOrFillFixedSlots()
    {
        Open(Packages);
        EngineHost.StepSeconds(0.3f);
        // The second row's grid holds four goods cells. The cell at index 2 has its
        // UIDragScrollView off, yet dragging it still counts one drag on the outer list.
        Transform grid = Find(List + "/Item_1/ScrollView/Grid_Item_Container").transform;
        Assert.Equal(4, grid.childCount);
        GameObject cell = grid.GetChild(2).gameObject;
        Assert.False(cell.GetComponent<UIDragScrollView>().enabled);
        UICamera.Press(cell, true);
        UICamera.Drag(cell, new Vector2(0, 30));
        Assert.Equal(1, Find(List).GetComponent<UIScrollView>().drags);
        Assert.Equal("2024-7-3 9:00 Claim", Label(List + "/Item_1/Lb_AwardTime") + " " + Label(List + "/Item_1/Btn_Receive/Label"));
        Assert.True(Find(List + "/Item_1/ScrollView").GetComponent<UIPanel>().enabled);

        // Builds a row by hand from the AwardListUI prefab with four fixed slots. The goods
        // string's third entry, bad, yields no goods, so only the first two slots are active, the
        // second showing count 2.
        AwardListUI row = (Object.Instantiate(AssetsManager.GetInstance().GetUIObject("AwardListUI")) as GameObject).GetComponent<AwardListUI>();
        row.showItemNum = 4;
        row.itemInfoList = UnityHelp.GetGoodsListFromString("1,30001,1|1,30002,2|bad", '|', ',');
        row.transform.parent = Find(List).transform;
        row.Show();
        Transform slots = row.transform.Find("ScrollView/Grid_Item_Container");
        Assert.Equal("True True False False", slots.GetChild(0).gameObject.activeSelf + " " + slots.GetChild(1).gameObject.activeSelf
                     + " " + slots.GetChild(2).gameObject.activeSelf + " " + slots.GetChild(3).gameObject.activeSelf);
        Assert.Equal("2", slots.GetChild(1).Find("Lb_Num").GetComponent<UILabel>().text);
    }
}

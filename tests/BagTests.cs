/*
 * Exercises the bag list and item use: EquipSystemMgr fills from a scripted 2005 reply, BagListUI
 * lists the items, and a Use click either opens another screen, shows a note or prompt, or sends
 * CG_USE_ITEM_P. The helpers serve a script, wait for the bag to fill and open the list, and give
 * each click 0.4 s of game time. The asserts read row labels, prompt and note texts, requests the
 * fake server received, scenes named in the log and the 2101 and 2102 replies handled afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BagTests : GameTest
{
    /// <summary>
    /// The 2005 reply starts with a u16 count of 8, followed by entries of a u64 id, a u32 item id
    /// and a u32 count. Entries 2 and 3 both hold item 20001.
    /// </summary>
    const string Bag = "connect\n reply 2005 u16:8 u64:1 u32:30002 u32:10 u64:2 u32:20001 u32:3 u64:3 u32:20001 u32:2 u64:4 u32:20004 u32:4"
        + " u64:7 u32:20010 u32:3 u64:8 u32:20005 u32:3 u64:9 u32:20006 u32:1 u64:11 u32:20008 u32:1\n";

    public BagTests() { Load("MainUI"); }

    /// <summary>
    /// Waits for a non-empty bag before opening, so the list is built from the served items; six
    /// frames let it lay out its rows.
    /// </summary>
    void Open(string script)
    {
        Serve(script);
        StepUntil(() => EquipSystemMgr.GetInstance().GetBagList().Count > 0);
        Data.OpenFunctionUI("BagListUI");
        EngineHost.Step(6);
    }

    static string Row(int i) { return "UI Root/BagListUI/ScrollView/Item_" + i; }

    static void Use(int row)
    {
        UICamera.Click(Find(Row(row) + "/Button/Normal_Btn"));
        EngineHost.StepSeconds(0.4f);
    }

    [Fact]
    public void BagListsMergedStacksUsableFirstThenTheRolesCounters()
    {
        bool hidden = false;
        UIPageManager.GetInstance().OnUIPageHide += delegate() { hidden = true; };
        Role(1);
        Open(Bag);
        Assert.True(hidden);
        string[] rows = new string[9];
        for (int i = 0; i < 9; i++)
            rows[i] = Label(Row(i) + "/Lb_Name") + " " + Label(Row(i) + "/ItemGoodsUI/Lb_Num") + " " + Find(Row(i) + "/Button").activeSelf;
        // Usable rows, those with an active Button, come first. The two 20001 entries merge into
        // one Gold Bag row of 3 + 2 = 5, and that row's goodsInfo keeps both entries.
        Assert.Equal(new[] { "[2bc92c]Gold Bag[-] 5 True", "[3b9cff]Locked Chest[-] 4 True", "[3b9cff]Fan Box[-] 3 True", "[2bc92c]Practice Kit[-] 1 True",
            "[b44cff]Upgrade Pass[-] 1 True", "[b44cff]Diamond[-] 10 False", "[ffffff]Key[-] 3 False", "[2bc92c]Speed Card[-] 3 False", "[3b9cff]Evolve Stone[-] 2 False" }, rows);
        Assert.Equal("Use", Label(Row(0) + "/Button/Normal_Btn/Label"));
        Assert.Equal(2, Find(Row(0)).GetComponent<CommonListItemUI>().goodsInfo.itemList.Count);
        Assert.True(UIPageManager.GetInstance().IsOnlyPageOpenedByName(GameSceneUI.BagListUI));
        // Hiding the pages removes BagListUI after a single step.
        UIPageManager.GetInstance().HideUiPages();
        EngineHost.Step();
        Assert.Null(GameObject.Find("BagListUI"));
    }

    [Fact]
    public void AnEmptyBagShowsItsNote()
    {
        Data.OpenFunctionUI("BagListUI");
        EngineHost.Step(8);
        Assert.Equal("Your bag is empty", Label("UI Root/BagListUI/NoteUI/Lb_Msg"));
    }

    [Fact]
    public void UseRulesOpenScreensShowNotesOrSendOne()
    {
        // With Role(100), using the Gold Bag stops at a roster-full prompt. Each of the three
        // buttons is clicked in turn, and Use reopens the prompt; together they lead to
        // PosTraining and PlayerChooseListUI.
        Role(100);
        Open(Bag);
        Use(0);
        Assert.Equal("Your roster is full (100 players). Make room first.", Label("UI Root/PromptBoxUI/Lb_Msg"));
        foreach (string button in new[] { "Btn_Determine", "Btn_Cancel", "Btn_Middle" })
        {
            UICamera.Click(Find("UI Root/PromptBoxUI/" + button));
            Use(0);
        }
        Assert.True(Logged("PosTraining.unity3d") && Logged("PlayerChooseListUI.unity3d"));
        Role(1);
        // The equip list body is a ushort count of 100 followed by 100 entries of a ulong id, a
        // uint item id and a ushort. It fills the equipment so that the next use hits the
        // equipment-full prompt.
        List<object> equips = new List<object> { (ushort)100 };
        for (int i = 0; i < 100; i++) equips.AddRange(new object[] { (ulong)i, 40001u, (ushort)1 });
        EquipSystemMgr.GetInstance().OnEquipList(Bytes(equips.ToArray()));
        UICamera.Click(Find("UI Root/PromptBoxUI/Btn_Close"));
        Use(0);
        Assert.Equal("Your equipment is full (100 pieces). Make room first.", Label("UI Root/PromptBoxUI/Lb_Msg"));
        UICamera.Click(Find("UI Root/PromptBoxUI/Btn_Determine"));
        // An empty equip list, count 0, lifts that block again before rows 4 and 3 open their
        // screens.
        EquipSystemMgr.GetInstance().OnEquipList(Bytes((ushort)0));
        Use(4);
        Use(3);
        Assert.True(Logged("EquipSystemUI.unity3d") && Logged("PlayerUpUI.unity3d") && Logged("UseSelectGoodsUI.unity3d"));
        // The Fan Box needs two of another item, so only a note appears and no use request is
        // sent.
        Use(2);
        Assert.Equal("Needs 2 x [3b9cff]Jay Walker[-]", Label("UI Root/BagListUI/NoteUI/Lb_Msg"));
        Assert.Empty(Requests(GLOBAL_OPCODE.CG_USE_ITEM_P));
        // The Locked Chest request carries entry id 4, the u64 of item 20004 in the bag reply, and
        // a uint count of 1. The 2101 reply with result 1 shows a root note and removes the block
        // layer.
        Use(1);
        StepUntil(() => Requests(GLOBAL_OPCODE.CG_USE_ITEM_P).Count == 1);
        Assert.Equal(Bytes(4ul, 1u), Requests(GLOBAL_OPCODE.CG_USE_ITEM_P)[0].body);
        Assert.NotNull(GameObject.Find("BlockLayerUI"));
        server.Push("reply 2101 u32:1");
        StepUntil(() => Find("UI Root").transform.Find("NoteUI") != null);
        Assert.Equal("This item cannot be used now", Label("UI Root/NoteUI/Lb_Msg"));
        Assert.Null(GameObject.Find("BlockLayerUI"));
        // The Gold Bag now has no blocking prompt and opens the batch-use screen with its stack of
        // 5.
        Use(0);
        Assert.Equal("You have 5", Label("UI Root/BatchUseGoodsUI/Body/Lb_UsableNum"));
    }

    [Fact]
    public void LevelVipStarAndMissingKeysAreCheckedBeforeUse()
    {
        Role(2);
        Open("connect\n reply 2005 u16:4 u64:1 u32:20002 u32:1 u64:2 u32:20003 u32:1 u64:3 u32:20007 u32:1 u64:4 u32:20004 u32:4\n");
        Use(0);
        Assert.Equal("Needs team level 30", Label("UI Root/BagListUI/NoteUI/Lb_Msg"));
        Use(1);
        Use(2);
        Assert.Equal(GameSceneUI.BagListUI, StarPlayerDataManager.GetInstance().lastGameSceneUI);
        Assert.True(Logged("StarPlayerUI.unity3d"));
        // Each failed check adds its own NoteUI under BagListUI, so the three notes are gathered
        // by walking its children.
        Use(3);
        List<string> notes = new List<string>();
        foreach (Transform child in Find("UI Root/BagListUI").transform)
            if (child.name == "NoteUI") notes.Add(child.Find("Lb_Msg").GetComponent<UILabel>().text);
        Assert.Equal(new[] { "Needs team level 30", "Needs VIP level 5", "Needs 2 x Key" }, notes);
        Assert.Empty(Requests(GLOBAL_OPCODE.CG_USE_ITEM_P));
    }

    [Fact]
    public void UseRepliesMergeTheirGoodsReportGoldAndRefreshTheList()
    {
        Role(1);
        // The on 1101 block answers the use with a one-entry bag refresh and a 2101 success reply
        // carrying three goods, the first two both 30001.
        Open(Bag + "on 1101\n reply 2005 u16:1 u64:2 u32:20001 u32:3\n reply 2101 u32:0 u64:4 u32:3 u8:1 u32:30001 i32:100 u8:1 u32:30001 i32:50 u8:1 u32:30002 i32:5\n");
        Use(1);
        StepUntil(() => GameObject.Find("PromptBoxUI") != null && Find("UI Root/PromptBoxUI/Grid").transform.childCount == 2);
        // The reward prompt merges 100 + 50 = 150 of 30001 next to 5 of 30002, and 150 is the
        // value written to the reward log.
        Assert.Equal("150 5", Label("UI Root/PromptBoxUI/Grid/ItemGoodsUI(Clone)/Lb_Num") + " " + Find("UI Root/PromptBoxUI/Grid").transform.GetChild(1).Find("Lb_Num").GetComponent<UILabel>().text);
        Assert.True(Logged("TalkingData reward 150 from BagListUseItem"));
        StepUntil(() => Find("UI Root/BagListUI/ScrollView").transform.childCount == 4);
        // The 2102 reply queued here shows only after the first prompt is dismissed, with its two
        // 30002 entries merged into 3.
        server.Push("reply 2102 u32:0 u64:9 u16:2 u8:1 u32:30002 i32:1 u8:1 u32:30002 i32:2");
        UICamera.Click(Find("UI Root/PromptBoxUI/Btn_Determine"));
        StepUntil(() => GameObject.Find("PromptBoxUI") != null);
        Assert.Equal("3", Label("UI Root/PromptBoxUI/Grid/ItemGoodsUI(Clone)/Lb_Num"));
    }

    [Fact]
    public void BatchUseKeepsTheCountWithinOneAndTwentyAndSendsIt()
    {
        Serve(string.Empty);
        Data.OpenFunctionUI("BatchUseGoodsUI", Goods(1, 20001, 25, 77));
        EngineHost.Step(6);
        string ui = "UI Root/BatchUseGoodsUI/";
        Assert.Equal("[2bc92c]Gold Bag[-] You have 25", Label(ui + "Body/Bg_GoodsIcon/Lb_GoodsName") + " " + Label(ui + "Body/Lb_UsableNum"));
        List<string> counts = new List<string>();
        // The count starts at 1 and stays within 1 to 20: 1 + 10 = 11, then capped at 20; 20 - 10
        // = 10, then 9; 9 - 10 is held at 1; then 1 + 1 = 2.
        foreach (string button in new[] { "Btn_TenAdd", "Btn_TenAdd", "Btn_TenAdd", "Btn_OneAdd", "Btn_TenReduce", "Btn_OneReduce", "Btn_TenReduce", "Btn_OneReduce", "Btn_OneAdd" })
        {
            UICamera.Click(Find(ui + "Body/" + button));
            EngineHost.StepSeconds(0.4f);
            counts.Add(Label(ui + "Body/Bg_GoodsNum/Lb_num"));
        }
        Assert.Equal(new[] { "11", "20", "20", "20", "10", "9", "1", "1", "2" }, counts);
        UICamera.Click(Find(ui + "Body/Btn_Determine"));
        StepUntil(() => Requests(GLOBAL_OPCODE.CG_USE_ITEM_P).Count == 1);
        // The request carries entry id 77 from Goods and the chosen count 2, and the screen closes
        // after sending.
        Assert.Equal(Bytes(77ul, 2), Requests(GLOBAL_OPCODE.CG_USE_ITEM_P)[0].body);
        EngineHost.StepSeconds(0.3f);
        Assert.Null(GameObject.Find("BatchUseGoodsUI"));
        // Cancel, the close button and the mask each close the screen without sending anything.
        foreach (string close in new[] { "Body/Btn_Cancel", "Btn_Close", "Mask" })
        {
            Data.OpenFunctionUI("BatchUseGoodsUI", Goods(8, 1001, 3, 78));
            EngineHost.Step(6);
            Assert.Equal("[3b9cff]Jay Walker[-]", Label(ui + "Body/Bg_GoodsIcon/Lb_GoodsName"));
            UICamera.Click(Find(ui + close));
            EngineHost.StepSeconds(0.3f);
            Assert.Null(GameObject.Find("BatchUseGoodsUI"));
        }
    }
}

/*
 * Exercises shared MainUI widgets: the goods cell, the gift pack and goods detail popups, the
 * quality batch-select popup, and prompt and note boxes. Each test opens a widget from its asset
 * bundle, then changes it by clicks or setter calls. It steps the engine a fixed number of frames
 * or seconds so that opening, closing and tweens can finish before the labels, sprites and layout
 * are read back by path under "UI Root". Cell builds a free-standing goods cell named "Cell" so
 * those paths resolve.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UiLayerTests : GameTest
{
    public UiLayerTests() { Load("MainUI"); }

    /// <summary>
    /// The cell must be renamed and parented under UI Root, or lookups such as "UI
    /// Root/Cell/Sp_Item" would not find it. It is activated because the instantiated object may be
    /// inactive.
    /// </summary>
    ItemGoodsUI Cell()
    {
        Run(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d"));
        GameObject cell = Object.Instantiate(AssetsManager.GetInstance().GetUIObject("ItemGoodsUI")) as GameObject;
        cell.name = "Cell";
        cell.transform.parent = Find("UI Root").transform;
        cell.SetActive(true);
        return cell.GetComponent<ItemGoodsUI>();
    }

    static string Sprite(string path) { return Find(path).GetComponent<UISprite>().spriteName; }

    [Fact]
    public void GoodsCellShowsEachKindOfGoods()
    {
        ItemGoodsUI cell = Cell();
        UISprite icon = Find("UI Root/Cell/Sp_Item").GetComponent<UISprite>();
        // An unknown ID is only logged, and the name and icon stay empty.
        cell.SetGoodsInfo(Goods(1, 88888, 1));
        Assert.True(Logged("物品ID = 88888,icon_id = 0"));
        Assert.Equal("", Label("UI Root/Cell/Lb_Name") + icon.spriteName);
        cell.SetGoodsInfo(Goods(8, 1001, 1));
        // Right after the call the icon is 77 wide, and it shrinks to 74 over later frames, so the
        // test steps until it does.
        Assert.Equal(77, icon.width);
        StepUntil(() => icon.width == 74);
        Assert.Equal("5001", icon.spriteName);
        Assert.Equal("[3b9cff]Jay Walker[-]|2|bg_head_3", Label("UI Root/Cell/Lb_Name") + "|" + Find("UI Root/Cell/Lb_Name").GetComponent<UILabel>().maxLineCount + "|" + Sprite("UI Root/Cell/Sp_ItemBg"));
        // After game_Language is switched to 0, the next name label is expected to allow one line
        // instead of two.
        GlobalSetting.game_Language = (GameLanguage)0;
        cell.SetGoodsInfo(Goods(2, 501, 1));
        Assert.Equal("[ff8a00]Starter Pack[-]|1|bg_goods_5", Label("UI Root/Cell/Lb_Name") + "|" + Find("UI Root/Cell/Lb_Name").GetComponent<UILabel>().maxLineCount + "|" + Sprite("UI Root/Cell/Sp_ItemBg"));
        cell.SetGoodsInfo(Goods(98, 7, 2));
        Assert.Equal("[2bc92c]Coach Bot[-] 2 bg_head_2", Label("UI Root/Cell/Lb_Name") + " " + Label("UI Root/Cell/Lb_Num") + " " + Sprite("UI Root/Cell/Sp_ItemBg"));
        cell.SetGoodsInfo(Goods(1, 40002, 1));
        Assert.Equal("bg_equip_3 True", Sprite("UI Root/Cell/Sp_ItemBg") + " " + Find("UI Root/Cell/Sp_ChipIcon").activeSelf);
        PromptGoodsInfoStruct chip = Goods(1, 41001, 3);
        // The extra arguments are expected to hide the name and number labels while the chip icon
        // stays visible. Both 41001 and 39999, created with type 1, are then reported with
        // goods_type 9.
        cell.SetGoodsInfo(chip, true, null, false, false);
        Assert.Equal(9, chip.goods_type);
        Assert.Equal("bg_head_2 True False False", Sprite("UI Root/Cell/Sp_ItemBg") + " " + Find("UI Root/Cell/Sp_ChipIcon").activeSelf + " " + Find("UI Root/Cell/Lb_Name").activeSelf + " " + Find("UI Root/Cell/Lb_Num").activeSelf);
        cell.SetGoodsInfo(Goods(1, 39999, 5));
        Assert.True(Logged("icon_id = 0"));
        Assert.Equal(9, cell.GetGoodsInfoStruct().goods_type);
    }

    [Fact]
    public void GoodsCellClickOpensTheDetailOfItsKind()
    {
        ItemGoodsUI cell = Cell();
        // The cell is set up with false here before the first click. The loop below then clicks
        // one cell of each kind and gives each opened page six frames.
        cell.SetGoodsInfo(Goods(1, 20010, 1), false);
        UICamera.Click(cell.gameObject);
        foreach (PromptGoodsInfoStruct goods in new[] { Goods(8, 1001, 1), Goods(10, 40001, 1), Goods(2, 502, 1), Goods(1, 20010, 1) })
        {
            cell.SetGoodsInfo(goods);
            UICamera.Click(cell.gameObject);
            EngineHost.Step(6);
        }
        Assert.True(Logged("PlayerDetailInfoUI") && Logged("EquipInfoUI.unity3d"));
        Assert.Equal(5, Find("UI Root/GiftPackDetailInfoUI/Sp_Goods").transform.childCount);
        // Substring(8) drops the leading colour tag, for example "[ff8a00]", which is 8
        // characters, leaving the bare name.
        Assert.Equal("Key", Label("UI Root/GoodsDetailInfoUI/GoodsInfo/Sp_InfoBg/Lb_GoodsName").Substring(8));
        Assert.Equal(2, UIPageManager.GetInstance().curShowUIInstanceDic.Count);
    }

    [Fact]
    public void GiftPackListsItsSlotsThreeToARowAndCloses()
    {
        Data.OpenFunctionUI("GiftPackDetailInfoUI", (uint)502);
        EngineHost.Step(6);
        Transform goods = Find("UI Root/GiftPackDetailInfoUI/Sp_Goods").transform;
        Assert.Equal("[ff8a00]Big Pack[-]", Label("UI Root/GiftPackDetailInfoUI/HeadBg/Label"));
        // Slots are laid out three to a row, so child 3 starts the second row at (-150, -115). The
        // background height grows with the rows: 380 for 5 slots and 250 for 2.
        Assert.Equal(new Vector3(-150, -115, 0), goods.GetChild(3).localPosition);
        Assert.Equal(380, Find("UI Root/GiftPackDetailInfoUI/PromptBoxBg").GetComponent<UISprite>().height);
        UICamera.Click(Find("UI Root/GiftPackDetailInfoUI/Btn_Close"));
        // Half a second lets the close animation finish before the test checks the popup is gone.
        // The same applies when closing by the mask.
        EngineHost.StepSeconds(0.5f);
        Assert.Null(GameObject.Find("GiftPackDetailInfoUI"));
        Data.OpenFunctionUI("GiftPackDetailInfoUI", (uint)501);
        EngineHost.Step(6);
        Assert.Equal(2, Find("UI Root/GiftPackDetailInfoUI/Sp_Goods").transform.childCount);
        Assert.Equal(250, Find("UI Root/GiftPackDetailInfoUI/PromptBoxBg").GetComponent<UISprite>().height);
        UICamera.Click(Find("UI Root/GiftPackDetailInfoUI/Mask"));
        EngineHost.StepSeconds(0.5f);
        Assert.Null(GameObject.Find("GiftPackDetailInfoUI"));
    }

    [Fact]
    public void GoodsDetailShowsTheOwnedPiecesLevelAndForgetsItself()
    {
        // The scripted equip list holds one piece with ID 88, kind 40001 and level 6. The detail
        // page opened with owner 88 must show that level.
        EquipSystemMgr.GetInstance().OnEquipList(Bytes((ushort)1, (ulong)88, (uint)40001, (ushort)6));
        Data.OpenFunctionUI("GoodsDetailInfoUI", Goods(10, 40001, 1, 88));
        EngineHost.Step(3);
        string info = "UI Root/GoodsDetailInfoUI/GoodsInfo/";
        Assert.Equal("6 [2bc92c]Shooting +25   Speed +11   [-] bg_equip_3", Label(info + "Sp_InfoBg/Sp_Lv/Lb_Lv") + " " + Label(info + "Sp_InfoBg/Lb_GoodsDesc") + " " + Sprite(info + "Sp_IconFrame/Sp_IconBg"));
        UICamera.Click(Find("UI Root/GoodsDetailInfoUI/Mask"));
        // The page leaves the open-page dictionary on the click itself, before the close wait.
        Assert.Empty(UIPageManager.GetInstance().curShowUIInstanceDic);
        EngineHost.StepSeconds(0.5f);
        Data.OpenFunctionUI("GoodsDetailInfoUI", Goods(1, 41001, 1));
        EngineHost.Step(3);
        Assert.Equal("Five make a jersey False bg_goods_2 True", Label(info + "Sp_InfoBg/Lb_GoodsDesc") + " " + Find(info + "Sp_InfoBg/Sp_Lv").activeSelf
                     + " " + Sprite(info + "Sp_IconFrame/Sp_IconBg") + " " + Find(info + "Sp_IconFrame/Sp_ChipIcon").activeSelf);
    }

    [Fact]
    public void QualityPopupHandsThePicksToPosTraining()
    {
        PosTraining training = new GameObject("PosTraining").AddComponent<PosTraining>();
        Data.OpenFunctionUI("BatchSelectUI");
        EngineHost.Step(3);
        // Opening the popup twice must leave three children under its parent.
        Data.OpenFunctionUI("BatchSelectUI");
        EngineHost.Step(3);
        BatchSelectUI popup = Find("UI Root/BatchSelectUI").GetComponent<BatchSelectUI>();
        Assert.Equal(3, popup.transform.parent.childCount);
        popup.SetParentUIScript(training, "PosTraining");
        popup.CreateItems(new[] { 3, 4, 5 }, new[] { "Blue", "Purple", "Orange" }, new[] { Color.white, Color.white, Color.white });
        Transform grid = popup.transform.Find("Sp_WindowBg/ScrollView/Grid");
        Assert.Equal("Purple", grid.GetChild(1).Find("Label").GetComponent<UILabel>().text);
        // Each row toggles: rows 0 and 1 are clicked twice and end unchecked, and row 2 is clicked
        // three times and stays checked. So only quality 5 reaches PosTraining on OK.
        foreach (int row in new[] { 0, 2, 0, 1, 1, 2, 2 })
        {
            UICamera.Click(grid.GetChild(row).Find("Sp_CheckBox").gameObject);
            EngineHost.StepSeconds(0.4f);
        }
        UICamera.Click(popup.transform.Find("Sp_WindowBg/Sp_OkBtn").gameObject);
        EngineHost.Step();
        Assert.Equal(new List<int> { 5 }, training.batchSelectQualityList);
        // After OK the popup must be destroyed, which Unity reports as equal to null.
        Assert.True(training.b_isBatchSelected && popup == null);
        Data.OpenFunctionUI("BatchSelectUI");
        EngineHost.Step(3);
        Find("UI Root/BatchSelectUI").GetComponent<BatchSelectUI>().SetParentUIScript(training, "PosTraining");
        UICamera.Click(Find("UI Root/BatchSelectUI/Sp_WindowBg/Sp_CancleBtn"));
        // Cancel hands back a list holding only -1 instead of any picks.
        Assert.Equal(new List<int> { -1 }, training.batchSelectQualityList);
    }

    [Fact]
    public void PromptButtonsAnswerTheOwnerAndNotesCloseThemselves()
    {
        Recorder owner = new GameObject("Owner").AddComponent<Recorder>();
        // The prompt gets custom labels for three buttons. The note is shown for 1 second, so the
        // 1.1 second step below closes it without a click.
        UnityHelp.ShowPromptBoxByErrorID(owner, 2, 74, null, null, PROMPTBOXTYPE.DETERMINE_AND_CANCLE_AND_MIDDLE, -1, -1, "Lineup", "Starters", string.Empty);
        UnityHelp.ShowNoteUIByMsg(owner, "Saved", null, 1f);
        EngineHost.Step(3);
        Assert.Equal("Your roster is full (100 players). Make room first.|Lineup|Starters|More", Label("PromptBoxUI/Lb_Msg") + "|"
                     + Label("PromptBoxUI/Btn_Determine/Label") + "|" + Label("PromptBoxUI/Btn_Cancel/Label") + "|" + Label("PromptBoxUI/Btn_Middle/Label"));
        Assert.Equal("Saved", Label("NoteUI/Lb_Msg"));
        UICamera.Click(Find("PromptBoxUI/Btn_Middle"));
        EngineHost.StepSeconds(1.1f);
        Assert.Null(GameObject.Find("PromptBoxUI"));
        Assert.Null(GameObject.Find("NoteUI"));
        // The string "10" is filled into the message, and only the close button is shown.
        UnityHelp.ShowPromptBoxByErrorID(owner, 1, 2208, new[] { "10" }, null, PROMPTBOXTYPE.ONLY_CLOSE, -1, -1);
        EngineHost.Step(3);
        Assert.Equal("Light this cell for 10 bingo marks? True False", Label("PromptBoxUI/Lb_Msg") + " " + Find("PromptBoxUI/Btn_Close").activeSelf + " " + Find("PromptBoxUI/Btn_Cancel").activeSelf);
        UICamera.Click(Find("PromptBoxUI/Btn_Close"));
        // The owner records each prompt's first argument with the button pressed, in click order.
        Assert.Equal(new[] { "prompt 2 MIDDLE", "prompt 1 CLOSE" }, owner.calls);
    }
}

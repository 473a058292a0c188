/*
 * Show fills the prompt box prefab and ButtonClick reports the pressed button. Show stores the
 * owner and tag that ButtonClick later passes on, and toggles the optional buttons by box type.
 * When goods are given, Show also starts a coroutine that loads the goods cell asset if it isn't
 * present, then fills the grid. Show must run before any click can be reported, because the
 * response uses what Show stored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The prompt box: a message or goods with the buttons of its type. A button closes the box and
/// hands its tag to the owner's PromptBoxResponse with the box's msgTag.
/// </summary>
public class PromptBoxUI : UIRootControl
{
    /// <summary>
    /// Set by Show. ButtonClick reports to this owner, with this tag, when a button is pressed.
    /// </summary>
    private UIRootControl owner;
    private short msgTag;

    public void Show(UIRootControl boxOwner, short tag, string msg, PROMPTBOXTYPE type, string btnDetermine, string btnCancel, string btnMiddle, List<PromptGoodsInfoStruct> goods)
    {
        owner = boxOwner;
        msgTag = tag;
        transform.Find("Lb_Msg").GetComponent<UILabel>().text = msg;
        // Cancel shows only for the three DETERMINE_AND_CANCLE types. Determine is never toggled
        // here, so it keeps the active state the prefab gives it.
        transform.Find("Btn_Cancel").gameObject.SetActive(type == PROMPTBOXTYPE.DETERMINE_AND_CANCLE || type == PROMPTBOXTYPE.DETERMINE_AND_CANCLE_AND_MIDDLE
                                                          || type == PROMPTBOXTYPE.DETERMINE_AND_CANCLE_WITHOUT_CLOSE);
        transform.Find("Btn_Middle").gameObject.SetActive(type == PROMPTBOXTYPE.DETERMINE_AND_CANCLE_AND_MIDDLE);
        // Close is hidden only for ONLY_DETERMINE and the two-button type without close. For
        // example, DETERMINE_AND_CANCLE shows both Cancel and Close.
        transform.Find("Btn_Close").gameObject.SetActive(type != PROMPTBOXTYPE.ONLY_DETERMINE && type != PROMPTBOXTYPE.DETERMINE_AND_CANCLE_WITHOUT_CLOSE);
        SetCaption("Btn_Determine/Label", btnDetermine);
        SetCaption("Btn_Cancel/Label", btnCancel);
        SetCaption("Btn_Middle/Label", btnMiddle);
        if (goods != null)
        {
            // The goods cells arrive later, after any bundle load in the coroutine. With null
            // goods, the grid stays as the prefab has it.
            StartCoroutine(CreateGoods(goods));
        }
    }

    //空的文字保留默认按钮文字
    void SetCaption(string path, string caption)
    {
        if (!string.IsNullOrEmpty(caption))
        {
            transform.Find(path).GetComponent<UILabel>().text = caption;
        }
    }

    IEnumerator CreateGoods(List<PromptGoodsInfoStruct> goods)
    {
        if (!AssetsManager.GetInstance().IsExistUIObjectAsset("ItemGoodsUI"))
        {
            // The coroutine waits for the bundle load to finish before asking for the prefab, so
            // that lookup can find it.
            yield return StartCoroutine(AssetsManager.LoadAssetBundle("ItemGoodsUI", "sceneUI/MainUI/ItemGoodsUI.unity3d", false));
        }
        GameObject itemPrefab = AssetsManager.GetInstance().GetUIObject("ItemGoodsUI");
        Transform grid = transform.Find("Grid");
        foreach (PromptGoodsInfoStruct item in goods)
        {
            Transform cell = Instantiate(itemPrefab.transform) as Transform;
            // Each cell goes under Grid and is reset to unit scale, because setting a Transform's
            // parent keeps its world scale.
            cell.parent = grid;
            cell.localScale = Vector3.one;
            cell.gameObject.SetActive(true);
            cell.GetComponent<ItemGoodsUI>().SetGoodsInfo(item, false);
        }
        // Asks the UIGrid to lay out the newly added cells on its next update.
        grid.GetComponent<UIGrid>().repositionNow = true;
    }

    public override void ButtonClick(string btnName)
    {
        PROMPTBOXTAG tag;
        switch (btnName)
        {
            case "Btn_Determine": tag = PROMPTBOXTAG.DETERMINE; break;
            case "Btn_Cancel": tag = PROMPTBOXTAG.CANCLE; break;
            case "Btn_Middle": tag = PROMPTBOXTAG.MIDDLE; break;
            case "Btn_Close": tag = PROMPTBOXTAG.CLOSE; break;
            // Any other button name is ignored and leaves the box open with its state unchanged.
            default: return;
        }
        // The box is hidden before the owner is told. Destroy removes it at the end of the frame.
        gameObject.SetActive(false);
        Destroy(gameObject);
        // A box shown with no owner closes without reporting which button was pressed.
        if (owner != null)
        {
            owner.PromptBoxResponse(msgTag, tag);
        }
    }
}

/*
 * Fills one bag row from a merged bag entry. It builds a type-1 goods struct for the ItemGoodsUI
 * cell from the entry's id, count and first guid. It looks up the item table for a
 * quality-coloured name. It shows the row button only for the normal button type. The row keeps
 * the entry and its list so a later click can be passed back with the row's transform.
 */
using UnityEngine;

/// <summary>
/// A bag row of a CommonList: the goods cell, its name and the row's button, whose click goes to
/// the list's click handler.
/// </summary>
public class CommonListItemUI : UIRootControl
{
    public enum eBUTTON_TYPE
    {
        eBTN_NONE,
        eBTN_NORMAL,
    }

    public class Custom_Pattern
    {
        public eBUTTON_TYPE button_type;
        public string button_text;
    }

    private BagListUI.MergedBagitem m_goodsInfo;
    private CommonList m_list;

    public BagListUI.MergedBagitem goodsInfo
    {
        get { return m_goodsInfo; }
    }

    public void ShowGoods(BagListUI.MergedBagitem info, Custom_Pattern button, CommonList list)
    {
        m_goodsInfo = info;
        m_list = list;

        PromptGoodsInfoStruct goods = new PromptGoodsInfoStruct();
        goods.goods_type = 1;
        goods.goods_id = info.itemID;
        goods.goods_num = (int)info.num;
        // The entry must hold at least one item, since its first item's guid stands for the whole
        // stack.
        goods.goods_guid = info.itemList[0].guid;
        transform.Find("ItemGoodsUI").GetComponent<ItemGoodsUI>().SetGoodsInfo(goods, true, NGUITools.GetRoot(gameObject).transform, false);

        Item_Base_Info itemInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(info.itemID);
        transform.Find("Lb_Name").GetComponent<UILabel>().text = PublicFunction.GetInstance().GetColorNameByQuality(itemInfo.item_name, itemInfo.item_quality);

        // The label text is set even when the button stays hidden.
        transform.Find("Button").gameObject.SetActive(button.button_type == eBUTTON_TYPE.eBTN_NORMAL);
        transform.Find("Button/Normal_Btn/Label").GetComponent<UILabel>().text = button.button_text;
    }

    public override void ButtonClick(string btnName, GameObject gameObject)
    {
        // Passes the row's own transform and the button name, so the list can read goodsInfo from
        // the clicked row.
        m_list.OnClickItem(transform, btnName);
    }
}

/*
 * Shows the details of one goods entry: icon background by type and quality, the icon, a
 * quality-coloured name, a description and a header. Show stores the PromptGoodsInfoStruct from
 * param, and Awake builds everything from it. Equipment gets an attribute text computed from its
 * intensify level. That level comes from the owned equip when goods_guid is set and from the base
 * level otherwise. Hide removes the screen from the page manager's open-screen map before the
 * close animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoodsDetailInfoUI : UIRootControl {
	PromptGoodsInfoStruct goodsInfo;

	/// <summary>
	/// Builds from goodsInfo, so Show must set it before the screen is first activated.
	/// </summary>
	void Awake()
	{
		InitUI();
	}

	void InitUI()
	{		
		uint goodsID = goodsInfo.goods_id;
		Item_Base_Info itemInfo = StandardDataScript.GetInstance().GetItemBaseInfoByItemID(goodsID);
        // Player equipment and its chips use the head-icon background. Other equipment and chips,
        // and every other type, pick an atlas sprite whose name ends in the quality.
        if (goodsInfo.goods_type == (int)EQUIP_TYPE.PLAYER_EQUIP || goodsInfo.goods_type == (int)EQUIP_TYPE.PLAYER_EQUIP_CHIP)
        { 
            PublicFunction.SetHeadIconBg(transform.Find("GoodsInfo/Sp_IconFrame/Sp_IconBg"), (EPLAYERQUALITY)itemInfo.item_quality);
        }
        else if (goodsInfo.goods_type == (int)EQUIP_TYPE.EQUIP || goodsInfo.goods_type == (int)EQUIP_TYPE.EQUIP_CHIP)
        {
            AssetsManager.GetInstance().SetUIAtlas(transform.Find("GoodsInfo/Sp_IconFrame/Sp_IconBg").GetComponent<UISprite>(), "ItemIcon01Atlas", "bg_equip_" + itemInfo.item_quality);
        }
        else
        {
            AssetsManager.GetInstance().SetUIAtlas(transform.Find("GoodsInfo/Sp_IconFrame/Sp_IconBg").GetComponent<UISprite>(), "ItemIcon01Atlas", "bg_goods_" + itemInfo.item_quality);
        } 

		// The chip marker follows item_type from the base table, not goods_type.
		transform.Find("GoodsInfo/Sp_IconFrame/Sp_ChipIcon").gameObject.SetActive(itemInfo.item_type == (int)EQUIP_TYPE.PLAYER_EQUIP_CHIP || itemInfo.item_type == (int)EQUIP_TYPE.EQUIP_CHIP);

		UISprite iconSprite = transform.FindChild("GoodsInfo/Sp_IconFrame/Sp_Icon").GetComponent<UISprite>();
		StartCoroutine(GameObject.Find("_SceneManager").GetComponent<DataManager>().LoadImgAndSetInSprite(itemInfo.icon_id,iconSprite));
		UILabel goodsNameLabel = transform.FindChild("GoodsInfo/Sp_InfoBg/Lb_GoodsName").GetComponent<UILabel>();
		// item_quality is used as 1-based: quality 1 picks QualityColorArray[0].
		goodsNameLabel.text = UnityHelp.QualityColorArray[itemInfo.item_quality - 1] + itemInfo.item_name;
        if (itemInfo.item_type == (int)EQUIP_TYPE.EQUIP)
        {
            Transform starBg = transform.FindChild("GoodsInfo/Sp_InfoBg/Sp_Lv");
            starBg.gameObject.SetActive(true);
            // The level badge moves right by 25 per name character plus 50; a 4-character name
            // puts it at x 150.
            starBg.localPosition = new Vector3(itemInfo.item_name.Length * 25 + 50, starBg.localPosition.y, 0);

            UILabel starCountLabel = starBg.FindChild("Lb_Lv").GetComponent<UILabel>();
            // A guid marks an owned equip, so its intensify level drives the description and
            // badge. Without one, the equip table's base level does.
            if (goodsInfo.goods_guid != 0)
            {
                EquipListInfo equipInfo = EquipSystemMgr.GetInstance().FindExistEquipInfoByGuid((uint)goodsInfo.goods_guid);

				Equip_Info equipDetailInfo = StandardDataScript.GetInstance().GetEquipInfoByID(goodsInfo.goods_id);

				transform.FindChild("GoodsInfo/Sp_InfoBg/Lb_GoodsDesc").GetComponent<UILabel>().text =
					GetEquipDescByEquipId(equipInfo.equip_inten_Lv, equipDetailInfo);
                starCountLabel.text = equipInfo.equip_inten_Lv.ToString();
            }
            else
            {
                Equip_Info equipInfo = StandardDataScript.GetInstance().GetEquipInfoByID(goodsInfo.goods_id);
				transform.FindChild("GoodsInfo/Sp_InfoBg/Lb_GoodsDesc").GetComponent<UILabel>().text =
					GetEquipDescByEquipId(equipInfo.equip_base_lv, equipInfo);
                starCountLabel.text = equipInfo.equip_base_lv.ToString();
            }
        }
        else
        {
			transform.FindChild("GoodsInfo/Sp_InfoBg/Lb_GoodsDesc").GetComponent<UILabel>().text = itemInfo.item_describe;
        }

        transform.FindChild("HeadBg/Label").GetComponent<UILabel>().text = itemInfo.item_type == (int)EQUIP_TYPE.EQUIP ? 
            UnityHelp.GetTipsStringById(14098) : UnityHelp.GetTipsStringById(12034);
	}

	public void Show(System.Object param = null)
	{
		goodsInfo = (PromptGoodsInfoStruct)param;
		UnityHelp.PlayWindowScaleInAniamtion(gameObject);
	}

	public void Hide()
	{
		if(UIPageManager.GetInstance().curShowUIInstanceDic.ContainsKey("GoodsDetailInfoUI"))
		{	
			UIPageManager.GetInstance().curShowUIInstanceDic.Remove("GoodsDetailInfoUI");
		}
		UnityHelp.PlayWindowScaleOutAnimation(gameObject);
	}

	 public override void ButtonClick (string btnName)
    {

		base.ButtonClick(btnName);
		switch(btnName)
		{
		case "Mask":
			Hide();
			break;
		}
    }

    /// <summary>
    /// Builds one coloured line of up to four attributes. Each shows its description followed by
    /// base + intensity × level, truncated to int and spaced apart. Example: intensity 2.5, level 3
    /// and base 10 give 17.5, shown as 17. An equip id of 0 yields an empty string, and attribute
    /// ids of 0 are skipped.
    /// </summary>
    private string GetEquipDescByEquipId(ushort intensify_lv, Equip_Info eInfo)
    {
        if (eInfo.equiq_id == 0)
        {
            return string.Empty;
        }

        // NGUI colour markup opened here is closed by "[-]" at the end.
        string desInfo = "[2bc92c]"; 
        if(eInfo.attribute_1_id != 0)
        {
            desInfo += StandardDataScript.GetInstance().GetPlayerAttrDesc(eInfo.attribute_1_id);
            float value = eInfo.attribute_1_value_intensity * intensify_lv + eInfo.attribute_1_value_base;
            desInfo += (int)value + "   ";
        }

        if (eInfo.attribute_2_id != 0)
        {
            desInfo += StandardDataScript.GetInstance().GetPlayerAttrDesc(eInfo.attribute_2_id);
            float value = eInfo.attribute_2_value_intensity * intensify_lv + eInfo.attribute_2_value_base;
            desInfo += (int)value + "   ";
        }

        if (eInfo.attribute_3_id != 0)
        {
            desInfo += StandardDataScript.GetInstance().GetPlayerAttrDesc(eInfo.attribute_3_id);
            float value = eInfo.attribute_3_value_intensity * intensify_lv + eInfo.attribute_3_value_base;
            desInfo += (int)value + "   ";
        }

        if (eInfo.attribute_4_id != 0)
        {
            desInfo += StandardDataScript.GetInstance().GetPlayerAttrDesc(eInfo.attribute_4_id);
            float value = eInfo.attribute_4_value_intensity * intensify_lv + eInfo.attribute_4_value_base;
            desInfo += (int)value + "   ";
        }

		desInfo += "[-]";
		return desInfo;
    }
}

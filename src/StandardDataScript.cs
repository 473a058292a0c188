/*
 * GetTable is the one loader. It reads a table file once, maps header names to the row type's
 * public fields by reflection, and caches the list by file name, so later calls for that file get
 * the same list object. The lookups are thin wrappers over it. Those that go through FindRow never
 * return null, while the others give null or an empty string on a miss. The singleton also carries
 * a few cross-scene values and the battle text's URL.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using DataCenter;

/// <summary>
/// The game's data tables, each loaded on first use from a tab-separated file under
/// StreamingAssets/data: a header row naming the row's fields, then one row a line.
/// </summary>
public class StandardDataScript
{
    //进入战斗前需要先读取战斗文本
    public bool isLoadWarText = false;
    public string WarTextPath;
    //下次进入主场景时自动打开的界面
    public MainSceneUI AutoToShowUI = MainSceneUI.NULL_UI;

    /// <summary>
    /// Row type shared by the tips and errors tables, whose headers must be id and text.
    /// </summary>
    private class TextRow
    {
        public short id;
        public string text;
    }

    /// <summary>
    /// Maps file name to List&lt;T&gt;. Reading the same file with two different row types throws
    /// InvalidCastException on the second, at the cast below.
    /// </summary>
    private Dictionary<string, object> m_tables = new Dictionary<string, object>();

    public StandardDataScript()
    {
        WarTextPath = "file://" + Application.streamingAssetsPath + "/data/war.txt";
    }

    private static StandardDataScript _instance = null;
    public static StandardDataScript GetInstance()
    {
        if (_instance == null)
        {
            _instance = new StandardDataScript();
        }
        return _instance;
    }

    private List<T> GetTable<T>(string fileName) where T : new()
    {
        object table;
        if (m_tables.TryGetValue(fileName, out table))
        {
            return (List<T>)table;
        }
        List<T> rows = new List<T>();
        // Reads synchronously from the streaming assets folder on first use. A missing file throws
        // and nothing is cached, so the next call tries again.
        string[] lines = File.ReadAllLines(Application.streamingAssetsPath + "/data/" + fileName);
        // The first line is the header row. An empty file throws here, because lines[0] doesn't
        // exist.
        string[] header = lines[0].Split('\t');
        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Trim().Length == 0)
            {
                continue;
            }
            string[] cells = lines[i].Split('\t');
            T row = new T();
            // Cells pair with headers by position. A short row leaves its missing fields at their
            // defaults, and extra cells are ignored.
            for (int c = 0; c < header.Length && c < cells.Length; c++)
            {
                // Every header must name a public field of T. Otherwise field is null and the next
                // line throws.
                FieldInfo field = typeof(T).GetField(header[c].Trim());
                // String cells are taken verbatim. Other types go through Convert.ChangeType with
                // the invariant culture, so "1.5" parses the same in any locale, and an empty or
                // non-numeric cell throws.
                field.SetValue(row, field.FieldType == typeof(string) ? cells[c] : Convert.ChangeType(cells[c], field.FieldType, CultureInfo.InvariantCulture));
            }
            rows.Add(row);
        }
        // Only a fully parsed table is cached. The returned list is the cached one, so a caller
        // that changes it changes it for everyone.
        m_tables[fileName] = rows;
        return rows;
    }

    // A lookup that finds no row gives an empty row: every number zero, every text empty.
    private T FindRow<T>(string fileName, Predicate<T> match) where T : class, new()
    {
        // Uses the first matching row in file order.
        T row = GetTable<T>(fileName).Find(match);
        if (row == null)
        {
            row = new T();
            // new T() leaves strings null, so they are set here. The blank row is new on every
            // call and never added to the table.
            foreach (FieldInfo field in typeof(T).GetFields())
            {
                if (field.FieldType == typeof(string))
                {
                    field.SetValue(row, string.Empty);
                }
            }
        }
        return row;
    }

    public string GetTipsString(short id)
    {
        // A miss gives an empty string, not a blank row, because TextRow goes through Find
        // directly.
        TextRow row = GetTable<TextRow>("tips.txt").Find(r => r.id == id);
        return row == null ? string.Empty : row.text;
    }

    public string GetErrorString(short id)
    {
        TextRow row = GetTable<TextRow>("errors.txt").Find(r => r.id == id);
        return row == null ? string.Empty : row.text;
    }

    public List<STTipsText> GetLoadingTipList()
    {
        return GetTable<STTipsText>("loading_tips.txt");
    }

    public Item_Base_Info GetItemBaseInfoByItemID(uint itemId)
    {
        return FindRow<Item_Base_Info>("item.txt", r => r.item_id == itemId);
    }

    public Equip_Info GetEquipInfoByID(uint equipId)
    {
        return FindRow<Equip_Info>("equip.txt", r => r.equiq_id == equipId);
    }

    public string GetPlayerAttrDesc(uint attrId)
    {
        Player_Attr_Info row = GetTable<Player_Attr_Info>("player_attr.txt").Find(r => r.attr_id == attrId);
        return row == null ? string.Empty : row.attr_desc;
    }

    public PlayerInfoBase GetPlayerBaseInfoByID(uint playerId)
    {
        return FindRow<PlayerInfoBase>("player.txt", r => r.player_id == playerId);
    }

    public NPCPlayerInfo GetNpcInfoByID(short npcId)
    {
        return FindRow<NPCPlayerInfo>("npc.txt", r => r.npc_id == npcId);
    }

    public ShopCity_Item_Info GetClientShopCityItemInfoByGoodsIndex(uint goodsIndex)
    {
        return FindRow<ShopCity_Item_Info>("shopcity.txt", r => r.goods_index == goodsIndex);
    }

    public Gift_reward_info GetGiftRewardById(uint giftId)
    {
        return FindRow<Gift_reward_info>("gift.txt", r => r.gift_id == giftId);
    }

    /// <summary>
    /// The goods of a gift's slots whose type is not 0.
    /// </summary>
    public List<PromptGoodsInfoStruct> GetGiftGoodsListByGiftId(uint giftId)
    {
        // A missing gift comes back as FindRow's blank row, whose slot types are all 0, so the
        // result is an empty list.
        Gift_reward_info gift = GetGiftRewardById(giftId);
        int[] types = { gift.reward_item1_type, gift.reward_item2_type, gift.reward_item3_type, gift.reward_item4_type, gift.reward_item5_type, gift.reward_item6_type };
        uint[] ids = { gift.reward_item1_id, gift.reward_item2_id, gift.reward_item3_id, gift.reward_item4_id, gift.reward_item5_id, gift.reward_item6_id };
        uint[] nums = { gift.reward_item1_num, gift.reward_item2_num, gift.reward_item3_num, gift.reward_item4_num, gift.reward_item5_num, gift.reward_item6_num };
        List<PromptGoodsInfoStruct> goodsList = new List<PromptGoodsInfoStruct>();
        for (int i = 0; i < types.Length; i++)
        {
            // Each slot is checked on its own, so a gap doesn't end the scan. For example, types
            // {1,0,3,0,0,0} give two goods, from slots 1 and 3.
            if (types[i] != 0)
            {
                PromptGoodsInfoStruct goods = new PromptGoodsInfoStruct();
                goods.goods_type = types[i];
                goods.goods_id = ids[i];
                goods.goods_num = (int)nums[i];
                goodsList.Add(goods);
            }
        }
        return goodsList;
    }

    public List<bingo_reward_info> GetBingoRewardList()
    {
        return GetTable<bingo_reward_info>("bingo_reward.txt");
    }

    public bingo_reward_info GetBingoRewardKey(ushort bingoNum)
    {
        // Returns null on a miss, unlike the lookups that go through FindRow.
        return GetBingoRewardList().Find(r => r.bingo_num == bingoNum);
    }

    /// <summary>
    /// The cost of the n-th light; past the table's end the last row holds.
    /// </summary>
    public Overall_time_info GetOverallTimeInfoByTimes(int times)
    {
        // Keeps the last row whose times is at most the argument. With rows in ascending times 1,
        // 5 and 10, times 7 gives the row for 5 and times 20 gives the row for 10. A value below
        // the first row's times gives null.
        Overall_time_info found = null;
        foreach (Overall_time_info row in GetTable<Overall_time_info>("overall_time.txt"))
        {
            if (row.times <= times)
            {
                found = row;
            }
        }
        return found;
    }

    public Pos_Level_Info GetPosLevelInfo(ushort level)
    {
        return FindRow<Pos_Level_Info>("pos_level.txt", r => r.level == level);
    }

    public List<UI_Atlas_Info> GetUIAtlasList(string uiName)
    {
        // Returns all rows for this UI in file order, or an empty list when none match.
        return GetTable<UI_Atlas_Info>("ui_atlas.txt").FindAll(r => r.ui_name == uiName);
    }

    public List<Select_Rank_Info> GetSelectRankInfoList()
    {
        return GetTable<Select_Rank_Info>("select_rank.txt");
    }

    public Select_Rank_Info GetSelectRankInfoBySelectId(uint selectId)
    {
        // Searches the same cached table that GetSelectRankInfoList returns, matching on select
        // id.
        return FindRow<Select_Rank_Info>("select_rank.txt", r => r.select_id == selectId);
    }

    public SelectPlayer_Info GetSelectPlayerInfoBySelectId(uint selectId)
    {
        return FindRow<SelectPlayer_Info>("select_player.txt", r => r.select_id == selectId);
    }
}

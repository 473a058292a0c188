/*
 * Keeps the bag and equipment lists that the game server sends. NetWorkManager's constructor
 * routes bag and equipment replies to OnBagList and OnEquipList, which run on a receive thread.
 * Each parse builds a new list and swaps it in whole, never changing a held list in place. So a
 * reader holding the old list keeps a complete one.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The role's bag and equipment as the game server sends them.
/// </summary>
public class EquipSystemMgr
{
    private List<BagItemInfo> bagList = new List<BagItemInfo>();
    private List<EquipListInfo> equipList = new List<EquipListInfo>();

    private static EquipSystemMgr _instance = null;
    public static EquipSystemMgr GetInstance()
    {
        if (_instance == null)
        {
            _instance = new EquipSystemMgr();
        }
        return _instance;
    }

    //返回副本：背包界面会原地排序
    public List<BagItemInfo> GetBagList()
    {
        // A fresh copy each call, so sorting it leaves the held list as it was.
        return new List<BagItemInfo>(bagList);
    }

    public List<EquipListInfo> GetExistEquipList()
    {
        // Returns the held list itself; the next equipment packet replaces it rather than changing
        // it.
        return equipList;
    }

    //背包中该物品的总数
    public uint GetExistItemCountByEquipId(uint itemId)
    {
        uint num = 0;
        foreach (BagItemInfo item in bagList)
        {
            if (item.itemID == itemId)
            {
                // Adds every stack of the id, so stacks of 3 and 5 give 8; an id not in the bag
                // gives 0.
                num += item.num;
            }
        }
        return num;
    }

    public EquipListInfo FindExistEquipInfoByGuid(uint guid)
    {
        // Compares only the low 32 bits of each 64-bit guid with the argument.
        return equipList.Find(e => (uint)e.equip_guid == guid);
    }

    /// <summary>
    /// Bag list: u16 n, n×(u64 guid, u32 item id, u32 count).
    /// </summary>
    public void OnBagList(byte[] buffer)
    {
        List<BagItemInfo> list = new List<BagItemInfo>();
        int index = 0;
        // Each entry is 16 bytes after the 2-byte count, so n = 2 needs 34 bytes. A shorter buffer
        // makes BitConverter throw before the swap, and the old list stays.
        ushort num = BitConverter.ToUInt16(buffer, index);
        index += sizeof(ushort);
        for (int i = 0; i < num; i++)
        {
            BagItemInfo item = new BagItemInfo();
            item.guid = BitConverter.ToUInt64(buffer, index);
            index += sizeof(ulong);
            item.itemID = BitConverter.ToUInt32(buffer, index);
            index += sizeof(uint);
            item.num = BitConverter.ToUInt32(buffer, index);
            index += sizeof(uint);
            list.Add(item);
        }
        bagList = list;
    }

    /// <summary>
    /// Equipment list: u16 n, n×(u64 guid, u32 item id, u16 level).
    /// </summary>
    public void OnEquipList(byte[] buffer)
    {
        List<EquipListInfo> list = new List<EquipListInfo>();
        int index = 0;
        // Entries here are 14 bytes each (8 + 4 + 2) after the 2-byte count.
        ushort num = BitConverter.ToUInt16(buffer, index);
        index += sizeof(ushort);
        for (int i = 0; i < num; i++)
        {
            EquipListInfo equip = new EquipListInfo();
            equip.equip_guid = BitConverter.ToUInt64(buffer, index);
            index += sizeof(ulong);
            equip.equip_ItemID = BitConverter.ToUInt32(buffer, index);
            index += sizeof(uint);
            equip.equip_inten_Lv = BitConverter.ToUInt16(buffer, index);
            index += sizeof(ushort);
            list.Add(equip);
        }
        equipList = list;
    }
}

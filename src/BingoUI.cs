/*
 * Shows the 5×5 bingo board and lights its cells through the game server. Start numbers each cell
 * 0 to 24 and hands it the board's transform. SendClickLight sends a cell's id and sets Duang
 * false. OnClickLight is registered in Awake as the network's bingo-light handler; it answers the
 * request, records the lit cell in the role data and sets Duang true again. list_Bingo and
 * CheckReward read that same role data to count finished lines and claimable reward tiers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bingo board: 5×5 cells (Cells/Cell_0 to Cell_24), lit from the role's bingo data. A bingo is
/// a full row, column or diagonal.
/// </summary>
public class BingoUI : UIRootControl
{
    /// <summary>
    /// The index sums in list_Bingo need a square board: rows, columns and both diagonals all hold
    /// BOARD_SIZE cells.
    /// </summary>
    public const int BOARD_SIZE = 5;

    //可以点击格子(等待点亮回应时为false)
    public bool Duang = true;

    /// <summary>
    /// The param is ignored; Show only activates the board.
    /// </summary>
    public void Show(object param = null)
    {
        gameObject.SetActive(true);
    }

    void Awake()
    {
        // Takes over the network's single bingo-light slot, so the board that woke last gets the
        // answers, and it gets them on the receive thread.
        NetWorkManager.GetInstance().OnBingoLight = OnClickLight;
    }

    void Start()
    {
        for (int i = 0; i < BOARD_SIZE * BOARD_SIZE; i++)
        {
            BingoItem cell = transform.Find("Cells/Cell_" + i).GetComponent<BingoItem>();
            cell.setBingoID((uint)i);
            cell.setSendObj(transform);
        }
    }

    //已完成的宾果(行0-4，列5-9，对角线10-11)
    public List<int> list_Bingo
    {
        get
        {
            List<int> bingos = new List<int>();
            int[] steps = { 0, 0, BOARD_SIZE + 1, BOARD_SIZE - 1 };
            for (int line = 0; line < BOARD_SIZE * 2 + 2; line++)
            {
                bool full = true;
                for (int i = 0; i < BOARD_SIZE; i++)
                {
                    int cell;
                    if (line < BOARD_SIZE) cell = line * BOARD_SIZE + i;
                    else if (line < BOARD_SIZE * 2) cell = i * BOARD_SIZE + line - BOARD_SIZE;
                    else if (line == BOARD_SIZE * 2) cell = i * steps[2];
                    else cell = (i + 1) * steps[3];
                    full = full && IsLit(cell);
                }
                if (full)
                {
                    bingos.Add(line);
                }
            }
            return bingos;
        }
    }

    bool IsLit(int cell)
    {
        // Board cells count from 0 but the role's bingo ids count from 1, hence cell + 1.
        return RoleManager.getInstance().getBingoActiveById(cell + 1, false);
    }

    //已达成未领取的奖励数
    public uint CheckReward()
    {
        uint num = 0;
        int bingoNum = list_Bingo.Count;
        foreach (bingo_reward_info reward in StandardDataScript.GetInstance().GetBingoRewardList())
        {
            // A tier counts when enough lines are done and its reward is not yet taken. With 2
            // bingos and unclaimed tiers of 1 and 3, the result is 1.
            if (reward.bingo_num <= bingoNum && !RoleManager.getInstance().getBingoRewardByType(reward.bingo_num))
            {
                num++;
            }
        }
        return num;
    }

    //活动已结束
    public bool CheckTime(int type)
    {
        // Compares the current UTC Unix time in seconds with the role's bingo end time.
        return (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds() > RoleManager.getInstance().m_bingoinfo.bingo_EndTime;
    }

    //格子已全部点亮
    public bool CheckControl(int type)
    {
        return RoleManager.getInstance().m_bingoinfo.bingo_Active.Count >= BOARD_SIZE * BOARD_SIZE;
    }

    //点亮格子：u16 格子
    public void SendClickLight(string bingoId)
    {
        Duang = false;
        // The id text is parsed to a u16 and sent as its two BitConverter bytes.
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_BINGO_LIGHT_P, BitConverter.GetBytes(ushort.Parse(bingoId)));
    }

    /// <summary>
    /// Light answer: u32 flag (0 = lit), u16 the lit cell's id in the role data (from 1).
    /// </summary>
    void OnClickLight(byte[] buffer)
    {
        // A nonzero flag changes no data, but Duang is reset either way so the board takes clicks
        // again.
        if (BitConverter.ToUInt32(buffer, 0) == 0)
        {
            RoleManager.getInstance().m_bingoinfo.bingo_Active.Add(BitConverter.ToUInt16(buffer, sizeof(uint)));
            RoleManager.getInstance().BingoLightNum++;
        }
        Duang = true;
    }

    public override void ButtonClick(string btnName)
    {
        if (btnName == "Btn_Reward")
        {
            GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI("BingoAwardUI", transform);
        }
    }
}

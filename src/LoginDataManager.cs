using System;
using UnityEngine;

/// <summary>
/// The login data: which game server to log in to, and the game-server login requests.
/// </summary>
public class LoginDataManager
{
    private static LoginDataManager _instance = null;
    public static LoginDataManager getInstance()
    {
        if (_instance == null)
        {
            _instance = new LoginDataManager();
        }
        return _instance;
    }

    //已知要登录的游戏服务器(登录时保存在设置 serverIp/serverPort 中)
    public bool bGetSeverFlag
    {
        get { return PlayerPrefs.GetString("serverIp") != string.Empty; }
    }

    /// <summary>
    /// Game-server login: u32 account id, u8 1 when it is a reconnect.
    /// </summary>
    public void sendLoginPacketToGameServer(bool isReConnect)
    {
        byte[] buffer = new byte[5];
        int index = 0;
        BitConverter.GetBytes(AccountInfo.GetInstance().AccountID).CopyTo(buffer, index);
        index += sizeof(uint);
        buffer[index] = (byte)(isReConnect ? 1 : 0);
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_LOGIN_GS_P, buffer);
    }

    /// <summary>
    /// Asks for the account's roles: u32 account id.
    /// </summary>
    public void sendRolePack()
    {
        NetWorkManager.GetInstance().SendToGameServer(GLOBAL_OPCODE.CG_GET_CHARACTER_LIST_P, BitConverter.GetBytes(AccountInfo.GetInstance().AccountID));
    }
}

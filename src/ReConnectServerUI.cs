/*
 * Watches connection health and runs the reconnect flow through flags that the network callbacks
 * set and FixedUpdate polls. A heartbeat timeout or an immediate request drops both server links
 * and then either retries at once or asks the player. In the login scene a retry only reconnects
 * the global server. Elsewhere it connects the game server from saved PlayerPrefs, logs in,
 * queries roles and sends the role login. Every path ends by setting b_ReConnectCompleted, which
 * FixedUpdate turns into resetting NetWorkManager's flags, closing the block layer and, if asked,
 * logging out.
 */
using UnityEngine;
using System;

/// <summary>
/// 断线重连界面
/// </summary>
public class ReConnectServerUI : UIRootControl
{
    private NetWorkManager _netWorkManager;
    private LoginDataManager _loginDataManager;           //登陆数据管理
    private DataManager _dataManager;
    private bool b_ConnectedServer = false;                 //是否连接成功           
    private bool b_ReConnectCompleted = false;              //断线重连流程是否完成
    private bool b_ReConnectSucceed = false;                //是否断线重连成功
    private short LoginErrorNO = 0;

    private bool isReturnLoginUI = false;                   //是否返回登陆界面
    private bool isLoginScene = false;                      //是否登陆场景
    private GameObject LoginMainUI;

    /// <summary>
    /// Seconds of heartbeatTime growth that trigger a reconnect; FixedUpdate adds to it only while
    /// no reconnect is active.
    /// </summary>
    private float outTime = 30f;                            //心跳包时间30秒无响应则去检测一次网络连接
    
    //接收LoginResp的结果值
    private LoginRespReturnCode m_logReCode = LoginRespReturnCode.Wait;
    //是否是一进来自动尝试重连
    private bool isAutoTryReConnect = true;
    
    private void Awake()
    {        
        _netWorkManager = NetWorkManager.GetInstance();
        _loginDataManager = LoginDataManager.getInstance();
        // Plain assignment replaces any handler these NetWorkManager fields held, so the latest
        // instance receives the reconnect responses.
        _netWorkManager.ReConnect_OnAccount_Login_Resp = ReConnectOnAccountLoginResp;
        _netWorkManager.ReConnect_OnAccount_Login_Gs_Resp = ReConnectLoginGameServerReMsg;
        _netWorkManager.ReConnect_OnGetCharacter_List_Resp = ReConnectOnGetRoleInfo;

        isLoginScene = Application.loadedLevelName == "Login";
    }

    void Start()
    {        
        _dataManager = GameObject.Find("_SceneManager").GetComponent<DataManager>();
    }

    /// <summary>
    /// 循环监听状态
    /// </summary>
    void FixedUpdate()
    {
        // Inside FixedUpdate Time.deltaTime returns the fixed step, so at 0.02 s the 30 s limit is
        // passed after about 1500 steps.
        if (!_netWorkManager.isReConnectActive)
            _netWorkManager.heartbeatTime += Time.deltaTime;
        
        if (_netWorkManager.isStartReConnectImmediately || _netWorkManager.heartbeatTime > outTime)
        {
            // Clearing the request, zeroing the timer and marking the reconnect active keep this
            // block from firing again until the completion block clears isReConnectActive.
            _netWorkManager.isStartReConnectImmediately = false;
            _netWorkManager.heartbeatTime = 0;
            _netWorkManager.isReConnectActive = true;                   //重连状态激活
            //游戏服务器断线重连依赖全局服务器的链接
            _netWorkManager.DisGameServerConnect(0);
            _netWorkManager.DisGlobalServerConnect(0);
            _netWorkManager.isReConnecting = true;
            
            GameObject.Find("_SceneManager").GetComponent<DataManager>().CloseBlocklayer();

            // The first drop retries without asking; once a prompt has been shown or a retry
            // failed, isAutoTryReConnect is false and the player is asked instead.
            if (isAutoTryReConnect)
            {
                ToReConnect();
            }
            else
            {
                ShowReConnectPrompt();
            }
        }

        //验证成功则进入游戏服务器，否则断线重连失败
        if (m_logReCode == LoginRespReturnCode.Fail)
        {
            // Resetting to Wait makes the error note show once per failed response.
            m_logReCode = LoginRespReturnCode.Wait;
            UnityHelp.ShowNoteUIByErrorID(this, LoginErrorNO);
            LoginErrorNO = 0;
        }

        //重连成功
        if (m_logReCode == LoginRespReturnCode.Success && _loginDataManager.bGetSeverFlag)
        {
            m_logReCode = LoginRespReturnCode.Wait;
            if (isLoginScene)
            {
                b_ReConnectSucceed = true;
                b_ReConnectCompleted = true;
                _netWorkManager.canReupdateFunctionUI = true;
            }
            else
            {
                LoginGameServer();
            }
        }

        if (b_ReConnectCompleted)
        {
            b_ReConnectCompleted = false;
            _netWorkManager.isReConnecting = false;
            _netWorkManager.isReConnectActive = false;    //心跳监测重连完成

            //断线重连成功
            if (b_ReConnectSucceed)
            {
                b_ReConnectSucceed = false;
                // The success note appears only when the reconnect went through the prompt, not on
                // an automatic retry.
                if (!isAutoTryReConnect)
                {
                    UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(25004), transform, 2f);
                }

                //以后可以断线重连的弹出提示
                isAutoTryReConnect = true;
              
            }
            else        //断线重连失败
            {
                isAutoTryReConnect = false;

            }

            // Stops the 15 s prompt that ToReConnect scheduled, so a finished flow does not show
            // it.
            CancelInvoke("ShowReConnectPrompt");
            Invoke("CloseBlocklayer", 1f);

            //是否是登陆失败回到登陆主界面
            if (isReturnLoginUI)
            {
                isReturnLoginUI = false;
                _dataManager.ToLogout();
            }
            Debug.Log("断线重连流程完成!");
        }
    }

    #region 提示框
    /// <summary>
    /// 处理提示框的响应事件
    /// </summary>
    /// <param name="msgTag"></param>
    /// <param name="resultTag"></param>
    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag)
    {
        //断线重连提示
        if (msgTag == 1)
        {
            // Tag 1 is the prompt from ShowReConnectPrompt: closing or cancelling returns to
            // login, and confirming retries.
            switch (resultTag)
            {
                case PROMPTBOXTAG.CLOSE:
                case PROMPTBOXTAG.CANCLE:
                    ReadyToLoginUI();
                    break;
                case PROMPTBOXTAG.DETERMINE:
                    ToReConnect();
                    break;
            }
        }
        //断线重连成功
        if (msgTag == 2)
        {
            // Tags 2 and 3 both just finish the flow; b_ReConnectSucceed, set earlier, decides
            // which result the completion block applies.
            b_ReConnectCompleted = true;
        }
        //断线重连失败
        if (msgTag == 3)
        {
            b_ReConnectCompleted = true;
        }

    }    
    #endregion

    #region 断线重连参数整理
    /// <summary>
    /// 返回登陆主界面
    /// </summary>
    private  void ReadyToLoginUI()
    {
        Debug.Log("断线重连机制：返回登录场景主界面");
        // Finishing with b_ReConnectSucceed still false counts as a failure, and isReturnLoginUI
        // makes the completion block call ToLogout.
        isReturnLoginUI = true;
        b_ReConnectCompleted = true;
    }

    /// <summary>
    /// 重新连接
    /// </summary>
     private  void ToReConnect()
    {
        Debug.Log("断线重连机制：重新连接并登录服务器");      
        _dataManager.OpenBlocklayer(NGUITools.GetRoot(gameObject).transform, UnityHelp.GetTipsStringById(137), 1f);
        // If nothing completes the flow within 15 s the prompt appears; the completion block
        // cancels it.
        Invoke("ShowReConnectPrompt", 15f);             //15秒后重复断线重连提示
        if (isLoginScene)
        {
            if (_netWorkManager.ConnectGlobalServer())
            {
                b_ReConnectSucceed = true;
                b_ReConnectCompleted = true;
            }
            else
            {
                UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(25005), transform);
                isReturnLoginUI = true;
                // Completion, and so the logout, comes 3 s after the failure note is shown.
                _dataManager.DelayDoSomething(delegate()
                {
                    b_ReConnectCompleted = true;
                }, 3f);
            }
        }
        else
        {

            LoginGameServer();
        }
    }

    /// <summary>
    /// 登陆游戏服务器
    /// </summary>
    private void LoginGameServer()
    {
        // Keys never saved read as an empty string and 0.
        string ip = PlayerPrefs.GetString("serverIp");
        int port = PlayerPrefs.GetInt("serverPort");

        Debug.Log(ip+" "+port+" "+ip.Length);
        b_ConnectedServer = _netWorkManager.ConnectGameServer(ip, port);
        if (!b_ConnectedServer)
        {
            UnityHelp.ShowNoteUIByMsg(this, UnityHelp.GetTipsStringById(25006));
            b_ReConnectCompleted = true;
        }
        else
        {
            // Once the game server is reached the global link is dropped; the login reply arrives
            // in ReConnectLoginGameServerReMsg.
            NetWorkManager.GetInstance().DisGlobalServerConnect(0);
            UnityHelp.ReSetReConnectData();
            _loginDataManager.sendLoginPacketToGameServer(true);
            
        }
    }

    /// <summary>
    /// 取消消息锁状态,关闭小时钟
    /// </summary>
    private void CloseBlocklayer()
    {
        _dataManager.CloseBlocklayer();
    }

    /// <summary>
    /// 显示断线重连提示
    /// </summary>
     private  void ShowReConnectPrompt()
    {
        // From here on, each drop shows this prompt until a successful reconnect sets
        // isAutoTryReConnect back to true.
        isAutoTryReConnect = false;
        UnityHelp.ShowPromptBoxByMsg(this, 1, UnityHelp.GetTipsStringById(25000), transform, PROMPTBOXTYPE.DETERMINE_AND_CANCLE_WITHOUT_CLOSE, -1, -1, UnityHelp.GetTipsStringById(25001), UnityHelp.GetTipsStringById(25002), UnityHelp.GetTipsStringById(25003),0);
    }
    #endregion

    #region 断线重连状态设置
    /// <summary>
    /// 断线重连验证全局服务器的请求回应
    /// </summary>
    /// <param name="buffer"></param>
    private  void ReConnectOnAccountLoginResp(byte[] buffer)
    {
        // Bytes 0 to 3 hold an Int32 error number cut to short; when it is 0, bytes 4 to 7 hold
        // the UInt32 account ID, read in the machine's byte order.
        int index = 0;
        //接收参数
        LoginErrorNO = (short)BitConverter.ToInt32(buffer, index);
        index += 4;
        if (LoginErrorNO == 0)
        {
            uint AccountID = BitConverter.ToUInt32(buffer, index);
            AccountInfo.GetInstance().AccountID = AccountID;

            m_logReCode = LoginRespReturnCode.Success;
            Debug.Log("断线重连账号密码验证成功！");
        }
        else
        {
            m_logReCode = LoginRespReturnCode.Fail;            
            Debug.Log("断线重连账号密码验证失败！");
        }
    }

    /// <summary>
    /// 登陆游戏服务器回应(刷新旧的ADP信息)
    /// </summary>
    /// <param name="buffer"></param>
    private void ReConnectLoginGameServerReMsg(byte[] buffer)
    {
        // An empty reply ends the flow as a failure; a first byte of 1 moves on to the role query,
        // and any other value leaves the flow waiting for the 15 s prompt.
        if (buffer.Length < 1)
        {
            b_ReConnectCompleted = true;
            return;  
        }

        if (buffer[0] == 1)
        {
            //查询角色发包
            Debug.Log("断线重连登录游戏服务器成功！");
            _loginDataManager.sendRolePack();
            return;
        }
    }

    /// <summary>
    /// 断线重连查询角色回应
    /// </summary>
    /// <param name="buffer"></param>
    private void ReConnectOnGetRoleInfo(byte[] buffer)
    {
        // Bytes 0 to 3 are the role count and bytes 4 to 11 an Int64 role ID; a count of 0 or less
        // ends the flow as a failure, while a role ID of 0 or less leaves it waiting.
        int roleNumber = BitConverter.ToInt32(buffer, 0);
        if (roleNumber <= 0)
        {
            b_ReConnectCompleted = true;
            return;
        }

        else
        {
            long RoleID = BitConverter.ToInt64(buffer, 4);
            if (RoleID > 0)
            {
                Debug.Log("断线重连取得角色成功！");
                AccountInfo.GetInstance().IRoleID = RoleID;
                RoleManager.getInstance().sendLoginPacketToServer();
                Debug.Log("发送登录服务器包完成");
                
                //断线重连完成信息。
                b_ReConnectSucceed = true;
                b_ReConnectCompleted = true;
                _netWorkManager.canReupdateFunctionUI = true;
            }
        }
    }
    #endregion


    void OnApplicationPause(bool isPause)
    {
        if (!isPause)
        {
            // On resume with both links down, the immediate flag makes the next FixedUpdate start
            // a reconnect without waiting for the heartbeat limit.
            if (NetWorkManager.GetInstance().GetGlobalConnectState() == false && NetWorkManager.GetInstance().GetServerConnectState()== false)
            {
                Debug.Log("程序从暂停状态返回后连接已经断开，立即重新连接");
                NetWorkManager.GetInstance().isStartReConnectImmediately = true;
            }
        }
    }
}

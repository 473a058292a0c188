/*
 * Tests NetWorkManager's reconnect paths against a scripted server. Logins answers the three login
 * requests in order. Drop flags an immediate reconnect and steps six frames. The tests check which
 * requests go out, which notes and prompts show, and which scene ends up loaded. NetWorkManager is
 * a singleton, so isReConnecting and the link states carry across calls within a test.
 */
using UnityEngine;
using Xunit;

public class ReconnectTests : GameTest
{
    /// <summary>
    /// 1003's reply carries 42, which comes back as the role login body. 1004's reply carries 9,
    /// which becomes the current team id.
    /// </summary>
    const string Logins = "on 1002\n reply 2002 u8:1\non 1003\n reply 2003 i32:1 i64:42\non 1004\n reply 2004 i64:42 i64:9 u16:35 u16:3 u32:0 u32:0 i32:0 i32:5 u16:0 u16:0 u16:0 i32:0 u64:0 u8:1 u8:0\n";

    static NetWorkManager Net { get { return NetWorkManager.GetInstance(); } }

    static void Drop()
    {
        Net.isStartReConnectImmediately = true;
        EngineHost.Step(6);
    }

    [Fact]
    public void SilentReconnectAfterThirtySecondsLogsTheRoleBackIn()
    {
        Load("MainUI");
        Serve(Logins, false);
        EngineHost.StepSeconds(29.9f);
        // The short sleep gives any early request time to reach the server, so the empty check
        // means something.
        System.Threading.Thread.Sleep(50);
        Assert.Empty(Requests(GLOBAL_OPCODE.CG_LOGIN_GS_P));
        EngineHost.StepSeconds(0.2f);
        StepUntil(() => Requests(GLOBAL_OPCODE.CG_ROLE_LOGIN_P).Count == 1 && !Net.isReConnecting);
        // The body is a u32 account id, 0 here, followed by the byte 1. The same layout appears
        // later as 7 then 1.
        Assert.Equal(new byte[] { 0, 0, 0, 0, 1 }, Requests(GLOBAL_OPCODE.CG_LOGIN_GS_P)[0].body);
        Assert.Equal(Bytes(42L), Requests(GLOBAL_OPCODE.CG_ROLE_LOGIN_P)[0].body);
        // The block layer shows right after the login and is gone a second later, and no prompt
        // follows in the next 15 s.
        Assert.NotNull(GameObject.Find("BlockLayerUI"));
        EngineHost.StepSeconds(1f);
        Assert.Null(GameObject.Find("BlockLayerUI"));
        EngineHost.StepSeconds(15f);
        Assert.Null(Prompt());
        StepUntil(() => RoleManager.getInstance().GetCurTeamID() == 9);
    }

    [Fact]
    public void AFailedReconnectAsksNextTimeAndItsAnswersRetryOrLogOut()
    {
        Load("MainUI");
        // Port 1 on the local address refuses the connection. The first failure shows only a note
        // and the second asks whether to reconnect.
        PlayerPrefs.SetString("serverIp", "127.0.0.1");
        PlayerPrefs.SetInt("serverPort", 1);
        Drop();
        Assert.Equal("Cannot reach the game server", Label("_SceneManager/NoteUI/Lb_Msg"));
        Assert.False(Net.isReConnecting);
        Drop();
        Assert.Equal("The connection was lost. Reconnect?", Label("_SceneManager/PromptBoxUI/Lb_Msg"));
        Serve(Logins, false);
        UICamera.Click(Find("_SceneManager/PromptBoxUI/Btn_Determine"));
        StepUntil(() => GameObject.Find("NoteUI") != null && Label("_SceneManager/NoteUI/Lb_Msg") == "Reconnected");
        // Port 1 is set again after the successful reconnect so the next two drops fail.
        PlayerPrefs.SetInt("serverPort", 1);
        Drop();
        Drop();
        // Cancel on the reconnect prompt goes back to the Login scene.
        UICamera.Click(Find("_SceneManager/PromptBoxUI/Btn_Cancel"));
        StepUntil(() => Application.loadedLevelName == "Login");
    }

    [Fact]
    public void WithNoAnswerThePromptComesAfterFifteenSeconds()
    {
        Load("MainUI");
        // With 1002 answered by u8 0, the reconnect stays open. The prompt appears between 14.8
        // and 15.2 s and isReConnecting is still true.
        Serve("on 1002\n reply 2002 u8:0\n", false);
        Drop();
        EngineHost.StepSeconds(14.8f);
        Assert.Null(Prompt());
        EngineHost.StepSeconds(0.4f);
        Assert.NotNull(Prompt());
        Assert.True(Net.isReConnecting);
    }

    [Fact]
    public void InTheLoginSceneOnlyTheGlobalServerIsConnected()
    {
        Load("Login");
        Serve(string.Empty, false);
        Drop();
        // In the Login scene a drop reconnects only the global link and does not count as a
        // reconnect.
        Assert.True(Net.GetGlobalConnectState() && !Net.GetServerConnectState() && !Net.isReConnecting);
        server.Stop();
        Drop();
        Assert.Equal("Cannot reach the login server", Label("_SceneManager/NoteUI/Lb_Msg"));
        // After the note the scene stays on Login for at least 2.8 s, then moves to LoadingSence
        // within the 20-step wait.
        EngineHost.StepSeconds(2.8f);
        Assert.Equal("Login", Application.loadedLevelName);
        StepUntil(() => Application.loadedLevelName == "LoadingSence", 20);
    }

    [Fact]
    public void ResumingWithBothLinksDownReconnectsAtOnce()
    {
        Load("MainUI");
        Serve(Logins);
        Find("_SceneManager").SendMessage("OnApplicationPause", false);
        // Resuming with both links up flags nothing, and so does pausing after the game link is
        // dropped. Only the resume that follows sends a new game-server login.
        Assert.False(Net.isStartReConnectImmediately);
        Net.DisGameServerConnect(0);
        Find("_SceneManager").SendMessage("OnApplicationPause", true);
        Assert.False(Net.isStartReConnectImmediately);
        Find("_SceneManager").SendMessage("OnApplicationPause", false);
        StepUntil(() => Requests(GLOBAL_OPCODE.CG_LOGIN_GS_P).Count == 1);
    }

    [Fact]
    public void AccountLoginAnswersWhileReconnecting()
    {
        Load("MainUI");
        // The connect trigger answers 2001 with i32 3, which shows the wrong-account note.
        Serve("connect\n reply 2001 i32:3\n" + Logins, false);
        Drop();
        StepUntil(() => GameObject.Find("NoteUI") != null);
        Assert.Equal("Wrong account or password", Label("_SceneManager/NoteUI/Lb_Msg"));
        StepUntil(() => !Net.isReConnecting);
        // A 2001 reply outside a reconnect leaves AccountID alone. With isReConnecting set, the
        // same reply stores 7 and sends a second game-server login whose body starts with 7.
        server.Push("reply 2001 i32:0 u32:7");
        EngineHost.Step();
        Assert.NotEqual(7u, AccountInfo.GetInstance().AccountID);
        Net.isReConnecting = true;
        server.Push("reply 2001 i32:0 u32:7");
        StepUntil(() => Requests(GLOBAL_OPCODE.CG_LOGIN_GS_P).Count == 2);
        Assert.Equal(Bytes(7u, (byte)1), Requests(GLOBAL_OPCODE.CG_LOGIN_GS_P)[1].body);
    }
}

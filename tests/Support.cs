using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Records what reaches a screen: clicks, presses and prompt answers.
public class Recorder : UIRootControl
{
    public List<string> calls = new List<string>();
    public override void ButtonClick(string btnName) { calls.Add("click " + btnName); }
    public override void ButtonClick(string btnName, GameObject go) { calls.Add("click " + btnName + " " + go.name); }
    public override void ButtonClickCheck(string btnName) { calls.Add("check " + btnName); }
    public override void ButtonPressEvent(string name, bool pressed, GameObject go = null) { calls.Add("press " + name + " " + pressed); }
    public override void PromptBoxResponse(short msgTag, PROMPTBOXTAG resultTag) { calls.Add("prompt " + msgTag + " " + resultTag); }
}

// Starts every test on a fresh engine and fresh game singletons, and gives the host's part.
public abstract class GameTest : IDisposable
{
    protected GameServer server;

    protected GameTest()
    {
        EngineHost.echoLogs = false;
        EngineHost.Reset();
        foreach (Type type in typeof(DataManager).Assembly.GetTypes())
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
                if (f.FieldType == type && !f.IsInitOnly && !f.IsLiteral) f.SetValue(null, null);
        AssetsManager.isNeedReLoadAllAssets = false;
        GlobalSetting.game_Language = GameLanguage.English;
        EngineHost.SetMemorySize(4096);
        Scenes.Register();
    }

    public void Dispose()
    {
        if (server != null) server.Stop();
        NetWorkManager.GetInstance().DisGameServerConnect(0);
        NetWorkManager.GetInstance().DisGlobalServerConnect(0);
    }

    // As the game does: LoadingSence loads the scene's bundles, then the scene.
    protected void Load(string scene)
    {
        LoadingSenceName.GetInstance().SetLoadName(scene);
        EngineHost.LoadScene("LoadingSence");
        StepUntil(() => Application.loadedLevelName == scene);
        EngineHost.Step();
    }

    // Starts the stand-in server on free ports, points the settings at it and, unless told not to,
    // connects the game server.
    protected void Serve(string script, bool connect = true)
    {
        server = new GameServer(script);
        int[] ports = server.Listen(0, 0);
        PlayerPrefs.SetString("globalServerIp", "127.0.0.1");
        PlayerPrefs.SetInt("globalServerPort", ports[0]);
        PlayerPrefs.SetString("serverIp", "127.0.0.1");
        PlayerPrefs.SetInt("serverPort", ports[1]);
        if (connect) Assert.True(NetWorkManager.GetInstance().ConnectGameServer("127.0.0.1", ports[1]));
    }

    // Steps frames until the condition holds, giving the network threads time.
    protected static void StepUntil(Func<bool> condition, int frames = 3000)
    {
        for (int i = 0; i < frames && !condition(); i++)
        {
            EngineHost.Step();
            System.Threading.Thread.Sleep(1);
        }
        Assert.True(condition(), "condition not reached");
    }

    // Runs a coroutine to its end on the game's task runner.
    protected static void Run(System.Collections.IEnumerator routine)
    {
        bool done = false;
        new Task(new Task.TaskDelegate(routine), true).Finished += delegate(bool manual) { done = true; };
        StepUntil(() => done);
    }

    // A message body: each value in BitConverter's bytes by its type; a string is a u16 length and UTF-8.
    protected static byte[] Bytes(params object[] values)
    {
        List<byte> bytes = new List<byte>();
        foreach (object v in values)
        {
            if (v is byte) bytes.Add((byte)v);
            else if (v is string)
            {
                byte[] text = System.Text.Encoding.UTF8.GetBytes((string)v);
                bytes.AddRange(BitConverter.GetBytes((ushort)text.Length));
                bytes.AddRange(text);
            }
            else bytes.AddRange((byte[])typeof(BitConverter).GetMethod("GetBytes", new Type[] { v.GetType() }).Invoke(null, new object[] { v }));
        }
        return bytes.ToArray();
    }

    // Role data: role 42, team 9, team level 20, VIP 2, 3 speed cards, no soul, 2 evolve stones, the
    // cup tickets, the roster (ids from 500), the bingo data and the positions (trained one first).
    protected static void Role(int players = 1, uint model = 1001, int tickets = 5, ushort[] rewards = null, ushort[] lit = null, int lights = 0,
                               ulong bingoEnd = 0, params object[] positions)
    {
        List<object> values = new List<object> { 42L, 9L, (ushort)20, (ushort)2, 3u, 0u, 2, tickets, (ushort)players };
        for (int i = 0; i < players; i++) { values.Add((ulong)(500 + i)); values.Add(model + (uint)(i % 3)); }
        foreach (ushort[] list in new[] { rewards ?? new ushort[0], lit ?? new ushort[0] })
        {
            values.Add((ushort)list.Length);
            foreach (ushort v in list) values.Add(v);
        }
        values.AddRange(new object[] { lights, bingoEnd, positions.Length > 0 ? positions[0] : (byte)1, (byte)(positions.Length / 3) });
        for (int i = 1; i + 2 < positions.Length; i += 3) values.AddRange(new[] { positions[i], positions[i + 1], positions[i + 2] });
        RoleManager.getInstance().OnRoleInfo(Bytes(values.ToArray()));
    }

    protected static PromptGoodsInfoStruct Goods(int type, uint id, int num, ulong guid = 0)
    {
        PromptGoodsInfoStruct goods = new PromptGoodsInfoStruct();
        goods.goods_type = type;
        goods.goods_id = id;
        goods.goods_num = num;
        goods.goods_guid = guid;
        goods.goods_index = id;
        return goods;
    }

    protected List<GameServer.Request> Requests(GLOBAL_OPCODE opcode)
    {
        List<GameServer.Request> list = new List<GameServer.Request>();
        lock (server.Received)
            foreach (GameServer.Request r in server.Received)
                if (r.opcode == (ushort)opcode) list.Add(r);
        return list;
    }

    protected static GameObject Find(string path)
    {
        string[] parts = path.Split(new char[] { '/' }, 2);
        Transform t = GameObject.Find(parts[0]).transform;
        return (parts.Length > 1 ? t.Find(parts[1]) : t).gameObject;
    }

    protected static string Label(string path) { return Find(path).GetComponent<UILabel>().text; }

    protected static DataManager Data { get { return GameObject.Find("_SceneManager").GetComponent<DataManager>(); } }

    protected static bool Logged(string text)
    {
        lock (EngineHost.logs) return EngineHost.logs.Exists(l => l.Contains(text));
    }

    // The prompt box open now, or null.
    protected static PromptBoxUI Prompt()
    {
        GameObject box = GameObject.Find("PromptBoxUI");
        return box == null ? null : box.GetComponent<PromptBoxUI>();
    }
}

// The host example: reads a script of commands (a file, or standard input) and plays the engine's
// and the player's part: scenes, the stand-in server, settings, calls, screens, input, messages,
// frames, and printing an object's subtree. The README lists the commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Null until a server command runs; push and requests read it, so a script needs a server line
    /// before them.
    /// </summary>
    static GameServer server;
    /// <summary>
    /// The script file's directory, or "." when commands come from standard input. StartServer
    /// resolves its file argument against it, so a server file named in a script is found beside
    /// that script.
    /// </summary>
    static string scriptDir = ".";
    static XMLNode xmlTree = new XMLNode();

    /// <summary>
    /// Each non-blank, non-'#' line is echoed after "&gt; " and then run. The first exception stops
    /// the script with exit code 1.
    /// </summary>
    public static int Main(string[] args)
    {
        Scenes.Register();
        TextReader input = Console.In;
        if (args.Length > 0)
        {
            input = File.OpenText(args[0]);
            scriptDir = Path.GetDirectoryName(Path.GetFullPath(args[0]));
        }
        string line;
        int lineNo = 0;
        int result = 0;
        while ((line = input.ReadLine()) != null)
        {
            // Counted before the skip test, so a reported line number matches the script file even
            // with comments and blank lines above it.
            lineNo++;
            line = line.Trim();
            if (line.Length == 0 || line[0] == '#') continue;
            Console.WriteLine("> " + line);
            try
            {
                Run(Split(line));
            }
            catch (Exception e)
            {
                // Members reached through reflection throw TargetInvocationException around the
                // real error, so the inner message is printed instead.
                Console.WriteLine("line " + lineNo + ": " + (e is TargetInvocationException ? e.InnerException : e).Message);
                result = 1;
                break;
            }
        }
        if (server != null) server.Stop();
        return result;
    }

    static void Run(List<string> t)
    {
        // A command given too few arguments fails on indexing, and that exception ends the script
        // like any other.
        switch (t[0])
        {
            case "scene": EngineHost.LoadScene(t[1]); break;
            case "load": LoadThroughLoadingScene(t[1]); break;
            case "server": StartServer(t[1]); break;
            // Uses the serverIp and serverPort settings, which StartServer points at its local
            // game port, and prints the True or False that the connect returns.
            case "connect": Console.WriteLine(NetWorkManager.GetInstance().ConnectGameServer(PlayerPrefs.GetString("serverIp"), PlayerPrefs.GetInt("serverPort"))); break;
            case "push": server.Push(string.Join(" ", t.GetRange(1, t.Count - 1))); break;
            case "requests": PrintRequests(); break;
            case "pref":
                int n;
                // An int-looking value is stored with SetInt and anything else as text: "pref
                // serverPort 7000" stores the int 7000, "pref serverIp localhost" the string.
                if (int.TryParse(t[2], out n)) PlayerPrefs.SetInt(t[1], n); else PlayerPrefs.SetString(t[1], t[2]);
                break;
            case "memory": EngineHost.SetMemorySize(int.Parse(t[1])); break;
            case "screen": EngineHost.SetScreen(int.Parse(t[1]), int.Parse(t[2])); break;
            case "instance": Instance(t[1], t[2], t[3]); break;
            case "new": Console.WriteLine(Format(Activator.CreateInstance(FindType(t[1])))); break;
            case "call": Call(t); break;
            case "open":
                GameObject.Find("_SceneManager").GetComponent<DataManager>().OpenFunctionUI(t[1], t.Count > 2 ? Param(t[2]) : null);
                break;
            case "click": Reached(UICamera.Click(Find(t[1]))); break;
            case "press": Reached(UICamera.Press(Find(t[1]), bool.Parse(t[2]))); break;
            case "drag": Reached(UICamera.Drag(Find(t[1]), new Vector2(F(t[2]), F(t[3])))); break;
            case "send":
                bool flag;
                // With no fourth token the message carries null. "true" or "false" becomes a bool,
                // and any other text, numbers included, is passed as a string.
                Find(t[1]).SendMessage(t[2], t.Count < 4 ? null : bool.TryParse(t[3], out flag) ? (object)flag : t[3]);
                break;
            case "collide":
                // t[1] receives OnCollisionEnter and t[2] is the object it hit. The speed becomes
                // a straight-down relative velocity, so "collide A B 3" gives (0, -3, 0).
                Collision hit = new Collision { gameObject = Find(t[2]), relativeVelocity = new Vector3(0, -F(t[3]), 0) };
                Find(t[1]).SendMessage("OnCollisionEnter", hit);
                break;
            case "step": Step(t.Count > 1 ? int.Parse(t[1]) : 1); break;
            // Seconds become whole frames by dividing by the frame time and rounding: if frameTime
            // were 0.02, "wait 0.5" would step 25 frames.
            case "wait": Step((int)Math.Round(F(t[1]) / EngineHost.frameTime)); break;
            case "print": Print(Find(t[1]).transform, "", t.Count > 2 ? int.Parse(t[2]) : 99); break;
            case "xml": SetXml(t[1]); break;
            case "xmlget":
                Console.WriteLine("value " + Format(xmlTree.GetValue(t[1])) + ", node " + (xmlTree.GetNode(t[1]) != null)
                                  + ", list " + (xmlTree.GetNodeList(t[1]) == null ? "none" : xmlTree.GetNodeList(t[1]).Count.ToString()));
                break;
            default: throw new Exception("unknown command " + t[0]);
        }
    }

    // Frames with a moment between them for the network threads.
    static void Step(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            EngineHost.Step();
            System.Threading.Thread.Sleep(1);
        }
    }

    // The way the game changes scene: LoadingSence loads the scene's bundles, then the scene.
    static void LoadThroughLoadingScene(string name)
    {
        LoadingSenceName.GetInstance().SetLoadName(name);
        EngineHost.LoadScene("LoadingSence");
        // Gives up after 3000 frames. The line printed after shows whichever level is loaded then,
        // so a load that never finished shows up as a different name.
        for (int i = 0; i < 3000 && Application.loadedLevelName != name; i++) EngineHost.Step();
        Console.WriteLine("loaded " + Application.loadedLevelName + " at frame " + EngineHost.frame);
    }

    // A copy of a view from its bundle, as the screen that owns it would make one.
    static void Instance(string bundle, string name, string parent)
    {
        // The file name without extension is the key for both the load and GetUIObject, so
        // "ui/bingo.unity3d" is keyed "bingo".
        string asset = Path.GetFileNameWithoutExtension(bundle);
        bool loaded = false;
        // Frames are stepped one at a time until the task's Finished handler sets loaded; nothing
        // else ends that loop.
        new Task(new Task.TaskDelegate(AssetsManager.LoadAssetBundle(asset, bundle)), true).Finished += delegate(bool manual) { loaded = true; };
        while (!loaded) Step(1);
        GameObject view = UnityEngine.Object.Instantiate(AssetsManager.GetInstance().GetUIObject(asset)) as GameObject;
        view.name = name;
        view.transform.parent = Find(parent).transform;
        // Activated only after naming and parenting, so scripts that run on activation already
        // find the view under its final name and parent.
        view.SetActive(true);
    }

    // Listens on two free ports (global, game) and points the settings at them.
    static void StartServer(string file)
    {
        if (server != null) server.Stop();
        server = new GameServer(File.ReadAllText(Path.Combine(scriptDir, file)));
        // Port 0 asks for any free port; the array returned holds the ports actually bound, global
        // first, then game.
        int[] ports = server.Listen(0, 0);
        PlayerPrefs.SetString("globalServerIp", "127.0.0.1");
        PlayerPrefs.SetInt("globalServerPort", ports[0]);
        PlayerPrefs.SetString("serverIp", "127.0.0.1");
        PlayerPrefs.SetInt("serverPort", ports[1]);
        Console.WriteLine("server: global " + ports[0] + ", game " + ports[1]);
    }

    static void PrintRequests()
    {
        // Received is shared with the server's own threads, so it is printed and emptied under its
        // lock, and each request is printed once.
        lock (server.Received)
        {
            foreach (GameServer.Request r in server.Received)
                Console.WriteLine("request " + (GLOBAL_OPCODE)r.opcode + " " + BitConverter.ToString(r.body));
            server.Received.Clear();
        }
    }

    static void Reached(bool reached)
    {
        if (!reached) Console.WriteLine("(not reached: inactive or no enabled collider)");
    }

    // call Type[@path] member [args]: a method, or a field or property to read or set, of a
    // component, of a manager's instance or of a static class.
    static void Call(List<string> t)
    {
        // With @path, the target is that object's component of the type, or the GameObject itself.
        // Without it, the target is whatever a public static GetInstance or getInstance returns. A
        // null target means only static members are searched.
        object target = null;
        Type type;
        int at = t[1].IndexOf('@');
        if (at >= 0)
        {
            type = FindType(t[1].Substring(0, at));
            GameObject go = Find(t[1].Substring(at + 1));
            target = type == typeof(GameObject) ? (object)go : go.GetComponent(type);
        }
        else
        {
            type = FindType(t[1]);
            MethodInfo get = type.GetMethod("GetInstance", BindingFlags.Public | BindingFlags.Static) ?? type.GetMethod("getInstance", BindingFlags.Public | BindingFlags.Static);
            if (get != null) target = get.Invoke(null, null);
        }
        // Arguments start at t[3]. "call BingoUI@UIRoot/Bingo SendClickLight 3" finds that
        // object's BingoUI, picks the one-parameter method and passes "3" converted to its string
        // parameter.
        List<string> args = t.GetRange(3, t.Count - 3);
        BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
        foreach (MethodInfo m in type.GetMethods(flags))
        {
            // The first public method in GetMethods order with this name and at least as many
            // parameters as arguments is called, even if a later overload fits better. Parameters
            // past the given arguments take their declared defaults.
            if (m.Name != t[2] || m.GetParameters().Length < args.Count) continue;
            ParameterInfo[] ps = m.GetParameters();
            object[] values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                Type pt = ps[i].ParameterType.IsByRef ? ps[i].ParameterType.GetElementType() : ps[i].ParameterType;
                values[i] = i < args.Count ? Convert(args[i], pt) : ps[i].DefaultValue;
            }
            object result = m.Invoke(target, values);
            if (m.ReturnType != typeof(void)) Console.WriteLine(Format(result));
            return;
        }
        // With no method of that name, a field is tried before a property. One argument sets the
        // member and none prints it; arguments after the first are ignored.
        FieldInfo f = type.GetField(t[2], flags);
        PropertyInfo p = f == null ? type.GetProperty(t[2], flags) : null;
        if (f == null && p == null) throw new Exception(type.Name + " has no member " + t[2]);
        Type mt = f != null ? f.FieldType : p.PropertyType;
        if (args.Count > 0)
        {
            if (f != null) f.SetValue(target, Convert(args[0], mt)); else p.SetValue(target, Convert(args[0], mt));
        }
        else Console.WriteLine(Format(f != null ? f.GetValue(target) : p.GetValue(target)));
    }

    // open's parameter: @path (a Transform), u:N (a uint), goods:type,id,num[,guid[,goods_index]], a number or text.
    static object Param(string s)
    {
        // Prefixes are checked in order: "u:7" gives 7u, and "goods:1,100,2" gives type 1, id 100
        // and count 2 with guid and index left zero. "12" gives the int 12 and "abc" stays text.
        if (s.StartsWith("@")) return Find(s.Substring(1)).transform;
        if (s.StartsWith("u:")) return uint.Parse(s.Substring(2));
        if (s.StartsWith("goods:"))
        {
            string[] p = s.Substring(6).Split(',');
            PromptGoodsInfoStruct goods = new PromptGoodsInfoStruct();
            goods.goods_type = int.Parse(p[0]);
            goods.goods_id = uint.Parse(p[1]);
            goods.goods_num = int.Parse(p[2]);
            if (p.Length > 3) goods.goods_guid = ulong.Parse(p[3]);
            if (p.Length > 4) goods.goods_index = uint.Parse(p[4]);
            return goods;
        }
        int n;
        return int.TryParse(s, out n) ? (object)n : s;
    }

    static object Convert(string s, Type type)
    {
        // The literal null wins for every type. Arrays split on ';' and convert each item, so
        // int[] "1;2;3" gives three ints. Vectors and colours take comma-separated floats.
        // Anything unmatched goes through ChangeType with the invariant culture.
        if (s == "null") return null;
        if (type == typeof(string)) return s;
        if (type.IsEnum) return Enum.Parse(type, s);
        if (type == typeof(Type)) return FindType(s);
        if (type.IsArray)
        {
            string[] items = s.Split(';');
            Array array = Array.CreateInstance(type.GetElementType(), items.Length);
            for (int i = 0; i < items.Length; i++) array.SetValue(Convert(items[i], type.GetElementType()), i);
            return array;
        }
        if (type == typeof(GameObject)) return Find(s);
        if (typeof(Component).IsAssignableFrom(type)) return Find(s).GetComponent(type);
        string[] p = s.Split(',');
        if (type == typeof(Vector2)) return new Vector2(F(p[0]), F(p[1]));
        if (type == typeof(Vector3)) return new Vector3(F(p[0]), F(p[1]), F(p[2]));
        if (type == typeof(Color)) return new Color(F(p[0]), F(p[1]), F(p[2]));
        if (type == typeof(object) || type == typeof(PromptGoodsInfoStruct)) return Param(s);
        return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Always parses with '.' as the decimal point, whatever the machine's culture.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static Type FindType(string name)
    {
        // The game's assembly is searched first, then the engine's, then the UI library's. The
        // first short or full name match wins, so a game type hides a same-named engine type.
        foreach (Assembly asm in new Assembly[] { typeof(DataManager).Assembly, typeof(GameObject).Assembly, typeof(UILabel).Assembly })
            foreach (Type type in asm.GetTypes())
                if (type.Name == name || type.FullName == name) return type;
        throw new Exception("unknown type " + name);
    }

    // A path from a scene root, '/' separated; inactive children are found too.
    static GameObject Find(string path)
    {
        // Splits at the first '/' only: "UIRoot/Bingo/Cells/Cell_0" finds "UIRoot" through
        // GameObject.Find, then "Bingo/Cells/Cell_0" beneath it through Transform.Find.
        string[] parts = path.Split(new char[] { '/' }, 2);
        GameObject root = GameObject.Find(parts[0]);
        Transform t = root == null ? null : parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
        if (t == null) throw new Exception("no object " + path);
        return t.gameObject;
    }

    static string Format(object v)
    {
        if (v == null) return "null";
        // Strings are caught here before the IEnumerable test, so they print as text rather than
        // as characters. Other collections print as [a, b], and any other object as {name=value
        // ...} over its public instance fields, each formatted the same way.
        if (v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || v is UnityEngine.Object || v.GetType().Namespace == "UnityEngine")
            return System.Convert.ToString(v, CultureInfo.InvariantCulture);
        if (v is IEnumerable)
        {
            List<string> items = new List<string>();
            foreach (object o in (IEnumerable)v) items.Add(Format(o));
            return "[" + string.Join(", ", items) + "]";
        }
        List<string> fields = new List<string>();
        foreach (FieldInfo f in v.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            fields.Add(f.Name + "=" + Format(f.GetValue(v)));
        return "{" + string.Join(" ", fields) + "}";
    }

    // Names, active flags and what the jobs change: label texts, sprites, clips, animator values,
    // ball and player state, scroll views, disabled colliders, positions and turns.
    static void Print(Transform t, string indent, int depth)
    {
        StringBuilder sb = new StringBuilder(indent + t.name);
        if (!t.gameObject.activeSelf) sb.Append(" (inactive)");
        // Shown only when the local position is not zero, but the numbers printed are the world
        // position, to two decimals.
        if (t.localPosition != Vector3.zero) sb.Append(string.Format(CultureInfo.InvariantCulture, " at ({0:0.##}, {1:0.##}, {2:0.##})", t.position.x, t.position.y, t.position.z));
        if (t.localEulerAngles != Vector3.zero) sb.Append(" turned " + t.localEulerAngles);
        UILabel label = t.GetComponent<UILabel>();
        if (label != null) sb.Append(" label \"" + (label.text ?? "").Replace("\n", "\\n") + "\"");
        UISprite sprite = t.GetComponent<UISprite>();
        if (sprite != null && (sprite.atlas != null || sprite.spriteName != null))
            sb.Append(" sprite " + (sprite.atlas == null ? "-" : sprite.atlas.name) + "/" + sprite.spriteName + (sprite.depth != 0 ? " depth " + sprite.depth : ""));
        Animation anim = t.GetComponent<Animation>();
        if (anim != null) sb.Append(" playing " + (anim.playing ?? "-"));
        Animator animator = t.GetComponent<Animator>();
        if (animator != null) sb.Append(" IsAnimState=" + animator.GetInteger("IsAnimState") + " iDunk=" + animator.GetInteger("iDunk") + " IsStealStart=" + animator.GetBool("IsStealStart"));
        Ball ball = t.GetComponent<Ball>();
        if (ball != null) sb.Append(" " + ball.BallState + " holder " + (ball.GetHoldBallPlayer() == null ? "-" : ball.GetHoldBallPlayer().name) + " three-point " + ball.isOutThreePoint);
        PlayerBase player = t.GetComponent<PlayerBase>();
        if (player != null) sb.Append(" holding " + player.isHoldingBall + " out " + player.bOut + " run " + player.ActionRun + " move " + player.ActionMove + " once " + player.isOnceAnimPlaying);
        Rigidbody body = t.GetComponent<Rigidbody>();
        if (body != null) sb.Append(" kinematic " + body.isKinematic + " gravity " + body.useGravity);
        UIScrollView view = t.GetComponent<UIScrollView>();
        if (view != null) sb.Append(" scroll pressed " + view.pressed + " drags " + view.drags);
        Collider collider = t.GetComponent<Collider>();
        if (collider != null && !collider.enabled) sb.Append(" collider off");
        Console.WriteLine(sb.ToString());
        // depth drops by one per level, so 0 prints this object only and 1 adds its direct
        // children.
        if (depth > 0) foreach (Transform child in t) Print(child, indent + "  ", depth - 1);
    }

    // xml a>b>1>c=value: sets a value, making nodes, and a list where a number follows a name.
    static void SetXml(string spec)
    {
        // For "a>b>1>c=v", a becomes a node and b a list padded to two entries; the loop then
        // skips past the 1 into entry 1 and sets c to "v" there. A number as the last part is a
        // plain key. A spec without '=' fails on Substring.
        int eq = spec.IndexOf('=');
        string[] parts = spec.Substring(0, eq).Split('>');
        XMLNode node = xmlTree;
        for (int i = 0; i < parts.Length - 1; i++)
        {
            int index;
            if (i + 1 < parts.Length - 1 && int.TryParse(parts[i + 1], out index))
            {
                XMLNodeList list = node[parts[i]] as XMLNodeList ?? new XMLNodeList();
                // An existing list at that key is reused, anything else is replaced, and empty
                // nodes are pushed until the index exists: index 2 on an empty list pushes three.
                node[parts[i]] = list;
                while (list.Count <= index) list.Push(new XMLNode());
                node = (XMLNode)list[index];
                i++;
            }
            else
            {
                if (!(node[parts[i]] is XMLNode)) node[parts[i]] = new XMLNode();
                node = (XMLNode)node[parts[i]];
            }
        }
        node[parts[parts.Length - 1]] = spec.Substring(eq + 1);
    }

    static List<string> Split(string line)
    {
        List<string> tokens = new List<string>();
        StringBuilder sb = new StringBuilder();
        bool quoted = false;
        // Quote marks toggle quoting and are dropped, and runs of spaces give no empty tokens. The
        // appended space flushes the last token. So send Btn Say "a b" yields four tokens, the
        // last "a b", while "" yields none.
        foreach (char ch in line + " ")
        {
            if (ch == '"') quoted = !quoted;
            else if (ch == ' ' && !quoted)
            {
                if (sb.Length > 0) tokens.Add(sb.ToString());
                sb.Length = 0;
            }
            else sb.Append(ch);
        }
        return tokens;
    }
}

// Stand-in for the game's global and game servers: a loopback TCP server that answers from a reply script.
//
// Wire format (both ways): [u16 body length][u16 opcode][body], BitConverter byte order; the length counts the body only.
//
// Reply script, one item per line; '#' lines and blank lines are ignored:
//   message <Name> <field>=<number>:<type> ...   protobuf schema; types string uint32 uint64 int32 int64 bool
//   connect                                      packets below are sent to each client when it connects
//   on <opcode>                                  packets below answer that request opcode; several blocks for one
//                                                opcode answer successive requests, the last one repeats
//   reply <opcode> <field> ...                   one packet (leading whitespace optional); body fields in order:
//     u8:N u16:N u32:N u64:N i32:N i64:N         little-endian integers
//     str:TEXT  str:"two words"  str:            u16 byte count + UTF-8 bytes
//     Name{k=v,k=v}                              u16 byte count + protobuf message (values without , } or spaces)
// Tokens split on whitespace; double-quoted runs stay together.

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ProtoBuf;

/// <summary>
/// Replies depend only on a request's opcode and how many requests with that opcode came before,
/// counted across all clients and ports together; the request body is recorded in Received and
/// passed to OnRequest but never changes the answer, and no state of the game is kept. Each client
/// gets its own thread, which sends the connect packets and then reads requests until the socket
/// closes or Stop runs. Push sends only to clients connected at that moment, so with no Listen or
/// no connection it sends nothing.
/// </summary>
public class GameServer
{
    public class Request { public int port; public ushort opcode; public byte[] body; }

    // every request seen, in arrival order; lock the list itself when reading it
    public List<Request> Received = new List<Request>();

    // called (on the client's thread) after each request is recorded; may be null
    public Action<Request> OnRequest;

    class Packet { public ushort opcode; public byte[] body; }
    class Field { public string name; public int number; public string type; }
    class Client { public TcpClient tcp; public NetworkStream stream; public int port; public object sendLock = new object(); }

    Dictionary<string, List<Field>> messages = new Dictionary<string, List<Field>>();
    List<Packet> connectPackets = new List<Packet>();
    Dictionary<int, List<List<Packet>>> blocks = new Dictionary<int, List<List<Packet>>>();
    Dictionary<int, int> answered = new Dictionary<int, int>();

    List<TcpListener> listeners = new List<TcpListener>();
    List<Client> clients = new List<Client>();
    List<Thread> threads = new List<Thread>();
    object stateLock = new object();
    volatile bool running;

    public GameServer(string script)
    {
        string[] lines = script.Replace("\r", "").Split('\n');

        // first pass: message schemas, so replies may use them before they are declared
        for (int i = 0; i < lines.Length; i++)
        {
            List<string> tokens = Tokenize(lines[i]);
            if (tokens.Count > 0 && tokens[0] == "message")
                ParseMessage(tokens, i + 1);
        }

        // second pass: sections and replies
        List<Packet> current = null;
        for (int i = 0; i < lines.Length; i++)
        {
            int lineNo = i + 1;
            List<string> tokens = Tokenize(lines[i]);
            if (tokens.Count == 0 || tokens[0].StartsWith("#"))
                continue;
            string word = tokens[0];
            if (word == "message")
            {
                current = null;
            }
            else if (word == "connect")
            {
                if (tokens.Count != 1) throw Bad(lineNo, "connect takes nothing");
                current = connectPackets;
            }
            else if (word == "on")
            {
                int opcode;
                if (tokens.Count != 2 || !int.TryParse(tokens[1], out opcode) || opcode < 0 || opcode > 65535)
                    throw Bad(lineNo, "expected: on <opcode>");
                if (!blocks.ContainsKey(opcode))
                    blocks[opcode] = new List<List<Packet>>();
                current = new List<Packet>();
                blocks[opcode].Add(current);
            }
            else if (word == "reply")
            {
                if (current == null) throw Bad(lineNo, "reply outside a connect or on section");
                current.Add(ParseReply(tokens, lineNo));
            }
            else
            {
                throw Bad(lineNo, "unknown line '" + word + "'");
            }
        }
    }

    // listen on 127.0.0.1 on each port (0 = any free port); returns the actual ports in order
    public int[] Listen(params int[] ports)
    {
        running = true;
        int[] actual = new int[ports.Length];
        for (int i = 0; i < ports.Length; i++)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, ports[i]);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            actual[i] = port;
            Thread t = new Thread(() => AcceptLoop(listener, port));
            t.IsBackground = true;
            lock (stateLock)
            {
                listeners.Add(listener);
                threads.Add(t);
            }
            t.Start();
        }
        return actual;
    }

    // close listeners and client sockets, end threads
    public void Stop()
    {
        running = false;
        List<Thread> toJoin;
        lock (stateLock)
        {
            foreach (TcpListener l in listeners) l.Stop();
            foreach (Client c in clients) c.tcp.Close();
            listeners.Clear();
            clients.Clear();
            toJoin = new List<Thread>(threads);
            threads.Clear();
        }
        foreach (Thread t in toJoin)
        {
            if (t != Thread.CurrentThread)
                t.Join(2000);
        }
    }

    // send one packet, written as a reply line, to every connected client now
    public void Push(string replyLine)
    {
        List<string> tokens = Tokenize(replyLine);
        if (tokens.Count == 0 || tokens[0] != "reply")
            throw new FormatException("Push expects a 'reply <opcode> ...' line");
        Packet p = ParseReply(tokens, 0);
        List<Client> targets;
        lock (stateLock) targets = new List<Client>(clients);
        foreach (Client c in targets)
            Send(c, p);
    }

    void AcceptLoop(TcpListener listener, int port)
    {
        while (running)
        {
            TcpClient tcp;
            try { tcp = listener.AcceptTcpClient(); }
            catch (Exception) { break; }   // listener stopped

            tcp.NoDelay = true;
            Client c = new Client();
            c.tcp = tcp;
            c.stream = tcp.GetStream();
            c.port = port;
            Thread t = new Thread(() => ClientLoop(c));
            t.IsBackground = true;
            lock (stateLock)
            {
                if (!running) { tcp.Close(); break; }
                clients.Add(c);
                threads.Add(t);
            }
            t.Start();
        }
    }

    void ClientLoop(Client c)
    {
        try
        {
            foreach (Packet p in connectPackets)
                Send(c, p);

            byte[] head = new byte[4];
            while (running)
            {
                if (!ReadExactly(c.stream, head, 4)) break;
                int index = 0;
                int length = BitConverter.ToUInt16(head, index); index += 2;
                ushort opcode = BitConverter.ToUInt16(head, index); index += 2;
                byte[] body = new byte[length];
                if (!ReadExactly(c.stream, body, length)) break;

                Request r = new Request();
                r.port = c.port;
                r.opcode = opcode;
                r.body = body;
                lock (Received) Received.Add(r);
                if (OnRequest != null) OnRequest(r);

                List<Packet> answer = NextBlock(opcode);
                if (answer != null)
                {
                    foreach (Packet p in answer)
                        Send(c, p);
                }
            }
        }
        catch (Exception)
        {
            // client went away or we are stopping: drop it quietly
        }
        c.tcp.Close();
        lock (stateLock)
        {
            clients.Remove(c);
            threads.Remove(Thread.CurrentThread);
        }
    }

    // the block answering this request: successive blocks, then the last one repeats
    List<Packet> NextBlock(int opcode)
    {
        lock (answered)
        {
            List<List<Packet>> list;
            if (!blocks.TryGetValue(opcode, out list)) return null;
            int n;
            answered.TryGetValue(opcode, out n);
            answered[opcode] = n + 1;
            if (n >= list.Count) n = list.Count - 1;
            return list[n];
        }
    }

    static bool ReadExactly(NetworkStream stream, byte[] buffer, int count)
    {
        int done = 0;
        while (done < count)
        {
            int n = stream.Read(buffer, done, count - done);
            if (n <= 0) return false;
            done += n;
        }
        return true;
    }

    static void Send(Client c, Packet p)
    {
        byte[] data = new byte[4 + p.body.Length];
        int index = 0;
        Array.Copy(BitConverter.GetBytes((ushort)p.body.Length), 0, data, index, 2); index += 2;
        Array.Copy(BitConverter.GetBytes(p.opcode), 0, data, index, 2); index += 2;
        Array.Copy(p.body, 0, data, index, p.body.Length);
        try
        {
            lock (c.sendLock)
                c.stream.Write(data, 0, data.Length);
        }
        catch (Exception)
        {
            // the client is gone; its read loop will clean up
        }
    }

    // ---- script parsing ----

    const string BadPrefix = "reply script";

    // lineNo 0 = a line given to Push
    static FormatException Bad(int lineNo, string what)
    {
        return new FormatException(BadPrefix + (lineNo > 0 ? " line " + lineNo : " (Push)") + ": " + what);
    }

    // split on whitespace, keeping double-quoted runs together (the quotes stay in the token)
    static List<string> Tokenize(string line)
    {
        List<string> tokens = new List<string>();
        StringBuilder sb = new StringBuilder();
        bool inQuote = false;
        bool have = false;
        for (int i = 0; i < line.Length; i++)
        {
            char ch = line[i];
            if (ch == '"') inQuote = !inQuote;
            if (!inQuote && char.IsWhiteSpace(ch))
            {
                if (have) tokens.Add(sb.ToString());
                sb.Length = 0;
                have = false;
                continue;
            }
            sb.Append(ch);
            have = true;
        }
        if (have) tokens.Add(sb.ToString());
        return tokens;
    }

    static string Unquote(string s)
    {
        if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"')
            return s.Substring(1, s.Length - 2);
        return s;
    }

    void ParseMessage(List<string> tokens, int lineNo)
    {
        if (tokens.Count < 2) throw Bad(lineNo, "expected: message <Name> <field>=<number>:<type> ...");
        List<Field> fields = new List<Field>();
        for (int i = 2; i < tokens.Count; i++)
        {
            string t = tokens[i];
            int eq = t.IndexOf('=');
            int colon = t.IndexOf(':');
            Field f = new Field();
            if (eq <= 0 || colon < eq || !int.TryParse(t.Substring(eq + 1, colon - eq - 1), out f.number) || f.number < 1)
                throw Bad(lineNo, "bad message field '" + t + "'");
            f.name = t.Substring(0, eq);
            f.type = t.Substring(colon + 1);
            if (f.type != "string" && f.type != "uint32" && f.type != "uint64" && f.type != "int32" && f.type != "int64" && f.type != "bool")
                throw Bad(lineNo, "unknown field type '" + f.type + "'");
            fields.Add(f);
        }
        fields.Sort((a, b) => a.number.CompareTo(b.number));   // write in field-number order, like protobuf-net
        messages[tokens[1]] = fields;
    }

    Packet ParseReply(List<string> tokens, int lineNo)
    {
        Packet p = new Packet();
        if (tokens.Count < 2 || !ushort.TryParse(tokens[1], out p.opcode))
            throw Bad(lineNo, "expected: reply <opcode> <field> ...");
        MemoryStream body = new MemoryStream();
        for (int i = 2; i < tokens.Count; i++)
        {
            string t = tokens[i];
            try
            {
                WriteField(body, t, lineNo);
            }
            catch (Exception e)
            {
                if (e is FormatException && e.Message.StartsWith(BadPrefix)) throw;
                throw Bad(lineNo, "bad field '" + t + "': " + e.Message);
            }
        }
        if (body.Length > 65535) throw Bad(lineNo, "body longer than 65535 bytes");
        p.body = body.ToArray();
        return p;
    }

    void WriteField(MemoryStream body, string t, int lineNo)
    {
        int brace = t.IndexOf('{');
        int colon = t.IndexOf(':');
        if (brace > 0 && (colon < 0 || brace < colon))
        {
            if (!t.EndsWith("}")) throw Bad(lineNo, "message value must end with '}': " + t);
            byte[] msg = EncodeMessage(t.Substring(0, brace), t.Substring(brace + 1, t.Length - brace - 2), lineNo);
            if (msg.Length > 65535) throw Bad(lineNo, "message longer than 65535 bytes");
            WriteBytes(body, BitConverter.GetBytes((ushort)msg.Length));
            WriteBytes(body, msg);
            return;
        }
        if (colon < 0) throw Bad(lineNo, "bad field '" + t + "'");
        string kind = t.Substring(0, colon);
        string value = t.Substring(colon + 1);
        switch (kind)
        {
            case "u8": body.WriteByte(byte.Parse(value)); break;
            case "u16": WriteBytes(body, BitConverter.GetBytes(ushort.Parse(value))); break;
            case "u32": WriteBytes(body, BitConverter.GetBytes(uint.Parse(value))); break;
            case "u64": WriteBytes(body, BitConverter.GetBytes(ulong.Parse(value))); break;
            case "i32": WriteBytes(body, BitConverter.GetBytes(int.Parse(value))); break;
            case "i64": WriteBytes(body, BitConverter.GetBytes(long.Parse(value))); break;
            case "str":
                byte[] text = Encoding.UTF8.GetBytes(Unquote(value));
                if (text.Length > 65535) throw Bad(lineNo, "string longer than 65535 bytes");
                WriteBytes(body, BitConverter.GetBytes((ushort)text.Length));
                WriteBytes(body, text);
                break;
            default: throw Bad(lineNo, "unknown field kind '" + kind + "'");
        }
    }

    static void WriteBytes(MemoryStream s, byte[] b)
    {
        s.Write(b, 0, b.Length);
    }

    // protobuf encoding of Name{k=v,...} through protobuf-net's writer
    byte[] EncodeMessage(string name, string inner, int lineNo)
    {
        List<Field> fields;
        if (!messages.TryGetValue(name, out fields)) throw Bad(lineNo, "unknown message '" + name + "'");

        Dictionary<string, string> values = new Dictionary<string, string>();
        if (inner.Length > 0)
        {
            string[] pairs = inner.Split(',');
            for (int i = 0; i < pairs.Length; i++)
            {
                int eq = pairs[i].IndexOf('=');
                if (eq <= 0) throw Bad(lineNo, "expected k=v in " + name + ": '" + pairs[i] + "'");
                string key = pairs[i].Substring(0, eq);
                bool known = false;
                foreach (Field f in fields) if (f.name == key) known = true;
                if (!known) throw Bad(lineNo, "message " + name + " has no field '" + key + "'");
                values[key] = Unquote(pairs[i].Substring(eq + 1));
            }
        }

        MemoryStream ms = new MemoryStream();
        ProtoWriter.State w = ProtoWriter.State.Create(ms, null, null);
        try
        {
            foreach (Field f in fields)
            {
                string v;
                if (!values.TryGetValue(f.name, out v)) continue;
                switch (f.type)
                {
                    case "string":
                        w.WriteFieldHeader(f.number, WireType.String);
                        w.WriteString(v);
                        break;
                    case "uint32":
                        w.WriteFieldHeader(f.number, WireType.Varint);
                        w.WriteUInt32(uint.Parse(v));
                        break;
                    case "uint64":
                        w.WriteFieldHeader(f.number, WireType.Varint);
                        w.WriteUInt64(ulong.Parse(v));
                        break;
                    case "int32":
                        w.WriteFieldHeader(f.number, WireType.Varint);
                        w.WriteInt32(int.Parse(v));
                        break;
                    case "int64":
                        w.WriteFieldHeader(f.number, WireType.Varint);
                        w.WriteInt64(long.Parse(v));
                        break;
                    case "bool":
                        w.WriteFieldHeader(f.number, WireType.Varint);
                        w.WriteBoolean(bool.Parse(v));
                        break;
                }
            }
            w.Close();
        }
        finally
        {
            w.Dispose();
        }
        return ms.ToArray();
    }
}

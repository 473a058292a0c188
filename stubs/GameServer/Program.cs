// Stand-in for the game's global and game servers: a loopback TCP server that answers from a reply script.
// Usage: dotnet run --project stubs/GameServer -- <script file> <port> [<port> ...]

using System;
using System.IO;
using System.Text;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: GameServer <script file> <port> [<port> ...]");
            return 2;
        }

        GameServer server;
        int[] ports = new int[args.Length - 1];
        try
        {
            server = new GameServer(File.ReadAllText(args[0]));
            for (int i = 1; i < args.Length; i++)
                ports[i - 1] = int.Parse(args[i]);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e.Message);
            return 1;
        }

        object printLock = new object();
        server.OnRequest = r =>
        {
            StringBuilder hex = new StringBuilder();
            for (int i = 0; i < r.body.Length; i++)
                hex.Append(r.body[i].ToString("x2"));
            lock (printLock)
                Console.WriteLine(r.port + " op " + r.opcode + " " + r.body.Length + " bytes: " + hex);
        };

        int[] actual = server.Listen(ports);
        foreach (int port in actual)
            Console.WriteLine("listening on 127.0.0.1:" + port);

        Console.CancelKeyPress += (sender, e) =>
        {
            server.Stop();
        };

        // run until stdin closes (Ctrl+C ends the process)
        while (Console.In.ReadLine() != null) { }
        server.Stop();
        return 0;
    }
}

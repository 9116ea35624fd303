// Stand-in for the game's server: command-line start (--port N, --data DIR) that runs until Ctrl-C or kill.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8787;
            string dataDir = Server.DefaultDataDir;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--data") dataDir = args[i + 1];
                else { Console.Error.WriteLine("usage: GameServer [--port N] [--data DIR]"); return 2; }
            }
            if (args.Length % 2 != 0) { Console.Error.WriteLine("usage: GameServer [--port N] [--data DIR]"); return 2; }

            Server server = new Server(dataDir, port);
            server.Start();
            Console.WriteLine("Game server listening on http://127.0.0.1:" + server.Port + "/ (data: " + server.DataDir + ")");
            ManualResetEvent stop = new ManualResetEvent(false);
            Action<PosixSignalContext> onSignal = c => { c.Cancel = true; stop.Set(); };
            using (PosixSignalRegistration.Create(PosixSignal.SIGINT, onSignal))
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, onSignal))
                stop.WaitOne();
            server.Stop();
            return 0;
        }
    }
}

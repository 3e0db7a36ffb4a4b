// Stand-in for the game's server, as a console program: dotnet run --project stubs/GameServer -- [port]
// (127.0.0.1 only, port 10200 by default). Ctrl+C stops it.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int nPort = args.Length > 0 ? int.Parse(args[0]) : 10200;
			Server server = new Server();
			server.Start(nPort);
			Console.WriteLine("GameServer listening on 127.0.0.1:" + server.Port);
			ManualResetEvent quit = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; quit.Set(); };
			quit.WaitOne();
			server.Stop();
			return 0;
		}
	}
}

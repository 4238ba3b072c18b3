// Stands in for the game's web server: `dotnet run --project stubs/GameServer -- PORT` serves it on loopback.
using System;
using System.Threading;

namespace GameServer
{
	static class Program
	{
		static int Main(string[] args)
		{
			if (args.Length < 1 || !int.TryParse(args[0], out int port) || port <= 0 || port > 65535)
			{
				Console.Error.WriteLine("usage: dotnet run --project stubs/GameServer -- PORT");
				return 2;
			}
			using Server server = Server.Start(port);
			server.Log = Console.WriteLine;
			Console.WriteLine("GameServer listening on " + server.Url);
			var stop = new ManualResetEventSlim();
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
			stop.Wait();
			return 0;
		}
	}
}

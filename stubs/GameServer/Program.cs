// Stand-in for the game's servers: the command line start, `GameServer <port>`, runs until killed.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int nPort = 8080;
			if(args.Length > 0 && !int.TryParse(args[0], out nPort))
			{
				Console.Error.WriteLine("usage: GameServer <port>");
				Environment.Exit(2);
			}
			ServerStandIn server = ServerStandIn.Start(nPort);
			Console.WriteLine("GameServer listening on " + server.Url);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}

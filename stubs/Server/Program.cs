// Stand-in for the LorraVik backend: runs it alone, e.g. `dotnet run --project stubs/Server -- --port 5080`
// (default 5080; 0 picks a free port), until Ctrl+C.
using System;
using Microsoft.Extensions.Hosting;

namespace LorraVik.Server
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			var index = Array.IndexOf(args, "--port");
			var port = index >= 0 && index + 1 < args.Length ? int.Parse(args[index + 1]) : 5080;
			using (var server = BackendServer.Start(port))
			{
				Console.WriteLine($"LorraVik backend stand-in: API {server.ApiBaseUrl}, chat {server.ChatUrl}, images {server.ImagesUrl}");
				server.App.WaitForShutdown();
			}
		}
	}
}

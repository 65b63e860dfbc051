// Stand-in for the JallaTra servers, run alone: dotnet run --project stubs/JallaTraApi -- --urls http://127.0.0.1:PORT
// (what users change is kept in api-state.json beside the program)
using Microsoft.Extensions.Hosting;

namespace JallaTra.Api
{
	static class Program
	{
		static void Main(string[] args)
		{
			var at = Array.IndexOf(args, "--urls");
			using var server = ApiServer.Start(at >= 0 && at + 1 < args.Length ? args[at + 1] : "http://127.0.0.1:5077",
				Path.Combine(AppContext.BaseDirectory, "api-state.json"));
			Console.WriteLine("JallaTra API stand-in listening on " + server.BaseUrl + " (Ctrl+C to stop)");
			server.App.WaitForShutdown();
		}
	}
}

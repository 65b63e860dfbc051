// The phone's terminal: `dotnet run --project stubs/Device [--api URL] [--data DIR]`; one command a line, the screen after each.
using System;

namespace JallaTra.Device
{
	static class Program
	{
		static int Main(string[] args)
		{
			string api = null, data = null;
			for (int i = 0; i + 1 < args.Length; i++)
				if (args[i] == "--api") api = args[++i];
				else if (args[i] == "--data") data = args[++i];
			using var phone = Phone.Start(api, data);
			Console.WriteLine(phone.Screen());
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (line.Trim() == "quit") break;
				if (line.Trim().Length == 0) continue;
				Console.WriteLine(phone.Do(line));
			}
			return 0;
		}
	}
}

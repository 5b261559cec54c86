// The example program: `dotnet run --project example -- [--data DIR] [--facebook FILE] [--installed PKG,...]
// [--offline] [--debug] [--seed N]`, then commands one a line on standard input (see Game.Run).
using System;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Options options;
			try { options = Options.Parse(args); }
			catch (Exception e)
			{
				Console.Error.WriteLine(e.Message);
				Console.Error.WriteLine("usage: Player [--data DIR] [--facebook FILE] [--installed PKG,...] [--offline] [--debug] [--seed N]");
				return 2;
			}
			using (Game game = Game.Start(options))
			{
				string line;
				while (!game.Quit && (line = Console.ReadLine()) != null)
				{
					// A script piped in is echoed, so the output reads as a transcript.
					if (Console.IsInputRedirected && line.Trim().Length > 0) Console.WriteLine("> " + line.Trim());
					game.Run(line);
				}
				if (!game.Quit) game.Run("quit");
			}
			return 0;
		}
	}
}

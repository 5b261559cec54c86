// Starts the game as the example does, each test in its own data folder, and keeps what it prints.
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public class Harness : IDisposable
	{
		public readonly List<string> Log = new List<string>();
		public readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		public Player.Game Game;

		public Player.Game Start(Action<Options> configure = null)
		{
			if (Game != null) Game.Dispose();
			Options o = new Options { DataDir = DataDir, Seed = 1 };
			if (configure != null) configure(o);
			Log.Clear();
			Game = Player.Game.Start(o, Log.Add);
			return Game;
		}

		/// Runs each command as typed in the example.
		public void Run(params string[] lines)
		{
			foreach (string line in lines) Game.Run(line);
		}

		public string Output { get { return string.Join("\n", Log); } }

		public void Dispose()
		{
			if (Game != null) Game.Dispose();
			try { Directory.Delete(DataDir, true); } catch (IOException) { }
		}
	}
}

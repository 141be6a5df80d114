/*
 * Runs the game's Host.dll as a separate dotnet process on each Play call. It feeds the commands
 * on standard input, followed by quit, and returns what the host printed. Every call shares one
 * temporary data folder, which Dispose deletes.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Game.Tests
{
	// Plays the game through the host, as a player types commands; the save folder is a temporary directory.
	public sealed class HostSession : IDisposable
	{
		public readonly string Data = Path.Combine(Path.GetTempPath(), "dictator-" + Guid.NewGuid().ToString("N"));

		public string Play(params string[] commands)
		{
			ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\" --data \"" + Data + "\"")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false
			};
			using (Process host = Process.Start(start))
			{
				// Closing stdin after quit lets the host finish. Stderr is read asynchronously
				// while stdout is drained, so neither pipe can fill up and block the process.
				host.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
				host.StandardInput.Close();
				System.Threading.Tasks.Task<string> errors = host.StandardError.ReadToEndAsync();
				string output = host.StandardOutput.ReadToEnd();
				host.WaitForExit();
				Errors = errors.Result;
				return output;
			}
		}

		public string Errors { get; private set; }

		public void Dispose()
		{
			if (Directory.Exists(Data))
			{
				Directory.Delete(Data, true);
			}
		}
	}
}

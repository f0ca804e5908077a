using System;
using System.Diagnostics;
using System.IO;

/// <summary>Runs the host (Player.exe) under Mono as a user runs it: a scene, typed commands, its output.</summary>
public static class HostRun
{
	/// <summary>A new, empty data folder.</summary>
	public static string NewDataDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	/// <summary>Starts the scene, types the commands (one a line) and returns standard output.</summary>
	public static string Play(string scene, string commands, string dataDir = null)
	{
		string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Player.exe");
		var psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + scene)
		{
			UseShellExecute = false,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			StandardOutputEncoding = System.Text.Encoding.UTF8,
		};
		psi.EnvironmentVariables["GAME_DATA_DIR"] = dataDir ?? NewDataDir();
		psi.EnvironmentVariables["LANG"] = "en_US.UTF-8";
		psi.EnvironmentVariables.Remove("GAME_NETWORK");
		using (var p = Process.Start(psi))
		{
			p.ErrorDataReceived += (s, e) => { };
			p.BeginErrorReadLine();
			p.StandardInput.Write(commands.Replace("\r", "") + "\nquit\n");
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			if (!p.WaitForExit(120000)) { p.Kill(); throw new TimeoutException("the host did not end"); }
			return output;
		}
	}
}

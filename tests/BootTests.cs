/*
 * Checks the Logo scene's boot job by answering its version request from a local HttpListener
 * while the host runs in its own process. PlayWithServer serves one JSON body, with a fixed iOS
 * version and the given android version, to every request. Each test then reads the host's printed
 * output for the scene, sound and url lines its case should produce.
 */
using System;
using System.Net;
using System.Text;
using System.Threading;
using Xunit;

/// <summary>The boot job from the Logo scene against the version server on 127.0.0.1:8765 (BaseParam's VERSION_CHECK_URL).</summary>
public class BootTests
{
	/// <summary>Serves the version file as the version server would, while the host runs.</summary>
	static string PlayWithServer(string androidVersion, string commands)
	{
		var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:8765/");
		listener.Start();
		// The loop has no exit of its own. Closing the listener in the finally makes GetContext
		// throw, the empty catch ends the thread, and Join then returns.
		var serving = new Thread(() =>
		{
			try
			{
				while (true)
				{
					var ctx = listener.GetContext();
					byte[] body = Encoding.UTF8.GetBytes("{\"iOS\":{\"version\":\"1.0.0\"},\"android\":{\"version\":\"" + androidVersion + "\"}}");
					ctx.Response.OutputStream.Write(body, 0, body.Length);
					ctx.Response.Close();
				}
			}
			catch (Exception) { }
		});
		serving.Start();
		try { return HostRun.Play("Logo", commands); }
		finally { listener.Close(); serving.Join(); }
	}

	[Fact]
	public void NewestVersionGoesOnToTitle()
	{
		string output = PlayWithServer("1.0.0", "wait 10");
		Assert.StartsWith("scene Logo", output);
		Assert.Contains("sound level_up", output);
		Assert.Contains("scene Title", output);
	}

	[Fact]
	public void OlderAppShowsTheVersionDialogWhoseOKOpensTheStore()
	{
		// 1.0.1 is newer than the app's 1.0.0, the Version the profile screen prints, so the
		// dialog takes the place of the move to Title.
		string output = PlayWithServer("1.0.1", "wait 10\nshow\ntap OKButton");
		Assert.DoesNotContain("scene Title", output);
		Assert.Contains("text Message: A new version is available.", output);
		Assert.Contains("url https://play.google.com/store/apps/details?id=com.example.game", output);
	}

	[Fact]
	public void NoServerGoesOnToTitleAfterTheError()
	{
		string output = HostRun.Play("Logo", "wait 10");
		Assert.Contains("scene Title", output);
	}
}

/*
 * Starts a local HTTP server that serves version JSON and points BaseParam's VERSION_CHECK_URL at
 * it through a one-line CSV. It then runs the version check for several app versions. 2.0.0 passes
 * although the iOS entry is 9.9.9, so the comparison uses the android entry 1.2.10, numerically
 * per component (1.2.3 fails, 1.10.0 passes). Once the server is closed, the check reports ERROR.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class VersionCheckTests
{
	/// <summary>The check's result for an app version, through its coroutine against the URL BaseParam gives.</summary>
	static string Check(string appVersion)
	{
		var results = new List<VersionCheckCallbackType>();
		Application.version = appVersion;
		var check = new GameObject("VersionCheck").AddComponent<VersionCheck>();
		check.RegisterVersionCallback(results.Add);
		check.StartVersionCheck();
		// Half a second of runtime gives the request time to finish.
		Runtime.Run(0.5f);
		return string.Join(",", results);
	}

	[Fact]
	public void OlderAppFailsEqualOrNewerIsOkAndAnUnreachableServerIsAnError()
	{
		// Binding to port 0 gets a free port, which the HttpListener then reuses.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		var serving = new Thread(() =>
		{
			try
			{
				while (true)
				{
					var ctx = listener.GetContext();
					byte[] body = Encoding.UTF8.GetBytes("{\"iOS\":{\"version\":\"9.9.9\"},\"android\":{\"version\":\"1.2.10\"}}");
					ctx.Response.OutputStream.Write(body, 0, body.Length);
					ctx.Response.Close();
				}
			}
			catch (System.Exception) { }
		});
		serving.Start();
		try
		{
			Runtime.Reset();
			var param = EngineCollection.Inactive<BaseParam>("BaseParam");
			EngineCollection.Set(param, "baseCsv", new TextAsset("1,VERSION_CHECK_URL,http://127.0.0.1:" + port + "/version.json"));
			param.gameObject.SetActive(true);
			Assert.Equal("FAILED", Check("1.2.3"));
			Assert.Equal("OK", Check("1.2.10"));
			Assert.Equal("OK", Check("1.10.0"));
			Assert.Equal("OK", Check("2.0.0"));
			Assert.Equal("FAILED", Check("0.99.99"));
		}
		finally { listener.Close(); serving.Join(); }
		Assert.Equal("ERROR", Check("1.0.0"));
		// Restores the app version for later tests.
		Application.version = "1.0.0";
	}
}

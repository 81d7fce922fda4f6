extern alias server;

using System;
using System.IO;
using System.Threading;
using Foundation;

namespace Grocery.Tests
{
	/// <summary>
	/// The back end's replacement on a free port and the main loop on a thread of its own, without the app's screens:
	/// for the providers and managers as the app's code drives them. Runs inside an Isolated scenario.
	/// </summary>
	public sealed class BackEnd : OnMainLoop, IDisposable
	{
		readonly server::GroceryServer.Server server;
		readonly Thread loop;

		public BackEnd()
		{
			server = server::GroceryServer.Server.Start("http://127.0.0.1:0");
			Environment.SetEnvironmentVariable("GROCERY_ApiBaseUrl", server.BaseUrl);
			Environment.SetEnvironmentVariable("GROCERY_HOME", Directory.CreateTempSubdirectory("grocery-home").FullName);
			// The main run loop runs on this thread, so InvokeOnMainThread from the test thread
			// has a loop to land on. The thread is a background one.
			loop = new Thread(() => NSRunLoop.Main.Run());
			loop.IsBackground = true;
			loop.Start();
			// The constructor polls every 5 ms and returns only once the loop runs, so the first
			// Do never reaches a loop that has not started.
			while (!NSRunLoop.Main.IsRunning)
			{
				Thread.Sleep(5);
			}
		}

		/// <summary>Stops the server without ending the loop: the next commands find nobody listening.</summary>
		public void StopServer()
		{
			server.Stop();
		}

		public void Dispose()
		{
			// The loop is stopped first, then waited on for at most Patience.
			NSRunLoop.Main.Stop();
			loop.Join(Patience);
			server.Stop();
		}
	}
}

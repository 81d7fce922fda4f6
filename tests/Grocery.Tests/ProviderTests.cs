/*
 * Checks that SigninV1Provider reports sign-in results through its events on the main loop, using
 * a BackEnd fixture in place of a real server. Each scenario runs inside Isolated.Run and opens
 * its own BackEnd in a using block. It subscribes the handlers and starts Update inside
 * backEnd.Do, so they are in place before any answer can arrive. It then polls with
 * backEnd.WaitFor until a handler has recorded something, and only then asserts on the recorded
 * values and the provider's state.
 */
using System;
using System.Threading;
using Foundation;
using Galtatia.Common.Providers;
using Galtatia.Common.Providers.IdentityV1;
using Grocery.Common;
using NorleVio.Core.ActionVOs;
using Xunit;

namespace Grocery.Tests
{
	/// <summary>
	/// The first commit's providers against the back end's replacement: the command reaches it, the answer comes back on
	/// the main loop as ProviderUpdated or ProviderUpdateError, Retry sends again, Cancel drops a late reply.
	/// </summary>
	public class ProviderTests
	{
		[Fact]
		public void SignInAnswersOnTheMainLoop() { Isolated.Run(SignInAnswersOnTheMainLoopScenario); }

		static void SignInAnswersOnTheMainLoopScenario()
		{
			using (var backEnd = new BackEnd())
			{
				// Both locals are written by the handler and read only after WaitFor has seen the
				// handler run.
				ActionResponse updated = null;
				bool onMainLoop = false;
				var provider = new SigninV1Provider();
				backEnd.Do(() =>
				{
					provider.ProviderUpdated += response => { updated = response; onMainLoop = NSRunLoop.Main.IsMainThread; };
					provider.SetParams("jane.doe@example.com", "Groceries1");
					provider.Update(true);
				});

				backEnd.WaitFor(() => updated != null);
				Assert.True(onMainLoop);
				Assert.Equal("DoLogin", updated.ActionName);
				Assert.Equal(0, updated.ResponseVO.StatusCode);
				// After a successful answer the provider has returned to Idle and is not left in a
				// busy state.
				Assert.Equal(ProviderState.Idle, provider.State());
			}
		}

		[Fact]
		public void AWrongPasswordIsAnErrorThatRetryAsksAgain() { Isolated.Run(AWrongPasswordIsAnErrorThatRetryAsksAgainScenario); }

		static void AWrongPasswordIsAnErrorThatRetryAsksAgainScenario()
		{
			using (var backEnd = new BackEnd())
			{
				int errors = 0;
				ActionResponse error = null;
				var provider = new SigninV1Provider();
				backEnd.Do(() =>
				{
					// The count lets the test tell the first error apart from the one that Retry
					// causes.
					provider.ProviderUpdateError += response => { errors++; error = response; };
					provider.SetParams("jane.doe@example.com", "wrong");
					provider.Update(true);
				});
				backEnd.WaitFor(() => errors == 1);

				Assert.NotEqual(0, error.ResponseVO.StatusCode);
				Assert.False(String.IsNullOrEmpty(error.ResponseVO.Message));
				Assert.Equal(ProviderState.Error, provider.State());

				// Retry runs through backEnd.Read so that its boolean result comes back to the
				// test. A second error then brings the count to 2, because the same wrong password
				// is sent again.
				Assert.True(backEnd.Read(() => provider.Retry()));
				backEnd.WaitFor(() => errors == 2);
			}
		}

		[Fact]
		public void ACancelledSignInNeverAnswers() { Isolated.Run(ACancelledSignInNeverAnswersScenario); }

		static void ACancelledSignInNeverAnswersScenario()
		{
			using (var backEnd = new BackEnd())
			{
				// The cancelled provider adds 1 per answer and the answered one adds 10. A final
				// total of exactly 10 therefore shows that only the second provider answered: a
				// late reply to the cancelled one would give 11.
				int answers = 0;
				var cancelled = new SigninV1Provider();
				var answered = new SigninV1Provider();
				backEnd.Do(() =>
				{
					cancelled.ProviderUpdated += response => answers++;
					cancelled.ProviderUpdateError += response => answers++;
					answered.ProviderUpdated += response => answers += 10;
					cancelled.SetParams("jane.doe@example.com", "Groceries1");
					answered.SetParams("jane.doe@example.com", "Groceries1");
					cancelled.Update(true);
					cancelled.Cancel();
					answered.Update(true);
				});

				// WaitFor proves that the second provider answered. The 200 ms sleep then gives
				// any late reply to the cancelled provider time to land before the total is read.
				backEnd.WaitFor(() => answers >= 10);
				Thread.Sleep(200);
				Assert.Equal(10, backEnd.Read(() => answers));
				Assert.Equal(ProviderState.Idle, cancelled.State());
				// The cancelled provider keeps no response, not even one that arrived after
				// Cancel.
				Assert.Null(cancelled.UpdateResponse());
			}
		}

		[Fact]
		public void NoBackEndIsANetworkError() { Isolated.Run(NoBackEndIsANetworkErrorScenario); }

		static void NoBackEndIsANetworkErrorScenario()
		{
			using (var backEnd = new BackEnd())
			{
				// The server stops before the request is sent, so the error comes from the failed
				// connection and not from a status the back end returned.
				backEnd.StopServer();
				ActionResponse error = null;
				var provider = new SigninV1Provider();
				backEnd.Do(() =>
				{
					provider.ProviderUpdateError += response => error = response;
					provider.SetParams("jane.doe@example.com", "Groceries1");
					provider.Update(true);
				});

				backEnd.WaitFor(() => error != null);
				Assert.Equal(ActionResponse.NoNetworkConnectivity, error.ResponseVO.StatusCode);
			}
		}
	}
}

/*
 * Drives a SessionServer in the test's own domain: logon by account or by identity, cookie checks,
 * the one-session limit and the host calls made at logoff. xUnit builds a new instance for each
 * test, so the constructor registers a fresh Recorder, sets the caller principal and resets
 * LoggedOff, and Dispose restores the principal. Tests run one at a time because the registry and
 * LoggedOff are static.
 */
using System;
using System.Runtime.Remoting;
using System.Security.Principal;
using System.Threading;
using Xunit;

using Agilent.B1500.Security;
using Agilent.B1500.Session.ServiceInterface;

namespace Agilent.B1500.Session.Tests
{
	public class SessionServerTests : IDisposable
	{
		readonly Recorder recorder = new Recorder().Register();
		readonly SessionServer server = new SessionServer();
		readonly IPrincipal principal = Thread.CurrentPrincipal;

		public SessionServerTests()
		{
			// The caller, as a secure channel authenticates it.
			Thread.CurrentPrincipal = new GenericPrincipal(WindowsIdentity.GetCurrent(), null);
			// Clears a LoggedOff signal left by an earlier test, so WaitOne(0) sees only this
			// test's logoff.
			SessionServer.LoggedOff.Reset();
		}

		public void Dispose()
		{
			Thread.CurrentPrincipal = principal;
		}

		[Fact]
		public void LogsOnByPasswordThenByIdentityAfterLogoff()
		{
			int cookie = server.Logon("operator", "b1500");
			Assert.NotNull(server.GetServiceEntry(cookie));
			server.Logoff(cookie);

			cookie = server.Logon(new StaIdentity(WindowsIdentity.GetCurrent()));
			Assert.Same(recorder, server.GetServiceEntry(cookie).WorkspaceServiceProvider);
			server.Logoff(cookie);
		}

		[Fact]
		public void OneSessionAtATimeAndOnlyItsCookie()
		{
			int cookie = server.Logon("operator", "b1500");
			Assert.Throws<TooManyLogonException>(() => server.Logon(new StaIdentity(WindowsIdentity.GetCurrent())));
			// Any cookie other than the one issued, here cookie + 1, is rejected by both calls.
			Assert.Throws<ArgumentException>(() => server.GetServiceEntry(cookie + 1));
			Assert.Throws<ArgumentException>(() => server.Logoff(cookie + 1));
			server.Logoff(cookie);
		}

		[Fact]
		public void LogoffClosesTheWorkspaceReleasesTheMessageboxAndFreesTheServer()
		{
			server.Logoff(server.Logon("operator", "b1500"));

			// Logoff closes the workspace before it releases the message box.
			Assert.Equal("CloseCurrentWorkspace;ReleaseMessagebox;", recorder.Log);
			Assert.True(SessionServer.LoggedOff.WaitOne(0));
			recorder.Failure = new InvalidOperationException();
			// A failing close reaches the caller of Logoff, yet the next logon succeeds, so the
			// server is freed even then.
			Assert.Throws<InvalidOperationException>(() => server.Logoff(server.Logon("operator", "b1500")));
			recorder.Failure = null;
			server.Logoff(server.Logon("operator", "b1500"));
		}

		[Fact]
		public void RefusedLogonsLeaveTheServerFree()
		{
			Assert.Throws<UnauthorizedAccessException>(() => server.Logon("operator", "wrong"));
			// Refused because the name differs from the authenticated caller's name set in the
			// constructor.
			Assert.Throws<UnauthorizedAccessException>(() => server.Logon(new StaIdentity(new GenericIdentity("intruder"))));
			server.Logoff(server.Logon("operator", "b1500"));
		}

		[Fact]
		public void DisconnectedServiceEntryDropsTheSession()
		{
			int cookie = server.Logon("operator", "b1500");
			// Disconnecting the handed-out entry ends the session by itself: LoggedOff is set, and
			// a new logon is accepted without a Logoff.
			RemotingServices.Disconnect((MarshalByRefObject)server.GetServiceEntry(cookie));

			Assert.True(SessionServer.LoggedOff.WaitOne(0));
			server.Logoff(server.Logon("operator", "b1500"));
		}

		[Fact]
		public void FirstRegistrationStandsUntilCleared()
		{
			int cookie = server.Logon("operator", "b1500");
			IServiceEntry entry = server.GetServiceEntry(cookie);
			// A second registration does not replace the first. Only ClearServiceEntry removes it,
			// and then even an entry fetched earlier answers null.
			ServiceEntry.InitWorkspaceServiceProvider(new Recorder());
			Assert.Same(recorder, entry.WorkspaceServiceProvider);

			ServiceEntry.ClearServiceEntry();
			Assert.Null(entry.WorkspaceServiceProvider);
			server.Logoff(cookie);
		}
	}
}

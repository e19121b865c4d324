/*
 * Runs the session server in a second application domain, configured as its host does, and drives
 * it through StaSession as a client would. ServerDomain and Recorder derive from
 * MarshalByRefObject, so the test domain holds proxies and reads the server-side Log and LoggedOff
 * across the boundary. The domain and recorder are static, created once and shared by both tests.
 */
using System;
using System.Runtime.Remoting;
using Xunit;

namespace Agilent.B1500.Session.Tests
{
	/// <summary>
	/// The session server, started in a second application domain as its host starts it.
	/// </summary>
	public class ServerDomain : MarshalByRefObject
	{
		public Recorder Start()
		{
			Recorder recorder = new Recorder().Register();
			SessionServer.ConfigureSession();
			return recorder;
		}

		public bool WaitLoggedOff()
		{
			// Waits up to 5000 ms, so a logoff that never signals fails the test instead of
			// hanging it.
			return SessionServer.LoggedOff.WaitOne(5000);
		}
	}

	public class StaSessionTests
	{
		static readonly ServerDomain server = (ServerDomain)AppDomain.CreateDomain("EasyEXPERTSvc", null, AppDomain.CurrentDomain.SetupInformation)
			.CreateInstanceAndUnwrap(typeof(ServerDomain).Assembly.FullName, typeof(ServerDomain).FullName);
		static readonly Recorder recorder = server.Start();

		[Fact]
		public void LogsOnReachesTheServicesAndLogsOff()
		{
			StaSession session = new StaSession();
			// Mono's IPC channel authenticates no caller, so the identity that the client sends is refused.
			Assert.Throws<UnauthorizedAccessException>(() => session.Logon());
			Assert.False(session.IsConnected);

			session.Logon("operator", "b1500");
			Assert.True(session.IsConnected);
			IServiceEntry entry = session.ServiceEntry;
			Assert.NotNull(entry.LoggingServiceProvider);
			Assert.NotNull(entry.ConfigurationServiceProvider);
			Assert.NotNull(entry.TestBenchServiceProvider);
			Assert.NotNull(entry.DialogboxServiceProvider);
			// Log is captured here because the shared recorder may already hold calls from the
			// other test.
			string log = recorder.Log;

			entry.WorkspaceServiceProvider.WorkspaceManagement.CloseCurrentWorkspace();
			session.Logoff();
			Assert.False(session.IsConnected);
			Assert.True(server.WaitLoggedOff());
			// Expected: one close from the direct call through the remote proxy, then the close
			// and release that the logoff makes.
			Assert.Equal(log + "CloseCurrentWorkspace;CloseCurrentWorkspace;ReleaseMessagebox;", recorder.Log);
		}

		[Fact]
		public void OldServiceEntryAnswersNoMoreAfterLogoff()
		{
			StaSession session = new StaSession();
			session.Logon("operator", "b1500");
			IServiceEntry entry = session.ServiceEntry;
			session.Logoff();

			session.Logon("operator", "b1500");
			// A proxy kept from the first session throws RemotingException even though a new
			// session is open.
			Assert.Throws<RemotingException>(() => entry.WorkspaceServiceProvider);
			session.Logoff();
		}
	}
}

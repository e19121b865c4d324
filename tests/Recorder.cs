/*
 * Records each call that the session server makes on the host's services, in order, as text in
 * Log, so tests can compare what was asked. One object serves every provider interface, and
 * Register installs it in the static ServiceEntry registry. Failure lets a test make the workspace
 * close throw.
 */
using System;

using Agilent.B1500.Logging.ServiceInterface;
using Agilent.B1500.Workspace.ServiceInterface;
using Agilent.B1500.Instrumentation.Configuration.ServiceInterface;
using Agilent.B1500.Test.Bench.ServiceInterface;
using Agilent.B1500.DialogboxInterface.ServiceInterface;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Agilent.B1500.Session.Tests
{
	/// <summary>
	/// The host's services, recording what the session server asks of them.
	/// </summary>
	public class Recorder : MarshalByRefObject, ILoggingServiceProvider, ICalibLoggingServiceProvider, IWorkspaceServiceProvider,
		IWorkspaceManagement, IConfigurationServiceProvider, ITestBenchServiceProvider, IDialogboxServiceProvider
	{
		public string Log { get; private set; } = "";

		public Exception Failure { get; set; }

		public IWorkspaceManagement WorkspaceManagement
		{
			get { return this; }
		}

		public void CloseCurrentWorkspace()
		{
			Log += "CloseCurrentWorkspace;";
			// The call is logged before the throw, so a failing close still shows in Log.
			if (Failure != null)
			{
				throw Failure;
			}
		}

		public void ReleaseMessagebox()
		{
			Log += "ReleaseMessagebox;";
		}

		/// <summary>
		/// Returning null gives the object an unlimited remoting lifetime, so proxies held by
		/// another domain or a client do not expire between calls.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		public Recorder Register()
		{
			// Clearing first is needed because a provider already registered stays in place until
			// cleared, as FirstRegistrationStandsUntilCleared shows.
			ServiceEntry.ClearServiceEntry();
			ServiceEntry.InitLoggingServiceProvider(this);
			ServiceEntry.InitWorkspaceServiceProvider(this);
			ServiceEntry.InitConfigurationServiceProvider(this);
			ServiceEntry.InitTestBenchServiceProvider(this);
			ServiceEntry.InitDialogboxServiceProvider(this);
			ServiceEntry.InitCalibLoggingServiceProvider(this);
			return this;
		}
	}
}

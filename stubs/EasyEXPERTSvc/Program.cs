// Stand-in for the EasyEXPERT service, the host program that loads the session server:
// it registers one object for all of the host's services, starts the session server
// and writes each logoff, until it is stopped.
using System;

using Agilent.B1500.Session;
using Agilent.B1500.Logging.ServiceInterface;
using Agilent.B1500.Workspace.ServiceInterface;
using Agilent.B1500.Instrumentation.Configuration.ServiceInterface;
using Agilent.B1500.Test.Bench.ServiceInterface;
using Agilent.B1500.DialogboxInterface.ServiceInterface;

namespace EasyEXPERTSvc
{
	/// <summary>
	/// Stand-in for the host's services.
	/// </summary>
	class HostServices : MarshalByRefObject, ILoggingServiceProvider, ICalibLoggingServiceProvider, IWorkspaceServiceProvider,
		IWorkspaceManagement, IConfigurationServiceProvider, ITestBenchServiceProvider, IDialogboxServiceProvider
	{
		public IWorkspaceManagement WorkspaceManagement
		{
			get { return this; }
		}

		public void CloseCurrentWorkspace()
		{
			Console.WriteLine("Current workspace closed.");
		}

		public void ReleaseMessagebox()
		{
			Console.WriteLine("Message box released.");
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}
	}

	class Program
	{
		static void Main()
		{
			HostServices services = new HostServices();
			ServiceEntry.InitLoggingServiceProvider(services);
			ServiceEntry.InitWorkspaceServiceProvider(services);
			ServiceEntry.InitConfigurationServiceProvider(services);
			ServiceEntry.InitTestBenchServiceProvider(services);
			ServiceEntry.InitDialogboxServiceProvider(services);
			ServiceEntry.InitCalibLoggingServiceProvider(services);

			SessionServer.ConfigureSession();
			Console.WriteLine("Session server ready on ipc://EasyEXPERTSvcIPC/SessionServer.");

			while (SessionServer.LoggedOff.WaitOne())
			{
				Console.WriteLine("Logged off.");
			}
		}
	}
}

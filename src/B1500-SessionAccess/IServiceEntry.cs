/*
 * Exposes the service providers of a logged-on session; StaSession gets this entry from the
 * session server after logon and returns it only while its remoting lease is active or renewing.
 */
using Agilent.B1500.Logging.ServiceInterface;
using Agilent.B1500.Workspace.ServiceInterface;
using Agilent.B1500.Instrumentation.Configuration.ServiceInterface;
using Agilent.B1500.Test.Bench.ServiceInterface;
using Agilent.B1500.DialogboxInterface.ServiceInterface;

namespace Agilent.B1500.Session
{
	/// <summary>
	/// StaSession casts the entry it receives to MarshalByRefObject to read its lease, so any
	/// implementation passed through it must derive from that class or the cast throws.
	/// </summary>
	public interface IServiceEntry
	{
		ILoggingServiceProvider LoggingServiceProvider { get; }
		IWorkspaceServiceProvider WorkspaceServiceProvider { get; }
		IConfigurationServiceProvider ConfigurationServiceProvider { get; }
		ITestBenchServiceProvider TestBenchServiceProvider { get; }
		IDialogboxServiceProvider DialogboxServiceProvider { get; }
	}
}

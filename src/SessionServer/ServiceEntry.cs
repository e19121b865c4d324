/*
 * A remotable object that hands out process-wide service providers: each provider sits in a static
 * field, so every instance reads the same six slots. The static Init methods fill a slot only
 * while it is null, so the first registration wins until ClearServiceEntry empties all slots
 * again. Instances can only be created inside this assembly, and their remoting lease is set to
 * sixty seconds, renewed by each call.
 */
using System;

using Agilent.B1500.Logging.ServiceInterface;
using Agilent.B1500.Workspace.ServiceInterface;
using Agilent.B1500.Instrumentation.Configuration.ServiceInterface;
using Agilent.B1500.Test.Bench.ServiceInterface;
using Agilent.B1500.DialogboxInterface.ServiceInterface;

using ILease = System.Runtime.Remoting.Lifetime.ILease;
using LeaseState = System.Runtime.Remoting.Lifetime.LeaseState;

namespace Agilent.B1500.Session
{
	/// <summary>
	/// A class that references SessionServer services.
	/// </summary>
	public class ServiceEntry : MarshalByRefObject, IServiceEntry
	{
		// Services and Service Providers
		private static ILoggingServiceProvider loggingServiceProvider;
		private static IWorkspaceServiceProvider workspaceServiceProvider;
		private static IConfigurationServiceProvider configurationServiceProvider;
		private static ITestBenchServiceProvider testBenchServiceProvider;
		private static IDialogboxServiceProvider dialogboxServiceProvider;
		private static ICalibLoggingServiceProvider calibLoggingServiceProvider;

		/// <summary>
		/// The instance holds no state of its own; all providers it returns are the shared static
		/// ones.
		/// </summary>
		internal ServiceEntry()
		{
		}

		static ServiceEntry()
		{
			// Static fields already start as null, so this only routes startup through the same
			// reset path as later clears.
			ClearServiceEntry();
		}

		public static void ClearServiceEntry()
		{
			loggingServiceProvider = null;
			workspaceServiceProvider = null;
			configurationServiceProvider = null;
			testBenchServiceProvider = null;
			dialogboxServiceProvider = null;
			calibLoggingServiceProvider = null;
		}

		public override Object InitializeLifetimeService()
		{
			ILease lease = (ILease)base.InitializeLifetimeService();
			// Lease settings may only be changed while the lease is still Initial; setting them on
			// an active lease throws.
			if (lease.CurrentState == LeaseState.Initial)
			{
				// With these values an idle instance expires about 60 seconds after its last call,
				// and each sponsor is given 10 seconds to answer a renewal.
				lease.InitialLeaseTime = TimeSpan.FromSeconds(60);
				lease.RenewOnCallTime = TimeSpan.FromSeconds(60);
				lease.SponsorshipTimeout = TimeSpan.FromSeconds(10);
			}
			return lease;
		}

		//
		// Service Providers
		//

		public ILoggingServiceProvider LoggingServiceProvider
		{
			// Returns null until a provider is registered, and again after ClearServiceEntry.
			get { return loggingServiceProvider; }
		}

		public IWorkspaceServiceProvider WorkspaceServiceProvider
		{
			get { return workspaceServiceProvider; }
		}

		public IConfigurationServiceProvider ConfigurationServiceProvider
		{
			get { return configurationServiceProvider; }
		}

		public ITestBenchServiceProvider TestBenchServiceProvider
		{
			get { return testBenchServiceProvider; }
		}

		public IDialogboxServiceProvider DialogboxServiceProvider
		{
			get { return dialogboxServiceProvider; }
		}

		public ICalibLoggingServiceProvider CalibLoggingServiceProvider
		{
			get { return calibLoggingServiceProvider; }
		}

		//
		// Register Service Provider
		//

		public static void InitLoggingServiceProvider(ILoggingServiceProvider provider)
		{
			// A second call with a different provider is silently ignored, while passing null
			// leaves the slot free for a later call.
			if (loggingServiceProvider == null)
			{
				loggingServiceProvider = provider;
			}
		}

		public static void InitWorkspaceServiceProvider(IWorkspaceServiceProvider provider)
		{
			if (workspaceServiceProvider == null)
			{
				workspaceServiceProvider = provider;
			}
		}

		public static void InitConfigurationServiceProvider(IConfigurationServiceProvider provider)
		{
			if (configurationServiceProvider == null)
			{
				configurationServiceProvider = provider;
			}
		}

		public static void InitTestBenchServiceProvider(ITestBenchServiceProvider provider)
		{
			if (testBenchServiceProvider == null)
			{
				testBenchServiceProvider = provider;
			}
		}

		public static void InitDialogboxServiceProvider(IDialogboxServiceProvider provider)
		{
			if (dialogboxServiceProvider == null)
			{
				dialogboxServiceProvider = provider;
			}
		}

		public static void InitCalibLoggingServiceProvider(ICalibLoggingServiceProvider provider)
		{
			if (calibLoggingServiceProvider == null)
			{
				calibLoggingServiceProvider = provider;
			}
		}
	}
}

using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Services;
using System.Runtime.Serialization.Formatters;

using Agilent.B1500.Workspace.ServiceInterface;
using Agilent.B1500.Session.ServiceInterface;
using Agilent.B1500.DialogboxInterface.ServiceInterface;
using Agilent.B1500.Security;
using Agilent.B1500.RemoteControl;

namespace Agilent.B1500.Session
{
	public class SessionServer : MarshalByRefObject, ISessionServer
	{
		const string	configFile = "Session.config";
		const int		defaultPort = 1500;
		static AutoResetEvent loggedOff;

		//
		// SessionServer members
		//

		Certification certification = null;
		ServiceEntry serviceEntry;
		ITrackingHandler trackingHandler;
		RemoteController controller = null;

		/// <summary>
		/// A member raised by the session server when the session has been
		/// closed either explicitely by the client or by the cancel of a
		/// logon or by a disconnection from the remote client.
		/// </summary>
		public static AutoResetEvent LoggedOff
		{
			get { return loggedOff; }
		}

		static SessionServer()
		{
			loggedOff = new AutoResetEvent(false);
		}

		/// <summary>
		/// The constructor of the SessionServer class.
		/// </summary>
		public SessionServer()
		{
			certification = null;
			serviceEntry = null;
			trackingHandler = new TrackingHandler(this);
			controller = null;

			TrackingServices.RegisterTrackingHandler(trackingHandler);
		}

		/// <summary>
		/// Method to configure the session server.
		/// </summary>
		public static void ConfigureSession()
		{
			string configFilePath = getConfigurationFile();

			if (File.Exists(configFilePath))
			{
				RemotingConfiguration.Configure(configFilePath, false);
			}
			else
			{
				BinaryServerFormatterSinkProvider serverSink = new BinaryServerFormatterSinkProvider();
				serverSink.TypeFilterLevel = TypeFilterLevel.Full;

				Hashtable props = new Hashtable();
				props["portName"] = "EasyEXPERTSvcIPC";
				props["secure"] = true;
				IpcChannel ipcChannel = new IpcChannel(props, null, serverSink);
				ChannelServices.RegisterChannel(ipcChannel, false);
			}

			RemotingConfiguration.ApplicationName = "Session";

			RemotingConfiguration.RegisterWellKnownServiceType(typeof(SessionServer), "SessionServer", WellKnownObjectMode.Singleton);
		}

		private static string getConfigurationFile()
		{
			string path = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory + Path.DirectorySeparatorChar);
			return Path.Combine(path, configFile);
		}

		/// <summary>
		/// A member raised by the remoting mechanism to override the default
		/// lease parameter.
		/// </summary>
		/// <returns>A lease with an InitialLeaseTime of zero, so that the object never expires.</returns>
		public override Object InitializeLifetimeService()
		{
			ILease lease = (ILease)base.InitializeLifetimeService();
			if (lease.CurrentState == LeaseState.Initial)
			{
				lease.InitialLeaseTime = TimeSpan.Zero;
			}
			return lease;
		}

		/// <summary>
		/// A member to logon with a StaIdentity.
		/// </summary>
		/// <param name="identity">An identity.</param>
		/// <returns>A hash code identifying the distinct connection.</returns>
		public int Logon(StaIdentity identity)
		{
			return logon(new Certification(identity));
		}

		/// <summary>
		/// A member to login with a user name and a password.
		/// </summary>
		/// <param name="userName">A user name to provide for login.</param>
		/// <param name="password">A password to provide for login.</param>
		/// <returns>A hash code identifying the distinct connection.</returns>
		public int Logon(string userName, string password)
		{
			return logon(new Certification(userName, password));
		}

		private int logon(Certification certification)
		{
			int hashCode = 0;

			if (certification != null)
			{
				lock (trackingHandler)
				{
					if (this.certification == null)
					{
						certification.Logon();
						try
						{
							createConnection(certification);
							hashCode = certification.GetHashCode();
						}
						catch
						{
							certification.Logoff();
							throw;
						}
					}
					else
					{
						throw new TooManyLogonException();
					}
				}
			}
			else
			{
				throw new ArgumentNullException();
			}

			return hashCode;
		}

		/// <summary>
		/// A member to logoff a connection with a service provider.
		/// </summary>
		/// <param name="cookie">The hash code identifying the distinct connection.</param>
		public void Logoff(int cookie)
		{
			lock (trackingHandler)
			{
				if (certification != null)
				{
					if (cookie == certification.GetHashCode())
					{
						removeConnection();
					}
					else
					{
						throw new ArgumentException();
					}
				}
			}
		}

		/// <summary>
		/// A member to retrieve an object implementing the <seealso cref="Agilent.B1500.Session.IServiceEntry"/> interface.
		/// </summary>
		/// <param name="cookie">The hash code identifying the distinct connection.</param>
		/// <returns>An object implementing the <seealso cref="Agilent.B1500.Session.IServiceEntry"/> interface.</returns>
		public IServiceEntry GetServiceEntry(int cookie)
		{
			IServiceEntry service = null;

			lock (trackingHandler)
			{
				if (certification != null)
				{
					if (cookie == certification.GetHashCode())
					{
						service = serviceEntry;
					}
					else
					{
						throw new ArgumentException();
					}
				}
			}

			return service;
		}

		//
		// Private methods
		//
		private void createConnection(Certification certification)
		{
			if (certification != null)
			{
				lock (trackingHandler)
				{
					if (serviceEntry == null)
					{
						this.certification = certification;
						serviceEntry = new ServiceEntry();
						controller = new RemoteController(serviceEntry);
						controller.Start();
					}
					else
					{
						throw new TooManyLogonException();
					}
				}
			}
			else
			{
				throw new ArgumentNullException();
			}
		}

		private void removeConnection()
		{
			lock (trackingHandler)
			{
				if (serviceEntry != null)
				{
					try
					{
						IWorkspaceServiceProvider workspace = serviceEntry.WorkspaceServiceProvider;
						if (workspace != null)
						{
							workspace.WorkspaceManagement.CloseCurrentWorkspace();
						}

						IDialogboxServiceProvider dialogbox = serviceEntry.DialogboxServiceProvider;
						if (dialogbox != null)
						{
							dialogbox.ReleaseMessagebox();
						}
					}
					finally
					{
						certification.Logoff();
						certification = null;
						serviceEntry = null;

						controller.Stop();
						controller = null;

						loggedOff.Set();
					}
				}
			}
		}

		private void notifyDisconnection(Object obj)
		{
			if (obj is ServiceEntry)
			{
				lock (trackingHandler)
				{
					if (obj == serviceEntry)
					{
						try
						{
							removeConnection();
						}
						catch
						{
							// Ignored in this context
							// To handle the exception associated with a controlled disconnection
						}
					}
				}
			}
		}

		class TrackingHandler : ITrackingHandler
		{
			SessionServer session;

			public TrackingHandler(SessionServer session)
			{
				if (session != null)
				{
					this.session = session;
				}
				else
				{
					throw new ArgumentNullException();
				}
			}

			public void MarshaledObject(Object obj, ObjRef or)
			{
			}

			public void UnmarshaledObject(Object obj, ObjRef or)
			{
			}

			public void DisconnectedObject(Object obj)
			{
				session.notifyDisconnection(obj);
			}
		}
	}
}

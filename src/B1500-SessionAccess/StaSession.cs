using System;
using System.Collections;
using System.Security.Principal;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Serialization.Formatters;
using Agilent.B1500.Security;

namespace Agilent.B1500.Session
{
	public class StaSession
	{
    #region member variables

		private readonly string url;
		private IpcChannel channel;
		private SessionServer session;
		private IServiceEntry service;
		private ILease lease;
		private SessionSponsor sponsor;
		private int cookie;

    #endregion

    #region constructors

		public StaSession() : this("localhost", 1500) {}

		public StaSession(string server, int port)
		{
			// An empty server string is rejected the same as null, both with
			// ArgumentNullException.
			if (server != null && server.Length > 0)
			{
				//remoting url
				url = @"ipc://EasyEXPERTSvcIPC/SessionServer";

				//initialize member variables
				channel = null;
				session = null;
				service = null;
				lease = null;
				sponsor = null;
				cookie = 0;
			}
			else { throw new ArgumentNullException(); }
		}

    #endregion

    #region public properties

		public IServiceEntry ServiceEntry
		{
			get { return getServiceEntry(); }
		}
		
		private IServiceEntry getServiceEntry()
		{
			IServiceEntry retEntry = null;

			// Returns null rather than a proxy whose lease has lapsed.
			if (this.IsConnected == true)
			{
				retEntry = service;
			}

			return retEntry;
		}

		public bool IsConnected
		{
			get { return getConnectionStatus(); }
		}

		private bool getConnectionStatus()
		{
			bool retStatus = false;

			if (session != null && service != null)
			{
				// Reading the lease state of a dead remote object can throw; any failure counts as
				// disconnected.
				try
				{
					LeaseState retState = lease.CurrentState;
					if (retState == LeaseState.Active || retState == LeaseState.Renewing)
					{
						retStatus = true;
					}
				}
				catch
				{
				}
			}

			return retStatus;
		}
		
    #endregion

    #region public methods

		//logon the session with the windows identity
		public void Logon()
		{	
			//start the remoting session
			this.connectSession();
			
			try
			{
				//get the session cookie
				this.cookie = this.session.Logon(new StaIdentity(WindowsIdentity.GetCurrent()));
			}
			catch
			{
				//disconnect the session to clear the remoting session
				this.disconnectSession();
				throw;
			}

			//start the session service
			this.connectService();
		}

		//logon the session with the specified credential
		public void Logon(string userName, string password)
		{
			//start the remoting session
			this.connectSession();
			
			try
			{
				//get the session cookie
				this.cookie = this.session.Logon(userName, password);
			}
			catch
			{
				//disconnect the session to clear the remoting session
				this.disconnectSession();
				throw;
			}

			//start the session service
			this.connectService();
		}

		//logoff the session
		public void Logoff()
		{
			//disconnect the session service
			this.disconnectService();

			// Errors are ignored so the local channel is always torn down, even if the server is
			// unreachable.
			try
			{
				//clear the session
				this.session.Logoff(this.cookie);
				//clear the session cookie
				this.cookie = 0;
			}
			catch {	}

			//disconnect the remoting session
			this.disconnectSession();
		}

		//remoting session start
		private void connectSession()
		{
			if (session == null)
			{
				//create the remoting sink
				BinaryServerFormatterSinkProvider sinkProvider = new BinaryServerFormatterSinkProvider();
				// This client channel also receives calls from the server, such as Renewal on the
				// sponsor; Full filtering lets object references pass.
				sinkProvider.TypeFilterLevel = TypeFilterLevel.Full;

				//create the remoting channel
				IDictionary properties = new Hashtable();
				// A fresh GUID pipe name keeps several client instances in one machine from
				// colliding.
				properties["portName"] = Guid.NewGuid().ToString();
				properties["secure"] = true;
				channel = new IpcChannel(properties, null, sinkProvider);

				//register the remoting channel
				ChannelServices.RegisterChannel(channel, false);

				//start the remoting session
				session = (SessionServer)Activator.GetObject(typeof(SessionServer), url);
			}
		}

		//remoting session stop
		private void disconnectSession()
		{
			session = null;

			if (channel != null)
			{
				try
				{
					ChannelServices.UnregisterChannel(channel);
				}
				catch (RemotingException) {}
				channel = null;
			}
		}

		//remoting service start
		private void connectService()
		{
			if (service == null)
			{
				//start the session service
				IServiceEntry serviceEntry = this.session.GetServiceEntry(this.cookie);

				//get the service session lease
				ILease serviceLease = (ILease)RemotingServices.GetLifetimeService((MarshalByRefObject)serviceEntry);
				
				//create the lease sponsor
				SessionSponsor sessionSponsor = new SessionSponsor();

				//register the lease sponsor
				serviceLease.Register(sessionSponsor);

				//save the session service
				this.service = serviceEntry;

				//save the service session lease
				this.lease = serviceLease;

				//save the lease sponsor
				this.sponsor = sessionSponsor;
			}
		}

		//remoting service stop
		private void disconnectService()
		{
			if (service != null)
			{
				// The remote lease may already be gone; the local references are cleared
				// regardless.
				try
				{
					//unregister the lease sponsor
					lease.Unregister(sponsor);
				}
				catch {}

				//clear the session service
				this.service = null;

				//clear the service session lease
				this.lease = null;

				//clear the lease sponsor
				this.sponsor = null;
			}
		}

    #endregion

    #region private classes

		//lease sponsor class
		private class SessionSponsor : MarshalByRefObject, ISponsor
		{
			private const int renewalTime = 60;	//sponsor renewal (60sec)
			
			//constructor
			public SessionSponsor() {}

			//sponsor renewal interface
			public TimeSpan Renewal(ILease lease)
			{
				// Each time the lease runs out, it is extended by another 60 seconds.
				return TimeSpan.FromSeconds(renewalTime);
			}

			//override the lease initial time (no expiry)
			public override object InitializeLifetimeService()
			{
				ILease lease = (ILease)base.InitializeLifetimeService();
				if (lease.CurrentState == LeaseState.Initial)
				{
					// Zero means this sponsor never expires, so the server can keep calling it;
					// this can only be set while the lease is Initial.
					lease.InitialLeaseTime = TimeSpan.Zero;
				}
				return lease;
			}
		}

    #endregion
	}
}

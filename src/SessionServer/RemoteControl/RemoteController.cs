using System.Runtime.Remoting;

using Agilent.B1500.Session;

namespace Agilent.B1500.RemoteControl
{
	/// <summary>
	/// Controls the remote access to the services of a session.
	/// </summary>
	public class RemoteController
	{
		ServiceEntry serviceEntry;

		/// <summary>
		/// The constructor of the RemoteController class.
		/// </summary>
		/// <param name="serviceEntry">The service entry of the session.</param>
		public RemoteController(ServiceEntry serviceEntry)
		{
			this.serviceEntry = serviceEntry;
		}

		/// <summary>
		/// Publishes the service entry.
		/// </summary>
		public void Start()
		{
			// Marshal without a URI publishes the entry under a generated one; Stop must be given
			// this same object to withdraw it.
			RemotingServices.Marshal(serviceEntry);
		}

		/// <summary>
		/// Withdraws the service entry, so that its clients' proxies answer no more.
		/// </summary>
		public void Stop()
		{
			// Calls through proxies of the withdrawn entry then throw RemotingException, as the
			// StaSession tests expect.
			RemotingServices.Disconnect(serviceEntry);
		}
	}
}

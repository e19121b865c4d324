using System;
using System.DirectoryServices.AccountManagement;
using System.Security.Principal;
using System.Threading;

namespace Agilent.B1500.Security
{
	/// <summary>
	/// The certification of the user of a session: checked at logon, released at logoff.
	/// </summary>
	public class Certification
	{
		StaIdentity identity;
		string userName;
		string password;
		PrincipalContext context;

		/// <summary>
		/// The constructor of a certification of an identity.
		/// </summary>
		/// <param name="identity">An identity.</param>
		public Certification(StaIdentity identity)
		{
			this.identity = identity;
		}

		/// <summary>
		/// The constructor of a certification of a local account.
		/// </summary>
		/// <param name="userName">The user name of the account.</param>
		/// <param name="password">The password of the account.</param>
		public Certification(string userName, string password)
		{
			this.userName = userName;
			this.password = password;
		}

		/// <summary>
		/// Checks the identity against the caller that the channel authenticated, or the account; throws <seealso cref="UnauthorizedAccessException"/> when refused.
		/// </summary>
		public void Logon()
		{
			// Which constructor was used decides the branch; a logon by identity never opens a
			// context.
			if (identity != null)
			{
				IIdentity caller = Thread.CurrentPrincipal.Identity;
				// A matching name alone is not enough: the channel must also have authenticated
				// the caller, so an identity the client builds from any name is refused.
				if (!caller.IsAuthenticated || identity.Name != caller.Name)
				{
					throw new UnauthorizedAccessException("The identity is not the caller's, as the channel authenticated it.");
				}
			}
			else
			{
				PrincipalContext machine = new PrincipalContext(ContextType.Machine);
				if (!machine.ValidateCredentials(userName, password))
				{
					// Disposed here because context stays unset, so Logoff could not release it.
					machine.Dispose();
					throw new UnauthorizedAccessException("The user name or the password is wrong.");
				}
				// Held open until Logoff disposes it.
				context = machine;
			}
		}

		/// <summary>
		/// Releases the account's context.
		/// </summary>
		public void Logoff()
		{
			// A second call, or a call after a logon by identity, does nothing.
			if (context != null)
			{
				context.Dispose();
				context = null;
			}
		}
	}
}

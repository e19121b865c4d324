using System;
using System.Security.Principal;

namespace Agilent.B1500.Security
{
	/// <summary>
	/// The identity of a client's user, sent by value to the session server.
	/// </summary>
	[Serializable]
	public class StaIdentity
	{
		readonly string name;

		/// <summary>
		/// The constructor of the StaIdentity class.
		/// </summary>
		/// <param name="identity">The identity of the user, as Windows gives it.</param>
		public StaIdentity(IIdentity identity)
		{
			// Only the name is copied, so what is serialized carries no Windows token; a null
			// identity throws here.
			name = identity.Name;
		}

		/// <summary>
		/// The name of the user.
		/// </summary>
		public string Name
		{
			get { return name; }
		}
	}
}

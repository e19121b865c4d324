using System;
using System.Runtime.Serialization;

namespace Agilent.B1500.Session.ServiceInterface
{
	/// <summary>
	/// The exception thrown to a client that logs on while another session is open.
	/// </summary>
	[Serializable]
	public class TooManyLogonException : Exception
	{
		public TooManyLogonException() : base("Another session is already logged on.")
		{
		}

		/// <summary>
		/// Rebuilds the exception when remoting carries it across to the client.
		/// </summary>
		protected TooManyLogonException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}

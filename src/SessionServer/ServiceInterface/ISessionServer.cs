namespace Agilent.B1500.Session.ServiceInterface
{
	/// <summary>
	/// The interface implemented by the session server.
	/// </summary>
	public interface ISessionServer
	{
	}
}

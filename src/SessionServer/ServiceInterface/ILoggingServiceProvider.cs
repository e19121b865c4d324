namespace Agilent.B1500.Logging.ServiceInterface
{
	/// <summary>
	/// The logging service provider of the host.
	/// </summary>
	public interface ILoggingServiceProvider
	{
	}
}

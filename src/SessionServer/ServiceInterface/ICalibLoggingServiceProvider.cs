namespace Agilent.B1500.Logging.ServiceInterface
{
	/// <summary>
	/// The calibration logging service provider of the host.
	/// </summary>
	public interface ICalibLoggingServiceProvider
	{
	}
}

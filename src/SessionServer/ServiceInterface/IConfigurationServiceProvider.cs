namespace Agilent.B1500.Instrumentation.Configuration.ServiceInterface
{
	/// <summary>
	/// The instrument configuration service provider of the host.
	/// </summary>
	public interface IConfigurationServiceProvider
	{
	}
}

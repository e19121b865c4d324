namespace Agilent.B1500.Test.Bench.ServiceInterface
{
	/// <summary>
	/// The test bench service provider of the host.
	/// </summary>
	public interface ITestBenchServiceProvider
	{
	}
}

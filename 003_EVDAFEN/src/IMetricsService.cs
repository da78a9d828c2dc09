/*
 * Metrics provider contract; it requires nothing beyond IService's Initialize.
 */
namespace EVDAFEN
{
	public interface IMetricsService : IService
	{
	}
}

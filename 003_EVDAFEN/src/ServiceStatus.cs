/*
 * Service status values; Ready is reached once Initialize completes with true.
 */
namespace EVDAFEN
{
	public enum ServiceStatus
	{
		Pending,
		Ready,
		InitFailed,
		Unavailable
	}
}

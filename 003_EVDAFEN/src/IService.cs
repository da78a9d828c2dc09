using Quaravel;

namespace EVDAFEN
{
	/// <summary>
	/// A provider that Services starts; it becomes Ready when Initialize completes with true.
	/// </summary>
	public interface IService
	{
		Async<bool> Initialize();
	}
}

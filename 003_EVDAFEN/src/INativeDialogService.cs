/*
 * Native dialog provider contract; it requires nothing beyond IService's Initialize.
 */
namespace EVDAFEN
{
	public interface INativeDialogService : IService
	{
	}
}

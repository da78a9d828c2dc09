namespace Quaravel
{
	/// <summary>
	/// Where payments are reconciled and verified (RemotePaymentBackend).
	/// </summary>
	public interface IPaymentBackend
	{
	}
}

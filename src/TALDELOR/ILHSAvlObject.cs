/*
 * Contract for disposable objects that also expose a Reset method.
 */
namespace TALDELOR
{
	public interface ILHSAvlObject : System.IDisposable
	{
		void Reset();
	}
}

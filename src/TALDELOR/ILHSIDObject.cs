/*
 * Contract for objects that report an identifier as an unsigned integer.
 */
namespace TALDELOR
{
	public interface ILHSIDObject
	{
		uint GetID();
	}
}

/*
 * Contract for objects that build a full file name and serialize through CLHSSerializerBase.
 */
namespace TALDELOR
{
	public interface ILHSSerializable
	{
		string GetFullFileName(string name);
		bool _Serialize_DontCall_(CLHSSerializerBase ser);
	}
}

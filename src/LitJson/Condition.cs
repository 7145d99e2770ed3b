/*
 * Internal enum naming array, object, property and value contexts for LitJson.
 */
namespace LitJson
{
	enum Condition
	{
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}
}

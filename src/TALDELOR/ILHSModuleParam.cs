namespace TALDELOR
{
	/// <summary>
	/// Marks what a module's FirstRun/Run is handed; each module casts it to its own parameter class.
	/// </summary>
	public interface ILHSModuleParam
	{
	}
}

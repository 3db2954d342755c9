// Stand-in for the CLRSharp script interpreter (namespace CLRSharp), as HotScriptBridge calls it.
namespace CLRSharp
{
	/// <summary>
	/// A method of an ICLRType.
	/// </summary>
	public interface IMethod
	{
		/// <summary>
		/// Runs the method on _this (null for static methods) with the given arguments (null for
		/// none) and returns its result; a constructor returns the new object.
		/// </summary>
		object Invoke(ThreadContext context, object _this, object[] _params);
	}
}

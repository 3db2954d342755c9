// Stand-in for the CLRSharp script interpreter (namespace CLRSharp), as HotScriptBridge calls it.
namespace CLRSharp
{
	/// <summary>
	/// A type known to the environment: a type of a loaded script module or a host (system) type.
	/// </summary>
	public interface ICLRType
	{
		/// <summary>
		/// The method with this name and these parameter types; ".ctor" names a constructor. Null
		/// when there is none.
		/// </summary>
		IMethod GetMethod(string funcname, MethodParamList types);
	}
}

// Stand-in for the CLRSharp script interpreter (namespace CLRSharp), as HotScriptBridge calls it.
// The real one interprets the IL of a hot-update script assembly; this stand-in loads the assembly
// with System.Reflection and runs its methods directly.
namespace CLRSharp
{
	/// <summary>
	/// Where the environment sends its messages; HotScriptBridge passes one writing to Debug.
	/// </summary>
	public interface ICLRSharp_Logger
	{
		void Log(string str);
		void Log_Warning(string str);
		void Log_Error(string str);
	}
}

// Stand-in for the CLRSharp script interpreter (namespace CLRSharp), as HotScriptBridge calls it.
namespace CLRSharp
{
	/// <summary>
	/// Execution context that script methods run in. The interpreter keeps its call stack here;
	/// the stand-in runs methods directly and only keeps the environment.
	/// </summary>
	public class ThreadContext
	{
		public CLRSharp_Environment environment;

		public ThreadContext(CLRSharp_Environment env)
		{
			environment = env;
		}
	}
}

// Stand-in for the CLRSharp script interpreter (namespace CLRSharp), as HotScriptBridge calls it.
using System.Collections.Generic;

namespace CLRSharp
{
	/// <summary>
	/// Parameter types that pick one overload in ICLRType.GetMethod.
	/// </summary>
	public class MethodParamList : List<ICLRType>
	{
		private static readonly MethodParamList _empty = new MethodParamList();

		/// <summary>
		/// The shared empty list: a method without parameters.
		/// </summary>
		public static MethodParamList constEmpty()
		{
			return _empty;
		}

		public static MethodParamList Make(params ICLRType[] types)
		{
			MethodParamList list = new MethodParamList();
			list.AddRange(types);
			return list;
		}
	}
}

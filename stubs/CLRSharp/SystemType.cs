// Stand-in for the CLRSharp script interpreter (namespace CLRSharp): an ICLRType backed by a
// System.Type (script types are loaded by reflection, so both kinds are System.Types here).
using System;
using System.Reflection;

namespace CLRSharp
{
	public class SystemType : ICLRType
	{
		private const BindingFlags ALL = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

		public readonly Type type;

		public SystemType(Type type)
		{
			this.type = type;
		}

		public IMethod GetMethod(string funcname, MethodParamList types)
		{
			Type[] paramTypes = new Type[types.Count];
			for (int i = 0; i < types.Count; i++)
			{
				paramTypes[i] = ((SystemType)types[i]).type;
			}
			MethodBase method;
			if (funcname == ".ctor")
			{
				method = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, paramTypes, null);
			}
			else
			{
				method = type.GetMethod(funcname, ALL, null, paramTypes, null);
			}
			if (method == null)
			{
				return null;
			}
			return new SystemMethod(method);
		}

		public override string ToString()
		{
			return type.FullName;
		}
	}
}

// Stand-in for the CLRSharp script interpreter (namespace CLRSharp): an IMethod run through
// reflection.
using System.Reflection;

namespace CLRSharp
{
	public class SystemMethod : IMethod
	{
		public readonly MethodBase method;

		public SystemMethod(MethodBase method)
		{
			this.method = method;
		}

		/// <summary>
		/// Exceptions thrown by the script method come out as they are, not wrapped.
		/// </summary>
		public object Invoke(ThreadContext context, object _this, object[] _params)
		{
			object[] args = _params ?? new object[0];
			ConstructorInfo ctor = method as ConstructorInfo;
			if (ctor != null)
			{
				return ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			return method.Invoke(method.IsStatic ? null : _this, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		public override string ToString()
		{
			return method.DeclaringType.FullName + "." + method.Name;
		}
	}
}

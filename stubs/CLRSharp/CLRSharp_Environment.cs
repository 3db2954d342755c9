// Stand-in for the CLRSharp script interpreter (namespace CLRSharp), as HotScriptBridge calls it.
// The real one interprets the IL of a hot-update script assembly; this stand-in loads the assembly
// with System.Reflection (Assembly.Load of its bytes) and runs its methods directly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Mono.Cecil.Cil;

namespace CLRSharp
{
	/// <summary>
	/// Holds the loaded script modules and hands out their types.
	/// </summary>
	public class CLRSharp_Environment
	{
		public ICLRSharp_Logger logger;
		private List<Assembly> _modules = new List<Assembly>();

		public CLRSharp_Environment(ICLRSharp_Logger logger)
		{
			this.logger = logger;
		}

		/// <summary>
		/// Loads a script assembly from its dll bytes, with its debug symbols (pdb) when given. The
		/// symbol reader provider is what the interpreter reads the pdb with; reflection takes the
		/// symbol bytes itself.
		/// </summary>
		public void LoadModule(Stream dllStream, Stream pdbStream, ISymbolReaderProvider debugInfoLoader)
		{
			byte[] dll = readAll(dllStream);
			byte[] pdb = pdbStream != null ? readAll(pdbStream) : null;
			Assembly module = pdb != null ? Assembly.Load(dll, pdb) : Assembly.Load(dll);
			_modules.Add(module);
			logger.Log("CLRSharp: loaded module " + module.GetName().Name);
		}

		/// <summary>
		/// A type by full name ("Namespace.Type"): from the loaded modules first, else a host type.
		/// Null, with a warning, when it is not found.
		/// </summary>
		public ICLRType GetType(string fullname)
		{
			for (int i = 0; i < _modules.Count; i++)
			{
				Type t = _modules[i].GetType(fullname);
				if (t != null)
				{
					return new SystemType(t);
				}
			}
			Type host = Type.GetType(fullname);
			if (host == null)
			{
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					host = a.GetType(fullname);
					if (host != null)
					{
						break;
					}
				}
			}
			if (host == null)
			{
				logger.Log_Warning("CLRSharp: type not found: " + fullname);
				return null;
			}
			return new SystemType(host);
		}

		/// <summary>
		/// A host type, e.g. to name a parameter type.
		/// </summary>
		public ICLRType GetType(Type type)
		{
			return new SystemType(type);
		}

		private static byte[] readAll(Stream stream)
		{
			MemoryStream ms = stream as MemoryStream;
			if (ms != null)
			{
				return ms.ToArray();
			}
			ms = new MemoryStream();
			stream.CopyTo(ms);
			return ms.ToArray();
		}
	}
}

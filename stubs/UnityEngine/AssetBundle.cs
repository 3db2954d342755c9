// Stand-ins for UnityEngine.AssetBundle and AssetBundleRequest. Bundle files cannot be read here, so
// a bundle answers every load with a placeholder (as Resources does for a missing file): a prefab
// GameObject named after the asset, or a blank art object. An async load is done at once.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		Object main;

		public static AssetBundle CreateFromFile(string path)
		{
			AssetBundle b = new AssetBundle();
			b.name = Path.GetFileNameWithoutExtension(path);
			return b;
		}

		/// <summary>The bundle's main asset: a placeholder prefab named after the bundle.</summary>
		public Object mainAsset
		{
			get
			{
				if (main == null) main = Resources.Placeholder(name, typeof(GameObject));
				return main;
			}
		}

		public Object Load(string name) { return Load(name, typeof(Object)); }

		public Object Load(string name, Type type)
		{
			string key = name + "|" + type.FullName;
			Object o;
			if (loaded.TryGetValue(key, out o) && o != null) return o;
			o = Resources.Placeholder(name, type);
			loaded[key] = o;
			return o;
		}

		public AssetBundleRequest LoadAsync(string name, Type type) { return new AssetBundleRequest(Load(name, type)); }

		/// <summary>Everything of the type loaded from this bundle so far.</summary>
		public Object[] LoadAll(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (Object o in loaded.Values) if (o != null && type.IsInstanceOfType(o)) found.Add(o);
			return found.ToArray();
		}

		public Object[] LoadAll() { return LoadAll(typeof(Object)); }

		public void Unload(bool unloadAllLoadedObjects)
		{
			loaded.Clear();
			main = null;
		}
	}

	public class AssetBundleRequest : YieldInstruction
	{
		readonly Object loadedAsset;

		internal AssetBundleRequest(Object asset) { loadedAsset = asset; }

		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public Object asset { get { return loadedAsset; } }
	}
}

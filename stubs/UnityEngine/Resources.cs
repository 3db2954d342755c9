// Stand-ins for UnityEngine.Resources and TextAsset. Load reads <EngineHost.ResourcesRoot>/<path>.*:
// .bytes/.txt (and other text kinds) give a TextAsset, a kind with a registered import gives a
// TextAsset of the import's bytes, images give a blank Texture2D. A path with no file gives a
// placeholder: a prefab GameObject (not in the scene) named after the last path part, that prefab's
// component for a component type, or a blank instance of an art type (texture, clip, material...).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] data = new byte[0];

		public TextAsset() { }

		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? string.Empty); }

		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			data = bytes ?? new byte[0];
		}

		public byte[] bytes { get { return data; } }

		public string text
		{
			get
			{
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}

		public override string ToString() { return text; }
	}

	public class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textKinds = { ".bytes", ".txt", ".xml", ".json", ".csv", ".html", ".htm", ".yaml", ".fnt" };
		static readonly string[] imageKinds = { ".png", ".jpg", ".jpeg", ".tga", ".psd" };

		internal static void ClearCache() { cache.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			// Unity finds a resource whatever the case of its path.
			string key = path.ToLowerInvariant() + "|" + systemTypeInstance.FullName;
			Object o;
			if (cache.TryGetValue(key, out o) && o != null) return o;
			o = FromFile(path, systemTypeInstance);
			if ((object)o == null)
			{
				Type kind = systemTypeInstance;
				if (kind == typeof(Object))
				{
					foreach (KeyValuePair<string, Type> k in EngineHost.assetKinds)
					{
						if (path.StartsWith(k.Key, StringComparison.Ordinal)) kind = k.Value;
					}
				}
				o = Placeholder(path, kind);
			}
			if ((object)o != null) cache[key] = o;
			return o;
		}

		static string LastPart(string path)
		{
			int i = path.LastIndexOf('/');
			return i < 0 ? path : path.Substring(i + 1);
		}

		static Object FromFile(string path, Type type)
		{
			string full = Path.Combine(EngineHost.ResourcesRoot, path);
			string dir = Path.GetDirectoryName(full);
			string stem = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir, stem + ".*"))
			{
				if (Path.GetFileNameWithoutExtension(file) != stem) continue;
				string ext = Path.GetExtension(file).ToLowerInvariant();
				Object o = null;
				Func<string, byte[]> import;
				if (EngineHost.imports.TryGetValue(ext, out import)) o = new TextAsset(stem, import(file));
				else if (Array.IndexOf(textKinds, ext) >= 0) o = new TextAsset(stem, File.ReadAllBytes(file));
				else if (Array.IndexOf(imageKinds, ext) >= 0) o = (Object)Serialization.Blank(typeof(Texture2D));
				if ((object)o == null || !type.IsInstanceOfType(o)) continue;
				o.name = stem;
				o.m_asset = true;
				return o;
			}
			return null;
		}

		internal static Object Placeholder(string path, Type type)
		{
			string name = LastPart(path);
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject prefab = NewPrefab(name);
				Action<GameObject> build;
				if (EngineHost.prefabBuilders.TryGetValue(path, out build))
				{
					build(prefab);
					// What the builder left unset is missing prefab data, as for any placeholder.
					foreach (Component c in prefab.GetComponentsInChildren<Component>(true)) EngineHost.FillPlaceholders(c, 0);
				}
				if (type == typeof(Object) || type == typeof(GameObject)) return prefab;
				if (type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
				return prefab.GetOrAddComponent(type, 0);
			}
			if (type == typeof(TextAsset) || type.IsAbstract) return null;
			Object blank = type == typeof(AnimationClip) ? AnimationClip.Blank(name) : (Object)Serialization.Blank(type);
			blank.name = name;
			blank.m_asset = true;
			return blank;
		}

		/// <summary>A placeholder prefab: a GameObject that is not part of the scene.</summary>
		internal static GameObject NewPrefab(string name)
		{
			GameObject prefab = new GameObject(name);
			prefab.m_asset = true;
			prefab.m_placeholder = true;
			return prefab;
		}

		public static void UnloadUnusedAssets() { }

		/// <summary>Every object of the type, in the scene or not (assets loaded so far included).</summary>
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject r in EngineHost.roots.ToArray()) Object.Gather(r, type, found, true);
			foreach (Object o in cache.Values) if (o != null && type.IsInstanceOfType(o) && !found.Contains(o)) found.Add(o);
			return Object.ToTypedArray(found, type);
		}
	}
}

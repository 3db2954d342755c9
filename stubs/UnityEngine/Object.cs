// Stand-in for UnityEngine.Object: names, null-ness of destroyed objects, Instantiate (deep copy of
// a GameObject tree with references inside the tree pointing at the copies), Destroy and friends.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		int instanceId = ++nextId;
		string m_name = string.Empty;
		internal bool m_destroyed;
		internal bool m_asset; // a loaded asset or prefab root: never in the scene, never destroyed

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public int GetInstanceID() { return instanceId; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && m_destroyed); }

		public override int GetHashCode() { return instanceId; }

		static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		internal static bool IsAsset(Object o)
		{
			GameObject go = o as GameObject;
			if (go == null && o is Component) go = ((Component)o).m_go;
			if (go != null) return go.transform.root.m_go.m_asset;
			return o.m_asset;
		}

		// ---- Instantiate ----
		public static Object Instantiate(Object original)
		{
			return Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, true, position, rotation);
		}

		static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp != null) go = comp.m_go;
			if (go == null)
			{
				// A non-GameObject object is copied shallowly here, so lists and class-typed
				// fields stay shared with the original; Unity copies serialized data into the new
				// object.
				Object copy = (Object)original.MemberwiseClone();
				copy.m_asset = false;
				copy.instanceId = ++nextId;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(go, null, map);
			foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
			{
				if (kv.Key is Component && !(kv.Key is Transform)) Serialization.CopyFields(kv.Key, kv.Value, map, 0);
			}
			root.name = go.name + "(Clone)";
			root.transform.localPosition = placed ? position : go.transform.position;
			root.transform.localRotation = placed ? rotation : go.transform.rotation;
			root.transform.localScale = go.transform.localScale;
			if (root.activeInHierarchy) EngineHost.SetActiveTree(root, true);
			return comp != null ? (Object)map[comp] : root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(src.name);
			g.m_activeSelf = src.m_activeSelf;
			g.m_placeholder = src.m_placeholder || EngineHost.building;
			g.layer = src.layer;
			g.tag = src.tag;
			map[src] = g;
			Transform st = src.transform, dt = g.transform;
			map[st] = dt;
			dt.m_localPosition = st.m_localPosition;
			dt.m_localRotation = st.m_localRotation;
			dt.m_localScale = st.m_localScale;
			if (parent != null) dt.AttachRaw(parent);
			foreach (Component c in src.m_components)
			{
				if (c is Transform) continue;
				Component n = g.AddComponentRaw(c.GetType());
				if (c is Behaviour) ((Behaviour)n).m_enabled = ((Behaviour)c).m_enabled;
				map[c] = n;
			}
			foreach (Transform child in st.m_children) CloneTree(child.m_go, dt, map);
			return g;
		}

		// ---- Destroy ----
		public static void Destroy(Object obj) { EngineHost.QueueDestroy(obj, 0f); }

		public static void Destroy(Object obj, float t) { EngineHost.QueueDestroy(obj, t); }

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			if (IsAsset(obj)) { Debug.LogError("Destroying assets is not permitted: " + obj.name); return; }
			EngineHost.DestroyNow(obj);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj)) return;
			if (allowDestroyingAssets) { obj.m_asset = false; EngineHost.DestroyNow(obj); }
			else DestroyImmediate(obj);
		}

		/// <summary>Keeps the object's root through scene loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).m_go;
			// For an object that is not a root, this marks its root; Unity applies
			// DontDestroyOnLoad only to root objects and warns otherwise.
			if (go != null) go.transform.root.m_go.m_keep = true;
		}

		// ---- finding ----
		/// <summary>Components (or GameObjects) of the type on active scene objects.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject r in EngineHost.RootObjects()) Gather(r, type, found, false);
			return ToTypedArray(found, type);
		}

		internal static Object[] ToTypedArray(List<Object> found, Type type)
		{
			Array result = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}

		internal static void Gather(GameObject go, Type type, List<Object> found, bool inactive)
		{
			if (go.m_destroyed || (!inactive && !go.activeInHierarchy)) return;
			if (type.IsInstanceOfType(go)) found.Add(go);
			foreach (Component c in go.m_components) if (type.IsInstanceOfType(c)) found.Add(c);
			foreach (Transform t in go.transform.m_children) Gather(t.m_go, type, found, inactive);
		}
	}

	/// <summary>Unity's serialization rules, used by Instantiate (copy) and the placeholder fill.</summary>
	internal static class Serialization
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<string, List<FieldInfo>> cache = new Dictionary<string, List<FieldInfo>>();

		static bool IsCore(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
				|| t == typeof(Transform) || t == typeof(GameObject) || t == typeof(object);
		}

		static bool IsEngine(Type t) { return t.Namespace == "UnityEngine"; }

		/// <summary>
		/// Public or [SerializeField] instance fields (not readonly, not [NonSerialized]); for a copy, the
		/// engine's own types keep all their fields, since Unity keeps the state of its built-in parts.
		/// </summary>
		internal static List<FieldInfo> SerializedFields(Type type, bool forCopy)
		{
			string key = type.AssemblyQualifiedName + forCopy;
			List<FieldInfo> list;
			if (cache.TryGetValue(key, out list)) return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && !IsCore(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (f.IsLiteral) continue;
					if (forCopy && IsEngine(t)) { list.Add(f); continue; }
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) list.Add(f);
				}
			}
			cache[key] = list;
			return list;
		}

		static bool CanCopy(Type t)
		{
			// Every value type passes here, even a struct without [Serializable], which Unity's
			// serializer would skip.
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// Nested collections such as jagged arrays or arrays of lists pass here and are
			// copied; Unity's serializer skips them.
			if (t.IsArray) return t.GetArrayRank() == 1 && CanCopy(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return CanCopy(t.GetGenericArguments()[0]);
			if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.IsGenericType) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) || IsEngine(t);
		}

		internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType(), true))
			{
				if (!CanCopy(f.FieldType)) continue;
				f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			Array a = v as Array;
			if (a != null)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return n;
			}
			if (v is IList && t.IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(CopyValue(e, map, depth));
				return n;
			}
			// Nested serializable objects deeper than eight levels become null in the copy;
			// Unity's serializer stops at ten levels.
			if (depth >= 8) return null;
			object copy;
			try { copy = Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { copy = RuntimeHelpers.GetUninitializedObject(t); }
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}

		/// <summary>A blank instance of an art type (texture, clip, material...).</summary>
		internal static object Blank(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}
	}
}

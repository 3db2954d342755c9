// Stand-in for UnityEngine.GameObject: active state, layer and tag, its components, messages sent
// by reflection, and GameObject.Find. On a placeholder (missing scene/prefab data) GetComponent<T>()
// of a missing component adds it, and GetComponentInChildren<T>() adds it to the first placeholder of a tree with none.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_placeholder;
		internal bool m_keep;
		readonly Transform m_transform;

		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			m_placeholder = EngineHost.building;
			m_transform = (Transform)AddComponentRaw(typeof(Transform));
			EngineHost.roots.Add(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }

		// ---- active state ----
		public bool activeSelf { get { return m_activeSelf; } }

		/// <summary>Active along the whole parent chain (ignoring whether it is a prefab).</summary>
		internal bool ActiveChain
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.m_parent) if (!t.m_go.m_activeSelf) return false;
				return true;
			}
		}

		public bool activeInHierarchy { get { return !m_destroyed && ActiveChain && !m_transform.root.m_go.m_asset; } }

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value || m_destroyed) return;
			bool before = activeInHierarchy;
			m_activeSelf = value;
			if (activeInHierarchy != before) EngineHost.SetActiveTree(this, !before);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		// ---- components ----
		internal Component AddComponentRaw(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_go = this;
			m_components.Add(c);
			if (c is MonoBehaviour) EngineHost.Register((MonoBehaviour)c);
			return c;
		}

		internal Component AddComponentInternal(Type type, bool fill, int depth)
		{
			// Only the first type named by each RequireComponent is added here; Unity also adds
			// the second and third types the attribute can name.
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (FindComponent(r.m_Type0) == null) AddComponentInternal(r.m_Type0, fill, depth);
			}
			Component c = AddComponentRaw(type);
			if (fill) EngineHost.FillPlaceholders(c, depth);
			else if (EngineHost.building) EngineHost.NoteBuildAdded(c);
			if (c is Behaviour) EngineHost.Refresh((Behaviour)c);
			return c;
		}

		internal Component GetOrAddComponent(Type type, int depth)
		{
			Component c = FindComponent(type);
			return c != null ? c : AddComponentInternal(type, true, depth);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType) { return AddComponentInternal(componentType, false, 0); }

		internal Component FindComponent(Type type)
		{
			foreach (Component c in m_components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		static bool CanAutoAdd(Type t)
		{
			return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Component)
				&& t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform);
		}

		public Component GetComponent(Type type)
		{
			Component c = FindComponent(type);
			// Unity returns null for a missing component. Here an object made while building (a
			// placeholder) instead gets a concrete, non-core type added and filled, unless the
			// object is destroyed.
			if (c == null && m_placeholder && !m_destroyed && CanAutoAdd(type)) c = AddComponentInternal(type, true, 0);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		/// <summary>By class name (no auto-add).</summary>
		public Component GetComponent(string type)
		{
			foreach (Component c in m_components) if (c.GetType().Name == type || c.GetType().FullName == type) return c;
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (Component c in m_components) if (type.IsInstanceOfType(c)) found.Add(c);
			return found.ToArray();
		}

		public T[] GetComponents<T>() { return Convert<T>(GetComponents(typeof(T))); }

		/// <summary>When the tree has none, the first active placeholder in it (a model from a bundle)
		/// gets the component, as GetComponent does.</summary>
		public Component GetComponentInChildren(Type type)
		{
			Component[] all = GetComponentsInChildren(type, false);
			if (all.Length > 0) return all[0];
			GameObject holder = FirstPlaceholder(this);
			return holder != null && CanAutoAdd(type) ? holder.GetComponent(type) : null;
		}

		static GameObject FirstPlaceholder(GameObject go)
		{
			if (!go.activeInHierarchy || go.m_destroyed) return null;
			if (go.m_placeholder) return go;
			foreach (Transform child in go.transform)
			{
				GameObject found = FirstPlaceholder(child.gameObject);
				if (found != null) return found;
			}
			return null;
		}

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			CollectChildren(this, type, includeInactive, found);
			return found.ToArray();
		}

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Convert<T>(GetComponentsInChildren(typeof(T), includeInactive)); }

		static void CollectChildren(GameObject go, Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !go.ActiveChain) return;
			foreach (Component c in go.m_components) if (type.IsInstanceOfType(c)) found.Add(c);
			foreach (Transform t in go.m_transform.m_children) CollectChildren(t.m_go, type, includeInactive, found);
		}

		public Component GetComponentInParent(Type type)
		{
			Component[] all = GetComponentsInParent(type, false);
			return all.Length > 0 ? all[0] : null;
		}

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public Component[] GetComponentsInParent(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				if (!includeInactive && !t.m_go.ActiveChain) continue;
				foreach (Component c in t.m_go.m_components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}

		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

		public T[] GetComponentsInParent<T>(bool includeInactive) { return Convert<T>(GetComponentsInParent(typeof(T), includeInactive)); }

		static T[] Convert<T>(Component[] list)
		{
			T[] result = new T[list.Length];
			for (int i = 0; i < list.Length; i++) result[i] = (T)(object)list[i];
			return result;
		}

		// Unity's shortcut properties: the component of that kind, if any.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		// ---- messages ----
		public void SendMessage(string methodName) { Send(methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Send(methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Send(methodName, null, false, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Send(methodName, value, true, options); }

		public void BroadcastMessage(string methodName) { Broadcast(methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { Broadcast(methodName, parameter, true, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Broadcast(methodName, null, false, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Broadcast(methodName, parameter, true, options); }

		public void SendMessageUpwards(string methodName) { Upwards(methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { Upwards(methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { Upwards(methodName, null, false, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { Upwards(methodName, value, true, options); }

		/// <summary>Calls the method on every MonoBehaviour of this (active) object; true if one had it.</summary>
		bool Deliver(string methodName, object value, bool hasArg)
		{
			if (!activeInHierarchy) return false;
			bool found = false;
			foreach (Component c in m_components.ToArray())
			{
				if (c is MonoBehaviour && !c.m_destroyed && EngineHost.InvokeMethod(c, methodName, value, hasArg)) found = true;
			}
			return found;
		}

		static void NoReceiver(string methodName, SendMessageOptions options, bool found)
		{
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		void Send(string methodName, object value, bool hasArg, SendMessageOptions options)
		{
			NoReceiver(methodName, options, Deliver(methodName, value, hasArg));
		}

		void Broadcast(string methodName, object value, bool hasArg, SendMessageOptions options)
		{
			List<GameObject> all = new List<GameObject>();
			Walk(this, all);
			bool found = false;
			foreach (GameObject g in all) if (g.Deliver(methodName, value, hasArg)) found = true;
			NoReceiver(methodName, options, found);
		}

		static void Walk(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform t in go.m_transform.m_children) Walk(t.m_go, all);
		}

		void Upwards(string methodName, object value, bool hasArg, SendMessageOptions options)
		{
			bool found = false;
			for (Transform t = m_transform; t != null; t = t.m_parent) if (t.m_go.Deliver(methodName, value, hasArg)) found = true;
			NoReceiver(methodName, options, found);
		}

		// ---- finding ----
		/// <summary>An active object by name, or by path ("a/b", "/root/child").</summary>
		public static GameObject Find(string name)
		{
			bool fromRoot = name.StartsWith("/");
			string path = fromRoot ? name.Substring(1) : name;
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			string rest = slash < 0 ? null : path.Substring(slash + 1);
			List<GameObject> all = new List<GameObject>();
			foreach (GameObject r in EngineHost.RootObjects())
			{
				if (fromRoot) all.Add(r);
				else Walk(r, all);
			}
			foreach (GameObject g in all)
			{
				if (g.name != first || !g.activeInHierarchy) continue;
				Transform t = rest == null ? g.m_transform : g.m_transform.FindPath(rest, false);
				if (t != null && t.m_go.activeInHierarchy) return t.m_go;
			}
			return null;
		}
	}
}

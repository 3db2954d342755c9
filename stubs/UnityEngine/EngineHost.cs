// Stand-in for the Unity player loop: the host (player, tests) drives frames, registers scenes and
// file imports, and sets the run's folders and SDK account. Also the engine's own bookkeeping:
// live roots, behaviours, coroutines, invokes, the destroy queue, pending scene loads and the
// placeholder rules for missing scene and prefab data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		// ---- settings ----
		static string resourcesRoot;
		static string persistentDataPath;

		/// <summary>Folder Resources.Load reads; default: Assets/Resources found walking up.</summary>
		public static string ResourcesRoot
		{
			get
			{
				if (resourcesRoot == null) resourcesRoot = FindResourcesRoot();
				return resourcesRoot;
			}
			set { resourcesRoot = value; Resources.ClearCache(); }
		}

		/// <summary>Application.persistentDataPath; created on first use.</summary>
		public static string PersistentDataPath
		{
			get
			{
				if (persistentDataPath == null) persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
				Directory.CreateDirectory(persistentDataPath);
				return persistentDataPath;
			}
			set { persistentDataPath = value; }
		}

		/// <summary>The sign-in stand-in's account, "user;token".</summary>
		public static string SdkAccount = "player1;token1";

		/// <summary>Name of the object the Android SDK stand-ins answer to (UnitySendMessage target).</summary>
		public static string SdkCallbackObject = "TorteLioAndroidCallBack";

		static bool paid;

		/// <summary>Only a test may call this: makes the billing stand-in answer paid.</summary>
		public static void SetPaid(bool value) { paid = value; }
		public static bool IsPaid { get { return paid; } }

		/// <summary>Set by Application.Quit; the host stops running frames.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>Exceptions thrown by game callbacks during frames (they are also logged).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		static string FindResourcesRoot()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					string p = Path.Combine(d.FullName, "Assets", "Resources");
					if (Directory.Exists(p)) return p;
				}
			}
			return Path.Combine(Directory.GetCurrentDirectory(), "Assets", "Resources");
		}

		// ---- scenes and imports ----
		internal static readonly List<string> sceneNames = new List<string>();
		static readonly List<Action> sceneBuilders = new List<Action>();
		internal static readonly Dictionary<string, Func<string, byte[]>> imports = new Dictionary<string, Func<string, byte[]>>(StringComparer.OrdinalIgnoreCase);

		/// <summary>Adds a scene; registration order is the build index. Registering a name again replaces its builder.</summary>
		public static void RegisterScene(string name, Action build)
		{
			int i = sceneNames.IndexOf(name);
			if (i >= 0) sceneBuilders[i] = build;
			else { sceneNames.Add(name); sceneBuilders.Add(build); }
		}

		internal static readonly Dictionary<string, Action<GameObject>> prefabBuilders = new Dictionary<string, Action<GameObject>>();

		/// <summary>What the prefab at a Resources path holds beyond a placeholder (components the code takes
		/// by index, such as several AudioSources): the builder runs on the placeholder prefab when loaded.</summary>
		public static void RegisterPrefab(string path, Action<GameObject> build)
		{
			prefabBuilders[path] = build;
		}

		internal struct ClipKind
		{
			public float length;
			public AnimationEvent[] events;
		}

		internal static readonly Dictionary<string, ClipKind> clipKinds = new Dictionary<string, ClipKind>();

		/// <summary>What a blank clip of that name (a placeholder model's or bundle's) holds instead of being
		/// 0 s long without events: the length its scene data would give it and its events.</summary>
		public static void RegisterClip(string name, float length, params AnimationEvent[] events)
		{
			clipKinds[name] = new ClipKind { length = length, events = events };
		}

		internal static readonly Dictionary<Type, Action<Component>> componentBuilders = new Dictionary<Type, Action<Component>>();

		/// <summary>What every placeholder component of a type holds beyond its filled fields (the layout of the
		/// prefab it comes from, which each copy of it shares): the builder runs once the fields are filled.</summary>
		public static void RegisterComponent(Type type, Action<Component> build)
		{
			componentBuilders[type] = build;
		}

		internal static readonly HashSet<string> leftEmpty = new HashSet<string>();

		/// <summary>Fields of a component type that its scenes and prefabs leave empty (None): references the
		/// game sets at run time, which the placeholder fill must not invent (a card slot's hero).</summary>
		public static void LeaveEmpty(Type type, params string[] fields)
		{
			foreach (string f in fields) leftEmpty.Add(type.FullName + "." + f);
		}

		internal static readonly List<KeyValuePair<string, Type>> assetKinds = new List<KeyValuePair<string, Type>>();

		/// <summary>The kind of the assets under a Resources folder ("Sound/" holds AudioClips), for a
		/// Resources.Load(path) that names no type and finds no file.</summary>
		public static void RegisterAssetKind(string folder, Type type)
		{
			assetKinds.Add(new KeyValuePair<string, Type>(folder, type));
		}

		/// <summary>Resources.Load turns a file with this extension (".json") into a TextAsset's bytes.</summary>
		public static void RegisterImport(string extension, Func<string, byte[]> import)
		{
			if (!extension.StartsWith(".")) extension = "." + extension;
			imports[extension] = import;
		}

		internal static int pendingLevel = -1;
		internal static int loadedLevel = -1;
		internal static bool building;
		static readonly List<Component> buildAdded = new List<Component>();

		// ---- objects ----
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<KeyValuePair<Object, float>> delayedDestroy = new List<KeyValuePair<Object, float>>();
		static readonly List<Action> nextFrame = new List<Action>();
		static bool anyDestroyed;

		internal class InvokeEntry
		{
			public MonoBehaviour target;
			public string method;
			public float time;
			public float repeat = -1f;
		}

		/// <summary>The live root GameObjects (scene objects, not prefabs), in creation order.</summary>
		public static GameObject[] RootObjects()
		{
			return roots.FindAll(r => r != null && !r.m_asset).ToArray();
		}

		/// <summary>Runs something at the start of the next frame (SDK answers).</summary>
		internal static void QueueNextFrame(Action a) { nextFrame.Add(a); }

		// ---- the frame ----
		/// <summary>Runs one whole frame of deltaTime (unscaled) seconds.</summary>
		public static void RunFrame(float deltaTime)
		{
			Time.Advance(deltaTime);

			if (nextFrame.Count > 0)
			{
				Action[] acts = nextFrame.ToArray();
				nextFrame.Clear();
				foreach (Action a in acts) Guard(a);
			}

			RunStarts();

			// fixed steps up to the game time, at most 20 per frame (as Unity caps a long frame)
			for (int step = 0; Time.fixedTime + Time.fixedDeltaTime <= Time.time; step++)
			{
				if (step == 20) { Time.fixedTime = Time.time; break; }
				Time.fixedTime += Time.fixedDeltaTime;
				foreach (MonoBehaviour b in behaviours.ToArray()) if (b.m_isEnabled && b.m_started) Call(b, "FixedUpdate");
			}

			foreach (MonoBehaviour b in behaviours.ToArray()) if (b.m_isEnabled && b.m_started) Call(b, "Update");

			RunInvokes();
			RunCoroutines(false);
			Guard(Animation.SendEvents);

			foreach (MonoBehaviour b in behaviours.ToArray()) if (b.m_isEnabled && b.m_started) Call(b, "LateUpdate");

			RunCoroutines(true);
			RunDestroys();
			if (pendingLevel >= 0) LoadPendingLevel();
		}

		static void RunStarts()
		{
			if (pendingStart.Count == 0) return;
			MonoBehaviour[] list = pendingStart.ToArray();
			pendingStart.Clear();
			foreach (MonoBehaviour b in list)
			{
				if (b.m_started || b.m_destroyed) continue;
				if (!b.m_isEnabled) continue; // enabled again later: queued by OnEnable then
				b.m_started = true;
				Call(b, "Start");
			}
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (!invokes.Contains(e)) continue;
				if (e.target == null) { invokes.Remove(e); continue; }
				if (Time.time < e.time) continue;
				if (e.repeat < 0f) invokes.Remove(e);
				else e.time += e.repeat > 0f ? e.repeat : Time.deltaTime;
				InvokeMethod(e.target, e.method, null, false);
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.Ready(endOfFrame)) c.Step();
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void RunDestroys()
		{
			for (int i = delayedDestroy.Count - 1; i >= 0; i--)
			{
				if (delayedDestroy[i].Value <= Time.time)
				{
					destroyQueue.Add(delayedDestroy[i].Key);
					delayedDestroy.RemoveAt(i);
				}
			}
			while (destroyQueue.Count > 0)
			{
				Object[] list = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			if (anyDestroyed)
			{
				anyDestroyed = false;
				behaviours.RemoveAll(b => b.m_destroyed);
				roots.RemoveAll(r => r.m_destroyed);
				invokes.RemoveAll(e => e.target.m_destroyed);
			}
		}

		internal static void RequestLevel(int index)
		{
			if (index < 0 || index >= sceneNames.Count)
			{
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the scene list");
				return;
			}
			pendingLevel = index;
		}

		static void LoadPendingLevel()
		{
			int index = pendingLevel;
			pendingLevel = -1;
			foreach (GameObject r in roots.ToArray())
			{
				if (!r.m_destroyed && !r.m_keep && !r.m_asset) DestroyNow(r);
			}
			RunDestroys();
			loadedLevel = index;
			building = true;
			try
			{
				Guard(sceneBuilders[index]);
				// Fields the builder left unset get placeholder children.
				for (int i = 0; i < buildAdded.Count; i++)
				{
					if (!buildAdded[i].m_destroyed) Guard(() => FillPlaceholders(buildAdded[i], 0));
				}
			}
			finally
			{
				buildAdded.Clear();
				building = false;
			}
			// Awake and OnEnable once the scene is complete, as when Unity loads a scene.
			foreach (GameObject r in roots.ToArray())
			{
				if (!r.m_destroyed && r.activeInHierarchy) SetActiveTree(r, true);
			}
		}

		/// <summary>Destroys everything, clears every queue and sets time back to 0. The host's registrations
		/// (scenes, prefabs, imports, asset kinds, fields left empty) are forgotten too: the host registers again.</summary>
		public static void Reset()
		{
			building = false;
			sceneNames.Clear();
			sceneBuilders.Clear();
			imports.Clear();
			prefabBuilders.Clear();
			leftEmpty.Clear();
			componentBuilders.Clear();
			assetKinds.Clear();
			clipKinds.Clear();
			Animation.ClearPlaying();
			foreach (GameObject r in roots.ToArray()) if (!r.m_destroyed) Guard(() => DestroyNow(r));
			roots.Clear();
			behaviours.Clear();
			pendingStart.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			delayedDestroy.Clear();
			nextFrame.Clear();
			buildAdded.Clear();
			Exceptions.Clear();
			pendingLevel = -1;
			loadedLevel = -1;
			paid = false;
			QuitRequested = false;
			anyDestroyed = false;
			Time.ResetClock();
			Resources.ClearCache();
			PlayerPrefs.Unload();
		}

		// ---- callbacks ----
		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>A method of that name on the type or a base type, any visibility; prefers argCount parameters.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			MethodInfo other = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(AnyInstance))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == argCount) { found = m; break; }
					if (n <= 1 && other == null) other = m;
				}
				if (found != null) break;
			}
			if (found == null) found = other;
			methodCache[key] = found;
			return found;
		}

		internal static void Call(MonoBehaviour b, string name)
		{
			MethodInfo m = FindMethod(b.GetType(), name, 0);
			if (m == null || m.GetParameters().Length != 0) return;
			Guard(() =>
			{
				IEnumerator routine = m.Invoke(b, null) as IEnumerator; // e.g. IEnumerator Start()
				if (routine != null) b.StartCoroutine(routine);
			});
		}

		/// <summary>Calls a method by name with 0 or 1 argument; false when the object has no such method.</summary>
		internal static bool InvokeMethod(Component target, string name, object arg, bool hasArg)
		{
			MethodInfo m = FindMethod(target.GetType(), name, hasArg ? 1 : 0);
			if (m == null) return false;
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { hasArg ? arg : null };
			Guard(() => m.Invoke(target, args));
			return true;
		}

		/// <summary>Runs game code; an exception is logged and kept, as Unity logs and goes on.</summary>
		internal static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Report(e); }
		}

		internal static void Report(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Exceptions.Add(e);
			Debug.LogException(e);
		}

		// ---- activation ----
		internal static void Register(MonoBehaviour b) { behaviours.Add(b); }

		/// <summary>Brings one behaviour to the state its object's activity and enabled flag call for.</summary>
		internal static void Refresh(Behaviour c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.m_destroyed || b.m_go == null) return;
			bool active = b.m_go.activeInHierarchy;
			if (active)
			{
				if (building) return; // woken when the scene is complete
				if (!b.m_awoken)
				{
					b.m_awoken = true;
					Call(b, "Awake");
					if (b.m_destroyed || !b.m_go.activeInHierarchy) return;
				}
				if (b.m_enabled && !b.m_isEnabled)
				{
					b.m_isEnabled = true;
					if (!b.m_started) pendingStart.Add(b);
					Call(b, "OnEnable");
				}
				else if (!b.m_enabled && b.m_isEnabled)
				{
					b.m_isEnabled = false;
					Call(b, "OnDisable");
				}
			}
			else
			{
				if (b.m_isEnabled)
				{
					b.m_isEnabled = false;
					Call(b, "OnDisable");
				}
				StopCoroutines(b, null);
			}
		}

		/// <summary>The tree's activity changed: wake/enable or disable its behaviours, parents first.</summary>
		internal static void SetActiveTree(GameObject go, bool active)
		{
			if (go.m_destroyed || go.activeInHierarchy != active) return;
			foreach (Component c in go.m_components.ToArray())
			{
				if (c is MonoBehaviour) Refresh((MonoBehaviour)c);
			}
			foreach (Transform t in go.transform.m_children.ToArray())
			{
				if (t.m_go.m_activeSelf) SetActiveTree(t.m_go, active);
			}
		}

		// ---- destroying ----
		internal static void QueueDestroy(Object o, float delay)
		{
			if ((object)o == null || o.m_destroyed) return;
			if (Object.IsAsset(o)) { Debug.LogError("Destroying assets is not permitted: " + o.name); return; }
			if (delay > 0f) delayedDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + delay));
			else if (!destroyQueue.Contains(o)) destroyQueue.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.m_destroyed) return;
			anyDestroyed = true;
			GameObject go = o as GameObject;
			if (go != null)
			{
				if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
				go.transform.m_parent = null;
				List<GameObject> all = new List<GameObject>();
				Collect(go, all);
				foreach (GameObject g in all)
				{
					foreach (Component c in g.m_components.ToArray())
					{
						MonoBehaviour b = c as MonoBehaviour;
						if (b != null && b.m_isEnabled) { b.m_isEnabled = false; Call(b, "OnDisable"); }
					}
				}
				foreach (GameObject g in all)
				{
					foreach (Component c in g.m_components.ToArray())
					{
						MonoBehaviour b = c as MonoBehaviour;
						if (b != null && b.m_awoken && !b.m_destroyed) Call(b, "OnDestroy");
					}
				}
				foreach (GameObject g in all)
				{
					foreach (Component c in g.m_components)
					{
						c.m_destroyed = true;
						if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, null);
					}
					g.m_destroyed = true;
				}
				return;
			}
			Component comp = o as Component;
			if (comp != null)
			{
				if (comp is Transform) { Debug.LogError("Can't destroy Transform component."); return; }
				MonoBehaviour b = comp as MonoBehaviour;
				if (b != null)
				{
					if (b.m_isEnabled) { b.m_isEnabled = false; Call(b, "OnDisable"); }
					if (b.m_awoken) Call(b, "OnDestroy");
					StopCoroutines(b, null);
				}
				if (comp.m_go != null) comp.m_go.m_components.Remove(comp);
				comp.m_destroyed = true;
				return;
			}
			o.m_destroyed = true;
		}

		static void Collect(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform t in go.transform.m_children) Collect(t.m_go, all);
		}

		// ---- coroutines ----
		internal static void StopCoroutines(MonoBehaviour b, string name)
		{
			foreach (Coroutine c in coroutines)
			{
				if (c.owner == b && (name == null || c.methodName == name)) c.done = true;
			}
		}

		// ---- placeholders ----
		internal static void NoteBuildAdded(Component c) { buildAdded.Add(c); }

		static readonly List<Type> fillChain = new List<Type>();

		/// <summary>Gives each null serialized GameObject/Component field of c a placeholder child named after it,
		/// each null serialized List an empty one (as Unity deserializes them), and each null art
		/// reference (material, texture, clip...) a blank asset.</summary>
		internal static void FillPlaceholders(Component c, int depth)
		{
			Type type = c.GetType();
			if (depth > 6 || fillChain.Contains(type)) return;
			fillChain.Add(type);
			try
			{
				foreach (FieldInfo f in Serialization.SerializedFields(type, false))
				{
					Type ft = f.FieldType;
					if (leftEmpty.Count > 0 && leftEmpty.Contains(f.DeclaringType.FullName + "." + f.Name)) continue;
					// A serialized List is never null in Unity either.
					if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
					{
						if (f.GetValue(c) == null) f.SetValue(c, Activator.CreateInstance(ft));
						continue;
					}
					if (typeof(Object).IsAssignableFrom(ft) && !typeof(Component).IsAssignableFrom(ft) && ft != typeof(GameObject) && ft != typeof(Object)
						&& !ft.IsAbstract && ft.Namespace == "UnityEngine")
					{
						// Art (material, texture, clip...) the prefab would reference: a blank asset.
						if (f.GetValue(c) as Object == null)
						{
							Object blank = (Object)Serialization.Blank(ft);
							blank.name = f.Name;
							blank.m_asset = true;
							f.SetValue(c, blank);
						}
						continue;
					}
					// A serialized array is never null in Unity: empty unless the data fills it.
					if (ft.IsArray && ft.GetArrayRank() == 1 && f.GetValue(c) == null)
					{
						f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
						continue;
					}
					bool isGo = ft == typeof(GameObject);
					bool isComp = typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && ft != typeof(Component)
						&& ft != typeof(Behaviour) && ft != typeof(MonoBehaviour) && !fillChain.Contains(ft);
					if (!isGo && !isComp) continue;
					Object current = f.GetValue(c) as Object;
					if (current != null) continue;
					if (c.m_destroyed || c.m_go == null) return;
					Transform child = c.transform.FindOrCreate(f.Name);
					if (isGo) f.SetValue(c, child.gameObject);
					else f.SetValue(c, child.m_go.GetOrAddComponent(ft, depth + 1));
				}
				Action<Component> build;
				if (componentBuilders.TryGetValue(type, out build) && !c.m_destroyed) build(c);
			}
			finally
			{
				fillChain.Remove(type);
			}
		}
	}
}

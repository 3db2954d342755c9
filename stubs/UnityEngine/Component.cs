// Stand-ins for UnityEngine.Component (a part of a GameObject; forwards to its object) and
// UnityEngine.Behaviour (a component that can be switched off).
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_go;

		public GameObject gameObject { get { return m_go; } }
		public Transform transform { get { return m_go != null ? m_go.transform : null; } }

		public override string name
		{
			get { return m_go != null ? m_go.name : base.name; }
			set { if (m_go != null) m_go.name = value; else base.name = value; }
		}

		public string tag
		{
			get { return m_go.tag; }
			set { m_go.tag = value; }
		}

		/// <summary>
		/// Any string is accepted and compared here; Unity reports an error when the tag is not
		/// defined in the project's tag list.
		/// </summary>
		public bool CompareTag(string tag) { return m_go.tag == tag; }

		/// <summary>Unity 4's old shortcut for gameObject.active.</summary>
		public bool active
		{
			get { return m_go.active; }
			set { m_go.active = value; }
		}

		public Component GetComponent(Type type) { return m_go.GetComponent(type); }
		public T GetComponent<T>() { return m_go.GetComponent<T>(); }
		public Component GetComponent(string type) { return m_go.GetComponent(type); }
		public Component[] GetComponents(Type type) { return m_go.GetComponents(type); }
		public T[] GetComponents<T>() { return m_go.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type) { return m_go.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() { return m_go.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type) { return m_go.GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return m_go.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_go.GetComponentsInChildren<T>(includeInactive); }
		public Component GetComponentInParent(Type type) { return m_go.GetComponentInParent(type); }
		public T GetComponentInParent<T>() { return m_go.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>() { return m_go.GetComponentsInParent<T>(false); }
		public T[] GetComponentsInParent<T>(bool includeInactive) { return m_go.GetComponentsInParent<T>(includeInactive); }

		public Renderer renderer { get { return m_go.renderer; } }
		public Animation animation { get { return m_go.animation; } }
		public Camera camera { get { return m_go.camera; } }
		public ParticleSystem particleSystem { get { return m_go.particleSystem; } }
		public AudioSource audio { get { return m_go.audio; } }
		public Collider collider { get { return m_go.collider; } }

		public void SendMessage(string methodName) { m_go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_go.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_go.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { m_go.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { m_go.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { m_go.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_go.BroadcastMessage(methodName, parameter, options); }
		public void SendMessageUpwards(string methodName) { m_go.SendMessageUpwards(methodName); }
		public void SendMessageUpwards(string methodName, object value) { m_go.SendMessageUpwards(methodName, value); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { m_go.SendMessageUpwards(methodName, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { m_go.SendMessageUpwards(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		/// <summary>Switching a MonoBehaviour on or off calls OnEnable/OnDisable when its object is active.</summary>
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				EngineHost.Refresh(this);
			}
		}

		public bool isActiveAndEnabled { get { return m_enabled && m_go != null && m_go.activeInHierarchy; } }
	}
}

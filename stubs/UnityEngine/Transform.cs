// Stand-in for UnityEngine.Transform: the hierarchy (parent, children, Find by name or "a/b" path)
// and local position/rotation/scale composed through the parents. On a placeholder, Find of a
// missing child creates it.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		internal Vector3 m_localPosition = Vector3.zero;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;

		// ---- hierarchy ----
		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_parent) return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool before = m_go.activeInHierarchy;
			AttachRaw(parent);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = m_parent != null ? m_parent.lossyScale : Vector3.one;
				m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			bool after = m_go.activeInHierarchy;
			if (after != before) EngineHost.SetActiveTree(m_go, after);
		}

		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		/// <summary>Moves this transform under parent (null: a root) with no other effect.</summary>
		internal void AttachRaw(Transform parent)
		{
			if (m_parent != null) m_parent.m_children.Remove(this);
			else EngineHost.roots.Remove(m_go);
			m_parent = parent;
			if (parent != null) parent.m_children.Add(this);
			else if (!m_go.m_destroyed) EngineHost.roots.Add(m_go);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_parent != null) t = t.m_parent;
				return t;
			}
		}

		public int childCount { get { return m_children.Count; } }

		public int GetChildCount() { return m_children.Count; }

		/// <summary>
		/// An index out of range throws the List's ArgumentOutOfRangeException here. Unity throws
		/// its own "Transform child out of bounds" error.
		/// </summary>
		public Transform GetChild(int index) { return m_children[index]; }

		public void DetachChildren()
		{
			foreach (Transform t in m_children.ToArray()) t.SetParent(null, true);
		}

		/// <summary>Children at the time of the call (changing the hierarchy while looping is safe).</summary>
		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

		/// <summary>A child by name or "a/b" path; on a placeholder a missing child is created.</summary>
		public Transform Find(string name) { return FindPath(name, m_go.m_placeholder); }

		public Transform FindChild(string name) { return Find(name); }

		internal Transform FindPath(string path, bool create)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.m_children)
				{
					if (c.m_go.name == part && !c.m_go.m_destroyed) { next = c; break; }
				}
				if (next == null)
				{
					if (!create || !t.m_go.m_placeholder) return null;
					next = t.AddPlaceholderChild(part);
				}
				t = next;
			}
			return t;
		}

		internal Transform FindOrCreate(string name)
		{
			foreach (Transform c in m_children) if (c.m_go.name == name && !c.m_go.m_destroyed) return c;
			return AddPlaceholderChild(name);
		}

		Transform AddPlaceholderChild(string name)
		{
			GameObject g = new GameObject(name);
			g.m_placeholder = true;
			g.layer = m_go.layer;
			g.transform.AttachRaw(this);
			return g.transform;
		}

		// ---- space ----
		public Vector3 localPosition
		{
			get { return m_localPosition; }
			set { m_localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_localRotation; }
			set { m_localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_localRotation.eulerAngles; }
			set { m_localRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get
			{
				// Multiplies the local scales straight up the chain and ignores rotation. Unity
				// derives lossyScale from the world matrix, so the two differ when a rotated
				// parent has non-uniform scale.
				Vector3 s = m_localScale;
				for (Transform t = m_parent; t != null; t = t.m_parent)
				{
					s = new Vector3(s.x * t.m_localScale.x, s.y * t.m_localScale.y, s.z * t.m_localScale.z);
				}
				return s;
			}
		}

		/// <summary>A point from this transform's local space to world space.</summary>
		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 scaled = new Vector3(p.x * m_localScale.x, p.y * m_localScale.y, p.z * m_localScale.z);
			Vector3 inParent = m_localPosition + m_localRotation * scaled;
			return m_parent == null ? inParent : m_parent.TransformPoint(inParent);
		}

		/// <summary>A point from world space to this transform's local space.</summary>
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = m_parent == null ? p : m_parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(m_localRotation) * (inParent - m_localPosition);
			return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
		}
	}
}

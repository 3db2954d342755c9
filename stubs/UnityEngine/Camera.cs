// Stand-in for UnityEngine.Camera: keeps its projection settings and converts between world and
// screen points with a plain perspective (or orthographic) projection from its transform. Nothing
// is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum DepthTextureMode
	{
		None = 0,
		Depth = 1,
		DepthNormals = 2,
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}

		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public class Camera : Behaviour
	{
		static readonly List<Camera> cameras = new List<Camera>();

		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public DepthTextureMode depthTextureMode;

		public Camera()
		{
			cameras.Add(this);
		}

		/// <summary>
		/// The first active and enabled camera tagged "MainCamera"; with none tagged, the first active
		/// and enabled camera (scenes are built by code here, so the tag may be missing).
		/// </summary>
		public static Camera main
		{
			get
			{
				cameras.RemoveAll(c => c == null);
				Camera first = null;
				foreach (Camera c in cameras)
				{
					if (!c.isActiveAndEnabled) continue;
					if (c.gameObject.tag == "MainCamera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }

		// Half extents of the view at distance 1 (perspective) or in world units (orthographic).
		float HalfHeight(float depth)
		{
			if (orthographic) return orthographicSize;
			return depth * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		/// <summary>Screen pixels (x, y) and the distance in front of the camera (z).</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float hh = HalfHeight(local.z);
			float hw = hh * aspect;
			float nx = hw != 0f ? local.x / hw : 0f;
			float ny = hh != 0f ? local.y / hh : 0f;
			return new Vector3((nx + 1f) * 0.5f * pixelWidth, (ny + 1f) * 0.5f * pixelHeight, local.z);
		}

		/// <summary>The world point at screen pixels (x, y), z units in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float nx = position.x / pixelWidth * 2f - 1f;
			float ny = position.y / pixelHeight * 2f - 1f;
			float hh = HalfHeight(position.z);
			Vector3 local = new Vector3(nx * hh * aspect, ny * hh, position.z);
			return transform.position + transform.rotation * local;
		}

		/// <summary>Ray from the near plane through screen pixels (x, y).</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			if (orthographic) return new Ray(near, transform.rotation * Vector3.forward);
			return new Ray(near, near - transform.position);
		}
	}
}

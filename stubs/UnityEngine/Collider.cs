// Stand-ins for UnityEngine.Collider and BoxCollider: they keep their shape and switch; taps reach
// objects through the NGUI stand-in, which may check them.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}
}

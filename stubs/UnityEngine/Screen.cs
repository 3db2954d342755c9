// Stand-in for UnityEngine.Screen: a fixed 1280x720 landscape screen (the size the interface is laid
// out for).
namespace UnityEngine
{
	public sealed class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}
}

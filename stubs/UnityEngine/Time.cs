// Stand-in for UnityEngine.Time: follows the frames EngineHost.RunFrame runs. deltaTime and time are
// scaled by timeScale; realtimeSinceStartup and unscaledDeltaTime add up the unscaled frame times.
namespace UnityEngine
{
	public class Time
	{
		static float scale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime = 0.02f;
		public static float fixedTime { get; internal set; }

		public static float timeScale
		{
			get { return scale; }
			set { scale = value < 0f ? 0f : value; }
		}

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			realtimeSinceStartup += dt;
			deltaTime = dt * scale;
			time += deltaTime;
		}

		internal static void ResetClock()
		{
			scale = 1f;
			time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = fixedTime = 0f;
			frameCount = 0;
			fixedDeltaTime = 0.02f;
		}
	}
}

// Stand-in for UnityEngine.ParticleSystem: keeps its play state and start size; emits nothing.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float startSize = 1f;

		public bool isPlaying { get; private set; }
		public bool isPaused { get; private set; }

		public void Play()
		{
			isPlaying = true;
			isPaused = false;
		}

		public void Pause()
		{
			if (isPlaying)
			{
				isPlaying = false;
				isPaused = true;
			}
		}

		public void Stop()
		{
			isPlaying = false;
			isPaused = false;
		}
	}
}

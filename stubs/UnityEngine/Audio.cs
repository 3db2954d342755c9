// Stand-ins for UnityEngine.AudioSource and AudioClip: no sound is made. A source plays its clip for
// the clip's length of real time (a blank clip is 0 long, so it is done at once) or until stopped.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>Length in seconds; 0 for a blank clip.</summary>
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		bool started;
		float startTime;

		public AudioClip clip;
		public bool mute;
		public bool loop;
		public float volume = 1f;

		public bool isPlaying
		{
			get
			{
				if (!started || clip == null) return false;
				return loop || Time.realtimeSinceStartup - startTime < clip.length;
			}
		}

		public void Play()
		{
			started = true;
			startTime = Time.realtimeSinceStartup;
		}

		public void Stop()
		{
			started = false;
		}
	}
}

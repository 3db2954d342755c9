// Stand-ins for Unity's legacy Animation component, its clips, states and events, and for Animator.
// Nothing is animated: a state only keeps time. A played state runs for its clip's length of scaled
// game time (a blank clip is 0 long, so it stops on the next frame, unless the host registered a
// length for clips of its name); a paused state (speed 0) keeps playing until stopped. Each frame,
// after Update, the events a playing clip has passed are sent to its object, as Unity does.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimationCullingType
	{
		AlwaysAnimate = 0,
		BasedOnRenderers = 1,
	}

	public sealed class AnimationEvent
	{
		public string functionName;
		public float time;
	}

	public class AnimationClip : Object
	{
		readonly List<AnimationEvent> eventList = new List<AnimationEvent>();

		/// <summary>Length in seconds; 0 for a blank clip.</summary>
		public float length { get; set; }

		public void AddEvent(AnimationEvent evt) { eventList.Add(evt); }

		public AnimationEvent[] events { get { return eventList.ToArray(); } }

		/// <summary>A blank clip of that name, with the length and events the host registered for the name.</summary>
		internal static AnimationClip Blank(string name)
		{
			AnimationClip clip = new AnimationClip { name = name };
			EngineHost.ClipKind kind;
			if (name != null && EngineHost.clipKinds.TryGetValue(name, out kind))
			{
				clip.length = kind.length;
				foreach (AnimationEvent e in kind.events) clip.AddEvent(new AnimationEvent { functionName = e.functionName, time = e.time });
			}
			return clip;
		}
	}

	public sealed class AnimationState
	{
		// The time is kept as a base value plus the scaled game time since it was set.
		float baseTime;
		float stamp;
		float rate = 1f;
		internal bool enabled;
		// The clip time up to which events were sent (events after it are still to come).
		float sent = -1f;

		public string name;
		public AnimationClip clip;

		internal AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
		}

		public float length { get { return clip.length; } }

		float Raw() { return baseTime + (enabled ? (Time.time - stamp) * rate : 0f); }

		/// <summary>Still playing: enabled and not run off either end of the clip.</summary>
		internal bool Running
		{
			get
			{
				if (!enabled) return false;
				float t = Raw();
				return t >= 0f && t <= clip.length;
			}
		}

		/// <summary>Seconds into the clip; a clip that has run out is stopped and rewound.</summary>
		public float time
		{
			get
			{
				if (enabled && !Running) Stop();
				return Raw();
			}
			set
			{
				baseTime = value;
				stamp = Time.time;
				sent = value - 0.0001f;
			}
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		public float speed
		{
			get { return rate; }
			set
			{
				float keep = sent;
				time = Raw();
				sent = keep;
				rate = value;
			}
		}

		internal void Start()
		{
			if (!Running) time = 0f;
			enabled = true;
		}

		internal void Stop()
		{
			enabled = false;
			time = 0f;
		}

		/// <summary>Sends the events of the clip passed since the last call; false once it has run out.</summary>
		internal bool SendEvents(GameObject target)
		{
			if (!enabled) return false;
			float t = Raw();
			float upTo = Mathf.Min(t, clip.length);
			foreach (AnimationEvent e in clip.events)
			{
				if (e.time > sent && e.time <= upTo && enabled) target.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
			}
			if (upTo > sent) sent = upTo;
			return t >= 0f && t <= clip.length;
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		// Animations with a state started since they last had none running: the ones whose events are sent.
		static readonly List<Animation> playing = new List<Animation>();
		readonly List<AnimationState> states = new List<AnimationState>();
		readonly Queue<string> queued = new Queue<string>();

		public AnimationCullingType cullingType;

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in states)
				{
					if (s.name == name) return s;
				}
				// A model that is a placeholder has every clip its code names, blank.
				if (name != null && gameObject != null && gameObject.m_placeholder)
				{
					AnimationState blank = new AnimationState(AnimationClip.Blank(name), name);
					states.Add(blank);
					return blank;
				}
				return null;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState old = this[newName];
			if (old != null) states.Remove(old);
			states.Add(new AnimationState(clip, newName));
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return s != null ? s.clip : null;
		}

		/// <summary>Plays the named state and stops the others; a state already playing goes on without rewinding.</summary>
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			queued.Clear();
			foreach (AnimationState other in states)
			{
				if (other != s) other.Stop();
			}
			s.Start();
			Playing();
			return true;
		}

		void Playing()
		{
			if (!playing.Contains(this)) playing.Add(this);
		}

		/// <summary>Each frame: every playing clip sends the events it has passed to its (active) object.</summary>
		internal static void SendEvents()
		{
			foreach (Animation a in playing.ToArray())
			{
				if (a == null) { playing.Remove(a); continue; }
				if (!a.enabled || !a.gameObject.activeInHierarchy) continue;
				bool running = false;
				foreach (AnimationState s in new List<AnimationState>(a.states))
				{
					if (s.SendEvents(a.gameObject)) running = true;
				}
				if (!running && a.queued.Count == 0) playing.Remove(a);
			}
		}

		internal static void ClearPlaying() { playing.Clear(); }

		/// <summary>Same as Play: there is no blending here.</summary>
		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation);
		}

		public void CrossFade(string animation)
		{
			Play(animation);
		}

		/// <summary>Plays the state once everything playing now has finished.</summary>
		public AnimationState PlayQueued(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) return null;
			queued.Enqueue(animation);
			Advance();
			return s;
		}

		// Starts the next queued state when nothing is playing any more.
		void Advance()
		{
			while (queued.Count > 0 && !AnyRunning())
			{
				string next = queued.Dequeue();
				AnimationState s = this[next];
				if (s != null) { s.Start(); Playing(); }
			}
		}

		bool AnyRunning()
		{
			foreach (AnimationState s in states)
			{
				if (s.Running) return true;
			}
			return false;
		}

		public void Stop()
		{
			queued.Clear();
			foreach (AnimationState s in states) s.Stop();
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s != null) s.Stop();
		}

		public bool IsPlaying(string name)
		{
			Advance();
			AnimationState s = this[name];
			return s != null && s.Running;
		}

		public bool isPlaying
		{
			get
			{
				Advance();
				return AnyRunning();
			}
		}

		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(states).GetEnumerator();
		}
	}

	/// <summary>Stand-in for the Mecanim Animator: remembers the state it was told to play.</summary>
	public class Animator : Behaviour
	{
		public string currentState;
		public int currentLayer;
		public float normalizedTime;

		public void Play(string stateName, int layer, float normalizedTime)
		{
			currentState = stateName;
			currentLayer = layer;
			this.normalizedTime = normalizedTime;
		}
	}
}

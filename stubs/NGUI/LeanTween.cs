// Stand-in for LeanTween: LeanTween (the static tween calls), LTDescr (one running tween) and
// LeanTweenType (easing). A hidden runner object (LeanTween.tweenEmpty) advances every tween from its
// Update on the frame loop (scaled time) and fires the completion callbacks.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
	notUsed,
	linear,
	easeInCubic,
	easeOutCubic,
	easeInOutCubic,
	easeOutExpo,
	easeInBounce,
}

/// One tween: what it moves on which object, its timing, easing and completion callback.
public class LTDescr
{
	public enum Kind
	{
		Move,
		MoveLocal,
		MoveLocalY,
		MovePath,
		Scale,
		Rotate,
		RotateLocal,
		RotateY,
		RotateZ,
		Value,
		Delay,
	}

	static int sNextId = 0;

	public int id;
	public GameObject gameObject;
	public Kind kind;
	public float time;
	public float delay;
	public float passed;
	public bool started;
	public bool paused;
	public LeanTweenType tweenType = LeanTweenType.linear;
	public Vector3 from;
	public Vector3 to;
	public Vector3[] path;
	public Action<float> onUpdateFloat;
	public Action<float, object> onUpdateFloatObject;
	public Action onComplete;
	public Action<object> onCompleteObject;
	public object onCompleteParam;
	public Hashtable optional;

	public LTDescr()
	{
		id = ++sNextId;
	}

	public LTDescr setEase(LeanTweenType easeType)
	{
		tweenType = easeType;
		return this;
	}

	public LTDescr setDelay(float delay)
	{
		this.delay = delay;
		return this;
	}

	public LTDescr setOnComplete(Action onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}

	public LTDescr setOnComplete(Action<object> onComplete)
	{
		this.onCompleteObject = onComplete;
		return this;
	}

	/// Takes the start values from the object when the tween begins (after its delay).
	public void Begin()
	{
		started = true;
		Transform t = gameObject.transform;
		switch (kind)
		{
		case Kind.Move: from = t.position; break;
		case Kind.MoveLocal: from = t.localPosition; break;
		case Kind.MoveLocalY: from = new Vector3(t.localPosition.y, 0f, 0f); break;
		case Kind.Scale: from = t.localScale; break;
		case Kind.Rotate: from = t.eulerAngles; to = from + AngleDiff(from, to); break;
		case Kind.RotateLocal: from = t.localEulerAngles; to = from + AngleDiff(from, to); break;
		case Kind.RotateY: from = new Vector3(t.eulerAngles.y, 0f, 0f); to.x = from.x + AngleDiff(from.x, to.x); break;
		case Kind.RotateZ: from = new Vector3(t.eulerAngles.z, 0f, 0f); to.x = from.x + AngleDiff(from.x, to.x); break;
		}
	}

	static float AngleDiff(float a, float b)
	{
		float d = (b - a) % 360f;
		if (d > 180f) d -= 360f;
		if (d < -180f) d += 360f;
		return d;
	}

	static Vector3 AngleDiff(Vector3 a, Vector3 b)
	{
		return new Vector3(AngleDiff(a.x, b.x), AngleDiff(a.y, b.y), AngleDiff(a.z, b.z));
	}

	/// Puts the object at the eased ratio (0..1) of the tween.
	public void Apply(float ratio)
	{
		float e = LeanTween.Ease(tweenType, ratio);
		Transform t = gameObject.transform;
		Vector3 v = from + (to - from) * e;
		switch (kind)
		{
		case Kind.Move: t.position = v; break;
		case Kind.MoveLocal: t.localPosition = v; break;
		case Kind.MoveLocalY: { Vector3 p = t.localPosition; p.y = v.x; t.localPosition = p; } break;
		case Kind.MovePath: t.localPosition = PathPoint(e); break;
		case Kind.Scale: t.localScale = v; break;
		case Kind.Rotate: t.eulerAngles = v; break;
		case Kind.RotateLocal: t.localEulerAngles = v; break;
		case Kind.RotateY: { Vector3 a = t.eulerAngles; a.y = v.x; t.eulerAngles = a; } break;
		case Kind.RotateZ: { Vector3 a = t.eulerAngles; a.z = v.x; t.eulerAngles = a; } break;
		case Kind.Value:
			if (onUpdateFloat != null) onUpdateFloat(v.x);
			// The object argument is always null in this stub, unlike LeanTween, which passes the
			// value given through setOnUpdateParam.
			if (onUpdateFloatObject != null) onUpdateFloatObject(v.x, null);
			break;
		}
	}

	/// The path is cubic bezier pieces of four points each: start, end handle, start handle, end.
	Vector3 PathPoint(float r)
	{
		int pieces = path.Length / 4;
		if (pieces == 0) return gameObject.transform.localPosition;
		float f = Mathf.Clamp01(r) * pieces;
		int i = Mathf.Min((int)f, pieces - 1);
		float u = f - i;
		Vector3 p0 = path[i * 4];
		Vector3 c1 = path[i * 4 + 2];
		Vector3 c2 = path[i * 4 + 1];
		Vector3 p1 = path[i * 4 + 3];
		float w = 1f - u;
		return p0 * (w * w * w) + c1 * (3f * w * w * u) + c2 * (3f * w * u * u) + p1 * (u * u * u);
	}

	/// Calls the completion callback: the delegate, or the method named by optional["onComplete"]
	/// sent to optional["onCompleteTarget"] (the tweened object when absent).
	public void Complete()
	{
		if (onComplete != null) onComplete();
		if (onCompleteObject != null) onCompleteObject(onCompleteParam);
		if (optional != null && optional["onComplete"] is string)
		{
			GameObject target = optional["onCompleteTarget"] as GameObject;
			if (target == null) target = gameObject;
			if (target != null)
			{
				if (optional.ContainsKey("onCompleteParam"))
					target.SendMessage((string)optional["onComplete"], optional["onCompleteParam"], SendMessageOptions.DontRequireReceiver);
				else
					target.SendMessage((string)optional["onComplete"], SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}

/// Hidden behaviour on LeanTween.tweenEmpty that advances the tweens every frame.
public class LeanTweenRunner : MonoBehaviour
{
	void Update()
	{
		LeanTween.Step(Time.deltaTime);
	}
}

public static class LeanTween
{
	static readonly List<LTDescr> sTweens = new List<LTDescr>();
	static GameObject sEmpty;

	/// The hidden object that runs the tweens; calls made without an object are tweens on it.
	public static GameObject tweenEmpty
	{
		get
		{
			if (sEmpty == null)
			{
				sEmpty = new GameObject("~LeanTween");
				sEmpty.AddComponent<LeanTweenRunner>();
				UnityEngine.Object.DontDestroyOnLoad(sEmpty);
			}
			return sEmpty;
		}
	}

	static LTDescr Push(GameObject go, LTDescr.Kind kind, Vector3 to, float time)
	{
		GameObject runner = tweenEmpty;
		LTDescr d = new LTDescr();
		d.gameObject = go;
		d.kind = kind;
		d.to = to;
		d.time = time;
		sTweens.Add(d);
		return d;
	}

	/// Advances every tween by dt seconds; finished ones are removed, then their callbacks run.
	public static void Step(float dt)
	{
		foreach (LTDescr d in sTweens.ToArray())
		{
			if (!sTweens.Contains(d)) continue;
			if (d.gameObject == null)
			{
				sTweens.Remove(d);
				continue;
			}
			if (d.paused) continue;
			float step = dt;
			if (d.delay > 0f)
			{
				d.delay -= step;
				if (d.delay > 0f) continue;
				step = -d.delay;
				d.delay = 0f;
			}
			if (!d.started) d.Begin();
			d.passed += step;
			float ratio = d.time > 0f ? Mathf.Clamp01(d.passed / d.time) : 1f;
			d.Apply(ratio);
			if (ratio >= 1f)
			{
				sTweens.Remove(d);
				d.Complete();
			}
		}
	}

	public static float Ease(LeanTweenType type, float t)
	{
		switch (type)
		{
		case LeanTweenType.easeInCubic:
			return t * t * t;
		case LeanTweenType.easeOutCubic:
			{ float u = t - 1f; return u * u * u + 1f; }
		case LeanTweenType.easeInOutCubic:
			if (t < 0.5f) return 4f * t * t * t;
			{ float u = 2f * t - 2f; return 0.5f * u * u * u + 1f; }
		case LeanTweenType.easeOutExpo:
			return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		case LeanTweenType.easeInBounce:
			return 1f - BounceOut(1f - t);
		default:
			return t;
		}
	}

	static float BounceOut(float t)
	{
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		return Push(gameObject, LTDescr.Kind.Move, to, time);
	}

	public static LTDescr move(GameObject gameObject, Vector3 to, float time, Hashtable optional)
	{
		LTDescr d = Push(gameObject, LTDescr.Kind.Move, to, time);
		d.optional = optional;
		return d;
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		return Push(gameObject, LTDescr.Kind.MoveLocal, to, time);
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3[] to, float time)
	{
		LTDescr d = Push(gameObject, LTDescr.Kind.MovePath, Vector3.zero, time);
		d.path = to;
		return d;
	}

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		return Push(gameObject, LTDescr.Kind.MoveLocalY, new Vector3(to, 0f, 0f), time);
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		return Push(gameObject, LTDescr.Kind.Scale, to, time);
	}

	public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
	{
		return Push(gameObject, LTDescr.Kind.Rotate, to, time);
	}

	public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
	{
		return Push(gameObject, LTDescr.Kind.RotateLocal, to, time);
	}

	public static LTDescr rotateY(GameObject gameObject, float to, float time)
	{
		return Push(gameObject, LTDescr.Kind.RotateY, new Vector3(to, 0f, 0f), time);
	}

	public static LTDescr rotateZ(GameObject gameObject, float to, float time)
	{
		return Push(gameObject, LTDescr.Kind.RotateZ, new Vector3(to, 0f, 0f), time);
	}

	/// Calls onUpdate with the value going from `from` to `to`.
	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		LTDescr d = Push(gameObject, LTDescr.Kind.Value, new Vector3(to, 0f, 0f), time);
		d.from = new Vector3(from, 0f, 0f);
		d.onUpdateFloat = callOnUpdate;
		return d;
	}

	/// Calls onUpdate with the value going from `from` to `to` (and no update parameter).
	public static LTDescr value(GameObject gameObject, Action<float, object> callOnUpdate, float from, float to, float time)
	{
		LTDescr d = Push(gameObject, LTDescr.Kind.Value, new Vector3(to, 0f, 0f), time);
		d.from = new Vector3(from, 0f, 0f);
		d.onUpdateFloatObject = callOnUpdate;
		return d;
	}

	public static LTDescr delayedCall(float delayTime, Action callback)
	{
		return delayedCall(tweenEmpty, delayTime, callback);
	}

	public static LTDescr delayedCall(float delayTime, Action<object> callback)
	{
		return delayedCall(tweenEmpty, delayTime, callback);
	}

	public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
	{
		return Push(gameObject, LTDescr.Kind.Delay, Vector3.zero, delayTime).setOnComplete(callback);
	}

	public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action<object> callback)
	{
		return Push(gameObject, LTDescr.Kind.Delay, Vector3.zero, delayTime).setOnComplete(callback);
	}

	/// Sends the named method to the object (or to optional["onCompleteTarget"]) after the delay.
	public static LTDescr delayedCall(GameObject gameObject, float delayTime, string callback, Hashtable optional)
	{
		LTDescr d = Push(gameObject, LTDescr.Kind.Delay, Vector3.zero, delayTime);
		Hashtable h = optional != null ? (Hashtable)optional.Clone() : new Hashtable();
		h["onComplete"] = callback;
		d.optional = h;
		return d;
	}

	/// Stops every tween on the object, without calling their callbacks.
	public static void cancel(GameObject gameObject)
	{
		sTweens.RemoveAll(d => d.gameObject == gameObject);
	}

	public static void pause(GameObject gameObject)
	{
		foreach (LTDescr d in sTweens)
			if (d.gameObject == gameObject) d.paused = true;
	}

	public static void resume(GameObject gameObject)
	{
		foreach (LTDescr d in sTweens)
			if (d.gameObject == gameObject) d.paused = false;
	}
}

// Stand-in for NGUI's layout and scrolling: UIGrid, UIScrollView and SpringPanel.
using System.Collections.Generic;
using UnityEngine;

/// Places its active children in rows of cellWidth x cellHeight cells, at Start and on the Update after
/// repositionNow is set.
public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	bool mReposition = false;

	public bool repositionNow
	{
		get { return mReposition; }
		set { if (value) { mReposition = true; enabled = true; } }
	}

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (mReposition) Reposition();
	}

	public void Reposition()
	{
		mReposition = false;
		int x = 0;
		int y = 0;
		Transform t = transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (hideInactive && !child.gameObject.activeSelf) continue;
			float z = child.localPosition.z;
			child.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}

/// A scrolled list: moving the content moves the panel's transform and shifts its clip offset the other
/// way, as NGUI does.
public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();

	public bool restrictWithinPanel = true;
	public bool smoothDragStart = true;
	public OnDragNotification onDragFinished;

	bool mStarted = false;
	Vector3 mStartPos;

	void Awake()
	{
		Remember();
	}

	void Remember()
	{
		if (mStarted) return;
		mStarted = true;
		mStartPos = transform.localPosition;
	}

	/// Moves the content by the given offset.
	public void MoveRelative(Vector3 relative)
	{
		Remember();
		transform.localPosition = transform.localPosition + relative;
		UIPanel p = NGUIComponents.Find<UIPanel>(gameObject);
		if (p != null)
		{
			Vector2 co = p.clipOffset;
			p.clipOffset = new Vector2(co.x - relative.x, co.y - relative.y);
		}
	}

	/// Back to the position the view had when it was made, stopping any spring.
	public void ResetPosition()
	{
		Remember();
		SpringPanel sp = NGUIComponents.Find<SpringPanel>(gameObject);
		if (sp != null) sp.enabled = false;
		MoveRelative(mStartPos - transform.localPosition);
	}
}

/// Springs a panel's transform to a target local position over the frames, keeping the clip offset in
/// step; fires onFinished when it arrives.
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = new Vector3(0f, 0f, 0f);
	public float strength = 10f;
	public OnFinished onFinished;

	void Update()
	{
		Vector3 before = transform.localPosition;
		float f = 1f - Mathf.Exp(-strength * Time.deltaTime);
		Vector3 after = before + (target - before) * f;
		bool done = (target - after).sqrMagnitude < 0.01f;
		if (done) after = target;
		Move(after - before);
		if (done)
		{
			enabled = false;
			if (onFinished != null) onFinished();
		}
	}

	void Move(Vector3 delta)
	{
		transform.localPosition = transform.localPosition + delta;
		UIPanel p = NGUIComponents.Find<UIPanel>(gameObject);
		if (p != null)
		{
			Vector2 co = p.clipOffset;
			p.clipOffset = new Vector2(co.x - delta.x, co.y - delta.y);
		}
	}

	/// Starts (or retargets) the spring on the object.
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

/// Looks a component up without the placeholder rule adding one on the way.
internal static class NGUIComponents
{
	public static T Find<T>(GameObject go) where T : Component
	{
		T[] all = go.GetComponents<T>();
		return all.Length > 0 ? all[0] : null;
	}
}

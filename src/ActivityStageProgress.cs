/*
 * Shows a stage-progress reward activity. initWidget brings the panel on screen, initUI looks up
 * the widgets once, and updateUI reorders m_StageProgressData so unclaimed entries come first.
 * updateUI then replaces the rows with one ActivityStageProgressPrefab per entry, tracking them in
 * cellList so the next call can remove them. Update counts down to time2 while beginCount holds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Per-stage entry. isGet decides where it sorts, and the whole object is passed to its row's
/// initWidget.
/// </summary>
public class StageProgressData
{
	public int index;
	public bool isFinish;
	public bool isGet;
	public int stageSid;
	public int giftSid;
}

public class ActivityStageProgress : MonoBehaviour
{
	
	static public ActivityStageProgress instance = null;

	public List<StageProgressData> m_StageProgressData = new List<StageProgressData> ();
	/// <summary>
	/// Rebuilt by sortData on each updateUI; it holds the same objects as m_StageProgressData, not
	/// copies.
	/// </summary>
	List<StageProgressData> sortProgressData = new List<StageProgressData> ();
	public string time1;
	public string time2;
	public string time3;
	
	GameObject ContinueItem;
	GameObject ContinueScrollRoot;
	UILabel LabelCDES;
	private UILabel labelOpenTime;
	private UILabel LabelWTitle;
	public bool beginCount;
	public UILabel labelCountDown;
	public float countFloat;

	/// <summary>
	/// Set after the first initUI, so the widget lookups and the countdown start run once per
	/// component.
	/// </summary>
	bool isRead;

	void Awake ()
	{
		instance = this;
		gameObject.transform.localPosition = new Vector3 (5000, 5000, 0);
	}
	
	public void initWidget ()
	{
		gameObject.transform.localPosition = new Vector3 (-110, 0, 0);
		initUI ();
		updateUI ();
	}
	
	void initUI ()
	{
		// Because of this early return, later opens do not reset beginCount or countFloat.
		if (isRead)
			return;
		
		beginCount = true;
		countFloat = 0;
		labelCountDown = SanguoPlayer.getObjByName (gameObject, "labelCountDown").GetComponent<UILabel> ();
		labelOpenTime = SanguoPlayer.getObjByName (gameObject, "labelOpenTime").GetComponent<UILabel> ();
		LabelWTitle = SanguoPlayer.getObjByName (gameObject, "LabelWTitle").GetComponent<UILabel> ();
		LabelCDES = SanguoPlayer.getObjByName (gameObject, "LabelCDES").GetComponent<UILabel> ();
		ContinueItem = SanguoPlayer.getObjByName (gameObject, "ContinueItem");
		ContinueScrollRoot = SanguoPlayer.getObjByName (gameObject, "ContinueScrollRoot");
		
		isRead = true;
	}
	
	public void updateUI (){
		sortData ();
		labelOpenTime.text = SanguoPlayer.cutTimeString (time1) + LocalizationLoader.getNS (30315) + "\n" + SanguoPlayer.cutTimeString (time2);
		LabelWTitle.text = LocalizationLoader.getNS (40754);
		LabelCDES.text = LocalizationLoader.getNS (40756);
		
		// Destroy takes effect at the end of the frame, but the old rows leave cellList now, so
		// only the new rows are tracked.
		for (int i = 0; i < cellList.Count; i++)
			Destroy (cellList [i]);
		cellList.Clear ();
		for (int i = 0; i < sortProgressData.Count; i++) {
			GameObject c = Instantiate (ContinueItem)as GameObject;
			c.transform.parent = ContinueScrollRoot.transform;
			c.transform.localPosition = Vector3.zero;
			c.transform.localScale = Vector3.one;
			ActivityStageProgressPrefab aspp=c.AddComponent<ActivityStageProgressPrefab>();
			c.SetActive(true);
			aspp.initWidget(sortProgressData[i]);
			cellList.Add (c);
		}
		ContinueScrollRoot.GetComponent<UIGrid> ().repositionNow = true;
		// Moves the scroll view back to its start after the rows change.
		ContinueScrollRoot.GetComponent<UIScrollView>().ResetPosition();
	}
	
	List <GameObject>cellList = new List<GameObject> ();
	
	/// <summary>
	/// Stable partition that keeps the original order within each group. For example, [A claimed, B
	/// unclaimed, C claimed] becomes [B, A, C].
	/// </summary>
	void sortData ()
	{
		sortProgressData.Clear ();
		for (int i = 0; i < m_StageProgressData.Count; i++) {
			if (!m_StageProgressData [i].isGet)
				sortProgressData.Add (m_StageProgressData [i]);
		}
		for (int i = 0; i < m_StageProgressData.Count; i++) {
			if (m_StageProgressData [i].isGet)
				sortProgressData.Add (m_StageProgressData [i]);
		}
	}
	
	void Update ()
	{
		if (beginCount) {
			
			// time2 is parsed every frame while counting, so a string DateTime.Parse cannot read
			// makes Update throw.
			beginCount = RunActivityPanel.instance.EndTimeCountDown (ref countFloat, DateTime.Parse (time2), labelCountDown);
		}         
	}

	public void OnBackClicked ()
	{
		gameObject.transform.localPosition = new Vector3 (5000, 5000, 0);
	}
}

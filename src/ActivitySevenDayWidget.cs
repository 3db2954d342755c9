/*
 * Shows a seven-day reward activity. initWidget looks up the labels and writes the title, the
 * description and the open period from beginTime and overTime. initGrid then rebuilds one
 * SevenDayItemStatue row per entry in m_prizeList. Update counts down to overTime through
 * RunActivityPanel.EndTimeCountDown until it returns false.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ActivitySevenDayWidget : MonoBehaviour
{

	static public ActivitySevenDayWidget instance = null;
	public int curDay;
	public UILabel LabelDescribe;
	public UILabel labelOpenTime;
	public UILabel labelCountDown;
	public GameObject SevenDayScrollRoot;
	public GameObject SevenDayItem;
	public List<byte> m_getedList = new List<byte> ();
	public List<short> m_prizeList = new List<short> ();
	public string beginTime = string.Empty;
	public string overTime = string.Empty;
	public string hideTime = string.Empty;
	public bool beginCount = false;
	public float countFloat = 0;
	void Awake ()
	{
		instance = this;
		gameObject.transform.localPosition = new Vector3 (5000, 5000, 0);
	}
	
	// Use this for initialization
	void Start ()
	{

	}
	
	public void initWidget ()
	{
		// Each open restarts the countdown with a zero accumulator.
		beginCount = true;
		countFloat = 0;
		labelCountDown = SanguoPlayer.getObjByName (gameObject, "labelCountDown").GetComponent<UILabel> ();
		UILabel labelWtitle = SanguoPlayer.getObjByName (gameObject, "LabelWTitle").GetComponent<UILabel> ();
		labelWtitle.text = LocalizationLoader.getNS (30215);
		gameObject.transform.localPosition = new Vector3 (-110, 0, 0);
		labelOpenTime = SanguoPlayer.getObjByName (gameObject, "labelOpenTime").GetComponent<UILabel> ();
		LabelDescribe = SanguoPlayer.getObjByName (gameObject, "LabelDescribe").GetComponent<UILabel> ();
		SevenDayScrollRoot = SanguoPlayer.getObjByName (gameObject, "SevenDayScrollRoot");
		SevenDayItem = SanguoPlayer.getObjByName (gameObject, "SevenDayItem");
		LabelDescribe.text = LocalizationLoader.getNS (30214);
		labelOpenTime.text = SanguoPlayer.cutTimeString (beginTime) + LocalizationLoader.getNS (30315) + "\n" + SanguoPlayer.cutTimeString (overTime);
		initGrid ();
	}

	public void initGrid ()
	{
		// Passing true also finds inactive rows, so hidden leftovers are cleared before the
		// rebuild.
		SevenDayItemStatue[] Items = SevenDayScrollRoot.GetComponentsInChildren<SevenDayItemStatue> (true);
		for (int i = 0; i < Items.Length; i++) {
			DestroyImmediate (Items [i].gameObject);
		}
		for (int i = 0; i < m_prizeList.Count; i++) {
			GameObject trainingItem = Instantiate (SevenDayItem)as GameObject;
			trainingItem.transform.parent = SevenDayScrollRoot.transform;
			trainingItem.transform.localScale = Vector3.one;
			// Clones start at z -10 before the grid repositions them.
			trainingItem.transform.localPosition = new Vector3 (0, 0, -10);
			trainingItem.SetActive (true);
			SevenDayItemStatue scr = trainingItem.AddComponent<SevenDayItemStatue> ();
			// Row i gets its index and the prize ID at m_prizeList[i]; refreshInfo then draws the
			// row from those two values.
			scr.curIndex = i;
			scr.curPrizeID = m_prizeList [i];
			scr.refreshInfo ();
		}
		SevenDayScrollRoot.GetComponent<UIGrid> ().repositionNow = true;
	}

	void Update ()
	{
		if (beginCount) {
			
			// overTime is parsed every frame, so a string DateTime.Parse cannot read makes Update
			// throw.
			beginCount = RunActivityPanel.instance.EndTimeCountDown (ref countFloat, DateTime.Parse (overTime), labelCountDown);
		}

	}
	public void OnBackClicked ()
	{
		gameObject.transform.localPosition = new Vector3 (5000, 5000, 0);
	}
}

/*
 * Shows a ranking activity. Other code fills m_prizeList, m_racingList, the time strings and
 * racingSid, then calls initWidget. initWidget sets the labels and rebuilds one ActivityRacingItem
 * row per prize. Update runs the countdown to time2 each frame until
 * RunActivityPanel.EndTimeCountDown returns false.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RacingInfo
{
	public string name;
	public short head;
	public int level;
	
}
public class ActivityRacingWight : MonoBehaviour
{
	/// <summary>
	/// ActivityRacingItem reads racingSid through this field, so it must be set before any row
	/// refreshes.
	/// </summary>
	static public ActivityRacingWight instance = null;
	public List<short> m_prizeList = new List<short> ();
	public List<RacingInfo> m_racingList = new List<RacingInfo> ();
	public UILabel LabelRDES;
	public UILabel labelOpenTime;
	public UILabel LabelRDES02;
	public string time1;
	public string time2;
	public string time3;
	public short racingSid;
	GameObject RacingScrollRoot;
	GameObject RacingItem;
	public bool beginCount ;
	public UILabel labelCountDown ;
	public float countFloat ;
	void Awake ()
	{
		instance = this;
		gameObject.transform.localPosition = new Vector3 (5000, 5000, 0);
	
	}
	public void initWidget ()
	{
		// Restarts the countdown from a zero accumulator each time the panel opens.
		beginCount = true;
		countFloat = 0;
		labelCountDown = SanguoPlayer.getObjByName (gameObject, "labelCountDown").GetComponent<UILabel> ();
		LabelRDES02 = SanguoPlayer.getObjByName (gameObject, "LabelRDES02").GetComponent<UILabel> ();
		LabelRDES02.text = LocalizationLoader.getNS (30316);
		UILabel labelWtitle = SanguoPlayer.getObjByName (gameObject, "LabelWTitle").GetComponent<UILabel> ();
		labelWtitle.text = LocalizationLoader.getNS (30220);
		gameObject.transform.localPosition = new Vector3 (-110, 0, 0);
		RacingScrollRoot = SanguoPlayer.getObjByName (gameObject, "RacingScrollRoot");
		RacingItem = SanguoPlayer.getObjByName (gameObject, "RacingItem");
		LabelRDES = SanguoPlayer.getObjByName (gameObject, "LabelRDES").GetComponent<UILabel> ();
		labelOpenTime = SanguoPlayer.getObjByName (gameObject, "labelOpenTime").GetComponent<UILabel> ();
		LabelRDES.text = LocalizationLoader.getNS (30199);

		ActivityRacingItem[] Items = RacingScrollRoot.GetComponentsInChildren<ActivityRacingItem> ();
		labelOpenTime.text = SanguoPlayer.cutTimeString (time1) + LocalizationLoader.getNS (30315) + "\n" + SanguoPlayer.cutTimeString (time2);
		for (int i = 0; i < Items.Length; i++) {
			// Old rows are destroyed immediately, so the grid does not count them when it
			// repositions.
			DestroyImmediate (Items [i].gameObject);
		}
		// Rows follow m_prizeList, and each rank is the index plus one. With 5 prizes and 3
		// racers, ranks 4 and 5 get no m_info and show the placeholder.
		for (int i = 0; i < m_prizeList.Count; i++) {
			GameObject trainingItem = Instantiate (RacingItem)as GameObject;
			trainingItem.transform.parent = RacingScrollRoot.transform;
			trainingItem.transform.localScale = Vector3.one;
			trainingItem.transform.localPosition = Vector3.zero;
			trainingItem.SetActive (true);
			ActivityRacingItem tip = trainingItem.AddComponent<ActivityRacingItem> ();
			tip.prizeSid = m_prizeList [i];
			tip.Rank = i + 1;
			if (i < m_racingList.Count) {
				tip.m_info = m_racingList [i];
			}
			tip.RefreshItemInfo ();
		}
		RacingScrollRoot.GetComponent<UIGrid> ().repositionNow = true;
	}
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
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

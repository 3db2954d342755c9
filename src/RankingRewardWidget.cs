/*
 * Shows a ranking reward window with opening and closing times, a countdown to time2, and one
 * RankingRewardItem row per prize sid in m_prizeList. Awake parks the window off screen.
 * initWidget fills the static labels, moves the window into view, raises the countdown flag and
 * starts initAndRefreshGrid. On its first run that coroutine builds rows from the
 * RankingRewardItem template, pairing row i with m_rankingPlayerList[i] when present; on later
 * runs it only rebinds player info on the existing rows. Update drives the countdown through
 * RunActivityPanel until that call returns false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class RankingRewardWidget : MonoBehaviour {

	/// <summary>
	/// Shown through cutTimeString as the start of the open period.
	/// </summary>
	public string time1;

	/// <summary>
	/// Shown as the end of the open period and parsed with DateTime.Parse on every Update frame
	/// while counting, so it must hold a parseable date string.
	/// </summary>
	public string time2;

	public string time3;

	private UILabel labelOpenTime;
	private UILabel LabelDes;

	private UILabel LabelTT02;

	public static RankingRewardWidget instance = null;

	/// <summary>
	/// One row is created per entry, and the entry's position plus one becomes that row's rank.
	/// </summary>
	public List<short> m_prizeList = new List<short>();

	public List<rankingRewardInfo> m_rankingPlayerList = new List<rankingRewardInfo>();

	private GameObject RankingRewardScrollRoot;
	private GameObject RankingRewardItem;

	public bool beginCount;
	public UILabel labelCountDown;
	public float countFloat;

	public void initWidget()
	{
		updateUI ();

		// countFloat starts at zero and is passed by ref, so EndTimeCountDown can carry its value
		// across frames.
		beginCount = true;
		countFloat = 0;

		labelCountDown = SanguoPlayer.getObjByName (gameObject, "labelCountDown").GetComponent<UILabel> ();

		LabelTT02 = SanguoPlayer.getObjByName (gameObject, "LabelTT02").GetComponent<UILabel> ();
		LabelTT02.text = LocalizationLoader.getNS (30317);

		UILabel LabelWTitle = SanguoPlayer.getObjByName (gameObject, "LabelWTitle").GetComponent<UILabel> ();
		LabelWTitle.text = LocalizationLoader.getNS (30219);

		gameObject.transform.localPosition = new Vector3 (-110f, 0f, 0f);

		LabelDes = SanguoPlayer.getObjByName (gameObject, "LabelDes").GetComponent<UILabel> ();
		LabelDes.text = LocalizationLoader.getNS (30261);

		RankingRewardScrollRoot = SanguoPlayer.getObjByName (gameObject, "RankingRewardScrollRoot");
		RankingRewardItem = SanguoPlayer.getObjByName (gameObject, "RankingRewardItem");

		labelOpenTime = SanguoPlayer.getObjByName (gameObject, "labelOpenTime").GetComponent<UILabel> ();

		labelOpenTime.text = SanguoPlayer.cutTimeString(time1) + LocalizationLoader.getNS(30315) + "\n" + SanguoPlayer.cutTimeString(time2);

		StartCoroutine ("initAndRefreshGrid");
	}

	IEnumerator initAndRefreshGrid()
	{
		// The 0.1 s wait defers grid building past the setup done in initWidget.
		yield return new WaitForSeconds (0.1f);

		if (RankingRewardScrollRoot != null && RankingRewardItem != null) 
		{
			// Inactive children are included, so any existing row sends the coroutine to the
			// refresh-only branch, and prizes and ranks stay as the first build made them.
			RankingRewardItem[] list = RankingRewardScrollRoot.GetComponentsInChildren<RankingRewardItem>(true);

			if (list.Length == 0) 
			{
				for (int i = 0; i < m_prizeList.Count; i ++) 
				{
					GameObject obj = Instantiate (RankingRewardItem) as GameObject;
					// Rows are named by zero-based index while their rank is index + 1, so object
					// 0 holds rank 1.
					obj.name = i + "";
					obj.transform.parent = RankingRewardScrollRoot.transform;
					obj.transform.localPosition = Vector3.zero;
					obj.transform.localScale = Vector3.one;

					// global:: is needed because the field RankingRewardItem, a GameObject, hides
					// the component type of the same name inside this class.
					RankingRewardItem statue = obj.AddComponent<global::RankingRewardItem> ();
					statue.index = i + 1;
					statue.prizeSid = m_prizeList [i];

					// Prizes beyond the end of the ranked player list get a null info and show the
					// placeholder name.
					if (i < m_rankingPlayerList.Count) 
					{
						statue.info = m_rankingPlayerList [i];
					} 
					else 
					{
						statue.info = null;
					}

					statue.RefreshInfo ();
					obj.SetActive (true);
				}
			} 
			else 
			{
				// Only player info is rebound here; a changed m_prizeList does not add, remove or
				// re-prize rows.
				for (int i = 0; i < list.Length; i++) 
				{
					if (i < m_rankingPlayerList.Count) 
					{
						list [i].info = m_rankingPlayerList [i];
					} 
					else 
					{
						list [i].info = null;
					}

					list [i].RefreshPlayerInfo ();
				}
			}

			RankingRewardScrollRoot.GetComponent<UIGrid> ().repositionNow = true;
		}
	}

	public void updateUI()
	{

	}

	void Awake()
	{
		instance = this;
		gameObject.transform.localPosition = new Vector3(5000f,5000f,0f);
	}

	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
		if (beginCount) 
		{
			// The return value becomes beginCount, so once it is false the countdown stops until
			// initWidget raises the flag again.
			beginCount = RunActivityPanel.instance.EndTimeCountDown(ref countFloat, DateTime.Parse(time2), labelCountDown);
		}

	}


	public void OnBackClicked()
	{
		// This only moves the window off screen; it stays active, so Update keeps the countdown
		// running.
		gameObject.transform.localPosition = new Vector3(5000f,5000f,0f);
	}
}

/*
 * Runs a cumulative-recharge activity panel. Tiers in m_AllCZData are filled elsewhere before
 * initWidget runs. initWidget reads the player's cumulative charge total and marks each tier it
 * reaches as finished. It caches child widgets once, then rebuilds one ActivityAllCZPrefab row per
 * tier, with unclaimed tiers first. The panel is shown and hidden by moving it to and from (5000,
 * 5000). The static instance lets rows read allCZ and rebuild the list after a claim.
 */
using UnityEngine;
using System.Collections.Generic;

public class AllCZData
{
	public int czNum;			//充值所需数量
	public int giftSid;			//充值领取奖励的SID
	/// <summary>
	/// Is the tier's position in m_AllCZData; the row's claim handler uses it to mark the tier
	/// claimed.
	/// </summary>
	public int index;
	public bool isGet;
	public bool isFinish;

}

public class ActivityAllCZ : MonoBehaviour {
	
	public static ActivityAllCZ instance = null;
	public int allCZ;
	public DoubleXSActivityInfo allCZInfo;
	private string time1, time2, time3;
	public List<AllCZData> m_AllCZData = new List<AllCZData>();
	private List<AllCZData> sortAllCZData = new List<AllCZData>();
	
	private GameObject ContinueItem;
	private GameObject ContinueScrollRoot;
	private UILabel LabelCDES;
	private UILabel labelOpenTime;
	private UILabel LabelWTitle;
	
	private bool isRead = false;
	
	private List<GameObject> cellList = new List<GameObject>();
	public bool beginCount = false;
	public UILabel labelCountDown;
	public float countFloat = 0;
	
	void Awake ()
	{	
		instance = this;
		// Parks the panel off-screen until initWidget moves it into view.
		gameObject.transform.localPosition = new Vector3 (5000f , 5000f , 0);
	}
	
	public void initWidget()
	{
		beginCount = true;
		countFloat = 0;
		labelCountDown  = SanguoPlayer.getObjByName (gameObject, "labelCountDown").GetComponent<UILabel>();
		gameObject.transform.localPosition = new Vector3 (-110f , 0 , 0);
		time1 = allCZInfo.time_start.ToString("yyyy-M-d HH:mm:ss");
		time2 = allCZInfo.time_end.ToString("yyyy-M-d HH:mm:ss");
		time3 = allCZInfo.time_hide.ToString("yyyy-M-d HH:mm:ss");
		allCZ = SanguoPlayer.instance.getStageDictValue (DailyState.CUMULATIVE_CHARGE_VALUE);
		// isFinish is only set here, never cleared. For example, a tier with czNum 500 and allCZ
		// 600 becomes finished.
		for(int i=0;i<m_AllCZData.Count;i++)
		{
			if(allCZ>=m_AllCZData[i].czNum)
			{
				m_AllCZData[i].isFinish = true;
			}
		}
		initUI();
		updateUI();
	}
	
	void Update()
	{
		if(beginCount)
		{
			// The countdown's return value decides whether it keeps running, and countFloat is
			// passed by ref as its running accumulator.
			beginCount = RunActivityPanel.instance.EndTimeCountDown (ref countFloat,allCZInfo.time_end, labelCountDown);
		}
	}
	
	private void initUI()
	{
		// Child lookups happen only on the first call; later calls reuse the cached widgets.
		if(isRead)
		{
			return ;
		}
		labelOpenTime = SanguoPlayer.getObjByName (gameObject, "labelOpenTime").GetComponent<UILabel>();
		LabelWTitle = SanguoPlayer.getObjByName (gameObject, "LabelWTitle").GetComponent<UILabel>();
		LabelCDES = SanguoPlayer.getObjByName (gameObject, "LabelCDES").GetComponent<UILabel>();
		ContinueItem = SanguoPlayer.getObjByName (gameObject, "ContinueItem");
		ContinueScrollRoot = SanguoPlayer.getObjByName (gameObject, "ContinueScrollRoot");
		
		
		
		isRead = true;
	}
	
	public void updateUI()
	{
		sortData ();
		labelOpenTime.text = SanguoPlayer.cutTimeString(time1)+LocalizationLoader.getNS(30315)+"\n"+SanguoPlayer.cutTimeString(time2);
		LabelWTitle.text = GuideManage.getLanguage(allCZInfo.name);
		LabelCDES.text = GuideManage.getLanguage(allCZInfo.des);
		// Old rows are destroyed before rebuilding, so repeated refreshes do not duplicate rows.
		for(int i=0;i<cellList.Count;i++)
		{
			Destroy(cellList[i]);
		}
		
		cellList.Clear();
		
		for(int j=0;j<sortAllCZData.Count;j++)
		{
			GameObject continueItem = Instantiate(ContinueItem) as GameObject;
			continueItem.transform.parent = ContinueScrollRoot.transform;
			continueItem.transform.localPosition = Vector3.zero;
			continueItem.transform.localScale = Vector3.one;
			ActivityAllCZPrefab prefab = continueItem.AddComponent<ActivityAllCZPrefab>();
			continueItem.SetActive(true);
			prefab.initWidget(sortAllCZData[j]);
			cellList.Add(continueItem);
		}
		// The grid is repositioned and the scroll view reset after all rows are added.
		ContinueScrollRoot.GetComponent<UIGrid>().repositionNow = true;
		ContinueScrollRoot.GetComponent<UIScrollView>().ResetPosition();
	}
	
	/// <summary>
	/// Does two stable passes. For example, tiers A (claimed), B and C (claimed) come out in the
	/// order B, A, C.
	/// </summary>
	private void sortData()
	{
		sortAllCZData.Clear();
		for(int i=0;i<m_AllCZData.Count;i++)
		{
			if(!m_AllCZData[i].isGet)
				sortAllCZData.Add(m_AllCZData[i]);
		}
		for(int j=0;j<m_AllCZData.Count;j++)
		{
			if(m_AllCZData[j].isGet)
				sortAllCZData.Add(m_AllCZData[j]);
		}
	}
	
	public void OnBackClicked()
	{
		gameObject.transform.localPosition = new Vector3 (5000f , 5000f , 0);
	}
}

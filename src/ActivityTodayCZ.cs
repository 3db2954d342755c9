/*
 * Shows a daily recharge reward list. ActivityTodayCZ holds TodayCZData tiers and creates one
 * ActivityTodayCZPrefab row per tier, and each row reads the panel's allCZ to draw its progress.
 * initWidget takes the dates from todayCZInfo and the recharge total from the player's daily
 * state. It flags the tiers that total has reached and restarts the countdown on every call.
 * Claiming a tier marks it in m_TodayCZData, rebuilds the list with claimed tiers last, and
 * notifies RunActivityPanel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ActivityTodayCZPrefab:MonoBehaviour
{
	private TodayCZData m_data;
	private GameObject gridRoot;
	private GameObject btn_lingqu;
	private GameObject objGeted;
	private GameObject itembox;
	
	
	private GameObject obj_jindu;
	private GameObject sprite_jindu;
	
	private UILabel label_rwTitle;
	private UILabel label_rwAward;
	private UILabel LabelBtnLq;
	private UILabel label_left;
	private UILabel label_right;
	private bool isRead = false;
	
	private string m_itemPath = "UI/Prefab/itembox";
	
	private List<GameObject> listObj = new List<GameObject>();
	
	void initUI(){
		if (isRead) {
			return;
		}
		LabelBtnLq = SanguoPlayer.getObjByName (this.gameObject, "LabelBtnLq").GetComponent<UILabel> ();
		gridRoot = SanguoPlayer.getObjByName(this.gameObject,"gridRoot");
		btn_lingqu =SanguoPlayer.getObjByName(this.gameObject,"btn_lingqu");
		obj_jindu =SanguoPlayer.getObjByName(this.gameObject,"obj_jindu");
		sprite_jindu=SanguoPlayer.getObjByName(this.gameObject,"sprite_jindu");
		objGeted=SanguoPlayer.getObjByName(this.gameObject,"objGeted");
		label_rwTitle=SanguoPlayer.getObjByName(this.gameObject,"label_rwTitle").GetComponent<UILabel>();
		label_rwAward=SanguoPlayer.getObjByName(this.gameObject,"label_rwAward").GetComponent<UILabel>();
		label_left=SanguoPlayer.getObjByName(this.gameObject,"label_left").GetComponent<UILabel>();
		label_right=SanguoPlayer.getObjByName(this.gameObject,"label_right").GetComponent<UILabel>();
		
		itembox = (GameObject)Resources.Load (m_itemPath);
		
		UIEventListener.Get (btn_lingqu).onClick = FunBtnClick;
		isRead = true;
	}
	
	public void initWidget(TodayCZData data){
		m_data = data;
		initUI ();
		updateUI ();
	}
	void updateUI(){
		// Claimed tiers hide the bar and the button; unclaimed ones show the bar, and the button
		// only once isFinish is set.
		if(m_data.isGet){
			objGeted.SetActive(true);
			btn_lingqu.SetActive(false);
			obj_jindu.SetActive(false);
		}else{
			obj_jindu.SetActive(true);
			objGeted.SetActive(false);
			if(m_data.isFinish){
				btn_lingqu.SetActive(true);	
				sprite_jindu.GetComponent<UISprite>().fillAmount = 1;
				label_left.text=m_data.czNum.ToString();
				label_right.text=m_data.czNum.ToString();
			}else{
				btn_lingqu.SetActive(false);
				// Fill is the day's recharge total over the tier amount, e.g. 60 toward 100 gives
				// 0.6 with labels 60 and 100; finished tiers instead show a full bar with the tier
				// amount on both labels.
				float progress = (float)ActivityTodayCZ.instance.allCZ/(float)m_data.czNum;
				sprite_jindu.GetComponent<UISprite>().fillAmount =progress;
				label_left.text=ActivityTodayCZ.instance.allCZ.ToString();
				label_right.text=m_data.czNum.ToString();
			}
		}
		
		label_rwTitle.text = string.Format(LocalizationLoader.getNS(40762),m_data.czNum);
		label_rwAward.text = LocalizationLoader.getNS(30031);
		LabelBtnLq.text = LocalizationLoader.getNS(30032);
		// Previous reward icons are destroyed first; their removal is deferred to the end of the
		// frame.
		for (int i = 0; i < listObj.Count; i++) {
			GameObject.Destroy(listObj[i]);
		}
		listObj.Clear();
		
		List<SanguoItem> tmpAwards = new List<SanguoItem>();
		tmpAwards = SanguoPlayer.getSanguoItemsByPrizeSid(m_data.giftSid);
		for (int i = 0; i < tmpAwards.Count; i++) {
			addItem(tmpAwards[i],itembox);
		}
		gridRoot.GetComponent<UIGrid> ().repositionNow = true;
	}
	
	private void FunBtnClick(GameObject obj)
	{
		SanguoNetGameActivity activity = new SanguoNetGameActivity ();
		activity.getTodayCZGift (m_data.index,HandleNetMsg);
	}
	void HandleNetMsg(NetMessageModel message){
		Debug.Log ("奖励返回");
		byte flag = message.ReadByte ();
		
		SanguoReward awardTmp = SanguoPlayer.getPrizeTemplateToReward (PrizeTemplate.getPrizeTemplate (m_data.giftSid));
		//显示奖励		
		ArrayList data = new ArrayList ();
		data.Add (awardTmp);
		AwardPopupPanel.instance.initWidget(data,null,AwardPopupPanel.AwakePopupType.APT_Node);
		
		// index must equal the tier's position in m_TodayCZData, because rows are bound in sorted
		// order while the flag is set on the master list; the rebuild then destroys this row along
		// with the others.
		ActivityTodayCZ.instance.m_TodayCZData[m_data.index].isGet=true;
		ActivityTodayCZ.instance.updateUI();
		RunActivityPanel.instance.UpdateTodayCZ ();

	}
	
	void addItem(SanguoItem _info, GameObject moban, string _name = "")
	{
		GameObject item = Instantiate(moban) as GameObject;
		item.transform.parent = this.gridRoot.transform;
		item.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
		item.transform.localPosition = Vector3.zero;
		
		item.GetComponent<ItemBox>().setItem(_info,-1);
		
		item.SetActive(true);
		listObj.Add(item);
	}
}


public class TodayCZData{
	public int czNum;
	public int giftSid;
	public int index;
	public bool isGet = false;
	public bool isFinish = false;
	
	public TodayCZData(){
		
	}
}
public class ActivityTodayCZ : MonoBehaviour
{
	/// <summary>
	/// Recharge total for the day, filled in by initWidget before the rows are built so they read
	/// the current value.
	/// </summary>
	public int allCZ = 0;
	/// <summary>
	/// Must be assigned before initWidget reads its start, end and time_hide dates, and before
	/// updateUI reads its name and description.
	/// </summary>
	public DoubleXSActivityInfo todayCZInfo = null;
	private string time1 ="";
	private string time2 ="";//现在就是结束时间
	private string time3 ="";
	private GameObject ContinueItem;
	private GameObject ContinueScrollRoot;
	
	private UILabel LabelCDES;
	private UILabel labelOpenTime;
	private UILabel LabelWTitle;
	
	public bool beginCount = false;
	public UILabel labelCountDown;
	public float countFloat=0;
	private bool isRead = false;
	public List<TodayCZData> m_TodayCZData = new List<TodayCZData>();
	private List<TodayCZData> sortTodayCZData = new List<TodayCZData>();
	private List<GameObject> cellList = new List<GameObject> ();
	public static ActivityTodayCZ instance = null;
	private void Awake (){
		instance = this;
		// Parks the panel out of view while keeping it active, so Update still runs.
		this.gameObject.transform.localPosition = new Vector3 (5000, 5000, 0);
	}
	
	public void initWidget(){
		this.gameObject.transform.localPosition = new Vector3 (-110, 0, 0);
		// Unlike the star panel, the countdown restarts on every open, not only the first.
		beginCount = true;
		countFloat = 0;
		labelCountDown = SanguoPlayer.getObjByName (this.gameObject, "labelCountDown").GetComponent<UILabel> ();
		// Dates are stored as strings without leading zeros in month and day; Update parses time2
		// back with DateTime.Parse on each frame of the countdown.
		time1 = todayCZInfo.time_start.ToString("yyyy-M-d");
		time2 = todayCZInfo.time_end.ToString("yyyy-M-d");
		time3 = todayCZInfo.time_hide.ToString("yyyy-M-d");
		allCZ = SanguoPlayer.instance.getStageDictValue (DailyState.DAILY_RECHARGE_VALUE);
		// Tiers the total has reached are flagged finished, e.g. a total of 100 marks tiers of 50
		// and 100 but not 200; a flag already set is never cleared here.
		for(int i=0;i<m_TodayCZData.Count;i++){
			if(allCZ>=m_TodayCZData[i].czNum){
				m_TodayCZData[i].isFinish=true;
			}
		}
		initUI ();
		updateUI ();
	}
	void initUI(){
		if (isRead) {
			return;
		}
		labelOpenTime = SanguoPlayer.getObjByName(this.gameObject,"labelOpenTime").GetComponent<UILabel>();
		LabelWTitle = SanguoPlayer.getObjByName(this.gameObject,"LabelWTitle").GetComponent<UILabel>();
		LabelCDES = SanguoPlayer.getObjByName(this.gameObject,"LabelCDES").GetComponent<UILabel>();
		ContinueItem = SanguoPlayer.getObjByName(this.gameObject,"ContinueItem");
		ContinueScrollRoot = SanguoPlayer.getObjByName(this.gameObject,"ContinueScrollRoot");
		isRead = true;
	}

	public void updateUI(){
		sortData ();
		labelOpenTime.text = SanguoPlayer.cutTimeString(time1) + LocalizationLoader.getNS(30315) + "\n" +SanguoPlayer.cutTimeString(time2);
		LabelWTitle.text = GuideManage.getLanguage (todayCZInfo.name);
		LabelCDES.text = GuideManage.getLanguage (todayCZInfo.des);
		for (int i = 0; i < cellList.Count; i++) {
			GameObject.Destroy(cellList[i]);
		}
		cellList.Clear ();
		// Each sorted tier gets a new clone of the ContinueItem template with a fresh row
		// component, so rows from earlier refreshes are never reused.
		for (int i = 0; i < sortTodayCZData.Count; i++) {
			GameObject item = Instantiate(ContinueItem) as GameObject;
			item.transform.parent = ContinueScrollRoot.transform;
			item.transform.localPosition = Vector3.zero;
			item.transform.localScale = Vector3.one;
			ActivityTodayCZPrefab cont = item.AddComponent<ActivityTodayCZPrefab>();	
			item.SetActive(true);
			cont.initWidget(sortTodayCZData[i]);		
			cellList.Add(item);
		}
		ContinueScrollRoot.GetComponent<UIGrid> ().repositionNow = true;
		ContinueScrollRoot.GetComponent<UIScrollView> ().ResetPosition ();
	}

	void Update(){
		if (beginCount) {
			beginCount = RunActivityPanel.instance.EndTimeCountDown (ref countFloat,DateTime.Parse(time2),labelCountDown);
		}
	}
	/// <summary>
	/// Puts unclaimed tiers before claimed ones, keeping the original order within each group; e.g.
	/// tiers 50 claimed, 100 open, 200 open give 100, 200, 50.
	/// </summary>
	void sortData(){
		sortTodayCZData.Clear ();
		for(int i=0;i<m_TodayCZData.Count;i++){
			if(!m_TodayCZData[i].isGet){
				sortTodayCZData.Add(m_TodayCZData[i]);
			}
		}
		for(int i=0;i<m_TodayCZData.Count;i++){
			if(m_TodayCZData[i].isGet){
				sortTodayCZData.Add(m_TodayCZData[i]);
			}
		}
	}
	
	/// <summary>
	/// Only moves the panel out of view; its countdown and rows are left as they are.
	/// </summary>
	public void OnBackClicked (){
		this.gameObject.transform.localPosition = new Vector3 (5000, 5000, 0);
	}
}

/*
 * Shows a star-count reward list. ActivityStageStar owns the StageStarData entries and builds one
 * ActivityStageStarPrefab row per entry under a scrolling grid. Each row reads the panel's allStar
 * through the static instance to draw its progress. The panel is shown and hidden by moving it
 * between a visible and a far-off position, and while counting it refreshes a countdown label
 * every frame toward the end time in time2. A successful claim flags the entry in m_StageStarData
 * and triggers a full rebuild that lists unclaimed entries before claimed ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ActivityStageStarPrefab:MonoBehaviour
{
	private StageStarData m_data;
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
	
	public void initWidget(StageStarData data){
		m_data = data;
		initUI ();
		updateUI ();
	}
	void updateUI(){
		// Claimed rows hide both the button and the progress bar; unclaimed rows show the bar, and
		// the button appears only when the entry is finished.
		if(m_data.isGet){
			objGeted.SetActive(true);
			btn_lingqu.SetActive(false);
			obj_jindu.SetActive(false);
		}else{
			obj_jindu.SetActive(true);
			objGeted.SetActive(false);
			if(m_data.isFinish){
				btn_lingqu.SetActive(true);	
				// A finished entry draws a full bar with the target on both labels, e.g. a target
				// of 30 shows 30 and 30.
				sprite_jindu.GetComponent<UISprite>().fillAmount = 1;
				label_left.text=m_data.starNum.ToString();
				label_right.text=m_data.starNum.ToString();
			}else{
				btn_lingqu.SetActive(false);
				// Progress is allStar divided by the target as floats, e.g. 12 stars toward 30
				// gives a fill of 0.4 with labels 12 and 30.
				float progress = (float)ActivityStageStar.instance.allStar/(float)m_data.starNum;
				sprite_jindu.GetComponent<UISprite>().fillAmount =progress;
				label_left.text=ActivityStageStar.instance.allStar.ToString();
				label_right.text=m_data.starNum.ToString();
			}
		}

		label_rwTitle.text = string.Format(LocalizationLoader.getNS(40759),m_data.starNum);
		label_rwAward.text = LocalizationLoader.getNS(30031);
		LabelBtnLq.text = LocalizationLoader.getNS(30032);
		// Old reward icons are destroyed before rebuilding so repeated refreshes do not accumulate
		// them.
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
		activity.getZXGift (m_data.index,HandleNetMsg);
	}
	void HandleNetMsg(NetMessageModel message){
		Debug.Log ("奖励返回");
		byte flag = message.ReadByte ();
		
		SanguoReward awardTmp = SanguoPlayer.getPrizeTemplateToReward (PrizeTemplate.getPrizeTemplate (m_data.giftSid));
		//显示奖励		
		ArrayList data = new ArrayList ();
		data.Add (awardTmp);
		AwardPopupPanel.instance.initWidget(data,null,AwardPopupPanel.AwakePopupType.APT_Node);
		
		// m_data.index addresses the owner's master list, not the sorted display order, so it must
		// equal the entry's position in m_StageStarData.
		ActivityStageStar.instance.m_StageStarData[m_data.index].isGet=true;
		ActivityStageStar.instance.updateUI();
		RunActivityPanel.instance.UpdateStageZX ();
	}

	void addItem(SanguoItem _info, GameObject moban, string _name = "")
	{
		// Clones the itembox resource into the reward grid at three-quarter scale; the grid lays
		// it out once updateUI sets repositionNow.
		GameObject item = Instantiate(moban) as GameObject;
		item.transform.parent = this.gridRoot.transform;
		item.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
		item.transform.localPosition = Vector3.zero;
		
		item.GetComponent<ItemBox>().setItem(_info,-1);
		
		item.SetActive(true);
		listObj.Add(item);
	}
}


public class StageStarData{
	public int starNum;
	public int giftSid;
	/// <summary>
	/// Position of this entry in ActivityStageStar.m_StageStarData, sent with the claim request and
	/// used to flag the entry afterward.
	/// </summary>
	public int index;
	public bool isGet = false;
	public bool isFinish = false;
	
	public StageStarData(){
		
	}
}
public class ActivityStageStar : MonoBehaviour
{
	/// <summary>
	/// Star total that unfinished rows divide by their starNum when drawing progress.
	/// </summary>
	public int allStar = 0;
	public string time1 ="";
	public string time2 ="";//现在就是结束时间
	public string time3 ="";
	private GameObject ContinueItem;
	private GameObject ContinueScrollRoot;
	
	private UILabel LabelCDES;
	private UILabel labelOpenTime;
	private UILabel LabelWTitle;
	private bool isRead = false;
	
	public bool beginCount = false;
	public UILabel labelCountDown;
	public float countFloat=0;
	public List<StageStarData> m_StageStarData = new List<StageStarData>();
	private List<StageStarData> sortStageStarData = new List<StageStarData>();
	private List<GameObject> cellList = new List<GameObject> ();
	/// <summary>
	/// Set in Awake; rows and claim replies reach the panel through this field, so they update the
	/// most recently awakened panel.
	/// </summary>
	public static ActivityStageStar instance = null;
	private void Awake (){
		instance = this;
		// Parks the panel far from its shown position of (-110, 0, 0); the object stays active, so
		// Update keeps running while it is out of view.
		this.gameObject.transform.localPosition = new Vector3 (5000, 5000, 0);
	}
	
	public void initWidget(){
		this.gameObject.transform.localPosition = new Vector3 (-110, 0, 0);
		initUI ();
		updateUI ();
	}
	void Update(){
		if (beginCount) {
			// The helper's return value decides whether counting continues; time2 is parsed again
			// on every frame while counting is on.
			beginCount = RunActivityPanel.instance.EndTimeCountDown (ref countFloat,DateTime.Parse(time2),labelCountDown);
		}
	}
	void initUI(){
		if (isRead) {
			return;
		}
		
		// The countdown starts only on the first initUI call, because later calls return at the
		// isRead check.
		beginCount = true;
		countFloat = 0;
		labelCountDown = SanguoPlayer.getObjByName (this.gameObject, "labelCountDown").GetComponent<UILabel> ();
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
		LabelWTitle.text = LocalizationLoader.getNS (40755);
		LabelCDES.text = LocalizationLoader.getNS (40757);
		for (int i = 0; i < cellList.Count; i++) {
			GameObject.Destroy(cellList[i]);
		}
		cellList.Clear ();
		// Each sorted entry gets a fresh clone of the ContinueItem template with a new row
		// component, which initWidget then fills; ResetPosition afterward moves the scroll view
		// back to its start.
		for (int i = 0; i < sortStageStarData.Count; i++) {
			GameObject item = Instantiate(ContinueItem) as GameObject;
			item.transform.parent = ContinueScrollRoot.transform;
			item.transform.localPosition = Vector3.zero;
			item.transform.localScale = Vector3.one;
			ActivityStageStarPrefab cont = item.AddComponent<ActivityStageStarPrefab>();	
			item.SetActive(true);
			cont.initWidget(sortStageStarData[i]);		
			cellList.Add(item);
		}
		ContinueScrollRoot.GetComponent<UIGrid> ().repositionNow = true;
		ContinueScrollRoot.GetComponent<UIScrollView> ().ResetPosition ();
	}

	/// <summary>
	/// Stable partition: unclaimed entries come first, then claimed ones, and each group keeps its
	/// original order; e.g. A claimed, B unclaimed, C claimed gives B, A, C.
	/// </summary>
	void sortData(){
		sortStageStarData.Clear ();
		for(int i=0;i<m_StageStarData.Count;i++){
			if(!m_StageStarData[i].isGet){
				sortStageStarData.Add(m_StageStarData[i]);
			}
		}
		for(int i=0;i<m_StageStarData.Count;i++){
			if(m_StageStarData[i].isGet){
				sortStageStarData.Add(m_StageStarData[i]);
			}
		}
	}
	
	public void OnBackClicked (){
		this.gameObject.transform.localPosition = new Vector3 (5000, 5000, 0);
	}
}

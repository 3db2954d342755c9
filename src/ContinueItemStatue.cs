/*
 * Displays one continuous-login reward row. RefreshItemInfo reads m_info, fills the localized
 * labels, picks which status widgets are visible and rebuilds the reward icons. A click on the
 * claim button finds this row's position in ContinuousLoginWidget.m_continueList by matching days
 * and sends a claim request. HandleRewardMsg then shows the reward popup, records the days as
 * claimed and refreshes the list and activity panels. m_info must be set before RefreshItemInfo,
 * which also looks up gridRoot for InitChargeAwardGrid and addItem.
 */
using UnityEngine;
using System.Collections;

public class ContinueItemStatue : MonoBehaviour {
	/// <summary>
	/// When this is null, RefreshItemInfo leaves the row untouched.
	/// </summary>
	public ContinueLoginReward m_info = null;

	public GameObject gridRoot = null;
	/// <summary>
	/// Set by FunBtnClick and read back in HandleRewardMsg to find which entry's days to record as
	/// claimed.
	/// </summary>
	private byte currentIndex;

	/// <summary>
	/// Resources path of the template instantiated once per reward entry.
	/// </summary>
	public string m_itemPath = "UI/Prefab/itembox";

	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Finds every child widget by name on each call, so the row prefab must contain all of these
	/// names or GetComponent is called on a missing object.
	/// </summary>
	public void RefreshItemInfo()
	{
		if(m_info != null)
		{
			UILabel title_lab = SanguoPlayer.getObjByName(this.gameObject,"label_rwTitle").GetComponent<UILabel>();
			UILabel lqd_lab = SanguoPlayer.getObjByName(this.gameObject,"label_rwAward").GetComponent<UILabel>();
			UILabel item_lq_label = SanguoPlayer.getObjByName(this.gameObject,"LabelBtnLq").GetComponent<UILabel>();
			item_lq_label.text = LocalizationLoader.getNS(30032);
			lqd_lab.text = LocalizationLoader.getNS(30031)+":";
			GameObject jd_obj = SanguoPlayer.getObjByName(this.gameObject,"obj_jindu");
			GameObject btn_lingqu = SanguoPlayer.getObjByName(this.gameObject,"btn_lingqu");
			GameObject btn_statue = SanguoPlayer.getObjByName(this.gameObject,"objGeted");
			// gridRoot is only assigned here, so InitChargeAwardGrid and addItem depend on this
			// method running first.
			gridRoot = SanguoPlayer.getObjByName(this.gameObject,"gridRoot");
			title_lab.text = string.Format(LocalizationLoader.getNS(30065),m_info.days);

			PrizeTemplate mt = PrizeTemplate.getPrizeTemplate(m_info.rewardSid);
			
			// Status 0 shows only the claim button, 1 only the claimed marker, 2 only the progress
			// bar; any other value leaves visibility as it was.
			switch (m_info.statue)
			{
			case 0://可领取
					btn_lingqu.SetActive(true);
					btn_statue.SetActive(false);
				    jd_obj.SetActive(false);
					break;
			case 1://已领取
					btn_lingqu.SetActive(false);
					btn_statue.SetActive(true);
					jd_obj.SetActive(false);
					break;
			case 2://不可领取
					btn_lingqu.SetActive(false);
					btn_statue.SetActive(false);
					jd_obj.SetActive(true);

					UILabel left_lab = SanguoPlayer.getObjByName(this.gameObject,"label_left").GetComponent<UILabel>();
					UILabel right_lab = SanguoPlayer.getObjByName(this.gameObject,"label_right").GetComponent<UILabel>();
					UISprite sprite = SanguoPlayer.getObjByName(this.gameObject,"sprite_jindu").GetComponent<UISprite>();
					left_lab.text = SanguoPlayer.instance.ContinueLoginDays.ToString();
					right_lab.text = m_info.days.ToString();
					// Progress is login days over required days, e.g. 3 of 7 gives about 0.43.
					sprite.fillAmount = (float)SanguoPlayer.instance.ContinueLoginDays / (float)m_info.days;
					break;
			}
		
			// Plain assignment replaces the earlier handler, so repeated refreshes do not stack
			// clicks.
			UIEventListener.Get(btn_lingqu).onClick = FunBtnClick;

			InitChargeAwardGrid(m_info.rewardSid);
		}
	}
	/// <summary>
	/// Stops at the first entry whose days match this row, so entries with equal days resolve to
	/// the earliest one.
	/// </summary>
	public void FunBtnClick(GameObject obj)
	{  
		AudioSourcePrefab.instance.audio[12].Play();
		for (int i = 0; i < ContinuousLoginWidget.m_continueList.Count; i++) {
			if (ContinuousLoginWidget.m_continueList [i].days == m_info.days) {
				currentIndex = (byte)i;
				break;
			}
		}
		if (currentIndex != -1) {
			SanguoNetGameActivity sn = new SanguoNetGameActivity ();
			sn.getContinueLoginReward (currentIndex, HandleRewardMsg);
		}
	}
	public void HandleRewardMsg(NetMessageModel message)
	{
		Debug.Log ("连续登录奖励返回");
		// The echoed index is read only to advance the message to the reward data.
		message.ReadByte ();//currentIndex
		SanguoReward reward = message.ReadReward ();
		ArrayList ja = new ArrayList ();
		ja.Add (reward);
		AwardPopupPanel.instance.initWidget (ja, null, AwardPopupPanel.AwakePopupType.APT_Node);
		// Marks this entry claimed before the list is rebuilt, so the rebuilt list can use the
		// claimed state.
		ContinuousLoginWidget.m_getedList.Add (ContinuousLoginWidget.m_continueList [currentIndex].days);
		ContinuousLoginWidget.instance.StartCoroutine (ContinuousLoginWidget.instance.initContinueGrid ());
		// Stores the refresh result in the shared flag that RunActivityPanel keeps.
		RunActivityPanel.isLxDlShow = RunActivityPanel.instance.RefreshContinueLoginDia ();
		RunActivityPanel.instance.RefreshActivityDia ();
	}
	
	/// <summary>
	/// Clears old boxes, then adds heroes, props and each currency with a positive amount, in that
	/// order; it exits early if the template fails to load or the prize id is unknown, in the
	/// latter case after clearing.
	/// </summary>
	public void InitChargeAwardGrid(int _prizesid)
	{
		GameObject mb = Resources.Load(m_itemPath) as GameObject;
		if (mb == null) {
			return;
		}
		ItemBox[] _item = gridRoot.GetComponentsInChildren<ItemBox>();
		for (int i = 0; i < _item.Length; i++) {
			// DestroyImmediate removes the old boxes now rather than at frame end, so they are
			// gone before the new ones are added.
			GameObject.DestroyImmediate(_item[i].gameObject);
		}
		PrizeTemplate p = PrizeTemplate.getPrizeTemplate (_prizesid);
		if (p == null) {
			Debug.Log("配置表中未找到ID为"+_prizesid+"的成长计划所发奖励");
			return;		
		}
		
		if (p.m_petSids.Count > 0) {
			for (int i = 0; i < p.m_petSids.Count; i++) {
				HeroTemplate _p = HeroTemplate.getTemplate (p.m_petSids[i]);
				
				if (_p != null) {
					SanguoItem _info = SanguoPlayer.getFlaseSanguoItem (99, _p.sid, 1);
					// Hero names are numeric localization keys; int.Parse throws if one is not a
					// number.
					addItem (_info, mb,LocalizationLoader.getNS (int.Parse (_p.name)));
				}
			}
		}
		if (p.m_propSidList.Count > 0) {
			for (int i = 0; i < p.m_propSidList.Count; i++) {
				BaseEquipTemplate _base = SanguoPlayer.getSidOnBaseEquipTemplate (p.m_propSidList [i].Key);
				if (_base != null) {
					SanguoItem _info = SanguoPlayer.getSidOnSanguoItem (_base.sid);
					// The configured prop quantity overwrites the count on the returned item.
					_info.num = p.m_propSidList [i].Value;
					addItem (_info, mb,LocalizationLoader.getNS (int.Parse (_base.name)));
				}
			}
		}
		//经验
		if (p.exp > 0) {
			// Each currency below is built with first argument 1 and its own second argument.
			SanguoItem _info = SanguoPlayer.getFlaseSanguoItem (1, 2, p.exp);
			addItem (_info, mb, LocalizationLoader.getNS (30055));
		}
		
		
		//银钱
		if (p.money > 0) {
			SanguoItem _info = SanguoPlayer.getFlaseSanguoItem (1, 1, p.money);
			addItem (_info, mb, LocalizationLoader.getNS (2800));
		}
		
		//元宝
		if (p.gold > 0) {
			SanguoItem _info = SanguoPlayer.getFlaseSanguoItem (1, 3, p.gold);
			addItem (_info, mb, LocalizationLoader.getNS (2802));
		}
		
		//体力
		if (p.force > 0) {
			SanguoItem _info = SanguoPlayer.getFlaseSanguoItem (1, 4, p.force);
			addItem (_info, mb, LocalizationLoader.getNS (2803));
		}
		
		//声望
		if (p.honor > 0) {
			SanguoItem _info = SanguoPlayer.getFlaseSanguoItem (1, 5, p.honor);
			addItem (_info, mb, LocalizationLoader.getNS (2804));
		}
		//宝石碎片
		if (p.jewelryPieces > 0) {
			SanguoItem _info = SanguoPlayer.getFlaseSanguoItem (1, 6, p.jewelryPieces);
			// These labels index LocalizationLoader.manager directly instead of going through
			// getNS.
			addItem (_info, mb, LocalizationLoader.manager [30283]);
		}
		//好友点
		if (p.friendPoints > 0) {
			SanguoItem _info = SanguoPlayer.getFlaseSanguoItem (1, 7, p.friendPoints);
			addItem (_info, mb, LocalizationLoader.manager [30292]);
		}		
		//贡献
		if (p.contribute > 0) {
			SanguoItem _info = SanguoPlayer.getFlaseSanguoItem (1, 8, p.contribute);
			addItem (_info, mb, LocalizationLoader.manager [30293]);
		}
		//VIP经验
		if (p.vipExp > 0) {
			SanguoItem _info = SanguoPlayer.getFlaseSanguoItem (1, 9, p.vipExp);
			addItem (_info, mb, LocalizationLoader.manager [2808]);
		}
		// Asks the UIGrid to lay out the newly added boxes.
		gridRoot.GetComponent<UIGrid>().repositionNow = true;
	}
	public void addItem(SanguoItem _info,GameObject moban,string _name="")
	{
		GameObject go = GameObject.Instantiate(moban) as GameObject;
		go.transform.parent = gridRoot.transform;
		// Boxes are scaled to three quarters and placed at the local origin, leaving final
		// positions to the grid.
		go.transform.localScale = new Vector3(0.75f,0.75f,1);
		go.transform.localPosition = Vector3.zero;
		go.GetComponent<ItemBox>().setItem(_info,-1);
		go.SetActive(true);
	}
}

/*
 * Shows one stage-progress reward row and lets the player claim it. The owning panel passes a
 * StageProgressData to initWidget. The row looks up its widgets once, shows either the claimed
 * marker or the claim button, and fills a grid with reward icons built from the gift id. A
 * successful claim flags the entry in ActivityStageProgress's list and has that panel rebuild
 * every row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ActivityStageProgressPrefab:MonoBehaviour
{
	/// <summary>
	/// Entry shown by this row; its index locates the same entry in
	/// ActivityStageProgress.instance.m_StageProgressData after a claim, so it must equal that
	/// entry's position there.
	/// </summary>
	private StageProgressData m_data;
	private StageTemplate m_stage;
	private GameObject gridRoot;
	private GameObject btn_lingqu;
	private GameObject objGeted;
	private GameObject itembox;
	
	
	private GameObject obj_jindu;
	
	private UILabel label_rwTitle;
	private UILabel label_rwAward;
	private UILabel LabelBtnLq;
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
		objGeted=SanguoPlayer.getObjByName(this.gameObject,"objGeted");
		label_rwTitle=SanguoPlayer.getObjByName(this.gameObject,"label_rwTitle").GetComponent<UILabel>();
		label_rwAward=SanguoPlayer.getObjByName(this.gameObject,"label_rwAward").GetComponent<UILabel>();
		
		itembox = (GameObject)Resources.Load (m_itemPath);
		
		UIEventListener.Get (btn_lingqu).onClick = FunBtnClick;
		isRead = true;
	}
	
	public void initWidget(StageProgressData data){
		m_data = data;
		m_stage=StageTemplate.getTemplate(m_data.stageSid);
		initUI ();		
		updateUI ();
	}
	void updateUI(){
		// The progress bar is hidden and this row never shows it; the claimed and finished flags
		// then choose between the claimed marker and the button.
		obj_jindu.SetActive(false);
		objGeted.SetActive(false);
		if(m_data.isGet){
			objGeted.SetActive(true);
			btn_lingqu.SetActive(false);
		}else{
			objGeted.SetActive(false);
			if(m_data.isFinish){
				btn_lingqu.SetActive(true);
			}else{
				btn_lingqu.SetActive(false);
			}
		}

		// The stage's name is parsed as an integer text id, so a non-numeric name throws
		// FormatException before any label is set.
		label_rwTitle.text = string.Format(LocalizationLoader.getNS(40758),LocalizationLoader.getNS(int.Parse(m_stage.name)));
		label_rwAward.text = LocalizationLoader.getNS(30031);
		LabelBtnLq.text = LocalizationLoader.getNS(30032);
		// Icons from an earlier refresh are destroyed first so repeated updateUI calls do not
		// stack duplicates; Destroy takes effect at the end of the frame.
		for (int i = 0; i < listObj.Count; i++) {
			GameObject.Destroy(listObj[i]);
		}
		listObj.Clear();
		List<SanguoItem> tmpAwards = new List<SanguoItem>();
		tmpAwards = SanguoPlayer.getSanguoItemsByPrizeSid (m_data.giftSid);
		for (int i = 0; i < tmpAwards.Count; i++) {
			
			addItem(tmpAwards[i],itembox);
		}
		gridRoot.GetComponent<UIGrid> ().repositionNow = true;
	}
	
	private void FunBtnClick(GameObject obj)
	{
		SanguoNetGameActivity activity = new SanguoNetGameActivity ();
		activity.getCGGift (m_data.index,HandleNetMsg);
	}
	void HandleNetMsg(NetMessageModel message){
		Debug.Log ("奖励返回");
		byte flag = message.ReadByte ();
		SanguoReward awardTmp = SanguoPlayer.getPrizeTemplateToReward (PrizeTemplate.getPrizeTemplate (m_data.giftSid));
		//显示奖励		
		ArrayList data = new ArrayList ();
		data.Add (awardTmp);
		AwardPopupPanel.instance.initWidget(data,null,AwardPopupPanel.AwakePopupType.APT_Node);
		
		// Flags the entry claimed and rebuilds every row, which destroys this row too; since
		// destruction is deferred, the remaining call still runs.
		ActivityStageProgress.instance.m_StageProgressData[m_data.index].isGet=true;
		ActivityStageProgress.instance.updateUI();
		RunActivityPanel.instance.UpdateStageCG ();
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

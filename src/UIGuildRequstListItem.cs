/*
 * Renders one pending join request and lets the viewer accept, refuse or message the applicant.
 * RefreshInfo binds the children by name, fills them from m_requestInfo and hides accept and
 * refuse for a viewer at position 1. Accept and refuse send a SanguoNetArmyGroup request. Its
 * reply handler shows a notice, removes the row through UIGuildJoinRequesListWidget and calls the
 * main widget's updateUI.
 */
using UnityEngine;

public class UIGuildRequstListItem : MonoBehaviour {

	public SanguoFriend m_requestInfo;

	public string itemPath = "UI/prefab/itembox";

	UILabel LabelPlayerName;
	UILabel LabelPlayerLevel;
	UILabel LabelPlayerLastLoginTime;

	GameObject btnChangeSure;
	GameObject btnChangeRefused;
	GameObject btnPersonChat;

	GameObject itemBox;

	UILabel LabelPlayerLastLoginTimeNum;

	void Start () {
	}

	void Update () {
	}

	public void RefreshInfo(){

		// Lookups and click bindings run on every call, so the row can be refilled for another
		// request.
		btnPersonChat = SanguoPlayer.getObjByName (this.gameObject, "btnPersonChat");
		LabelPlayerLastLoginTimeNum = SanguoPlayer.getObjByName (this.gameObject, "LabelPlayerLastLoginTimeNum").GetComponent<UILabel> ();

		LabelPlayerName = SanguoPlayer.getObjByName (this.gameObject, "LabelPlayerName").GetComponent<UILabel> ();
		LabelPlayerLevel = SanguoPlayer.getObjByName (this.gameObject, "LabelPlayerLevel").GetComponent<UILabel> ();
		LabelPlayerLastLoginTime = SanguoPlayer.getObjByName (this.gameObject, "LabelPlayerLastLoginTime").GetComponent<UILabel> ();

		btnChangeSure = SanguoPlayer.getObjByName (this.gameObject, "btnChangeSure");
		btnChangeRefused = SanguoPlayer.getObjByName (this.gameObject, "btnChangeRefused");

		SanguoPlayer.getObjByName (btnChangeSure, "Label").GetComponent<UILabel> ().text = LocalizationLoader.getNS (30145);
		SanguoPlayer.getObjByName (btnChangeRefused, "Label").GetComponent<UILabel> ().text = LocalizationLoader.getNS (40006);

		UIEventListener.Get (btnChangeSure).onClick = FunBtnClick;
		UIEventListener.Get (btnChangeRefused).onClick = FunBtnClick;

		UIEventListener.Get (btnPersonChat).onClick = FunBtnClick;
		
		LabelPlayerName.text = m_requestInfo.name;
		LabelPlayerLevel.text = "(Lv."+ m_requestInfo.lvl + ")";

		// The 1000L literal keeps the multiply in long arithmetic before the DateTime conversion.
		System.DateTime time = SanguoPlayer.getConvertFromUnixTimestamp (m_requestInfo.time*1000L);
		LabelPlayerLastLoginTime.text = LocalizationLoader.getNS (30132);
		LabelPlayerLastLoginTimeNum.text = time.ToString();

		// For viewers at other positions, the two buttons keep whatever active state they already
		// have.
		if (UiGuildMainUiWidget.instance.m_guildInfo.m_selfPosition == 1) {
			btnChangeSure.SetActive(false);
			btnChangeRefused.SetActive(false);
		} 

		// The item box is created once per row and reused. The SanguoHero with type 99 and the
		// applicant's sid only feeds its display.
		if (itemBox == null) {
			itemBox = Instantiate (Resources.Load (itemPath)) as GameObject;
			itemBox.transform.parent = gameObject.transform;
			itemBox.transform.localPosition = new Vector3 (-380,0,0);
			itemBox.transform.localScale = new Vector3 (0.7f,0.7f,1);
		}
		SanguoHero temp = new SanguoHero();
		temp.type = 99;
		temp.sid = m_requestInfo.sid;
		itemBox.GetComponent<ItemBox> ().setItem (temp,-1);
	}

	public void FunBtnClick(GameObject obj){

		// One request object is built per click, whichever button was pressed; dispatch is by
		// GameObject name.
		SanguoNetArmyGroup net = new SanguoNetArmyGroup ();

		switch (obj.name) {

		case "btnChangeSure":
			
			net.acceptJoinRequest(m_requestInfo.id ,retunAccept);
		break;

		case "btnChangeRefused":

			net.refuseJoinRequest(m_requestInfo.id ,retunRefues);

		break;

		case "btnPersonChat":
			SystemChatPanel.instance.initWidget(m_requestInfo.id,m_requestInfo.name, SystemChatPanel.SystemChatPageType.SCPT_Shiliao);

		break;
		}
	}

	public void retunAccept(NetMessageModel message){
		Debug.Log ("接受申请返回");
		message.ReadByte ();

		// The local member count is raised before the row goes away. The notice text is the
		// applicant's name followed by the localized message.
		UiGuildMainUiWidget.instance.m_guildInfo.m_memberSize ++;

		PopupLayer.instance.initWidget(m_requestInfo.name + LocalizationLoader.getNS (30143),null,null);
		PopupLayer.instance.setShow2Button (false);

		UIGuildJoinRequesListWidget.instance.Destroyobj (this.gameObject);
		UiGuildMainUiWidget.instance.updateUI ();
	}

	public void retunRefues(NetMessageModel message){
		Debug.Log ("拒绝申请返回");
		message.ReadByte ();

		// Drops the first request with this applicant's id from
		// SanguoPlayer.instance.guildRequestList; with no match, nothing is removed.
		for (int i = 0; i < SanguoPlayer.instance.guildRequestList.Count; i++) {
			if(SanguoPlayer.instance.guildRequestList[i].id == m_requestInfo.id){
				SanguoPlayer.instance.guildRequestList.RemoveAt(i);
				break;
			}
		}
		
		PopupLayer.instance.initWidget(LocalizationLoader.getNS (30144),null,null);
		PopupLayer.instance.setShow2Button (false);

		UIGuildJoinRequesListWidget.instance.Destroyobj (this.gameObject);
		UiGuildMainUiWidget.instance.updateUI ();
	}

	public void destroySelf(){

		UIGuildJoinRequesListWidget.instance.DestroyAndRefrshGrid (this.gameObject);
	}

}

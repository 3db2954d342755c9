/*
 * Renders one guild member row and carries out the management actions on that member. RefreshInfo
 * binds the labels and buttons by name and fills them from m_info. It shows or hides the action
 * buttons by comparing the local player's position in UiGuildMainUiWidget's guild info with the
 * member's. Buttons open a PopupLayer confirmation whose callback sends a SanguoNetArmyGroup
 * request. Each retun* handler then patches SanguoPlayer.instance.guildMemberList and the main
 * guild info in place and asks UIGuildPlayerListWidget to redraw. RefreshInfo has to run after
 * m_info is set, since everything here reads it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIGuildPlayerListItem : MonoBehaviour {

	/// <summary>
	/// Same object as the entry in SanguoPlayer.instance.guildMemberList, so position changes made
	/// there show up here too.
	/// </summary>
	public guildMemberInfo m_info;

	public string itemPath = "UI/prefab/itembox";

	UILabel LabelPlayerName;
	UILabel LabelPlayerLevel;
	UILabel LabelPlayerWork;
	UILabel LabelPlayerRanking;
	UILabel LabelPlayerLastLoginTime;
	UILabel LabelPlayerTotalContribution;
	UILabel LabelPlayerTodayContribution;

	GameObject btnChangeMonster;
	GameObject btnChangeWork;
	GameObject btnChangeTakeOut;
	GameObject btnChangeRequestAddFriend;

	UILabel LabelbtnChangeMonster;
	UILabel LabelbtnChangeWork;
	UILabel LabelbtnChangeTakeOut;
	UILabel LabelbtnChangeRequestAddFriend;

	UILabel LabelPlayerTotalContributionNum;
	UILabel LabelPlayerTodayContributionNum;
	UILabel LabelPlayerRankingNum;
	UILabel LabelPlayerWorkNum;
	UILabel LabelPlayerLastLoginTimeNum;

	GameObject itemBox;
	GameObject btnPersonalChat;

	void Start () {
	}

	void Update () {
	}

	/// <summary>
	/// Called each time the row is filled or reused, so lookups and click bindings are redone every
	/// time. Assigning onClick replaces the handler rather than adding a second one.
	/// </summary>
	public void RefreshInfo(){

		LabelPlayerTotalContributionNum = SanguoPlayer.getObjByName (this.gameObject, "LabelPlayerTotalContributionNum").GetComponent<UILabel> ();
		LabelPlayerTodayContributionNum = SanguoPlayer.getObjByName (this.gameObject, "LabelPlayerTodayContributionNum").GetComponent<UILabel> ();
		LabelPlayerRankingNum = SanguoPlayer.getObjByName (this.gameObject, "LabelPlayerRankingNum").GetComponent<UILabel> ();
		LabelPlayerWorkNum = SanguoPlayer.getObjByName (this.gameObject, "LabelPlayerWorkNum").GetComponent<UILabel> ();
		LabelPlayerLastLoginTimeNum = SanguoPlayer.getObjByName (this.gameObject, "LabelPlayerLastLoginTimeNum").GetComponent<UILabel> ();

		btnPersonalChat = SanguoPlayer.getObjByName (this.gameObject, "btnPersonalChat");

		LabelPlayerName = SanguoPlayer.getObjByName (this.gameObject, "LabelPlayerName").GetComponent<UILabel> ();
		LabelPlayerLevel = SanguoPlayer.getObjByName (this.gameObject, "LabelPlayerLevel").GetComponent<UILabel> ();
		LabelPlayerWork = SanguoPlayer.getObjByName (this.gameObject, "LabelPlayerWork").GetComponent<UILabel> ();
		LabelPlayerRanking = SanguoPlayer.getObjByName (this.gameObject, "LabelPlayerRanking").GetComponent<UILabel> ();
		LabelPlayerLastLoginTime = SanguoPlayer.getObjByName (this.gameObject, "LabelPlayerLastLoginTime").GetComponent<UILabel> ();
		LabelPlayerTotalContribution = SanguoPlayer.getObjByName (this.gameObject, "LabelPlayerTotalContribution").GetComponent<UILabel> ();
		LabelPlayerTodayContribution = SanguoPlayer.getObjByName (this.gameObject, "LabelPlayerTodayContribution").GetComponent<UILabel> ();
		
		LabelbtnChangeMonster = SanguoPlayer.getObjByName (this.gameObject, "LabelbtnChangeMonster").GetComponent<UILabel> ();
		LabelbtnChangeWork = SanguoPlayer.getObjByName (this.gameObject, "LabelbtnChangeWork").GetComponent<UILabel> ();
		LabelbtnChangeTakeOut = SanguoPlayer.getObjByName (this.gameObject, "LabelbtnChangeTakeOut").GetComponent<UILabel> ();
		LabelbtnChangeRequestAddFriend = SanguoPlayer.getObjByName (this.gameObject, "LabelbtnChangeRequestAddFriend").GetComponent<UILabel> ();

		LabelbtnChangeMonster.text = LocalizationLoader.getNS (30123);
		LabelbtnChangeTakeOut.text = LocalizationLoader.getNS (30124);
		LabelbtnChangeRequestAddFriend.text = LocalizationLoader.getNS (30125);

		btnChangeMonster = SanguoPlayer.getObjByName (this.gameObject, "btnChangeMonster");
		btnChangeWork = SanguoPlayer.getObjByName (this.gameObject, "btnChangeWork");
		btnChangeTakeOut = SanguoPlayer.getObjByName (this.gameObject, "btnChangeTakeOut");
		btnChangeRequestAddFriend = SanguoPlayer.getObjByName (this.gameObject, "btnChangeRequestAddFriend");

		UIEventListener.Get (btnChangeMonster).onClick = FunBtnClick;
		UIEventListener.Get (btnChangeWork).onClick = FunBtnClick;
		UIEventListener.Get (btnChangeTakeOut).onClick = FunBtnClick;
		UIEventListener.Get (btnChangeRequestAddFriend).onClick = FunBtnClick;

		UIEventListener.Get (btnPersonalChat).onClick = FunBtnClick;
		
		LabelPlayerName.text = m_info.m_friend.name;
		LabelPlayerLevel.text = "(Lv."+ m_info.m_friend.lvl + ")";

		LabelPlayerWork.text = LocalizationLoader.getNS (30126);

		// Position codes 1, 2 and 3 each map to their own title text. Any other value leaves the
		// previous text in place.
		if (m_info.m_selfPosition == 1) {
			LabelPlayerWorkNum.text = LocalizationLoader.getNS (30127);
		} else if (m_info.m_selfPosition == 2) {
			LabelPlayerWorkNum.text = LocalizationLoader.getNS (30128);
		} else if (m_info.m_selfPosition == 3) {
			LabelPlayerWorkNum.text = LocalizationLoader.getNS (30110);
		}

		// Buttons depend on the viewer. A viewer at position 1 or 2 gets only add-friend. A viewer
		// at 3 gets change-leader, change-position and remove on members at 1 or 2, and no buttons
		// on members at 3. Other combinations leave the buttons as they were.
		if (UiGuildMainUiWidget.instance.m_guildInfo.m_selfPosition == 1) {
			btnChangeMonster.SetActive(false);
			btnChangeWork.SetActive(false);
			btnChangeTakeOut.SetActive(false);
			btnChangeRequestAddFriend.SetActive(true);
		} else if (UiGuildMainUiWidget.instance.m_guildInfo.m_selfPosition == 2) {
			btnChangeMonster.SetActive(false);
			btnChangeWork.SetActive(false);
			btnChangeTakeOut.SetActive(false);
			btnChangeRequestAddFriend.SetActive(true);
		} else if (UiGuildMainUiWidget.instance.m_guildInfo.m_selfPosition == 3) {
			if (m_info.m_selfPosition == 1) {
				btnChangeMonster.SetActive(true);
				btnChangeWork.SetActive(true);
				btnChangeTakeOut.SetActive(true);
				btnChangeRequestAddFriend.SetActive(false);

				// The change-position label differs by the member's current position, matching the
				// 1-to-2 or 2-to-1 toggle in sureToChangePosition.
				LabelbtnChangeWork.text = LocalizationLoader.getNS (30129);

			} else if (m_info.m_selfPosition == 2) {
				btnChangeMonster.SetActive(true);
				btnChangeWork.SetActive(true);
				btnChangeTakeOut.SetActive(true);
				btnChangeRequestAddFriend.SetActive(false);

				LabelbtnChangeWork.text = LocalizationLoader.getNS (30130);

			} else if (m_info.m_selfPosition == 3) {
				btnChangeMonster.SetActive(false);
				btnChangeWork.SetActive(false);
				btnChangeTakeOut.SetActive(false);
				btnChangeRequestAddFriend.SetActive(false);
			}
		}

		LabelPlayerRanking.text = LocalizationLoader.getNS (30131);
		LabelPlayerRankingNum.text = m_info.m_friend.rank.ToString();

		// The 1000L literal keeps the multiply in long arithmetic before the value is converted to
		// a DateTime.
		System.DateTime ss = SanguoPlayer.getConvertFromUnixTimestamp (m_info.m_friend.time*1000L);
		LabelPlayerLastLoginTime.text = LocalizationLoader.getNS (30132);
		LabelPlayerLastLoginTimeNum.text = ss.ToString();

		LabelPlayerTotalContribution.text = LocalizationLoader.getNS (30133);
		LabelPlayerTotalContributionNum.text = m_info.m_playerContribution.ToString();

		LabelPlayerTodayContribution.text = LocalizationLoader.getNS (30134);
		LabelPlayerTodayContributionNum.text = m_info.m_playerTodayContribution.ToString();

		// The item box prefab is instantiated once per row and reused on later refreshes; only its
		// content is reset below.
		if (itemBox == null) {
			itemBox = Instantiate (Resources.Load (itemPath)) as GameObject;
			itemBox.transform.parent = gameObject.transform;
			itemBox.transform.localPosition = new Vector3 (-376f, -2, 0);
			itemBox.transform.localScale = new Vector3 (0.7f,0.7f,1);
		}
		// Builds a SanguoHero with type 99 and the member's sid only to drive the ItemBox display.
		SanguoHero temp = new SanguoHero();
		temp.type = 99;
		temp.sid = m_info.m_friend.sid;
		itemBox.GetComponent<ItemBox> ().setItem (temp,-1);

		// Hides private chat on the local player's own row.
		if (m_info.m_friend.id == SanguoPlayer.instance.id) {
			btnPersonalChat.SetActive(false);
		}
	}

	public void FunBtnClick(GameObject obj){

		// Dispatch is by GameObject name, so these case strings must match the names looked up in
		// RefreshInfo.
		switch (obj.name) {

			case "btnChangeMonster":
				string tipsMonster = LocalizationLoader.getNS (30135);
			
				PopupLayer.instance.initWidget (tipsMonster,SureToChangLeader,null);
				break;

			case "btnChangeWork":
				// Members at any position other than 1 or 2 get no popup.
				if (m_info.m_selfPosition == 1) {
					string tipsWork = LocalizationLoader.getNS (30136);

					PopupLayer.instance.initWidget (tipsWork,sureToChangePosition,null);

				} else if (m_info.m_selfPosition == 2) {
					string tipsWork = LocalizationLoader.getNS (30137);
					
					PopupLayer.instance.initWidget (tipsWork,sureToChangePosition,null);

				}
				break;
			case "btnChangeTakeOut":
			
				string tips = string.Format( LocalizationLoader.getNS (30138),m_info.m_friend.name);

				PopupLayer.instance.initWidget (tips, SureToTakeOutPlayer, null);
			break;
			case "btnChangeRequestAddFriend":

				SanguoNetFriend netFriendRequest = new SanguoNetFriend ();
				netFriendRequest.getFriendReq (m_info.m_friend.id, m_info.m_friend.name, retunAddFriend);

			break;

			case "btnPersonalChat":

				SystemChatPanel.instance.initWidget (m_info.m_friend.id,m_info.m_friend.name, SystemChatPanel.SystemChatPageType.SCPT_Shiliao);

			break;
		}
	}

	public void SureToChangLeader(){

		SanguoNetArmyGroup net = new SanguoNetArmyGroup ();
		// Asks the server to give this member position 3. The reply handler treats that member as
		// the new holder of m_leaderInfo.
		net.setPlyaerPosition (m_info.m_friend.id ,3,retunChangeLeader);
	}

	public void retunChangeLeader(NetMessageModel message){
		Debug.Log ("修改会长返回");

		message.ReadByte ();

		// The old leader is demoted through m_leaderInfo.id before that id is overwritten below.
		// In the reverse order, the new leader would be the one set to 1.
		ChangeMemberPosition(UiGuildMainUiWidget.instance.m_guildInfo.m_leaderInfo.id ,1);

		ChangeMemberPosition(m_info.m_friend.id ,3);

		UiGuildMainUiWidget.instance.m_guildInfo.m_leaderInfo.teamName = m_info.m_friend.teamName;  
		// m_leaderInfo stores sid as a short, so the member's sid is narrowed here.
		UiGuildMainUiWidget.instance.m_guildInfo.m_leaderInfo.sid = (short)m_info.m_friend.sid;
		UiGuildMainUiWidget.instance.m_guildInfo.m_leaderInfo.id = m_info.m_friend.id;  
		UiGuildMainUiWidget.instance.m_guildInfo.m_leaderInfo.lvl = m_info.m_friend.lvl;
		UiGuildMainUiWidget.instance.m_guildInfo.m_leaderInfo.name = m_info.m_friend.name; 
		UiGuildMainUiWidget.instance.m_guildInfo.m_leaderInfo.rank = m_info.m_friend.rank;

		// The local player, who sent the request from position 3, is now recorded at 1. As a
		// result, the next refresh shows only add-friend on every row.
		UiGuildMainUiWidget.instance.m_guildInfo.m_selfPosition = 1;

		// RefreshGrid re-sorts and refills the existing rows in place, which suits a change that
		// keeps the member count.
		UIGuildPlayerListWidget.instance.StartCoroutine (UIGuildPlayerListWidget.instance.RefreshGrid ());
	}

	public void sureToChangePosition(){

		// Toggles between positions 1 and 2: a member at 1 is sent 2, and a member at 2 is sent 1.
		// Any other position sends nothing.
		if (m_info.m_selfPosition == 1) {
			SanguoNetArmyGroup net = new SanguoNetArmyGroup ();
			net.setPlyaerPosition (m_info.m_friend.id ,2,retunChangePosition);
		} else if (m_info.m_selfPosition == 2) {
			SanguoNetArmyGroup net = new SanguoNetArmyGroup ();
			net.setPlyaerPosition (m_info.m_friend.id ,1,retunChangePosition);
		}
	}

	public void retunChangePosition(NetMessageModel message){
		Debug.Log ("修改职位返回");
		message.ReadByte ();
		
		// Recomputes the same toggle from m_info, which still holds the old position until
		// ChangeMemberPosition runs below. For example, 2 gives 1.
		int potion = 0;
		
		if (m_info.m_selfPosition == 1) {
			potion = 2;
		} else if (m_info.m_selfPosition == 2) {
			potion = 1;
		}
		
		ChangeMemberPosition(m_info.m_friend.id ,potion);

		UIGuildPlayerListWidget.instance.StartCoroutine (UIGuildPlayerListWidget.instance.RefreshGrid ());
	}

	/// <summary>
	/// Linear search by member id. Only the first match is changed, and an unknown id changes
	/// nothing.
	/// </summary>
	public void ChangeMemberPosition(long _id ,int _po){

		for (int i = 0; i < SanguoPlayer.instance.guildMemberList.Count; i++) {
			if (SanguoPlayer.instance.guildMemberList [i].m_friend.id == _id) {
				SanguoPlayer.instance.guildMemberList [i].m_selfPosition = _po;
				break;
			}
		}
	}


	public void SureToTakeOutPlayer(){

		SanguoNetArmyGroup net = new SanguoNetArmyGroup ();
		net.deletPlayerById (m_info.m_friend.id, retunTakeOut);

	}

	public void retunTakeOut(NetMessageModel message){

		Debug.Log ("剔除玩家返回");
		message.ReadByte ();

		string tips = string.Format( LocalizationLoader.getNS (30139),m_info.m_friend.name);
		PopupLayer.instance.initWidget(tips,null,null);
		PopupLayer.instance.setShow2Button (false);

		// Removal is by object reference, which works because m_info is the list's own entry.
		// initWidget then rebuilds the grid, destroying this row after its short delay, so the
		// lines below still run.
		SanguoPlayer.instance.guildMemberList.Remove (m_info);
		UIGuildPlayerListWidget.instance.initWidget ();

		// The label is rebuilt as the title text, two spaces, then count/max; for example,
		// removing one of 20 members with a cap of 30 shows 19/30.
		UiGuildMainUiWidget.instance.m_guildInfo.m_memberSize --;
		UiGuildMainUiWidget.instance.LabelGuildPlayerNumMU.text = LocalizationLoader.getNS (30108) + "  " + UiGuildMainUiWidget.instance.m_guildInfo.m_memberSize + "/" + UiGuildMainUiWidget.instance.m_guildInfo.m_memberMaxSize;

	}

	public void retunAddFriend(NetMessageModel message){
		Debug.Log ("添加好友申请返回");
		message.ReadByte ();

		// Shows a one-button notice; no local list is updated.
		PopupLayer.instance.initWidget(LocalizationLoader.getNS (30140),null,null);
		PopupLayer.instance.setShow2Button (false);
	}




}

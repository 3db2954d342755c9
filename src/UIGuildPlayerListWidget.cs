/*
 * Lists the local player's guild members, sorted by position, as rows cloned from a template.
 * initWidget registers updateUI with SanguoPlayer's state callbacks, binds the children by name
 * and starts initGrid. initGrid destroys the old rows and builds one UIGuildPlayerListItem per
 * member, while RefreshGrid instead refills the existing rows in place. Both take their order from
 * SortMember, which reads SanguoPlayer.instance.guildMemberList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Entries are shared by reference between guildMemberList, SortMember's result and each row's
/// m_info.
/// </summary>
public class guildMemberInfo{
	//成员信息
	public SanguoFriend m_friend;
	//贡献度
	public int m_playerContribution;
	//当日贡献度
	public int m_playerTodayContribution;
	//加入时间
	public int m_joinTime;
	//当前职位
	public int m_selfPosition;
}

public class UIGuildPlayerListWidget : MonoBehaviour {

	GameObject PlayerGridRoot;
	GameObject PlayerGridItem;

	public static UIGuildPlayerListWidget instance = null;
	void Awake () {
		instance = this;
		gameObject.transform.localPosition = new Vector3 (5000, 5000, 0);
	}

	GameObject  btnClose;

	void OnDestroy(){
		// Delegates compare equal when they wrap the same method on the same instance, so a fresh
		// Callback matches the one added in initWidget.
		if (SanguoPlayer.instance != null && SanguoPlayer.instance.stateCallbackList.Contains (new Callback (updateUI))) {
			SanguoPlayer.instance.stateCallbackList.Remove (new Callback (updateUI));		
		}
	}

	public void initWidget(){

		// The Contains check keeps repeated opens from registering updateUI twice.
		if (SanguoPlayer.instance != null && !SanguoPlayer.instance.stateCallbackList.Contains (new Callback (updateUI))) {
			SanguoPlayer.instance.stateCallbackList.Add (new Callback (updateUI));		
		}

		gameObject.transform.localPosition = new Vector3 (0,0,0);

		PlayerGridRoot = SanguoPlayer.getObjByName (this.gameObject, "PlayerGridRoot");
		PlayerGridItem = SanguoPlayer.getObjByName (this.gameObject, "PlayerGridItem");
		btnClose = SanguoPlayer.getObjByName (this.gameObject, "btnClose");

		UILabel tempTitle = SanguoPlayer.getObjByName (this.gameObject, "LabelTitle").GetComponent<UILabel> ();
		tempTitle.text = LocalizationLoader.getNS (30116);

		UIEventListener.Get (btnClose).onClick = OnClickBack;

		StartCoroutine ("initGrid");
	}

	void updateUI(){
		StartCoroutine ("initGrid");
	}

	IEnumerator initGrid(){
		// The short wait defers the rebuild to a later frame.
		yield return new WaitForSeconds (0.01f);
		if (PlayerGridRoot != null && PlayerGridItem != null) {
			//清除已有
			UIGuildPlayerListItem[] statues = PlayerGridRoot.GetComponentsInChildren<UIGuildPlayerListItem> ();
			for (int i = 0; i < statues.Length; i++) {
				DestroyImmediate (statues [i].gameObject);
			}

			List<guildMemberInfo> _list = SortMember();
			for (int i =0;i<_list.Count;i++){
				GameObject obj = Instantiate(PlayerGridItem) as GameObject;
				obj.transform.parent = PlayerGridRoot.transform;
				obj.transform.localScale = Vector3.one;
				obj.transform.localPosition = Vector3.zero;
				
				obj.SetActive(true);
				
				// Each clone gets a fresh UIGuildPlayerListItem, and m_info must be set before
				// RefreshInfo reads it.
				UIGuildPlayerListItem script =  obj.AddComponent<UIGuildPlayerListItem>();
				script.m_info = _list[i];
				
				script.RefreshInfo();
			}
			
			PlayerGridRoot.GetComponent<UIGrid>().repositionNow = true;
		}
	}

	public IEnumerator RefreshGrid(){

		yield return new WaitForSeconds (0.01f);
		List<guildMemberInfo> _list = SortMember();
		
		UIGuildPlayerListItem[] statues = PlayerGridRoot.GetComponentsInChildren<UIGuildPlayerListItem> ();
		// Rows are matched to the sorted list by index, and list entries past the row count are
		// skipped.
		for (int i = 0; i < _list.Count; i++) {
			if(i < statues.Length)
			{
				statues[i].m_info = _list[i];
				statues[i].RefreshInfo();
			}
		}
		
		PlayerGridRoot.GetComponent<UIGrid>().repositionNow = true;
	}

	/// <summary>
	/// Orders members as position 3, then 2, then 1, keeping list order within each group; for
	/// example, positions [1,3,2,1] give [3,2,1,1]. Members with any other position are left out.
	/// </summary>
	public List<guildMemberInfo> SortMember(){

		List<guildMemberInfo> _list = new List<guildMemberInfo> ();
		List<guildMemberInfo> _list1 = new List<guildMemberInfo> ();
		List<guildMemberInfo> _list2 = new List<guildMemberInfo> ();
		List<guildMemberInfo> _list3 = new List<guildMemberInfo> ();

		for (int i = 0; i < SanguoPlayer.instance.guildMemberList.Count; i++) {
			if(SanguoPlayer.instance.guildMemberList[i].m_selfPosition == 3){
				_list1.Add(SanguoPlayer.instance.guildMemberList[i]);
			}else if(SanguoPlayer.instance.guildMemberList[i].m_selfPosition == 2){
				_list2.Add(SanguoPlayer.instance.guildMemberList[i]);
			}else if(SanguoPlayer.instance.guildMemberList[i].m_selfPosition == 1){
				_list3.Add(SanguoPlayer.instance.guildMemberList[i]);
			}
		}

		_list.AddRange (_list1);
		_list.AddRange (_list2);
		_list.AddRange (_list3);

		return _list;
	}
	
	void Start () {
	}

	void Update () {
	}

	/// <summary>
	/// Parks this panel off at (5000,5000) first, then reopens the main guild widget.
	/// </summary>
	public void OnClickBack(GameObject obj){
		gameObject.transform.localPosition = new Vector3 (5000, 5000, 0);
		UiGuildMainUiWidget.instance.initWidget (false);
	}
}

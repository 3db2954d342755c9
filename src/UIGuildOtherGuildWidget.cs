/*
 * Shows one page of other guilds in a popup panel and pages through them with the server.
 * initWidget binds the child widgets by name, fills the pooled GuildJoinItemInfo rows from
 * m_guildList, and sets the page buttons and label from m_currentPage and totalPage. The page
 * buttons move m_currentPage and call searchGuild, with UiGuildMainUiWidget's retunGetGuildList as
 * the reply handler. Closing resets the page to 1 and hands control back to the main guild widget.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIGuildOtherGuildWidget : MonoBehaviour {

	public List<GuildInfo> m_guildList = new List<GuildInfo>();
	public short m_currentPage = 1;
	public int totalPage = 0;
	
	public GameObject OtherGridRoot;

	public GameObject BtnClose;
	public GameObject btnPageRight;
	public GameObject btnPageLeft;
	public UILabel labelPageDes;

	/// <summary>
	/// Set in Awake so other widgets can reach the panel. The panel starts parked at (5000,5000),
	/// and initWidget moves it to the origin.
	/// </summary>
	public static UIGuildOtherGuildWidget instance = null;
	void Awake () {
		instance = this;
		gameObject.transform.localPosition = new Vector3 (5000, 5000, 0);
	}

	public void initWidget(){

		gameObject.transform.localPosition = new Vector3 (0,0,0);

		OtherGridRoot = SanguoPlayer.getObjByName (this.gameObject, "OtherGridRoot");
		BtnClose = SanguoPlayer.getObjByName (this.gameObject, "BtnClose");
		btnPageRight = SanguoPlayer.getObjByName (this.gameObject, "btnPageRight");
		btnPageLeft = SanguoPlayer.getObjByName (this.gameObject, "btnPageLeft");
		labelPageDes = SanguoPlayer.getObjByName (this.gameObject, "labelPageDes").GetComponent<UILabel> ();
		
		UILabel tempTitle = SanguoPlayer.getObjByName (this.gameObject, "LabelGuildOtherTitle").GetComponent<UILabel> ();
		tempTitle.text = LocalizationLoader.getNS (30122);

		UIEventListener.Get (BtnClose).onClick = FunBtnClick;
		UIEventListener.Get (btnPageRight).onClick = FunBtnClick;
		UIEventListener.Get (btnPageLeft).onClick = FunBtnClick;

		if (m_guildList != null) {

			// Rows are pooled children of OtherGridRoot and are found even when inactive. With 5
			// rows and 3 guilds, rows 0-2 are filled and shown, and rows 3-4 are hidden.
			GuildJoinItemInfo[] items = OtherGridRoot.GetComponentsInChildren<GuildJoinItemInfo> (true);

			for (int i = 0; i < items.Length; i++) {
				if (i < m_guildList.Count) {	

					items [i].m_info = m_guildList [i];
					items [i].IsHideBtn = true;
					items [i].InitAndRefreshInfo ();
					items [i].gameObject.SetActive (true);
				} else {
					items[i].gameObject.SetActive (false);
				}
			}
		} 

		// Example: with totalPage 3, page 1 shows only the right arrow, page 2 shows both, and
		// page 3 shows only the left. A single page hides both.
		if (totalPage == 1) {
			btnPageLeft.SetActive (false);
			btnPageRight.SetActive (false);
		} else if (m_currentPage == 1) {
			btnPageLeft.SetActive (false);
			btnPageRight.SetActive (true);
		} else if (m_currentPage == totalPage) {
			btnPageLeft.SetActive (true);
			btnPageRight.SetActive (false);
		} else {
			btnPageRight.SetActive (true);
			btnPageLeft.SetActive (true);
		}

		labelPageDes.text = m_currentPage + "/" + totalPage;

		// The SpringPanel is added only the first time. Later calls reuse it and re-enable it with
		// the target (0,169,0) for OtherGridRoot.
		SpringPanel script = OtherGridRoot.GetComponent<SpringPanel> ();
		if (script == null) {
			script = OtherGridRoot.AddComponent<SpringPanel>();
		}

		script.target = new Vector3 (0, 169, 0);
		script.enabled = true;
	}

	public void FunBtnClick(GameObject obj){

		switch (obj.name) {
		
			case "BtnClose":
				OnClickBack();
				break;
			case "btnPageRight":

				if (m_currentPage == totalPage) {
					return;
				}

				// The page is advanced before the request, so searchGuild is sent the new page
				// number. The equality check above stops it at totalPage.
				m_currentPage ++;

				SanguoNetArmyGroup armyGroupRight = new SanguoNetArmyGroup ();
				armyGroupRight.searchGuild(string.Empty,m_currentPage,UiGuildMainUiWidget.instance.retunGetGuildList);

				break;

			case "btnPageLeft":

				if (m_currentPage == 1) {
					return;
				}
				
				// Mirrors the right button: the page is lowered first, and the check above stops
				// it at 1.
				m_currentPage --;
				
				SanguoNetArmyGroup armyGroupLeft = new SanguoNetArmyGroup ();
				armyGroupLeft.searchGuild(string.Empty,m_currentPage,UiGuildMainUiWidget.instance.retunGetGuildList);
				
				break;

		}
	}

	void Start () {
	}

	void Update () {
	}

	public void OnClickBack(){
		
		// Resetting here means paging starts again from page 1 the next time the panel is used.
		m_currentPage = 1;
		
		UiGuildMainUiWidget.instance.initWidget (false);
		gameObject.transform.localPosition = new Vector3 (5000, 5000, 0);
	}
}

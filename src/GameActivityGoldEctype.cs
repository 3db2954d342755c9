/*
 * Runs an activity panel that lists the stages of the first world template with citytype 3 as a
 * vertical column of cells. It preselects the highest stage the player's level allows and lets a
 * cell tap change the selection. The remaining challenge count comes from a server reply. A
 * challenge is sent with the selected cell index and the chosen formation, and its reply builds
 * the battle info and loads the loading scene. Awake hides the panel and publishes the static
 * instance; initWidget must run each time the panel opens, because it rebuilds the formation
 * widget and the stage cells.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class GameActivityGoldEctype : SanguoPanel
{

	public UILabel batLabel;
	public UIScrollView scrollView;
	public GameObject cellObject;
	public GameObject rootNode;
	private UIPanel scrollViewPanel;

	public GameObject formationObject;
	public GameObject formationNode;
	private GameObject formationArray;
	private FormationPrefab formationPre;
	private StageTemplate m_stageTemp;
	private int m_tempIndex;
	private int batNumber;
	/// <summary>
	/// Only the y component is used, both as the vertical gap between cells and in the scroll
	/// clamping in scrollViewUI.
	/// </summary>
	private Vector2 cellSize = new Vector2 (624, 150);
	private ArrayList cellArray = new ArrayList ();
	public static GameActivityGoldEctype instance = null;

	public UILabel paiqianduiwuLabel;
	public UILabel ketiaozhanLabel;
	public UILabel tishi1Label;
	public UILabel tiaozhanLabel;
	void initLabel()
	{
		paiqianduiwuLabel.text = LocalizationLoader.getNS (30021);
		ketiaozhanLabel.text = LocalizationLoader.getNS (40187);
		tishi1Label.text = LocalizationLoader.getNS (40227);
 		tiaozhanLabel.text = LocalizationLoader.getNS (40191);
	}
	void Start () {
		initLabel ();
	}

    void Awake()
    {
        // onExit(false) here leaves the panel hidden until initWidget calls onEnter.
        setSanguoPanelInitData();
		instance = this;
		onExit (false);
	}
	
	public void initWidget(){
				onEnter (false,false);
				setDuiwuList ();
				// The selection is cleared before updateUI so that scrollViewUI picks the default
				// stage again from the player's current level.
				m_stageTemp = null;
				batNumber=0;
				scrollViewPanel = scrollView.gameObject.GetComponent<UIPanel> ();
				SanguoPlayer.getObjByName (gameObject, "TopComPrefab").GetComponent<TopComPrefab> ().initWidget (TopComType.TCT_GoldEvtype, OnBackClicked,LocalizationLoader.getNS(21323));
				SanguoNetGameActivity mSanguoNetGameActivit = new SanguoNetGameActivity ();
				// returnGoldInit sets batNumber and the label from the reply.
				mSanguoNetGameActivit.getGoldInit (returnGoldInit);
				updateUI ();
	}

	private void updateUI(){
		batLabel.text = batNumber.ToString ();
		scrollViewUI ();
		setEctypeClicked ();
	}

	/// <summary>
	/// Rebuilds every stage cell, picks the default selection, and positions the scroll panel so
	/// that the selected cell is in view.
	/// </summary>
	private void scrollViewUI(){
        // Old cells are destroyed first, so repeated calls never stack duplicate rows.
        for (int i = 0; i < cellArray.Count; i++)
        {
            UnityEngine.Object.Destroy((UnityEngine.GameObject)cellArray[i]);
        }
				cellArray.Clear ();
		int num = 0;
		// Only the first world template with citytype 3 is used; the break after its stages ends
		// the search.
		foreach (KeyValuePair<int,BaseTemplate> kvp in WorldsTemplate.manager) {
						WorldsTemplate mStroage = (WorldsTemplate)kvp.Value;
						if (mStroage.citytype == 3) {
								for (int i = 0; i < mStroage.showWorldSid.Length; i++) {
										StageTemplate st = StageTemplate.getTemplate (mStroage.showWorldSid [i]);
										GameObject goldObj = Instantiate (cellObject) as GameObject;
										goldObj.transform.parent = rootNode.transform;
										goldObj.transform.localScale = new Vector3 (1, 1, 1);
										// Cells go downward from the root, so cell n sits at y =
										// -150·n.
										goldObj.transform.localPosition = new Vector3 (0,-1*cellSize.y*num, 0);
					GameActivityEctypePrefab mGameActivityEctypePrefab = goldObj.GetComponent<GameActivityEctypePrefab>();
					mGameActivityEctypePrefab.initWidget(st,num,callEctypeClicked,1);
					cellArray.Add(goldObj);
					// Stages are visited in order, so the last one whose minLevel is at or below
					// the player level ends up selected.
					if(st.minLevel <= SanguoPlayer.instance.level){
							m_tempIndex = num;
							m_stageTemp = st;
					}
					num++;
								}
								break;
						}
				}
				// Three or fewer cells fit without scrolling, so the scroll view is switched off.
				if (num <= 3) {
						scrollView.enabled = false;
				} else {
						scrollView.enabled = true;
						// The scroll offset is clamped so the view never runs past the last cell.
						// With 6 cells the limit is 900 - 490 = 410. Index 1 (150) scrolls to 150
						// with clipOffset -150. Index 4 (600) is clamped to 410, giving a panel y
						// of 346 and a clipOffset of -410.
						if(cellSize.y*m_tempIndex < cellSize.y*num - 490){
								scrollViewPanel.transform.localPosition = new Vector3(-165, cellSize.y*m_tempIndex - 64, 0);
								scrollViewPanel.clipOffset = new Vector2(0,-1*cellSize.y*m_tempIndex);
						}else{
								scrollViewPanel.transform.localPosition = new Vector3(-165, cellSize.y*num - 490 - 64, 0);
								scrollViewPanel.clipOffset = new Vector2(0,-1 * (cellSize.y*num - 490));
						}
				}
	}

	/// <summary>
	/// Callback from each cell. A tap on the stage that is already selected does nothing, and any
	/// other tap moves the selection and its highlight.
	/// </summary>
	public void callEctypeClicked(StageTemplate temp,int index){
		if(m_stageTemp.sid != temp.sid){
			m_stageTemp = temp;
			m_tempIndex = index;
			setEctypeClicked();
		}
	}

	/// <summary>
	/// Every cell receives the selected sid through setHiSid, so each cell can decide on its own
	/// whether it is highlighted.
	/// </summary>
	private void setEctypeClicked(){
		if (m_stageTemp != null) {
						for (int i = 0; i < cellArray.Count; i++) {
								GameActivityEctypePrefab mGameActivityEctypePrefab = ((GameObject)cellArray [i]).GetComponent<GameActivityEctypePrefab> ();
								mGameActivityEctypePrefab.setHiSid (m_stageTemp.sid);
						}
				}
	}

	/// <summary>
	/// Replaces any earlier formation widget with a fresh instance under formationNode and wires
	/// updateDuiwu as its change callback.
	/// </summary>
	private void setDuiwuList()
	{
        if (formationArray != null)
        {
            UnityEngine.Object.Destroy(formationArray);
        }
        formationArray = Instantiate(formationObject) as GameObject;
        formationArray.transform.parent = formationNode.transform;
        formationArray.transform.localScale = new Vector3(1, 1, 1);
        formationArray.transform.localPosition = new Vector3(0f, 0f, 0f);
        formationPre = formationArray.GetComponent<FormationPrefab>();
		formationPre.initWidget (updateDuiwu);
	}

	private void updateDuiwu()
	{
		// Passes this panel and the current formation index to the dialog manager whenever the
		// formation changes.
		UIDialogManager.getInstance ().setRefreshPowerID (gameObject,formationPre.getFormationIndex());
	}

	public void returnGoldInit (NetMessageModel message)
	{
		// The leading byte is consumed before the int. The shown count is the starting allowance
		// minus the int from the reply, so an allowance of 3 and a reply of 1 shows 2.
		message.ReadByte ();
		batNumber = SanguoPlayer.getInitCountActivityGold() - message.ReadInt ();
		batLabel.text = batNumber.ToString ();
	}

	public void returnGoldBat (NetMessageModel message)
	{
		message.ReadByte ();
		// Uses the selection stored in m_stageTemp and m_tempIndex and the current formation at
		// the moment the reply arrives.
		Field.battleInfo = BattleInfo.createTUITU (null, -1, null, m_stageTemp.sid, 3,m_tempIndex, formationPre.getFormationIndex());
		LoadSceneData.loadSceneName = "sanguofx";
		LoadScene.setNoteTypeAndStageID(NoteType.Type_jinbiku);
		Application.LoadLevel("LoadScene");
	}

	public void OnBackClicked()
	{
		onExit (false);
		SanguoHome.instance.onExitGameActivityCom ();
	}

	public void OnBatClicked()
	{
		// The formation check runs first and returns with no message of its own here; the
		// remaining count is checked second and shows a popup when it is empty.
		if (!SanguoPlayer.isBattle (formationPre.getFormationIndex ())) {
			return;
				}
		if (batNumber <= 0) {
			PopupLayer.instance.initWidget (LocalizationLoader.getNS(40215), null, null);
			return;
				}
		Debug.Log ("挑战");
		// The chosen formation is stored on the player before the request that sends it.
		SanguoPlayer.instance.morenIndex = formationPre.getFormationIndex ();
		SanguoNetGameActivity mSanguoNetGameActivit = new SanguoNetGameActivity ();
		mSanguoNetGameActivit.getGoldBat (m_tempIndex, SanguoPlayer.instance.morenIndex, returnGoldBat);
	}
}

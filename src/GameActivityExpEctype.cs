/*
 * Lists the stages of the first world with citytype 4 as a scrollable column, lets the player pick
 * one and starts its battle. initWidget opens the panel, builds the formation picker and the list,
 * and asks the server for the used count, which returnExpInit turns into remaining battles. The
 * selected stage (m_stageTemp, m_tempIndex) is shared by the list, the highlight and the battle
 * request. returnExpBat builds the battle from it and opens the loading scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameActivityExpEctype : SanguoPanel 
{
	public static GameActivityExpEctype instance = null;

	public UILabel batLabel;
	public UIScrollView scrollView;
	public GameObject cellObject;
	public GameObject rootNode;
	private UIPanel scrollViewPanel;
	public GameObject formationObject;
	public GameObject formationNode;
	private GameObject formationArray;
	private FormationPrefab formationPre;
	/// <summary>
	/// Each cell is 150 units tall, and scrollViewUI stacks cells this far apart.
	/// </summary>
	private Vector2 cellSize = new Vector2(624f, 150f);
	private ArrayList cellArray = new ArrayList ();
	/// <summary>
	/// Selected stage and its row index; set to the highest unlocked stage when the list is built,
	/// then changed by clicks.
	/// </summary>
	private StageTemplate m_stageTemp = null;
	private int m_tempIndex;

	/// <summary>
	/// Remaining battles shown in batLabel; 0 until the server reply.
	/// </summary>
	private int batNumber = 0;
	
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
	// Use this for initialization
	void Start () {
		initLabel();
	}

	void Awake () 
	{
		setSanguoPanelInitData();
		instance = this;
		onExit (false);
	}
	
	/// <summary>
	/// updateUI runs at once with the count still 0; returnExpInit overwrites the label when the
	/// reply arrives.
	/// </summary>
	public void initWidget()
	{
		onEnter (false, false);
	
		setDuiwuList();
		m_stageTemp = null;
		batNumber = 0;
		scrollViewPanel = scrollView.gameObject.GetComponent<UIPanel> ();
		
		TopComPrefab comp = SanguoPlayer.getObjByName (this.gameObject, "TopComPrefab").GetComponent<TopComPrefab> ();
		comp.initWidget (TopComType.TCT_ExpEvtype, OnBackClicked, LocalizationLoader.getNS( 21322));

		SanguoNetGameActivity net = new SanguoNetGameActivity ();
		net.getExpInit (returnExpInit);		

		updateUI ();
	}
	
	private void updateUI()
	{
		batLabel.text = batNumber.ToString ();
		scrollViewUI ();
		setEctypeClicked ();
	}
	
	/// <summary>
	/// Rebuilds the cells from the first WorldsTemplate with citytype 4 only, because of the break.
	/// The last stage whose minLevel is within the player's level becomes the selection, since
	/// later matches overwrite earlier ones.
	/// </summary>
	private void scrollViewUI()
	{
		for (int i = 0; i < cellArray.Count; i ++) {
			Destroy ((GameObject)cellArray[i]);
		}
		cellArray.Clear ();
		
		int count = 0;
		
		foreach (KeyValuePair<int, BaseTemplate> item in WorldsTemplate.manager) {
			WorldsTemplate worldsTemp = (WorldsTemplate)item.Value;
			if (worldsTemp.citytype == 4) {
				for (int m = 0; m < worldsTemp.showWorldSid.Length; m ++) {
					StageTemplate stageTpl = StageTemplate.getTemplate(worldsTemp.showWorldSid[m]);
					
					GameObject cell = (GameObject)(Instantiate(cellObject));
					cell.transform.parent = rootNode.transform;
					cell.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					cell.transform.localPosition = new Vector3(0.0f, -cellSize.y * count, 0.0f);
					
					GameActivityEctypePrefab pre = cell.GetComponent<GameActivityEctypePrefab> ();
					pre.initWidget(stageTpl, count, callEctypeClicked, 2);
					
					cellArray.Add(cell);
					
					if (stageTpl.minLevel <= SanguoPlayer.instance.level) {
						m_tempIndex = count;
						m_stageTemp = stageTpl;
					}
					
					count ++;
				}
				break;
			}
		}
		
		// With 3 cells or fewer, scrolling is off. Otherwise the view starts at the selected row,
		// clamped so a 490-unit window does not pass the end. With 6 cells and index 4, 600 is not
		// below 900 - 490 = 410, so the offset is 410; with index 1 it is 150.
		if (count <= 3) {
			scrollView.enabled = false;
		} else {
			scrollView.enabled = true;
			if ((cellSize.y * m_tempIndex) < (cellSize.y * count - 490f)) {
				scrollViewPanel.transform.localPosition = new Vector3(-165f, 1 * cellSize.y * m_tempIndex - 64f, 0f);
				scrollViewPanel.clipOffset = new Vector2(0, -1 * cellSize.y * m_tempIndex + 0f);
			} else {
				scrollViewPanel.transform.localPosition = new Vector3(-165f, cellSize.y * count - 490f - 64f, 0f);
				scrollViewPanel.clipOffset = new Vector2(0, -(cellSize.y * count - 490f));
			}
		}
	}
	
	/// <summary>
	/// Changes the selection only for a different stage sid, then re-highlights all cells.
	/// </summary>
	public void callEctypeClicked(StageTemplate temp, int index)
	{
		if (m_stageTemp.sid != temp.sid) {
			m_stageTemp = temp;
			m_tempIndex = index;
			setEctypeClicked();
		}
	}
	
	/// <summary>
	/// Each cell compares its own stage with the selected sid.
	/// </summary>
	private void setEctypeClicked() 
	{
		if (m_stageTemp != null) {
			for (int i = 0; i < cellArray.Count; i ++) {
				GameActivityEctypePrefab pre = ((GameObject)cellArray[i]).GetComponent<GameActivityEctypePrefab>();
				pre.setHiSid(m_stageTemp.sid);
			}
		}
	}
	
	private void setDuiwuList()
	{
		if (formationArray != null) {
			Destroy (formationArray);
		}
		formationArray = (GameObject)(Instantiate (formationObject));
		formationArray.transform.parent = formationNode.transform;
		formationArray.transform.localScale = new Vector3(1f, 1f, 1f);
		formationArray.transform.localPosition = new Vector3 (0, 0, 0);
		formationPre = formationArray.GetComponent<FormationPrefab> ();
		formationPre.initWidget (updateDuiwu);
	}
	
	private void updateDuiwu()
	{
		UIDialogManager.getInstance ().setRefreshPowerID (this.gameObject, formationPre.getFormationIndex ());
	}
	
	/// <summary>
	/// The reply carries the used count, and remaining is the initial count minus that.
	/// </summary>
	public void returnExpInit(NetMessageModel message)
	{
		byte ntype = message.ReadByte ();

		batNumber = SanguoPlayer.getInitCountActivityExp () - (int)(message.ReadInt ());
		
		batLabel.text = batNumber.ToString();
	}
	
	/// <summary>
	/// Builds the battle for the selected stage and row with the chosen formation, then opens the
	/// loading scene.
	/// </summary>
	public void returnExpBat(NetMessageModel message)
	{
		byte ntype = message.ReadByte ();

		Field.battleInfo = BattleInfo.createTUITU (null, -1, null, m_stageTemp.sid, 4, m_tempIndex, formationPre.getFormationIndex (), 0);
		LoadSceneData.loadSceneName = "sanguofx";
		LoadScene.setNoteTypeAndStageID (NoteType.Type_tushuguan,-1);
		Application.LoadLevel ("LoadScene");             		
	}
	
	public void OnBackClicked()
	{
		onExit (false);
		SanguoHome.instance.onExitGameActivityCom ();
	}
	
	/// <summary>
	/// Requires a valid formation and a remaining battle; sends the selected row index and stores
	/// the formation as the default.
	/// </summary>
	public void OnBatClicked()
	{
		if(!SanguoPlayer.isBattle(formationPre.getFormationIndex()))return;
		
		if(batNumber <= 0)
		{
			PopupLayer.instance.initWidget(LocalizationLoader.getNS(40215), null, null);
			return ;
		}
				
		Debug.Log ("挑战");
		SanguoPlayer.instance.morenIndex = formationPre.getFormationIndex();
		SanguoNetGameActivity net = new SanguoNetGameActivity ();
		net.getExpBat (m_tempIndex, SanguoPlayer.instance.morenIndex, returnExpBat);
	}
}

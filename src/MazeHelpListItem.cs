/*
 * Fills one row of the maze help list from a friend (m_playerInfo) and that friend's maze run
 * (m_mazeInfo), and lets the player join the run. Both public fields must be set before
 * RefreshInfo runs. RefreshInfo looks up the row's widgets by name and adds a portrait box. It
 * wires the assist button and writes the name, level, difficulty sprite and progress. FunBtnClick
 * then turns the same maze data into a battle setup and loads the battle scene.
 */
using UnityEngine;

public class MazeHelpListItem: MonoBehaviour
{
	private GameObject btnAssit;
	private UILabel LabelAssit;
	private UILabel LabelPlayerName;
	private UILabel LabelDifficult;
	private UILabel LabelMazeJinDu;
	private UILabel LabelPlayerLevel;	
	private UISprite SpriteDifficult;
	
	public string itemPath = "UI/prefab/itembox";
	
	public SanguoFriend	m_playerInfo = new SanguoFriend();
	public MazeModel m_mazeInfo = new MazeModel();
	
		
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void RefreshInfo ()
	{
		LabelPlayerLevel = SanguoPlayer.getObjByName(gameObject,"LabelPlayerLevel").GetComponent<UILabel>();
		SpriteDifficult = SanguoPlayer.getObjByName(gameObject,"SpriteDifficult").GetComponent<UISprite>();
			
		GameObject itemBox = Instantiate(Resources.Load(itemPath))as GameObject;
		itemBox.transform.parent = gameObject.transform;
		itemBox.transform.localPosition = new Vector3(-354,0,0);
		itemBox.transform.localScale = new Vector3(.6f,.6f,1);
		itemBox.SetActive (true);
		SanguoHero h = new SanguoHero ();
		h.type = 99;
		h.sid = m_playerInfo.sid;
		itemBox.GetComponent <ItemBox> ().setItem (h, -1);
			
			
		btnAssit = SanguoPlayer.getObjByName(gameObject,"btnAssit");
		LabelAssit = SanguoPlayer.getObjByName(gameObject,"LabelAssit").GetComponent<UILabel>();
		LabelPlayerName = SanguoPlayer.getObjByName(gameObject,"LabelPlayerName").GetComponent<UILabel>();
		LabelDifficult = SanguoPlayer.getObjByName(gameObject,"LabelDifficult").GetComponent<UILabel>();
		LabelMazeJinDu = SanguoPlayer.getObjByName(gameObject,"LabelMazeJinDu").GetComponent<UILabel>();		
			
			
		UIEventListener.Get(btnAssit).onClick = FunBtnClick;

		LabelAssit.text = LocalizationLoader.getNS(30258);
		LabelPlayerName.text = m_playerInfo.name;	
			
		// Difficulty values other than 1 to 3 leave the sprite's current name.
		switch(m_mazeInfo.difficult)
		{
		case 1:
			SpriteDifficult.spriteName = "0nandu11";
			break;
		case 2:
			SpriteDifficult.spriteName = "0nandu21";
			break;
		case 3:
			SpriteDifficult.spriteName = "0nandu31";
			break;
			
		}
		
		MazeTemplate mtemp = (MazeTemplate)MazeTemplate.manager[m_mazeInfo.terrainSID];
		// Both totals add 1, so a fresh run shows 1 rather than 0; e.g. a template with 3 boxes, 2
		// events and 4 monsters and a run with 1, 0 and 2 cleared shows 4/10.
		int TotalEvent = mtemp.box + mtemp.mazeevent + mtemp.monster + 1;
		
		int CurEvent = m_mazeInfo.boxCount + m_mazeInfo.eventCount + m_mazeInfo.monsterCount+  1;
		LabelMazeJinDu.text = LocalizationLoader.getNS(30259)+" :     " +CurEvent + "/" +TotalEvent;
		
		LabelPlayerLevel.text ="(Lv."+m_playerInfo.lvl+")";	
			
	}
		
	
	public void FunBtnClick(GameObject obj)
	{
			// At 5 or more assists a single-button popup is shown instead. If the stamina check
			// for 2 fails, this method does nothing further.
			if ( SanguoPlayer.instance.MazeAssitNum<5)
			{
					if (SanguoPlayer.instance.IsTiliEnoughFor(2))
					{
						// The battle setup and target scene name go into static fields, so both
						// must be set before the LoadLevel call switches to LoadScene.
						Field.battleInfo = BattleInfo.createMIGONGJiemian(m_playerInfo.id,m_mazeInfo.difficult,m_mazeInfo.terrainSID,m_mazeInfo.boxCount,m_mazeInfo.eventCount,m_mazeInfo.monsterCount);
							LoadSceneData.loadSceneName = "sanguofx";
							Application.LoadLevel("LoadScene");
					}
			}else
			{
				PopupLayer.instance.initWidget(LocalizationLoader.getNS(30260),null,null);
				PopupLayer.instance.setShow2Button(false);
			}
	}
}

/*
 * Runs a grid maze: constructMaze parses the template's maze string into tiles under tileRoot,
 * puts the player model on the start tile, and fills event tiles from the box, event and monster
 * quotas. moveTo tweens the player to a tile while blocking clicks, and moveFinished commits the
 * position and refreshes the neighbour indicators. The treasure-box screen runs in steps:
 * boxSelected decides which box shows which reward and asks the server, enterBoxReturn fills the
 * boxes, then openingBox and openBox play the opening animations and effects. Awake stores the
 * single instance in a static field.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleMaze : MonoBehaviour {
	
	public static BattleMaze instance;
	public GameObject mCameraUIRoot;
	public bool isMazeFinish=false;
	public GameObject tilePrefab;
	public GameObject tileRoot;

	public long mazeProviderID;

	//大宝箱
	public int boxCount;
	public int monsterCount;
	public int eventCount;
	private int diffcult=0;

	public int playerPosx=0;
	public int playerPosy=0;
	private GameObject player;
	private int sid;
	private int currentBox=0;
	private int currentMonster=0;
	private int currentEvent=0;
	
	private List<BattleMazeTile> tileList=new List<BattleMazeTile>();

	/// <summary>
	/// Distance between neighbouring tiles in tileRoot's local units; grid coordinate x sits at x *
	/// stepSizeX.
	/// </summary>
	public static float stepSizeX=164f;
	public static float stepSizeY=164f;

	public BattleMazeTile fightingTile=null;
	public FormationPrefab formationPre;
	public UILabel mazeTypeLabel;
	public UILabel shijianLabel;
	public UILabel shijianNumber;
	public UILabel friendNameLabel;
	public UILabel tiliLabel;
	public UILabel paiqianLabel;

	public GameObject boxUI;
	public GameObject[] boxNode;
	public ItemBox[] itembox;
	public GameObject[] rootNode;
	public GameObject[] itemNameNode;
	public UILabel[] boxNameLabel;
	/// <summary>
	/// One-based tag of the chosen box, parsed from the clicked object's tag; -1 before any choice.
	/// </summary>
	private int selectedBoxTag=-1;
	public GameObject[] boxModels;
	private GameObject[] fxBoxs = new GameObject[3];
	/// <summary>
	/// Maps reward order to box slot: the reward read at position i goes to box randIndex[i].
	/// </summary>
	private List<int> randIndex=new List<int>();
	/// <summary>
	/// True once the current box's rewards are shown; the next box click then closes the screen
	/// instead of sending a new request.
	/// </summary>
	private bool isLQBox=false;
	public UILabel boxtishiLabel;
	public UISprite boxtishiSprite;
	
	private int targetPlayerPosx;
	private int targetPlayerPosy;

	/// <summary>
	/// Cleared while a move tween runs and set again in moveFinished.
	/// </summary>
	public bool allowClick=true;
	
	private bool IsNullGift=false;
	
	void Awake(){
		isMazeFinish=false;;
		// Each Awake replaces instance, so the last maze to wake is the one reached through it.
		instance=this;
	}
	
	void Update(){

	}
	

	public void turnCharacterTo(int x,int y){
		// Faces the player toward the target with radian Euler angles: same column and one row
		// lower, same column otherwise, one column left, and every other case as one column right.
		// It has to run while playerPosx and playerPosy still hold the tile being left.
		if(x==playerPosx){
			if(y==playerPosy-1){
				player.transform.localRotation=Quaternion.EulerAngles(Mathf.PI*0.5f,Mathf.PI*0.5f,-Mathf.PI*0.5f);
			}else{
				player.transform.localRotation=Quaternion.EulerAngles(-Mathf.PI*0.5f,0f,0);
			}
		}else if(x==playerPosx-1){
			player.transform.localRotation=Quaternion.EulerAngles(0,-Mathf.PI*0.5f,Mathf.PI*0.5f);
		}else{
			player.transform.localRotation=Quaternion.EulerAngles(0,Mathf.PI*0.5f,-Mathf.PI*0.5f);
		}
	}
	
	public static float heroSize=16000.0f;
	
	public void moveTo(int x,int y){
		// The player is a child of tileRoot, so moving the player by +x steps and tileRoot by -x
		// steps keeps the player at the same screen spot while the maze scrolls; e.g. x=2, y=1
		// puts the player at (328,164) and tileRoot at (-328,-164). The finish call at 0.41 s
		// equals the 0.06 s delay plus the 0.35 s tween.
		allowClick=false;
		targetPlayerPosx=x;
		targetPlayerPosy=y;
		player.animation.CrossFade("run",0.06f);
		turnCharacterTo(x,y);
		LeanTween.moveLocal(player,new Vector3(x*stepSizeX,y*stepSizeY,0f),0.35f).setDelay(0.06f);
		LeanTween.moveLocal(tileRoot,new Vector3(-x*stepSizeX,-y*stepSizeY,0f),0.35f).setDelay(0.06f);
		LeanTween.delayedCall (this.gameObject, 0.41f, moveFinished);
	}
	
	private void moveFinished(){
		// The position is committed only here, after the tween, so turnCharacterTo and
		// showIndicator see the old tile during the move.
		playerPosx=targetPlayerPosx;
		playerPosy=targetPlayerPosy;
		player.animation.CrossFade("idle01",0.2f);
		allowClick=true;
		showIndicator();
	}
	
	private void showIndicator(){
		// Lights only the four orthogonal neighbours of the player; with the player at (3,2) these
		// are (3,1), (3,3), (2,2) and (4,2), while diagonal tiles and the player's own tile are
		// turned off.
		for(int i=0;i<tileList.Count;i++){
			bool isEnable=false;
			if(tileList[i].x==playerPosx){
				if(tileList[i].y==playerPosy-1||tileList[i].y==playerPosy+1){
					isEnable=true;
				}
			}else if(tileList[i].y==playerPosy){
				if(tileList[i].x==playerPosx-1||tileList[i].x==playerPosx+1){
					isEnable=true;
				}
			}
			if(isEnable){
				tileList[i].showIndicator(true);
			}else{
				tileList[i].showIndicator(false);
			}
		}
	}
	
	/// <summary>
	/// Randoms the type of the event tile.根据 boxCount monsterCount eventCount 随机返回 
	/// </summary>
	/// <returns><c>-1:</c> normal event <c>1</c> box event <c>2</c> normal event <c>3</c> monster event</returns>
	public int randomEventTile(){
		MazeTemplate mazeTemplate=(MazeTemplate)MazeTemplate.manager[sid];
		
		// Only categories still under their quota enter the list and one is picked uniformly, so a
		// category is not weighted by how much of it is left; e.g. with the box quota met and
		// events and monsters open, each has a one-in-two chance. The picked counter is raised
		// before returning.
		List<int> mazeRandList=new List<int>();
		if(currentBox<boxCount){
			mazeRandList.Add(1);
		}
		if(currentEvent<eventCount){
			mazeRandList.Add(2);
		}
		if(currentMonster<monsterCount){
			mazeRandList.Add(3);
		}
		if(mazeRandList.Count==0){
			return -1;
		}
		int ind= UnityEngine.Random.Range(0,mazeRandList.Count);
		int small= mazeRandList[ind];
		if(small == 1){
			currentBox++;
		}else if(small == 2){
			currentEvent++;
		}else if(small == 3){
			currentMonster++;
		}

		return small;
	}
	
	private void constructTile(int x,int y,int type){
		GameObject tileGo= Instantiate(tilePrefab) as GameObject;
		BattleMazeTile mazeTile = tileGo.GetComponent<BattleMazeTile>();
		tileGo.transform.parent=tileRoot.transform;
		tileGo.transform.localPosition=new Vector3(x*stepSizeX,y*stepSizeY,0f);
		tileGo.transform.localScale=new Vector3(1f,1f,1f);
		tileGo.transform.localRotation=Quaternion.identity;
		
		// Type codes from the maze string: 0 plain, 1 start, 2 random event, 4 boss; any other
		// code logs an error, but the tile is still added to tileList.
		if(type==0){
			mazeTile.initNormalTile(x,y);
		}else if(type==1){
			mazeTile.initStartTile(x,y);
			// The start tile sets the player's grid position and shifts tileRoot so that this tile
			// is centred; player must already exist, which constructMaze ensures by creating it
			// before any tile.
			playerPosx=x;
			playerPosy=y;
			player.transform.localPosition=mazeTile.transform.localPosition;
			tileRoot.transform.localPosition=new Vector3(-x*stepSizeX,-y*stepSizeY,0f);
		}else if(type==2){
			int eType=randomEventTile();
			if(eType==1){
				mazeTile.initBoxTile(x,y);
			}else if(eType==2){
				mazeTile.initEventTile(x,y);
			}else if (eType==3){
				// The difficulty keys MazeMonsterTemplate; one stage id is drawn from its
				// comma-separated mazemonster list, that stage's sprite field is parsed as a
				// MonsterTemplate key, and that template's asset1 is the model shown on the tile.
				MazeMonsterTemplate template = (MazeMonsterTemplate)MazeMonsterTemplate.manager[diffcult];//npc
				//从配置表中读取地图小怪随机配置
				string[] list = template.mazemonster.Split(',');
				//从list中选取一个值随机
				int index = UnityEngine.Random.Range(0,list.Length);
				int stagasset = int.Parse(list[index]);
				StageTemplate template1 = (StageTemplate)StageTemplate.manager[stagasset];
				//读到spirit表的资源文件中生成怪物
				MonsterTemplate modelTemplate = (MonsterTemplate)MonsterTemplate.manager[int.Parse(template1.sprite)];

				mazeTile.initMonsterTile(x,y,modelTemplate.asset1,stagasset);
				
				
			}else if(eType==-1){
				mazeTile.initNormalTile(x,y);
			}else{
				Debug.LogError("X");
			}
		}else if(type==4){

			// Boss tiles follow the same chain but draw from the boss list and use up no quota.
			MazeMonsterTemplate template = (MazeMonsterTemplate)MazeMonsterTemplate.manager[diffcult];//npc
			//从配置表中读取地图小怪随机配置
			string[] list = template.boss.Split(',');
			//从list中选取一个值随机
			int index = UnityEngine.Random.Range(0,list.Length);
			int stagasset = int.Parse(list[index]);
			StageTemplate template1 = (StageTemplate)StageTemplate.manager[stagasset];
			//读到spirit表的资源文件中生成怪物
			MonsterTemplate modelTemplate = (MonsterTemplate)MonsterTemplate.manager[int.Parse(template1.sprite)];

			mazeTile.initBossTile(x,y,modelTemplate.asset1,stagasset);
		}else{
			Debug.LogError("!!!");
		}
		
		tileList.Add(mazeTile);
	}

	public void backToHome(){
		LoadSceneData.loadSceneName = "sanguohome";
		LoadScene.setNoteTypeAndStageID(NoteType.Type_all,-1);
		Application.LoadLevel("LoadScene");
	}

	public void showBoxUI(bool b){
		// Every reward box and name label is hidden first, on opening and on closing alike, so
		// rewards from the last box are not left on screen.
		for(int i=0;i<itembox.Length;i++){
			itembox[i].gameObject.SetActive(false);
			boxNameLabel[i].gameObject.SetActive(false);
		}
		if(b){
			// Reopening resets isLQBox so that the next box click sends a new request, and
			// enterBox replays the entry animations.
			isLQBox=false;
			boxtishiSprite.gameObject.SetActive(false);
			boxtishiLabel.text= LocalizationLoader.getNS(40602);
			for(int i=0;i<itembox.Length;i++){

				itembox[i].gameObject.SetActive(false);
			}
			enterBox();

		}
		boxUI.SetActive(b);
	}
	
	public void boxSelected(GameObject go){
		if(!isLQBox){
			// The tag must be 1 to 3, since it indexes the three-slot temp list after subtracting
			// one.
			selectedBoxTag=int.Parse(go.tag);

			//随机奖品下标
			randIndex.Clear();
			// The chosen box always takes the first reward slot and the other two follow in random
			// order; e.g. tag 2 gives randIndex [1, 0, 2] or [1, 2, 0].
			List<int> temp = new List<int>();
			temp.Add(0);
			temp.Add(1);
			temp.Add(2);
			//更换boxModels的下标顺序
			randIndex.Add(selectedBoxTag-1);
			temp.RemoveAt(selectedBoxTag-1);
			
			while (temp.Count > 0) {
				int rad = UnityEngine.Random.Range(0,temp.Count);
				randIndex.Add(temp[rad]);
				temp.RemoveAt(rad);
			}
			
			SanguoNetMaze mNetMaze=new SanguoNetMaze();
			mNetMaze.enterBox(mazeProviderID,enterBoxReturn);
		}else{
			boxBackClicked();
		}
	}
	
	public void boxBackClicked(){
		if(isLQBox){
			showBoxUI(false);
		}
	}
	
	public void enterBoxReturn(NetMessageModel message){
		// The reply holds a byte that is read and passed over, a count n, then n entries each led
		// by a flag; n must not exceed the three entries of randIndex.
		int k=message.ReadByte();
		int n=message.ReadByte();
		for(int i=0;i<n;i++){
			bool b=message.ReadBool();
			if(b){
				IsNullGift=false;

				SanguoReward SanguoReward=message.ReadReward();
				SanguoItem item;
					string name=string.Empty;
					// For an item reward, itemSIDs holds the sid at index 0 and the amount at
					// index 1; a hero reward is shown as a new SanguoHero with count 1. Either
					// name comes from the template's name field parsed as a localization id.
					if(SanguoReward.itemSIDs.Length>0){
						item=SanguoPlayer.getSidOnSanguoItem(SanguoReward.itemSIDs[0]);
						item.num = SanguoReward.itemSIDs[1];
						BaseEquipTemplate template=SanguoPlayer.getSidOnBaseEquipTemplate(item.sid);
						name = LocalizationLoader.getNS(int.Parse(template.name));
					}else if(SanguoReward.heroSIDs.Length>0){
						HeroTemplate template = HeroTemplate.getTemplate(SanguoReward.heroSIDs[0]);
						item=new SanguoHero();
						item.sid=template.sid;
						item.num=1;
						name = LocalizationLoader.getNS(int.Parse(template.name));
					}else{
						item=null;
						SanguoPlayer.RENRELIODebug("不是道具 也不是英雄...");
					}
					ItemBox lqItem=itembox[randIndex[i]];
					lqItem.gameObject.SetActive(true);
					boxNameLabel[randIndex[i]].gameObject.SetActive(true);
					boxNameLabel[randIndex[i]].text=name;
					lqItem.setItem(item,-1);
			}else{
				// An empty entry shows its box with no item and a fixed label and sets IsNullGift;
				// because every entry writes the flag, it ends up holding the state of the last
				// entry read.
				ItemBox lqItem=itembox[randIndex[i]];
				lqItem.gameObject.SetActive(true);
				boxNameLabel[randIndex[i]].gameObject.SetActive(true);
				boxNameLabel[randIndex[i]].text=LocalizationLoader.getNS(30247);
				lqItem.setItem(null,-1);
				IsNullGift=true;
			}
		}
		openingBox();
		// One fewer remaining box lowers the progress count that updateJindu shows.
		boxCount--;
		updateJindu();
		isLQBox=true;
		boxtishiLabel.text= LocalizationLoader.getNS(40602);
		boxtishiSprite.gameObject.SetActive(false);
	}

	private void playAnim(GameObject obj,string name){

			Animation aminCtrl=obj.GetComponent<Animation>();
			// Logs every clip on the model before playing the named one.
			foreach (AnimationState state in aminCtrl){
				Debug.Log("state.name = "+state.name);
			}
			aminCtrl.Play(name);

	}


	private int enterIndex=0;
	/// <summary>
	/// Enters the anim.
	/// </summary>
	private void enterAnim(){
		// Uses the shared enterIndex rather than a loop index, so the delayed calls reveal the
		// models in order, one per call.
		boxModels[enterIndex].SetActive(true);
		playAnim(boxModels[enterIndex],"baoxiang_ain2");
		enterIndex++;
	}


	private void enterBox(){
		enterIndex = 0;
		for(int i=0;i<boxModels.Length;i++){
			GameObject a = SanguoPlayer.getObjByName(boxModels[i],"baoxiang_a");
			GameObject b = SanguoPlayer.getObjByName(boxModels[i],"baoxiang_b");
			a.SetActive(true);
			b.SetActive(false);
			boxModels[i].SetActive(false);

			// Model i appears after 0.15 * i seconds: at 0, 0.15 and 0.3 s for three models.
			LeanTween.delayedCall(boxModels[i],0.15f*i,enterAnim);

		}
		for(int i = 0 ; i < fxBoxs.Length;i++) {
			// Name nodes go back under their root's parent, undoing openingBox's move onto a
			// model, before the old effects are destroyed; fxBoxs has three slots, so
			// itemNameNode, rootNode and boxNode need at least three entries.
			itemNameNode[i].transform.parent = this.rootNode[i].transform.parent;
			Destroy(fxBoxs[i]);
		}
		
		for(int i=0;i<fxBoxs.Length;i++){
			// Each box gets a fresh UI_box1 effect, centred on its boxNode at unit scale.
			fxBoxs[i] = Instantiate(Resources.Load("FX/UI_box1")) as GameObject;
			fxBoxs[i].transform.parent = this.boxNode[i].transform;
			fxBoxs[i].transform.localScale = new Vector3(1,1,1);
			fxBoxs[i].transform.localPosition = new Vector3(0,0,0);
		}
	}

	private void openingBox(){
		for(int i=0;i<boxModels.Length;i++){
			if(selectedBoxTag-1==i){
				playAnim(boxModels[i],"baoxiang_ain0");
			}
		}
		for(int i = 0 ; i < fxBoxs.Length;i++) {
			itemNameNode[i].transform.parent = this.rootNode[i].transform.parent;
			Destroy(fxBoxs[i]);
		}
		
		for(int i=0;i<fxBoxs.Length;i++){
			// The chosen box switches to the UI_box2 effect and carries its name node on the
			// model's node child; the other name nodes shrink to zero and grow back over 0.2 s
			// after a 0.9 s wait.
			if(selectedBoxTag-1==i){
				fxBoxs[i] = Instantiate(Resources.Load("FX/UI_box2")) as GameObject;
				fxBoxs[i].transform.parent = this.boxNode[i].transform;
				fxBoxs[i].transform.localScale = new Vector3(1,1,1);
				fxBoxs[i].transform.localPosition = new Vector3(0,0,0);
				GameObject node = SanguoPlayer.getObjByName(boxModels[i],"node");
				itemNameNode[i].transform.parent = node.transform;
				itemNameNode[i].transform.localScale = new Vector3(1,1,1);
			}else{
				itemNameNode[i].transform.localScale = new Vector3(0,0,0);
				LeanTween.scale(itemNameNode[i],new Vector3(1,1,1),0.2f).setDelay(0.9f);//动作放大time (0到1);
			}
		}
		
		
		
		// openBox runs one second later for the final open animation.
		LeanTween.delayedCall(this.gameObject,1.0f,openBox);
	}
	
	private void openBox(){
		for(int i=0;i<boxModels.Length;i++){
			if(selectedBoxTag-1==i){
				playAnim(boxModels[i],"baoxiang_ain1");
			}
		}
		
		// All effects are destroyed and only the chosen box gets UI_box3.
		for(int i=0;i<fxBoxs.Length;i++){
			Destroy(fxBoxs[i]);
		}
		
		for(int i=0;i<fxBoxs.Length;i++){
			if(selectedBoxTag-1==i){
				fxBoxs[i] = Instantiate(Resources.Load("FX/UI_box3")) as GameObject;
				fxBoxs[i].transform.parent = this.boxNode[i].transform;
				fxBoxs[i].transform.localScale = new Vector3(1,1,1);
				fxBoxs[i].transform.localPosition = new Vector3(0,0,0);
			}
		}
		
		// When IsNullGift is set, a one-button notice comes up.
		if(IsNullGift){
			PopupLayer.instance.initWidget(LocalizationLoader.getNS(40673),null,null);
			PopupLayer.instance.setShow2Button(false);
		}
	}

	
	public void constructMaze(MazeModel model){
		// Reuses the id, sid and difficulty already stored and takes only the three counts from
		// the model, so the six-argument overload must have run first.
		constructMaze (this.mazeProviderID,this.sid,this.diffcult,model.boxCount ,model.monsterCount ,model.eventCount );
	}


	public void constructMaze(long id,int _sid,int _diffcult,int bc,int mc,int ec){
		this.mazeProviderID = id;
		int uiHeroID = -1;
		// The player model is the captain hero's when SanguoPlayer.instance exists, and otherwise
		// comes from the first attacker sid in Field.instance.
		if(SanguoPlayer.instance!=null){
			var hero=SanguoPlayer.instance.getHero (SanguoPlayer.instance.duizhangId);
			uiHeroID = hero.sid;
		}else{
			uiHeroID = Field.instance.attackerSIDs[0];
		}
		HeroTemplate ht = (HeroTemplate)HeroTemplate.manager[uiHeroID];
		GameObject obj = DataFileDownloader.loadCharacter(ht.uiAssetPath);
		this.player =(GameObject) Instantiate(obj);
		this.player.transform.parent= this.tileRoot.transform;
		this.player.transform.localPosition=Vector3.zero;
		this.player.transform.localRotation=Quaternion.EulerAngles(-Mathf.PI*0.5f,0f,0);
		this.player.transform.localScale=new Vector3(heroSize,heroSize,heroSize);
		this.player.AddComponent<MazePlayer>();

		// The counters restart at zero so that the new quotas apply in full to this maze.
		this.currentEvent=0;
		this.currentMonster=0;
		this.currentBox=0;
		
		this.sid=_sid;

		this.monsterCount=mc;
		this.eventCount=ec;
		this.boxCount=bc;
		this.diffcult = _diffcult;
		// Old tiles are destroyed and the list is cleared before the new ones are built.
		for(int i=0;i<tileList.Count;i++){
			GameObject.Destroy(tileList[i].gameObject);
		}
		MazeTemplate mazeTemplate=(MazeTemplate)MazeTemplate.manager[this.sid];
		this.tileList.Clear();
		// The maze string is ';'-separated entries of 'x,y,type'; e.g. '0,0,1;1,0,2' puts the
		// start at (0,0) and a random event tile at (1,0).
		string[] coords=mazeTemplate.maze.Split(';');
		for(int i=0;i<coords.Length;i++){
			string[] coord=coords[i].Split(',');
			int x=int.Parse(coord[0]);
			int y=int.Parse(coord[1]);
			int type=int.Parse(coord[2]);
			constructTile(x,y,type);
		}
		boxUI.SetActive(false);
		initUI();
		
		gameObject.transform.localPosition=new Vector3(0f,0f,0f);
		
		showIndicator();
		

	}

	/// <summary>
	/// Inits the user interface.
	/// </summary>
	public void initUI(){
		MazeTemplate mazeTemplate=(MazeTemplate)MazeTemplate.manager[sid];
		formationPre.initWidget(updateDuiwu);
		mazeTypeLabel.text= LocalizationLoader.getNS(int.Parse(mazeTemplate.name));
		updateJindu();
		friendNameLabel.text=string.Empty;
		paiqianLabel.text= LocalizationLoader.getNS(30021);

	}

	/// <summary>
	/// Updates the jindu.
	/// </summary>
	public void updateJindu(){
		
		tiliLabel.text=SanguoPlayer.instance.stamina+"/"+SanguoPlayer.instance.TiliMax;
		MazeTemplate mazeTemplate=(MazeTemplate)MazeTemplate.manager[sid];
		formationPre.initWidget(updateDuiwu);
		mazeTypeLabel.text= LocalizationLoader.getNS(int.Parse(mazeTemplate.name));
		shijianLabel.text = LocalizationLoader.getNS(40428);
		// Both counts add 1 to the three categories: now uses the remaining counts and max uses
		// the template totals. E.g. template totals 2, 3 and 4 with counts 1, 3 and 4 show 9/10.
		int now = boxCount+eventCount+monsterCount+1;
		int max = mazeTemplate.box+mazeTemplate.mazeevent+mazeTemplate.monster + 1;
		shijianNumber.text=now+"/"+max;
	}
	
	private void updateDuiwu(){
		int index=formationPre.getFormationIndex();
		// Passes the selected formation index, together with this maze object, to the dialog
		// manager.
		UIDialogManager.getInstance().setRefreshPowerID(gameObject,index);
	}

	/// <summary>
	/// Updates the user interface is finish.
	/// </summary>
	public void updateUIIsFinish(){
		showIndicator();
		// When the maze is finished, a one-button popup appears whose callback returns to the home
		// scene.
		if(isMazeFinish){
			PopupLayer.instance.initWidget(LocalizationLoader.getNS(40442),callBack,null);
			PopupLayer.instance.setShow2Button(false);
		}
	}
	
	/// <summary>
	/// Calls the back.
	/// </summary>
	public void callBack(){
		// Same level switch as backToHome.
		LoadSceneData.loadSceneName = "sanguohome";
		LoadScene.setNoteTypeAndStageID(NoteType.Type_all,-1);
		Application.LoadLevel("LoadScene");
	}
	
}

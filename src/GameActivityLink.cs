/*
 * Runs a three-column matching puzzle of heroes, hats and attributes with three items in each
 * column. The player taps two items in the same column to swap them and presses begin to have the
 * rows judged. The puzzle layout, the in-progress flag and the time it was dealt are all kept in
 * PlayerPrefs, keyed by the player id, so an unfinished puzzle survives leaving the panel until
 * the day changes. Begin either deals a new random puzzle through createData or scores the current
 * rows and sends the count of correct rows to the server. The reply's reward is shown after a
 * result animation, and then the panel goes back to its start state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameActivityLink : SanguoPanel
{
	public UILabel beginLabel;
	public GameObject touchObj;
	public GameObject noWidget;
	public GameObject[] heroObj;
	public GameObject[] hatObj;
	public GameObject[] attrObj;
	public GameObject[] heroObjHi;
	public GameObject[] hatObjHi;
	public GameObject[] attrObjHi;
	public GameObject[] heroSpr;
	public GameObject[] hatSpr;
	public UISprite[] attrSpr;
	public UISprite[] showSpr1;
	public UISprite[] showSpr2;
	public UILabel batLbael;
	public UILabel batLbael1;
	/// <summary>
	/// Item sids are held by object index: herosids[k] belongs to heroObj[k], and the same holds
	/// for the hat and attr arrays.
	/// </summary>
	private int[] herosids = new int[3];
	private int[] hatsids = new int[3];
	private int[] attrsids = new int[3];
	/// <summary>
	/// Slot permutations: heroIndexs[slot] is the object index currently shown in that row, so
	/// {2,1,0} means heroObj[2] sits in the top row.
	/// </summary>
	private int[] heroIndexs = new int[3];
	private int[] hatIndexs  = new int[3];
	private int[] attrIndexs = new int[3];
	private int batCount;
	public TopComPrefab topComPrefab;
	/// <summary>
	/// Row positions for each column, from top to bottom. A slot index selects one of them.
	/// </summary>
	Vector3[] heroVec = new Vector3[]{new Vector3(-217,174,-200),new Vector3(-217,-1,-200),new Vector3(-217,-178,-200)};
	Vector3[] hatVec = new Vector3[]{new Vector3(0,174,-200),new Vector3(0,-1,-200),new Vector3(0,-178,-200)};
	Vector3[] attrVec = new Vector3[]{new Vector3(217,174,-200),new Vector3(217,-1,-200),new Vector3(217,-178,-200)};
	/// <summary>
	/// Filled in Awake. It maps a widget name to a code whose tens digit is the column (1 hero, 2
	/// hat, 3 attr) and whose units digit is the object index 0–2.
	/// </summary>
	Dictionary<string,int> nameDict = new Dictionary<string, int>();
	public static GameActivityLink instance = null;
	/// <summary>
	/// False while hero and hat models are loading, which makes Update poll sketch.
	/// </summary>
	private bool isLoadFinish = true;
	public UILabel guizedescLabel;
	public UILabel guizeLabel;
	public UILabel paihangLabel;
	float loadTime;

	/// <summary>
	/// Stored as 0 for true and 1 for false, and a missing key reads as 0, so a player with no
	/// saved state starts in the begin state.
	/// </summary>
	private bool isBegin{
		get{
			int isTimerun = PlayerPrefs.GetInt (SanguoPlayer.instance.id + "linkBegin",0);

			if(isTimerun == 0){

				return true;
			}


				return false;
			
		}
		set{
			if(value){
				PlayerPrefs.SetInt (SanguoPlayer.instance.id+"linkBegin",0);
			}else{
				PlayerPrefs.SetInt (SanguoPlayer.instance.id+"linkBegin",1);
			}

		}
	}
	void initLabel()
	{
		guizedescLabel.text = LocalizationLoader.getNS (40456);
		guizeLabel.text = LocalizationLoader.getNS (40455);
		paihangLabel.text = LocalizationLoader.getNS (30024);
		topComPrefab.initWidget(TopComType.TCT_LianLianKan,OnBackClicked,LocalizationLoader.getNS(21337));
	}
	void Start () {
		initLabel ();
	}

    void Awake()
    {
		instance = this;
		onExit (false);
		nameDict.Add ("heroWidget1",10);
		nameDict.Add ("heroWidget2",11);
		nameDict.Add ("heroWidget3",12);
		nameDict.Add ("hatWidget1",20);
		nameDict.Add ("hatWidget2",21);
		nameDict.Add ("hatWidget3",22);
		nameDict.Add ("attrWidget1",30);
		nameDict.Add ("attrWidget2",31);
		nameDict.Add ("attrWidget3",32);
		isLoadFinish = true;
	}

	void Update()
	{
		// sketch is polled at most once a second until it reports that the models are ready. Only
		// then are the input blocker and noWidget hidden.
		if (!isLoadFinish) {
			loadTime+=Time.deltaTime;
			if(loadTime>1){
				loadTime=0;
				if(sketch()){
				touchObj.SetActive (false);
				isLoadFinish = true;
				noWidget.SetActive (false);
				}
			}
		}
	}

	public void initWidget(){
		touchObj.SetActive (false);
		onEnter (false,false);
		isLoadFinish = true;
	
		initUI ();
		// The buy button is shown only when the VIP privilege allows at least one purchase.
		if (GetBuyMaxNum () <= 0) {
			BuyLLKNumButton.SetActive (false);
				} else {
			BuyLLKNumButton.SetActive (true);
				}
		updateUI ();
	}
	GameObject BuyLLKNumButton;
	void initUI ()
	{
		BuyLLKNumButton = SanguoPlayer.getObjByName (gameObject, "BuyLLKNumButton");
		UIEventListener.Get (BuyLLKNumButton).onClick = ButFunClicked;
	}


	void ButFunClicked (GameObject obj)
	{
		AudioSourcePrefab.instance.audio [12].Play ();
		switch (obj.name) {
		case "BuyLLKNumButton":
			OnBuyClicked ();
			break;
		} 
	}

	/// <summary>
	/// The number of purchases still allowed today, never below zero. With a limit of 3 and 5
	/// already bought it returns 0.
	/// </summary>
	int GetResidueBuyNum ()
	{
		if (GetBuyMaxNum () <= GetBuyNum ()) {
			return 0;
		}
		return GetBuyMaxNum () - GetBuyNum ();
	}

	int GetBuyNum ()
	{
		return SanguoPlayer.instance.getStageDictValue (DailyState.LIANLIANKAN_BUY_COUNT);
	}
	int GetBuyMaxNum ()
	{
		return VipConfigTemplate.getPriviValueByType (VipPriviType.VPT_llkCount);
	}
	void OnBuyClicked ()
	{
		// With no purchases left, the popup offers the recharge panel. Otherwise the confirm popup
		// shows the price of the next purchase and how many remain, but only when the player has
		// enough diamonds.
		if (GetResidueBuyNum () <= 0) {
			PopupLayer.instance.initWidget (LocalizationLoader.getNS(30307), UIDialogManager.getInstance ().ShowChongZhiPanelRENRELIO, null);
			return;
		}
		int BuyNeedMoney = SanguoPlayer.getBuyCountLLK (GetBuyNum ());
		if (SanguoPlayer.instance.IsDiamonEnoughFor (BuyNeedMoney)) {
			PopupLayer.instance.initWidget (string.Format(LocalizationLoader.getNS(40693),BuyNeedMoney,GetResidueBuyNum()), CallBuyClicked, null);
			PopupLayer.instance.setBut2Layer (LocalizationLoader.getNS (40113));
			PopupLayer.instance.setShowPivot (UIWidget.Pivot.Center);
		}
	}

	void CallBuyClicked ()
	{
		SanguoNetGameActivity mSanguoNetGameActivit = new SanguoNetGameActivity ();
		mSanguoNetGameActivit.getLLK (returnBuy);
	}

	void returnBuy (NetMessageModel message)
	{
		// Refreshing the UI recomputes batCount from the daily counters, so a successful purchase
		// shows the extra attempt.
		message.ReadByte ();
		updateUI ();
	}

	/// <summary>
	/// Assigns each hero and hat model with a scale of 0, so they stay hidden until sketch scales
	/// them up once loaded. It then sets the attribute icons and starts the polling in Update.
	/// </summary>
	public void updateModel(){
						touchObj.SetActive (true);
						for (int i=0;i<3;i++) {
								HomeCharacter mHomeCharacter = heroSpr[i].GetComponent<HomeCharacter> ();
								mHomeCharacter.setCharacterBySID (herosids [i], 0, -1, true);
								mHomeCharacter.getCharGO ().transform.localPosition = new Vector3 (0, 0, 0);
								mHomeCharacter.getCharGO ().transform.localScale = new Vector3 (0, 0, 0);
								mHomeCharacter.getCharGO ().transform.localRotation = Quaternion.Euler (0, 180, 0);
								heroObj [i].transform.localRotation = Quaternion.Euler (0, 0, 0);

						}
			
						for (int i = 0; i<3; i++) {
								HomeCharacter mHomeCharacter = hatSpr[i].GetComponent<HomeCharacter> ();
								mHomeCharacter.setHatBySID (hatsids [i]);
								mHomeCharacter.getCharGO ().transform.localPosition = new Vector3 (0, 0, 0);
								mHomeCharacter.getCharGO ().transform.localScale = new Vector3 (0, 0, 0);
								mHomeCharacter.getCharGO ().transform.localRotation = Quaternion.Euler (0, 180, 0);
								hatObj [i].transform.localRotation = Quaternion.Euler (0, 0, 0);
						}
	
						for (int i=0; i<3; i++) {
								((UISprite)attrSpr [i]).GetComponent<UISprite> ().spriteName = SanguoPlayer.getOccIconName (attrsids [i]);
						}
						loadTime = 0;
						isLoadFinish = false;
	}
	/// <summary>
	/// Redraws the panel from the saved state. The begin state hides all items. Otherwise the saved
	/// puzzle is loaded, unless it was dealt on an earlier day, in which case the state is reset
	/// and the method runs again.
	/// </summary>
	private void updateUI ()
	{
		for (int i =0 ;i<3; i++) {
			showSpr1[i].gameObject.SetActive(false);
			showSpr2[i].gameObject.SetActive(false);
				}
		touchName.Clear ();
		if (isBegin) {
						beginLabel.text = LocalizationLoader.getNS (40459);
						for (int i=0; i<3; i++) {
								heroObj [i].SetActive (false);
								hatObj [i].SetActive (false);
								attrObj [i].SetActive (false);
						}
						noWidget.SetActive (true);			
						touchName.Clear ();
						setObjHi (true);
				} else {
			if(timuTime!=-1){
				if(!SanguoPlayer.getIsEqualDay(timuTime)){
					isBegin = true;
					updateUI();
					return;
				}
			}
						noWidget.SetActive (true);
						readData ();
						beginLabel.text = LocalizationLoader.getNS (40104);
						for (int i=0; i<3; i++) {
								heroObj [i].SetActive (true);
								hatObj [i].SetActive (true);
								attrObj [i].SetActive (true);
						}
						updateModel ();
				}
				// Attempts left are 5 plus purchases minus plays, so 2 bought and 4 played gives
				// 3.
				batCount = 5 + SanguoPlayer.instance.getStageDictValue (DailyState.LIANLIANKAN_BUY_COUNT) - SanguoPlayer.instance.getStageDictValue (DailyState.LIANLIANKAN_COUNT);
				batLbael.text = LocalizationLoader.getNS (40187);
				batLbael1.text = batCount.ToString ();
				setObjHi (true);
		}
	 /// <summary>
	 /// Kept as a string with a default of "-1". The value -1 means no deal time is recorded, and
	 /// updateUI then skips the same-day check.
	 /// </summary>
	 private long timuTime{
		get{
			string time = PlayerPrefs.GetString(SanguoPlayer.instance.id+"linkTimuTime","-1");
			return long.Parse(time);
		}
		set{
			PlayerPrefs.SetString(SanguoPlayer.instance.id+"linkTimuTime",value.ToString());
		}
	}

	/// <summary>
	/// Loads the saved sids into object order, resets every permutation to identity, and moves the
	/// objects back to their home rows. This matches saveData, which writes the items in displayed
	/// row order.
	/// </summary>
	private void readData(){
		for (int i=0; i<3; i++) {
			herosids[i] = PlayerPrefs.GetInt (SanguoPlayer.instance.id+"linkHero_" + i,-1);
			hatsids[i] = PlayerPrefs.GetInt (SanguoPlayer.instance.id+"linkHat_" + i,-1);
			attrsids[i] = PlayerPrefs.GetInt (SanguoPlayer.instance.id+"linkAttr_" + i,-1);
			heroIndexs[i] = i;
			attrIndexs[i] = i;
			hatIndexs[i] = i;
			heroObj[i].transform.localPosition = heroVec[i];
			hatObj[i].transform.localPosition = hatVec[i];
			attrObj[i].transform.localPosition = attrVec[i];
			heroSpr[i].transform.localRotation = Quaternion.Euler(0,0,0);
			hatSpr[i].transform.localRotation = Quaternion.Euler(0,0,0);
			// Any missing saved value sends the panel back to the begin state through a nested
			// updateUI.
			if(herosids[i] == -1 || hatsids[i] == -1 || attrsids[i] == -1){
				isBegin = true;
				updateUI ();
			}
		}
	}
	
	/// <summary>
	/// Writes the items in on-screen row order: slot i gets the sid of the object that
	/// heroIndexs[i] places there.
	/// </summary>
	private void saveData(){
		for (int i=0; i<3; i++) {
			PlayerPrefs.SetInt (SanguoPlayer.instance.id+"linkHero_" + i, herosids[heroIndexs[i]]);
			PlayerPrefs.SetInt (SanguoPlayer.instance.id+"linkHat_" + i, hatsids[hatIndexs[i]]);
			PlayerPrefs.SetInt (SanguoPlayer.instance.id+"linkAttr_" + i, attrsids[attrIndexs[i]]);
		}
	}

	/// <summary>
	/// Deals a new puzzle from the link template. Each ';'-separated entry of levelUpExps holds a
	/// comma-separated hero sid, hat sid and attribute, and three distinct entries are picked at
	/// random.
	/// </summary>
	private void createData(){
		List<int> result = new List<int>();
		PlayerTemplate m_HomeChar = PlayerTemplate.getTemplate(PlayerTemplate.sanguoLinkSid);

		do{
			// Random.Range with int bounds excludes the upper bound, so num is a valid entry
			// index. A repeated index is marked -1 and dropped, and the loop continues until three
			// distinct ones are held.
			int num = UnityEngine.Random.Range(0,m_HomeChar.levelUpExps.Split(new char[]{';'}).Length);
			for(int i=0; i<result.Count; i++){
				if(result[i] == num){
					num = -1;
					break;
				}
			}
			if(num != -1){
				result.Add(num);
			}
		}while(result.Count < 3);
		
		//随机出三个数值
		string[] strArr = new string[]{m_HomeChar.levelUpExps.Split(new char[]{';'})[result[0]] ,m_HomeChar.levelUpExps.Split(new char[]{';'})[result[1]] ,m_HomeChar.levelUpExps.Split(new char[]{';'})[result[2]]};
		
		
		//随机出九个数字，每三个一组
		result.Clear();
		bool boo = false;
		// Builds three random permutations of {0,1,2}, one each for heroes, hats and attributes. A
		// layout in which all three permutations are identical is rejected and redrawn, so no deal
		// has every row take its hero, hat and attribute from the same entry.
		do{
			result.Clear();
			boo = false;
			for(int i=0; i<3; i++){
				List<int> list = new List<int>();
				list.Add(0);
				list.Add(1);
				list.Add(2);
				// There is no increment here; each pass removes one element, so the loop ends when
				// the list is empty.
				for(int ii = 0; ii<list.Count;){
					int temp=UnityEngine.Random.Range(0,list.Count);
					result.Add(list[temp]);
					list.RemoveAt(temp);
				}
			}
			for(int i =0;i<3;i++){
				if(result[i] != result[i+3] || result[i] != result[i+6]){
					boo = true;
					break;
				}
			}
		}while(!boo);
		for (int i=0; i<3; i++) {
			// Hero, hat and attribute take fields 0, 1 and 2 of their entries. Each object's index
			// is its starting slot.
			herosids[i]= int.Parse(strArr[result[i]].Split(new char[]{','})[0]);
			hatsids[i] = int.Parse(strArr[result[i+3]].Split(new char[]{','})[1]);
			attrsids[i] = int.Parse(strArr[result[i+6]].Split(new char[]{','})[2]);
			heroIndexs[i] = i;
			attrIndexs[i] = i;
			hatIndexs[i] = i;
			heroObj[i].transform.localPosition = heroVec[i];
			hatObj[i].transform.localPosition = hatVec[i];
			attrObj[i].transform.localPosition = attrVec[i];


			heroSpr[i].transform.localRotation = Quaternion.Euler(0,0,0);
			hatSpr[i].transform.localRotation = Quaternion.Euler(0,0,0);
		}
		saveData ();
	}

	/// <summary>
	/// Guard against re-entering OnBeginClicked while a begin is being handled.
	/// </summary>
	private bool lock1;
	/// <summary>
	/// Reports false until all three hero models have a "body" child. Once they do, it scales every
	/// hero and hat model from 0 to 40 so they appear.
	/// </summary>
	private bool sketch(){
		for (int i =0;i<3;i++) {
			GameObject mChar = SanguoPlayer.getObjByName(heroSpr[i],"body");
			if(mChar == null){
				return false;
			}
		}

		for (int i = 0; i<3; i++) {
				HomeCharacter mHomeCharacter = heroSpr [i].GetComponent<HomeCharacter> ();
				mHomeCharacter.getCharGO ().transform.localScale = new Vector3 (40, 40, 40);
				HomeCharacter mHomeCharacter2 = hatSpr [i].GetComponent<HomeCharacter> ();				
				mHomeCharacter2.getCharGO ().transform.localScale = new Vector3 (40, 40, 40);
		}
		return true;
	}
	void endAnim(){
		
		// Finishes a swap after its tween. For example, with heroIndexs {0,1,2} and touchName
		// {10,12}, slots 0 and 2 are found, heroObj[0] snaps to the bottom row and heroObj[2] to
		// the top, and the permutation becomes {2,1,0}.
		if (touchName [0] / 10 == 1) {
			int target = getIndex(heroIndexs,touchName [0] % 10);
			int target2 = getIndex(heroIndexs,touchName [1] % 10);
			int target3 = touchName [0] % 10;
			int target4 = touchName [1] % 10;
			heroObj[target3].transform.localPosition = heroVec[target2];
			heroObj[target4].transform.localPosition = heroVec[target];
			int aa = heroIndexs[target];
			heroIndexs[target] = heroIndexs[target2];
			heroIndexs[target2] = aa;
		} else if (touchName [0] / 10 == 2) {
			int target = getIndex(hatIndexs,touchName [0] % 10);
			int target2 = getIndex(hatIndexs,touchName [1] % 10);
			int target3 = touchName [0] % 10;
			int target4 = touchName [1] % 10;
			hatObj[target3].transform.localPosition = hatVec[target2];
			hatObj[target4].transform.localPosition = hatVec[target];
			int aa = hatIndexs[target];
			hatIndexs[target] = hatIndexs[target2];
			hatIndexs[target2] = aa;
		} else {
			int target = getIndex(attrIndexs,touchName [0] % 10);
			int target2 = getIndex(attrIndexs,touchName [1] % 10);
			int target3 = touchName [0] % 10;
			int target4 = touchName [1] % 10;
			attrObj[target3].transform.localPosition = attrVec[target2];
			attrObj[target4].transform.localPosition = attrVec[target];
			int aa = attrIndexs[target];
			attrIndexs[target] = attrIndexs[target2];
			attrIndexs[target2] = aa;
		}
		// The new order is saved at once, and the selection, highlights and input blocker are
		// cleared for the next pair.
		saveData ();
		touchName.Clear ();
		setObjHi (true);
		touchObj.SetActive (false);
	}
	/// <summary>
	/// Returns the slot that holds object index d. If no slot matches, it returns 0.
	/// </summary>
	int getIndex(int[] ss,int d){
		int num = 0;
		for (int i = 0; i<3; i++) {
						if (ss [i] == d)
								num = i;
				}
		return num;
	}
	/// <summary>
	/// Tweens the two selected objects to each other's rows. The move takes 0.4 s, or 0.2 s when
	/// the rows are next to each other, and endAnim runs after the same delay to commit the swap.
	/// </summary>
	void moveAnim(){
		if (touchName [0] / 10 == 1) {
			int target = getIndex(heroIndexs,touchName [0] % 10);
			int target2 = getIndex(heroIndexs,touchName [1] % 10);
			int target3 = touchName [0] % 10;
			int target4 = touchName [1] % 10;
			float moveTime = 0.4f;
			if (target - target2 == 1 || target - target2 == -1) {
				moveTime /= 2;
						}
			LeanTween.moveLocal(heroObj [target3], heroVec[target2], moveTime);
			LeanTween.moveLocal(heroObj [target4], heroVec[target], moveTime);
			LeanTween.delayedCall(gameObject,moveTime,endAnim);
		} else if (touchName [0] / 10 == 2) {
			int target = getIndex(hatIndexs,touchName [0] % 10);
			int target2 = getIndex(hatIndexs,touchName [1] % 10);
			int target3 = touchName [0] % 10;
			int target4 = touchName [1] % 10;
			float moveTime = 0.4f;
			if (target - target2 == 1 || target - target2 == -1) {
				moveTime /= 2;
			}
			LeanTween.moveLocal(hatObj [target3], hatVec[target2], moveTime);
			LeanTween.moveLocal(hatObj [target4], hatVec[target], moveTime);
			LeanTween.delayedCall(gameObject,moveTime,endAnim);
		} else {
			int target = getIndex(attrIndexs,touchName [0] % 10);
			int target2 = getIndex(attrIndexs,touchName [1] % 10);
			int target3 = touchName [0] % 10;
			int target4 = touchName [1] % 10;
			float moveTime = 0.4f;
			if (target - target2 == 1 || target - target2 == -1) {
				moveTime /= 2;
			}
			LeanTween.moveLocal(attrObj [target3], attrVec[target2], moveTime);
			LeanTween.moveLocal(attrObj [target4], attrVec[target], moveTime);
			LeanTween.delayedCall(gameObject,moveTime,endAnim);
		}
	}


	/// <summary>
	/// Starts the result display: the input is blocked, the row marks are set to alpha 0 and the
	/// check sprites to scale 0, and then the marks fade in over 0.5 s.
	/// </summary>
	void showTishi(){
		touchObj.SetActive (true);
		for (int i=0; i<3; i++) {
			LeanTween.cancel (showSpr1[i].gameObject);
			LeanTween.cancel (showSpr2[i].gameObject);
			showSpr1[i].gameObject.SetActive (true);
			showSpr1[i].color = new Color(showSpr1[i].color.r,showSpr1[i].color.g,showSpr1[i].color.b, 0);
			showSpr2[i].gameObject.SetActive (true);
			showSpr2[i].transform.localScale = new Vector3(0,0,0);
				}
		LeanTween.value (showSpr1[0].gameObject, valueA, 0, 1, 0.5f).setOnComplete (anim1);
	}

	void anim1()
	{
		for(int i = 0;i<3;i++){
		// Each check sprite jumps to scale 5 and settles to 1 over 0.2 s, with 0.2 s between rows.
		LeanTween.scale (showSpr2[i].gameObject, new Vector3(5, 5, 5), 0.01f).setDelay (i * 0.2f);
		LeanTween.scale (showSpr2[i].gameObject, new Vector3 (1, 1, 1), 0.2f).setDelay (i * 0.2f+0.01f);
		}

		// 2.1 s after the pop starts, endTishi hides the marks, shows the reward, and resets the
		// puzzle to the begin state.
		LeanTween.delayedCall (showSpr2[0].gameObject, 2.1f, endTishi);
	}
	void endTishi(){
		for(int i = 0;i<3;i++){
			showSpr1[i].gameObject.SetActive (false);
			showSpr2[i].gameObject.SetActive (false);
		}
		AwardPopupPanel.instance.initWidget (rewList, null, AwardPopupPanel.AwakePopupType.APT_Node);
		isBegin = true;
		updateUI ();
		touchObj.SetActive(false);
	}
	void valueA(float d){
		showSpr1[0].color = new Color(showSpr1[0].color.r,showSpr1[0].color.g,showSpr1[0].color.b, d);
		showSpr1[1].color = new Color(showSpr1[1].color.r,showSpr1[1].color.g,showSpr1[1].color.b, d);
		showSpr1[2].color = new Color(showSpr1[2].color.r,showSpr1[2].color.g,showSpr1[2].color.b, d);
	}

	private ArrayList rewList = new ArrayList();


	/// <summary>
	/// The leading byte is consumed before the reward. rewList is cleared, so the popup shows only
	/// this reply's reward.
	/// </summary>
	private void returnLink(NetMessageModel message){
		message.ReadByte ();
		rewList.Clear ();
		SanguoReward mSanguoReward = message.ReadReward ();
		rewList.Add (mSanguoReward);
		showTishi ();

	}
	public void OnBackClicked ()
	{	
		onExit (false);
		// An unfinished puzzle is saved in its current order before leaving, so it reopens as the
		// player left it.
		if(!isBegin){
			saveData ();
		}
		SanguoHome.instance.onExitGameActivityCom ();
	}

	private List<int> touchName = new List<int>();
	public void OnBeginClicked()
	{
		// With no attempts left, neither dealing nor scoring is allowed.
		if (batCount <= 0) {
			PopupLayer.instance.initWidget (LocalizationLoader.getNS(40467), null,null);
				return;
			}
		if (lock1) {
			return;
				}
		lock1 = true;
		// In the begin state this deals and saves a new puzzle and records the deal time.
		// Otherwise each row is judged. A row is correct when the hero and hat sids agree modulo
		// 1000 and the attribute equals the hero's profession, with 1 and 4 accepted in place of
		// each other.
		if (isBegin) {
						createData ();
						isBegin = false;
						timuTime = SanguoPlayer.getCurrentTimestamp();
			lock1 = false;
						updateUI ();
				} else {
						byte count = 0;
						for (int i =0;i<3;i++){
								HeroTemplate mHeroTemplate = HeroTemplate.getTemplate(herosids[heroIndexs[i]]);
								if(herosids[heroIndexs[i]]%1000 == hatsids[hatIndexs[i]]%1000 && (attrsids[attrIndexs[i]] == mHeroTemplate.profession || (attrsids[attrIndexs[i]] == 1 && mHeroTemplate.profession == 4)|| (attrsids[attrIndexs[i]] == 4 && mHeroTemplate.profession == 1))){
									showSpr2[i].spriteName = "lianliankanzhengque";
									count++;
								}else{
									showSpr2[i].spriteName = "lianliankancuowu";
								}
						}
				lock1 = false;
				SanguoNetGameActivity mSanguoNetGameActivit = new SanguoNetGameActivity ();
				// Only the count of correct rows is sent; the row marks set above are shown by
				// showTishi when the reply arrives.
				mSanguoNetGameActivit.getLink (count, returnLink);
				}

	}

	/// <summary>
	/// Clears every highlight, then lights up each selected item in the column given by the first
	/// selection's tens digit.
	/// </summary>
	private void setObjHi(bool b=true){
		for (int i = 0; i<3; i++) {
						heroObjHi [i].SetActive (false);
						hatObjHi [i].SetActive (false);
						attrObjHi [i].SetActive (false);
				}
		if (b) {
			if (touchName.Count > 0) {
				if(touchName[0]/10 == 1){
					for(int i = 0;i<touchName.Count;i++){
					heroObjHi[touchName[i]%10].SetActive(true);
					}
				}else if(touchName[0]/10 == 2){
					for(int i = 0;i<touchName.Count;i++){
					hatObjHi[touchName[i]%10].SetActive(true);
					}
				}else{
					for(int i = 0;i<touchName.Count;i++){
					attrObjHi[touchName[i]%10].SetActive(true);
					}
				}
					}
			
				
		}
	}
	/// <summary>
	/// Tapping while in the begin state is ignored. The first tap selects an item. A tap on another
	/// item in the same column adds it, and two selections start the swap. A tap in a different
	/// column restarts the selection with that item. Tapping the already selected item changes
	/// nothing.
	/// </summary>
	public void OnTouchClicked(GameObject obj)
	{
		if (isBegin) {
						return;
				}
		if (touchName.Count == 0) {
						touchName.Add (nameDict [obj.name]);
						setObjHi (true);
						return;
				}

		int target = touchName [0];
		int target2 = nameDict [obj.name];
		if (target != target2) {
						if (target / 10 == target2 / 10) {
								touchName.Add (nameDict [obj.name]);
						} else {
								touchName.Clear ();
								touchName.Add (nameDict [obj.name]);
						}
						setObjHi (true);
				}
		if (touchName.Count == 2) {
						touchObj.SetActive (true);
						moveAnim ();
				}
	}

	public void OnRankclicked(){ 
		PopupLayer.instance.initWidget (LocalizationLoader.getNS(21381), null, null);
	}
}
public class SanguoLoot
{
	public int num;
	public string name;
}

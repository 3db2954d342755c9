/*
 * Resource bar shown at the top of a screen, with stamina, gold, diamonds, an optional fourth
 * counter, a title and a back button. initWidget stores the type, back callback and title, finds
 * child objects by name once, places the bar and sets draw depths, then runs updateUI. updateUI
 * registers itself in SanguoPlayer.instance.stateCallbackList, and OnDestroy removes that entry.
 * Holding the bar for 0.2 s, timed in Update between onPress and onRelease, shows a stamina tip.
 * Clicks from all buttons go to one handler that routes them by object name.
 */
using UnityEngine;

public class TopComPrefab : MonoBehaviour {
	//物体
	private GameObject TopComBack;
	private GameObject Widget1;
	private GameObject Widget2;
	private GameObject Widget3;
	private GameObject Widget4;
	private GameObject TipsWidget;
	
	private GameObject TiliBg;
	private GameObject GoldBg;
	private GameObject DiamondBg;
	private GameObject ElseBg;
	
	private GameObject TiliIcon;
	private GameObject GoldIcon;
	private GameObject DiamondIcon;
	private GameObject ElseIcon;
	
	private GameObject TiliAddBut;
	private GameObject GoldAddBut;
	private GameObject DiamondAddBut;
	private GameObject ElseAddBut;
	
	private UILabel TopComNameLabel;
	private UILabel TiliNumber;
	private UILabel GoldNumber;
	private UILabel DiamondNumber;
	private UILabel ElseNumber;
	
	private UILabel TipsLabel;
	
	//作用变量
	private TopComType m_topComType;
	private Callback m_callback;
	private string m_UIName;
	
	/// <summary>
	/// Seconds held since onPress; compared against longPressDuration in Update.
	/// </summary>
	private float longPressAcc = 0.0f;
	private float longPressDuration = 0.2f;
	private bool isLongPressing = false;
	/// <summary>
	/// Guards initUI so the child lookups and listener wiring run only once, even when initWidget
	/// is called again.
	/// </summary>
	private bool isRead = false;
	
	void OnDestroy(){
		// Removes the same method-group delegate that updateUI added; delegates compare by target
		// and method, so Contains matches it.
		if (SanguoPlayer.instance != null && SanguoPlayer.instance.stateCallbackList.Contains (updateUI)) {
			SanguoPlayer.instance.stateCallbackList.Remove(updateUI);
		}
	}
	public void onPress(){
		isLongPressing = true;
		longPressAcc = 0.0f;
	}
	public void onRelease(){
		// Release always hides the tip, whether or not the hold reached the threshold.
		TipsWidget.SetActive (false);
		longPressAcc = 0.0f;
		isLongPressing = false;
	}
	void longPress(){
		// The tip shows current stamina and TiliMaxMax in a localized format.
		TipsLabel.text = string.Format(LocalizationLoader.getNS(40670),SanguoPlayer.instance.stamina,SanguoPlayer.instance.TiliMaxMax);
		TipsWidget.SetActive (true);
	}
	
	void Update () {
		if (isLongPressing) {
			longPressAcc+=Time.deltaTime;
			// After 0.2 s of continuous holding (about a dozen frames at 60 fps) the tip fires
			// once. Clearing isLongPressing stops it from firing again until the next onPress.
			if(longPressAcc >= longPressDuration){
				longPressAcc = 0.0f;
				isLongPressing = false;
				longPress();
			}
		}
	}
	
	void initUI(){
		if (isRead) {
			return;
		}
		isRead = true;
		
		//初始化
		TopComBack = SanguoPlayer.getObjByName (gameObject, "TopComBack");
		Widget1 = SanguoPlayer.getObjByName (gameObject, "Widget1");
		Widget2 = SanguoPlayer.getObjByName (gameObject, "Widget2");
		Widget3 = SanguoPlayer.getObjByName (gameObject, "Widget3");
		Widget4 = SanguoPlayer.getObjByName (gameObject, "Widget4");
		TipsWidget = SanguoPlayer.getObjByName (gameObject, "TipsWidget");
		
		TiliIcon = SanguoPlayer.getObjByName (gameObject, "TiliIcon");
		GoldIcon = SanguoPlayer.getObjByName (gameObject, "GoldIcon");
		DiamondIcon = SanguoPlayer.getObjByName (gameObject, "DiamondIcon");
		ElseIcon = SanguoPlayer.getObjByName (gameObject, "ElseIcon");
		
		TiliAddBut = SanguoPlayer.getObjByName (gameObject, "TiliAddBut");
		GoldAddBut = SanguoPlayer.getObjByName (gameObject, "GoldAddBut");
		DiamondAddBut = SanguoPlayer.getObjByName (gameObject, "DiamondAddBut");
		ElseAddBut = SanguoPlayer.getObjByName (gameObject, "ElseAddBut");
		
		TiliBg = SanguoPlayer.getObjByName (gameObject, "TiliBg");
		GoldBg = SanguoPlayer.getObjByName (gameObject, "GoldBg");
		DiamondBg = SanguoPlayer.getObjByName (gameObject, "DiamondBg");
		ElseBg = SanguoPlayer.getObjByName (gameObject, "ElseBg");
		
		TopComNameLabel = SanguoPlayer.getObjByName (gameObject, "TopComNameLabel").GetComponent<UILabel>();
		TiliNumber = SanguoPlayer.getObjByName (gameObject, "TiliNumber").GetComponent<UILabel>();
		GoldNumber = SanguoPlayer.getObjByName (gameObject, "GoldNumber").GetComponent<UILabel>();
		DiamondNumber = SanguoPlayer.getObjByName (gameObject, "DiamondNumber").GetComponent<UILabel>();
		ElseNumber = SanguoPlayer.getObjByName (gameObject, "ElseNumber").GetComponent<UILabel>();
		TipsLabel = SanguoPlayer.getObjByName (gameObject, "TipsLabel").GetComponent<UILabel>();
		
		//一些设置
		TipsWidget.SetActive (false);
		
		// All five clickable objects share one handler, which tells them apart by GameObject name.
		UIEventListener.Get (TopComBack).onClick = TopComButFunClicked;
		UIEventListener.Get (TiliAddBut).onClick = TopComButFunClicked;
		UIEventListener.Get (GoldAddBut).onClick = TopComButFunClicked;
		UIEventListener.Get (DiamondAddBut).onClick = TopComButFunClicked;
		UIEventListener.Get (ElseAddBut).onClick = TopComButFunClicked;
	}
	public void initWidget(TopComType type,Callback call,string name){
		m_topComType = type;
		m_callback = call;
		m_UIName = name;
		
		initUI ();
		
		// Fixed local position for the bar; the WorldList type later moves its x to 202.
		gameObject.transform.localPosition = new Vector3 (0, 326, 0);
		// Backgrounds draw at depth 10; icons, add buttons and labels draw at 11, above them.
		setDepth (10);
		updateUI ();
	}
	private void updateUI(){
		// The Contains check keeps a single registration however often updateUI runs.
		if (SanguoPlayer.instance != null && !SanguoPlayer.instance.stateCallbackList.Contains (updateUI)) {
			SanguoPlayer.instance.stateCallbackList.Add(updateUI);
		}
		// The back button's collider is reset on every refresh to 260×80, offset 70 to the right.
		BoxCollider boxCollider = TopComBack.GetComponent<BoxCollider> ();
		boxCollider.size = new Vector3 (260, 80, 0);
		boxCollider.center = new Vector3 (70, 0, 0);
		DiamondNumber.text = SanguoPlayer.instance.diamond.ToString ();
		GoldNumber.text = SanguoPlayer.getLocalNumberToString(SanguoPlayer.instance.money);
		// Stamina is shown as current over TiliMax, for example 45/120.
		TiliNumber.text = (SanguoPlayer.instance.stamina).ToString () + "/" + SanguoPlayer.instance.TiliMax;
		
		// The default is three visible widgets with the fourth hidden; the type branches below may
		// show Widget4 or hide all four.
		Widget1.SetActive (true);
		Widget2.SetActive (true);
		Widget3.SetActive (true);
		Widget4.SetActive (false);
		
		
		// Four-slot layout for types with a fourth counter: x = -229, 0, 219, 429. Other types use
		// three slots at -51, 184 and 403.
		if(m_topComType == TopComType.TCT_Tavren || m_topComType == TopComType.TCT_Arena || m_topComType == TopComType.TCT_GALoot){
			Widget1.transform.localPosition = new Vector3( -228-1, -4, 0 );
			Widget2.transform.localPosition = new Vector3( 0, -4, 0 );
			Widget3.transform.localPosition = new Vector3( 218+1, -4, 0 );
			Widget4.transform.localPosition = new Vector3( 429, -4, 0 );
		}else{
			Widget1.transform.localPosition = new Vector3( -51, -4, 0 );
			Widget2.transform.localPosition = new Vector3( 184, -4, 0 );
			Widget3.transform.localPosition = new Vector3( 184+218+1, -4, 0 );
		}
		
		//物产薄 缩小
		if (m_topComType == TopComType.TCT_GALoot) {
			// The else branch restores 64 px, so an earlier 44 px GALoot setting does not carry
			// over when the type changes.
			ElseIcon.GetComponent<UISprite>().width = 44;
			ElseIcon.GetComponent<UISprite>().height = 44;
		}
		else {
			ElseIcon.GetComponent<UISprite>().width = 64;
			ElseIcon.GetComponent<UISprite>().height = 64;
		}
		
		// Each of the three special types shows Widget4 with its own counter and sprite and hides
		// that widget's add button.
		if(m_topComType == TopComType.TCT_Tavren){
			Widget4.SetActive (true);
			ElseNumber.text = SanguoPlayer.instance.friendshipDot.ToString();
			ElseAddBut.SetActive(false);
			ElseIcon.GetComponent<UISprite>().spriteName = "youqingdian";
		}
		if(m_topComType == TopComType.TCT_Arena){
			Widget4.SetActive (true);
			ElseNumber.text = SanguoPlayer.instance.honor.ToString();
			ElseAddBut.SetActive(false);
			ElseIcon.GetComponent<UISprite>().spriteName = "rongyu";
		}	
		if(m_topComType == TopComType.TCT_GALoot){
			Widget4.SetActive (true);
			ElseNumber.text = SanguoPlayer.instance.fragment.ToString();
			ElseAddBut.SetActive(false);
			ElseIcon.GetComponent<UISprite>().spriteName = "suipian";
		}
		// These types hide all resource widgets, leaving only the title and back button.
		if(m_topComType == TopComType.TCT_ShiLian || m_topComType == TopComType.TCT_FormationBag){
			Widget1.SetActive (false);
			Widget2.SetActive (false);
			Widget3.SetActive (false);
			Widget4.SetActive (false);
		}

		// The WorldList type hides TopComBack here, but the callback check at the end sets it
		// active again whenever m_callback is non-null.
		if(m_topComType == TopComType.TCT_WorldList){
			Widget4.SetActive (false);
			gameObject.transform.localPosition = new Vector3 (202, 326, 0);

			TopComBack.SetActive(false);
			TopComNameLabel.gameObject.SetActive(false);
		}
		
		//这是 backBut
		TopComBack.name = getBackName ();
		
		//没有东西
		if(m_UIName != null){
			TopComNameLabel.text = m_UIName;
		}else{
			TopComNameLabel.text = string.Empty;
		}
		
		// The back button is shown only when there is a callback for it to call.
		if (m_callback != null) {
			TopComBack.SetActive (true);
		} else {
			TopComBack.SetActive (false);
		}
	}
	
	/// <summary>
	/// The result is both assigned to TopComBack.name in updateUI and compared in
	/// TopComButFunClicked, so the two stay in step. initUI's lookup by "TopComBack" runs only
	/// once, before any rename.
	/// </summary>
	private string getBackName(){
		//返回字符串
		if (m_topComType == TopComType.TCT_HeroFun) {
			return "HeroFunctionBackButton";
		}else if(m_topComType == TopComType.TCT_HeroBag){
			return "main_bag_close";
		}else if(m_topComType == TopComType.TCT_Tavren){
			return "TavrenBackButton";
		}else if(m_topComType == TopComType.TCT_RunAct){
			return "RunActivityBackButton";
		}else if(m_topComType == TopComType.TCT_Squad){
			return "squad_close";
		}else if(m_topComType == TopComType.TCT_Intensify){
			return "QianghuaBackButton";
		}else if(m_topComType == TopComType.TCT_World){
			return "checkPoint_close";
		}else if(m_topComType == TopComType.TCT_GALoot){
			return "Qiangduo_Close";
		}else if(m_topComType == TopComType.TCT_GA){
			return "YouxiShilian_Close";
		}else{
			return "TopComBack";
		}
	}
	
	/// <summary>
	/// TipsLabel is not included, so its depth stays as authored.
	/// </summary>
	public void setDepth(int depth = 10){
		TopComBack.GetComponent<UISprite> ().depth = depth;
		
		TiliBg.GetComponent<UISprite> ().depth = depth;
		GoldBg.GetComponent<UISprite> ().depth = depth;
		DiamondBg.GetComponent<UISprite> ().depth = depth;
		ElseBg.GetComponent<UISprite> ().depth = depth;
		
		TiliIcon.GetComponent<UISprite> ().depth = depth + 1;
		GoldIcon.GetComponent<UISprite> ().depth = depth + 1;
		DiamondIcon.GetComponent<UISprite> ().depth = depth + 1;
		ElseIcon.GetComponent<UISprite> ().depth = depth + 1;

		TiliAddBut.GetComponent<UISprite> ().depth = depth + 1;
		GoldAddBut.GetComponent<UISprite> ().depth = depth + 1;
		DiamondAddBut.GetComponent<UISprite> ().depth = depth + 1;
		ElseAddBut.GetComponent<UISprite> ().depth = depth + 1;
		
		TopComNameLabel.depth = depth + 1;
		TiliNumber.depth = depth + 1;
		GoldNumber.depth = depth + 1;
		DiamondNumber.depth = depth + 1;
		ElseNumber.depth = depth + 1;
	}
	
	private void TopComButFunClicked(GameObject obj){
		// The same audio slot plays on every routed click, including clicks that match none of the
		// cases below.
		AudioSourcePrefab.instance.audio[12].Play();
		switch (obj.name) {
		case "TiliAddBut":
			OnTiliAddClick();
			break;
			
		case "GoldAddBut":
			OnGoldAddClick();
			break;
			
		case "DiamondAddBut":
			OnRechargeClicked();
			break;
			
		case "ElseAddBut":
			OnElseAddClick();
			break;
		}
		
		// The back check sits outside the switch because the back button's name depends on the
		// type.
		if (obj.name == getBackName ()) {
			OnBackClick ();
		}
	}
	
	//充值
	private void OnRechargeClicked(){
		UIDialogManager.getInstance ().ShowChongZhiPanel (false, false);
	}
	
	//增加铜币
	private void OnGoldAddClick(){
		UIDialogManager.getInstance ().ShowZhaoCaiUI ();
	}
	
	//增加体力 
	private void OnTiliAddClick(){
		UIDialogManager.getInstance ().ShowTiliAddUI (null);
	}
	
	//增加物产
	private void OnElseAddClick(){
	}
	
	//返回
	private void OnBackClick(){
		// Guards against a null callback even though the button is hidden in that case.
		if (m_callback != null) {
			m_callback();
		}
	}
	
}

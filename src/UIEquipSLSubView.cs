/*
 * Drives a popup that compares an equipment piece's random attributes before and after a FuMo roll
 * (type 1) or a XiLian roll (any other type), and lets the player roll again, keep the old values
 * or save the new ones. The view is never deactivated; it is shown and hidden by moving it between
 * an on-screen position and x = 5000. InitWidget must run for each new roll result: it binds the
 * widgets, rebuilds one row per slot from the detail widget's slot list, computes costs through
 * RefreshCast and wires the buttons to the handler for the current mode. Saving goes through the
 * network, and HandleMsgOnSave writes the returned item back into the player's equipment list,
 * refreshes the detail screen and closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;


public class UIEquipSLSubView : MonoBehaviour {

	/// <summary>
	/// 模块Title
	/// </summary>
	UILabel LabelTitle;

	/// <summary>
	/// 装备名称
	/// </summary>
	UILabel LabelEquName;

	/// <summary>
	/// 穿戴的英雄名称
	/// </summary>
	UILabel LabelDressUserName;

	/// <summary>
	/// （符魔选取属性后能查看结果1次，放入符魔石）
	/// （洗练选取比例后能查看洗练结果1次，并继续消耗洗练石洗练）
	/// </summary>
	UILabel LabelDesX;

	UILabel labelSuiPianCast;
	UILabel labelGoldCast;
	UILabel labelDiamondCast;

	/// <summary>
	/// 已消耗次数
	/// </summary>
	UILabel LabelXH;

	GameObject BtnTryAgin;
	GameObject BtnSaveAttYet;
	GameObject BtnSaveAttNow;

	GameObject ObjSubListRoot;
	GameObject SubItem;

	/// <summary>
	/// Equipment being compared, taken from the detail widget's FuMo or XiLian selection in
	/// InitWidget; its id drives the wearer lookup and the save request.
	/// </summary>
	public SanguoEquip CurEquip;

	public EquipTemplate CurEqutemp;

	/// <summary>
	/// 1 selects FuMo and any other value selects XiLian; RefreshCast and HandleMsgOnSave branch on
	/// it, so InitWidget sets it before calling either.
	/// </summary>
	public int m_curType;


	/// <summary>
	/// 装备物品
	/// </summary>
	GameObject equipObject;

	/// <summary>
	/// 类型图片
	/// </summary>
	UISprite SpriteCastType;

	static Dictionary<string,int> hc;

	static Dictionary<string,int> hd;

	/// <summary>
	/// Rows built by InitFMList or InitXLList; InitWidget destroys them before building new ones,
	/// so repeated calls don't stack rows in the grid.
	/// </summary>
	List<GameObject> m_rootList = new List<GameObject>();

	/// <summary>
	/// New roll result, one entry per slot: element 0 is an attribute type used to index attrList,
	/// element 1 its value. It is read against CurEquip.randomAttr, which has the same layout.
	/// </summary>
	List<List<int>> m_randomAttr = new List<List<int>>();

	/// <summary>
	/// Costs set by RefreshCast and copied into the three cost labels by InitWidget.
	/// </summary>
	private int m_goldCast;
	private int m_clCast;
	private int m_diamonCast;


	public static UIEquipSLSubView instance=null;
	// Use this for initialization
	void Start () {
		// Set in Start, so the static reference is null until this object's first frame.
		instance = this;
		// Starts parked off-screen; InitWidget moves it into view and ViewBack parks it again.
		this.gameObject.transform.localPosition = new Vector3 (5000f, 0f, 0f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// 初始化界面元素
	/// </summary>
	public void InitWidget(int _type,List<List<int>> _randomAttr)
	{
		m_curType = _type;
		m_randomAttr = _randomAttr;
		this.gameObject.transform.localPosition = new Vector3 (250f, 95f, 0f);
		SpriteCastType = SanguoPlayer.getObjByName (this.gameObject, "SpriteCastType").GetComponent<UISprite> ();
		LabelTitle = SanguoPlayer.getObjByName (this.gameObject, "LabelTitle").GetComponent<UILabel> ();
		LabelEquName = SanguoPlayer.getObjByName (this.gameObject, "LabelEquName").GetComponent<UILabel> ();
		LabelDressUserName = SanguoPlayer.getObjByName (this.gameObject, "LabelDressUserName").GetComponent<UILabel> ();
		LabelDesX = SanguoPlayer.getObjByName (this.gameObject, "LabelDesX").GetComponent<UILabel> ();
		labelSuiPianCast = SanguoPlayer.getObjByName (this.gameObject, "labelSuiPianCast").GetComponent<UILabel> ();
		labelGoldCast = SanguoPlayer.getObjByName (this.gameObject, "labelGoldCast").GetComponent<UILabel> ();
		labelDiamondCast = SanguoPlayer.getObjByName (this.gameObject, "labelDiamondCast").GetComponent<UILabel> ();
		LabelXH = SanguoPlayer.getObjByName (this.gameObject, "LabelXH").GetComponent<UILabel> ();
		BtnTryAgin = SanguoPlayer.getObjByName (this.gameObject, "BtnTryAgin");
		BtnSaveAttYet = SanguoPlayer.getObjByName (this.gameObject, "BtnSaveAttYet");
		BtnSaveAttNow = SanguoPlayer.getObjByName (this.gameObject, "BtnSaveAttNow");

		ObjSubListRoot = SanguoPlayer.getObjByName (this.gameObject, "ObjSubListRoot");

		// Template id chosen per mode below and handed to RefreshCast to look up the cost tables.
		int _id = 0;

		for (int i = 0; i < m_rootList.Count; i++) {
			if(m_rootList[i]!=null)
				Destroy (m_rootList[i]);
		}
		m_rootList.Clear ();

		if (_type == 1) {
			SpriteCastType.spriteName = "fumoshi";
			LabelTitle.text = LocalizationLoader.getNS (30282);
			LabelXH.text = LocalizationLoader.getNS (30281);
			CurEquip = EquipUpgradeWidget.instance.equipDetail.m_CurFMequip;
			CurEqutemp = EquipUpgradeWidget.instance.equipDetail.m_CurFMtemp;
			_id = 3004;
			LabelDesX.text = LocalizationLoader.getNS(30279);
			SanguoPlayer.getObjByName(BtnTryAgin,"Label").GetComponent<UILabel>().text = LocalizationLoader.getNS(30276);
			SanguoPlayer.getObjByName(BtnSaveAttYet,"Label").GetComponent<UILabel>().text = LocalizationLoader.getNS(30274);
			SanguoPlayer.getObjByName(BtnSaveAttNow,"Label").GetComponent<UILabel>().text = LocalizationLoader.getNS(30277);

			// Assigning rather than adding the delegate replaces the other mode's handler, so a
			// view reused for both modes dispatches to one handler only.
			UIEventListener.Get(BtnTryAgin).onClick = BtnFunOfFuMo;
			UIEventListener.Get(BtnSaveAttYet).onClick = BtnFunOfFuMo;
			UIEventListener.Get(BtnSaveAttNow).onClick = BtnFunOfFuMo;
			InitFMList();
		} else {
			SpriteCastType.spriteName = "xilianshi";
			LabelTitle.text = LocalizationLoader.getNS (30271);
			LabelXH.text = LocalizationLoader.getNS (30280);
			CurEquip = EquipUpgradeWidget.instance.equipDetail.m_CurXLequip;
			CurEqutemp = EquipUpgradeWidget.instance.equipDetail.m_CurXLtemp;
			_id = 3005;
			LabelDesX.text = LocalizationLoader.getNS(30278);
			SanguoPlayer.getObjByName(BtnTryAgin,"Label").GetComponent<UILabel>().text = LocalizationLoader.getNS(30273);
			SanguoPlayer.getObjByName(BtnSaveAttYet,"Label").GetComponent<UILabel>().text = LocalizationLoader.getNS(30274);
			SanguoPlayer.getObjByName(BtnSaveAttNow,"Label").GetComponent<UILabel>().text = LocalizationLoader.getNS(30275);
			UIEventListener.Get (BtnTryAgin).onClick = BtnFunOfXL;
			UIEventListener.Get (BtnSaveAttYet).onClick = BtnFunOfXL;
			UIEventListener.Get (BtnSaveAttNow).onClick = BtnFunOfXL;
			InitXLList();
		}
		// getEquipOnHero returns -1 when no hero wears the item; the hero template's name is a
		// localization key held as a string, hence int.Parse.
		long heroid = SanguoPlayer.instance.getEquipOnHero (CurEquip.id);
		if (heroid == -1) {
			LabelDressUserName.text = LocalizationLoader.getNS (30084);
		} else {
			SanguoHero _hero = SanguoPlayer.instance.getHero(heroid);
			HeroTemplate ht = HeroTemplate.manager [_hero.sid] as HeroTemplate;
			string _name = LocalizationLoader.getNS (int.Parse (ht.name));
			LabelDressUserName.text = _name;
		}
		LabelEquName.text = LocalizationLoader.getNS (int.Parse (CurEqutemp.name));

		// Must follow the mode branch, because RefreshCast reads m_curType and the cost fields are
		// shown right after it.
		RefreshCast (_id);

		labelGoldCast.text = m_goldCast.ToString ();
		labelDiamondCast.text = m_diamonCast.ToString ();
		labelSuiPianCast.text = m_clCast.ToString ();


		// The item box is created on the first call only and reused afterwards.
		if (equipObject == null) {
			equipObject = Instantiate (SanguoPlayer.getPrefabGameObject ("UI/Prefab/itembox")) as GameObject;
			equipObject.transform.parent = this.gameObject.transform;
			equipObject.transform.localScale = new Vector3 (0.9f, 0.9f, 1.0f);
			equipObject.transform.localPosition = new Vector3 (-242f, 123f, 0f);
			
			equipObject.name = "EquipItem";
		}
		long goalEquId = EquipUpgradeWidget.instance.goalId;
		// The box is filled only when the upgrade widget has a goalId above zero; it is made
		// non-touchable so it works purely as a display.
		if (goalEquId > 0) {
			equipObject.SetActive(true);
			ItemBox abox = equipObject.GetComponent<ItemBox> ();
			abox.setTouchEnabled (false);
			abox.setItem (SanguoPlayer.instance.getItem(goalEquId),-1);
		} 

	}

	/// <summary>
	/// Creates one row per FuMo slot under the detail widget's slot root, inactive slots included
	/// because of the true argument. Each row shows the lock overlay when its slot is locked. The
	/// old and new attribute names are filled only for indexes below m_randomAttr.Count, so extra
	/// slots show only the lock state.
	/// </summary>
	void InitFMList()
	{
		if (ObjSubListRoot == null) {
			return;
		}
		GameObject prefabObj = SanguoPlayer.getObjByName (this.gameObject, "SubItemFM");

		GameObject oRootSlot = SanguoPlayer.getObjByName(EquipUpgradeWidget.instance.equipDetail.widget3.gameObject, "ObjFumoItemRoot");
		FuMoItemStatue[] oslots = oRootSlot.GetComponentsInChildren<FuMoItemStatue>(true);
		for (int i = 0; i < oslots.Length; i++) {
			GameObject obj = Instantiate(prefabObj) as GameObject;
			obj.transform.parent = ObjSubListRoot.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			obj.SetActive(true);
			m_rootList.Add(obj);
			GameObject lockObj = SanguoPlayer.getObjByName(obj,"ObjLocked");
			SanguoPlayer.getObjByName(lockObj,"Label").GetComponent<UILabel>().text = LocalizationLoader.getNS(30272);
			if(oslots[i].isLock)
			{
				lockObj.SetActive(true);
			}
			else
			{
				lockObj.SetActive(false);
			}
			if(i<m_randomAttr.Count)
			{
				UILabel LabelAttNameYet = SanguoPlayer.getObjByName(obj,"LabelAttNameYet").GetComponent<UILabel>();
				UILabel LabelAttNameNow = SanguoPlayer.getObjByName(obj,"LabelAttNameNow").GetComponent<UILabel>();
				LabelAttNameYet.text = SanguoPlayer.instance.attrList[CurEquip.randomAttr[i][0]];
				LabelAttNameNow.text = SanguoPlayer.instance.attrList[m_randomAttr[i][0]];
			}
		}
		// Asks the UIGrid to lay out the newly added rows.
		ObjSubListRoot.GetComponent<UIGrid> ().repositionNow = true;
	}

	/// <summary>
	/// Same row building as InitFMList, over XiLian slots; each row shows one attribute name with
	/// its old and new values, formatted by getAttrValueToString with 2 as its last argument.
	/// </summary>
	void InitXLList()
	{
		if (ObjSubListRoot == null) {
			return;
		}
		GameObject prefabObj = SanguoPlayer.getObjByName (this.gameObject, "SubItemXL");
		GameObject oRootSlot = SanguoPlayer.getObjByName(EquipUpgradeWidget.instance.equipDetail.widget4.gameObject, "ObjXiLianItemRoot");
		XiLianItemStatue[] oslots = oRootSlot.GetComponentsInChildren<XiLianItemStatue>(true);
		for (int i = 0; i < oslots.Length; i++) {
			GameObject obj = Instantiate(prefabObj) as GameObject;
			obj.transform.parent = ObjSubListRoot.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			obj.SetActive(true);
			m_rootList.Add(obj);
			GameObject lockObj = SanguoPlayer.getObjByName(obj,"ObjLocked");
			SanguoPlayer.getObjByName(lockObj,"Label").GetComponent<UILabel>().text = LocalizationLoader.getNS(30272);
			if(oslots[i].isLock)
			{
				lockObj.SetActive(true);
			}
			else
			{
				lockObj.SetActive(false);
			}
			if(i<m_randomAttr.Count)
			{
				UILabel LabelAttName = SanguoPlayer.getObjByName(obj,"LabelAttName").GetComponent<UILabel>();
				UILabel LabelAttNumYet = SanguoPlayer.getObjByName(obj,"LabelAttNumYet").GetComponent<UILabel>();
				UILabel LabelAttNumNow = SanguoPlayer.getObjByName(obj,"LabelAttNumNow").GetComponent<UILabel>();
				LabelAttName.text = SanguoPlayer.instance.attrList[CurEquip.randomAttr[i][0]];
				LabelAttNumYet.text = "+"+ SanguoPlayer.getAttrValueToString((CharacterDataModel.PropertyType)CurEquip.randomAttr[i][0],CurEquip.randomAttr[i][1],2);
				LabelAttNumNow.text = "+"+ SanguoPlayer.getAttrValueToString((CharacterDataModel.PropertyType)m_randomAttr[i][0],m_randomAttr[i][1],2);
				// The new value gets the first colour only when it is strictly higher than the old
				// one; equal or lower values get the second colour.
				if(m_randomAttr[i][1]>CurEquip.randomAttr[i][1])
				{
					LabelAttNumNow.color = new Color(148f/255f,225f/255f,52f/255f);
				}
				else{
					LabelAttNumNow.color = new Color(244/255f,71f/255f,28f/255f);
				}
			}
		}
		ObjSubListRoot.GetComponent<UIGrid> ().repositionNow = true;
	}

	/// <summary>
	/// Counts locked and unlocked slots for the current mode and prices from the template lists.
	/// Example: 4 slots with 1 locked gives _up = 3 and _down = 1, so the material cost is
	/// suipianList[3], gold is goldList[2] − goldvalue × 1 and diamonds are diamondList[0].
	/// </summary>
	void RefreshCast(int _id)
	{
		EquipFumoXilianTemplate _temp = EquipFumoXilianTemplate.getFumoXilianTemplate (_id);
		int _down = 0;//锁住的个数
		int _up = 0;//没锁的数量
		GameObject oRootSlot = null;
		if (m_curType == 1) {
			oRootSlot = SanguoPlayer.getObjByName(EquipUpgradeWidget.instance.equipDetail.widget3.gameObject, "ObjFumoItemRoot");
			FuMoItemStatue[] oslots = oRootSlot.GetComponentsInChildren<FuMoItemStatue>(true);
			for (int i = 0; i < oslots.Length; i++) {
				if(oslots[i].isLock)
					_down++;
				else
					_up++;
			}
			// With no slots the material cost is not recomputed and keeps its earlier value.
			if(oslots.Length>0)
			{
				m_clCast = _temp.suipianList[oslots.Length-1];
			}
		} else {
			oRootSlot = SanguoPlayer.getObjByName(EquipUpgradeWidget.instance.equipDetail.widget4.gameObject, "ObjXiLianItemRoot");
			XiLianItemStatue[] oslots = oRootSlot.GetComponentsInChildren<XiLianItemStatue>(true);
			for (int i = 0; i < oslots.Length; i++) {
				if(oslots[i].isLock)
					_down++;
				else
					_up++;
			}
			if(oslots.Length>0)
			{
				m_clCast = _temp.suipianList[oslots.Length-1];
			}
		}

		// Each locked slot lowers the gold price by goldvalue; with every slot locked gold is 0.
		if (_up > 0) {
			m_goldCast = _temp.goldList[_up-1] - _temp.goldvalue*_down;
		}
		else
			m_goldCast = 0;
		// Diamonds are charged only for locked slots, indexed by how many are locked.
		if (_down > 0) {
			m_diamonCast =  _temp.diamondList[_down-1];
		}
		else
			m_diamonCast = 0;

	}

	/// <summary>
	/// All three buttons share this handler and it switches on the GameObject name, so renaming a
	/// button in the prefab silently stops its action.
	/// </summary>
	public void BtnFunOfFuMo(GameObject obj)
	{
		switch (obj.name.ToString()) {
			case "BtnTryAgin":
				EquipUpgradeWidget.instance.equipDetail.FunRequestFuMoClick (null);
			break;
			case "BtnSaveAttYet":
					ViewBack();
			break;
			case "BtnSaveAttNow":
				// An unworn item (-1) is sent to the server with hero id 0.
				long dressUserid = SanguoPlayer.instance.getEquipOnHero (CurEquip.id);
				if(dressUserid==-1)
					dressUserid = 0;
				SanguoNetQianghua _sqh = new SanguoNetQianghua();
				_sqh.SaveFuMo(dressUserid,CurEquip.id,HandleMsgOnSave);
			break;
		}
	}

	public void BtnFunOfXL(GameObject obj)
	{
		switch (obj.name.ToString()) {
			case "BtnTryAgin":
				EquipUpgradeWidget.instance.equipDetail.FunRequestXiLianClick (null);
				break;
			case "BtnSaveAttYet":
					ViewBack();
				break;
			case "BtnSaveAttNow":
				long dressUserid = SanguoPlayer.instance.getEquipOnHero (CurEquip.id);
				if(dressUserid==-1)
					dressUserid = 0;
				SanguoNetQianghua _sqh = new SanguoNetQianghua();
				_sqh.SaveXiLian(dressUserid,CurEquip.id,HandleMsgOnSave);
				break;
		}
	}

	/// <summary>
	/// 保存后处理相关的逻辑
	/// </summary>
	/// <param name="message">Message.</param>
	public void HandleMsgOnSave(NetMessageModel message)
	{
		// The first byte of the reply is read and discarded so the reader sits at the item data.
		message.ReadByte ();
		SanguoItem m_equip = message.ReadItem();
		if (m_equip == null) {
			//no equip returned from the server,just return 
			return;
		}

		if(m_equip.type == 3){
			m_equip = (SanguoEquip)m_equip;
			// The returned equipment replaces the cached entry only when its id is already in
			// equipList; unknown ids are not added.
			if(SanguoPlayer.instance.equipList.ContainsKey(m_equip.id)){
				SanguoPlayer.instance.equipList.Remove(m_equip.id);
				SanguoPlayer.instance.equipList.Add(m_equip.id, m_equip as SanguoEquip);
			}
		}

		// Exactly one refresh flag is raised, matching the mode just saved, before updateUI runs.
		if (m_curType == 1) {
			EquipUpgradeWidget.instance.equipDetail.IsRefreshAfterFuMo = true;
			EquipUpgradeWidget.instance.equipDetail.IsRefreshAfterXiLian = false;
		} else {
			EquipUpgradeWidget.instance.equipDetail.IsRefreshAfterXiLian = true;
			EquipUpgradeWidget.instance.equipDetail.IsRefreshAfterFuMo = false;
		}
		
		EquipUpgradeWidget.instance.equipDetail.updateUI ();
		EquipUpgradeWidget.instance.initScrollView ();

		// 刷新主界面战斗力
		long dressUserid = SanguoPlayer.instance.getEquipOnHero (CurEquip.id);
		if(dressUserid==-1)
			dressUserid = 0;
		
		// The power change effect and home screen refresh apply only when a hero wears the item.
		if (dressUserid > 0) {
			
			List<KeyValuePair<CharacterDataModel.PropertyType, int>> _result = ForceComparator.compareWith(SanguoPlayer.instance.getHero(dressUserid));
			
			UIDialogManager.getInstance().showEffectOfPowerChange(_result);
			
			SanguoHome.instance.forceRefreshAllPowerLalbes();
		}

		ViewBack();
	}

	/// <summary>
	/// Hides the popup by moving it off-screen; its rows and bindings remain until the next
	/// InitWidget.
	/// </summary>
	public void ViewBack()
	{
		this.gameObject.transform.localPosition = new Vector3 (5000f, 0f, 0f);
	}
}

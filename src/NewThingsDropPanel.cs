/*
 * Shows, for one item, where it can be obtained, split into five source tabs, and lets the player
 * jump to a chosen source. initWidget binds the widgets, shows the item in an itemBox, sets each
 * tab's sprite by whether that tab has entries, and wires the clicks. InitUIByItem then fills the
 * name and description and opens the btn_guanka list. Every list is rebuilt by
 * InitAndShowListByWeight from the template's dropCondition string, which ParseDropCondtion splits
 * and which is filtered by the tab's DropConditionType value. Clicking a row goes through
 * FunListItemClick, which uses the type and value stored on that row.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class NewThingsDropPanel : SanguoPanel
{
	/// <summary>
	/// Set in Awake to the panel that woke last, so other code can reach the panel through this
	/// static field.
	/// </summary>
	public static	NewThingsDropPanel		instance	= null;

	SanguoItem m_item;

	/// <summary>
	/// Loaded only when itemBox is still null, so at most once for each panel that keeps its box.
	/// </summary>
	string ITEMBOX_PATH = "UI/prefab/itembox";

	public UILabel labelName;
	public UILabel labelDescribe;
	public UILabel labelNodrop;
	public UILabel labelTitle;

	public GameObject btn_shop;
	public GameObject btn_guanka;
	public GameObject btn_activity;
	public GameObject btn_pvp;
	public GameObject btn_other;

	public GameObject BackButton;
	public GameObject scrollRoot;
	public GameObject ItemObj;

	public GameObject itemBox;

	/// <summary>
	/// Tab captions, found by child name in initWidget.
	/// </summary>
	UILabel LabelBtn01,LabelBtn02,LabelBtn03,LabelBtn04,LabelBtn05;


	void Start() 
	{

	}	

	void Update()
	{

	}

	void Awake()
	{
		instance = this;
		// Makes the same onExit(false) call as the Back button, so the panel starts in that state
		// until initWidget calls onEnter.
		onExit(false);
	}

	public void initWidget(SanguoItem item)
	{
		onEnter(true, false);

		// These lookups run again on every call and go by child name, so renaming a child in the
		// prefab breaks them.
		LabelBtn01 = SanguoPlayer.getObjByName(gameObject,"LabelBtn01").GetComponent<UILabel>();
		LabelBtn02 = SanguoPlayer.getObjByName(gameObject,"LabelBtn02").GetComponent<UILabel>();
		LabelBtn03 = SanguoPlayer.getObjByName(gameObject,"LabelBtn03").GetComponent<UILabel>();
		LabelBtn04 = SanguoPlayer.getObjByName(gameObject,"LabelBtn04").GetComponent<UILabel>();
		LabelBtn05 = SanguoPlayer.getObjByName(gameObject,"LabelBtn05").GetComponent<UILabel>();
		//商店获取, 关卡获得, 活动获得, 竞技场获取, 其他获取
		LabelBtn01.text = LocalizationLoader.manager[30067];
		LabelBtn02.text = LocalizationLoader.manager[30066];
		LabelBtn03.text = LocalizationLoader.manager[30068];
		LabelBtn04.text = LocalizationLoader.manager[30069];
		LabelBtn05.text = LocalizationLoader.manager[30070];

		BackButton = SanguoPlayer.getObjByName(gameObject,"BackButton");
		labelTitle = SanguoPlayer.getObjByName(gameObject,"labelTitle").GetComponent<UILabel>();
		labelNodrop= SanguoPlayer.getObjByName(gameObject,"labelNodrop").GetComponent<UILabel>();

		labelNodrop.text = LocalizationLoader.manager[30071] ;


		labelName      = SanguoPlayer.getObjByName(gameObject,"labelName").GetComponent<UILabel>();
		labelDescribe  = SanguoPlayer.getObjByName(gameObject,"labelDescribe").GetComponent<UILabel>();
		btn_shop       = SanguoPlayer.getObjByName(gameObject,"btn_shop");
		btn_guanka     = SanguoPlayer.getObjByName(gameObject,"btn_guanka");
		btn_activity   = SanguoPlayer.getObjByName(gameObject,"btn_activity");
		btn_pvp        = SanguoPlayer.getObjByName(gameObject,"btn_pvp");
		btn_other      = SanguoPlayer.getObjByName(gameObject,"btn_other");

		scrollRoot = SanguoPlayer.getObjByName(gameObject,"scrollRoot");
		ItemObj = SanguoPlayer.getObjByName(gameObject,"ItemObj");		

		// Created only on the first call; later calls reuse the same box and just give it the new
		// item.
		if (itemBox == null) 
		{
			itemBox = Instantiate(Resources.Load(ITEMBOX_PATH)) as GameObject;
			itemBox.transform.parent = this.gameObject.transform;
			itemBox.transform.localPosition = new Vector3(-126f, 93f , 0);
			itemBox.transform.localScale = new Vector3(0.8f,0.8f,1f);
		}

		itemBox.GetComponent<ItemBox>().setItem(item, -1);

		// Must be stored before the SetButtonStatue calls and InitUIByItem below, because they
		// read the template through m_item and not through the parameter.
		m_item = item;

		SetButtonStatue(btn_shop);
		SetButtonStatue(btn_guanka);
		SetButtonStatue(btn_activity);
		SetButtonStatue(btn_pvp);
		SetButtonStatue(btn_other);



		// All six buttons share one handler that branches on the GameObject name, so these names
		// must match the case labels in FunBtnClick.
		UIEventListener.Get(BackButton).onClick = FunBtnClick;
		UIEventListener.Get(btn_shop).onClick = FunBtnClick;
		UIEventListener.Get(btn_guanka).onClick = FunBtnClick;
		UIEventListener.Get(btn_activity).onClick = FunBtnClick;
		UIEventListener.Get(btn_pvp).onClick = FunBtnClick;
		UIEventListener.Get(btn_other).onClick = FunBtnClick;

		InitUIByItem(item);
	}

	public void FunBtnClick(GameObject obj)
	{
	// A name not listed here matches no case, and the click does nothing.
	switch (obj.name) 
		{
		case "BackButton":
			onExit(false);
			break;
		case "btn_shop":
			InitAndShowListByWeight(DropConditionType.btn_shop);
			break;
		case "btn_guanka":
			InitAndShowListByWeight(DropConditionType.btn_guanka);
			break;
		case "btn_activity":
			InitAndShowListByWeight(DropConditionType.btn_activity);
			break;
		case "btn_pvp":
			InitAndShowListByWeight(DropConditionType.btn_pvp);
			break;
		case "btn_other":
			InitAndShowListByWeight(DropConditionType.btn_other);
			break;
		}
	}


	public void InitUIByItem(SanguoItem item)
	{
		BaseTemplate bTemp = getBaseTemByItem(item);
		if (bTemp != null)
		{
			// name and desc hold localization keys as numeric strings; an empty string leaves the
			// label's previous text in place.
			if (!bTemp.name.Equals(string.Empty)) 
			{
				labelName.text = LocalizationLoader.manager[int.Parse(bTemp.name)];
			}
			if (!bTemp.desc.Equals(string.Empty)) 
			{
				labelDescribe.text = LocalizationLoader.manager[int.Parse(bTemp.desc)];
			}
			
			// The btn_guanka tab is the one shown first whenever an item is opened.
			InitAndShowListByWeight(DropConditionType.btn_guanka);
		}
		else
		{
			Debug.LogError("????");
		}
	}


	//解析dropCondition字段为list集合  (type, value) 	
	public	List<DropConditionInfo>	ParseDropCondtion(string _str)
	{
		// Parses a string such as "1,101;5,7;" into (1,101) and (5,7). Entries are split on ';',
		// and empty entries and the literal "-1" are skipped. Every other entry must be two
		// integers joined by ','. An empty input or a lone "-1" gives an empty list.
		List<DropConditionInfo> pLst = new List<DropConditionInfo>();
		if (!_str.Equals(string.Empty))
		{						
			string[] statusArr		= _str.Split(';');

			for(int i = 0; i < statusArr.Length; i++)
			{
				if (!statusArr[i].Equals(string.Empty) && !statusArr[i].Equals("-1")) 
				{
					string[] strArr = statusArr[i].Split(',');
					DropConditionInfo pstInfo = new DropConditionInfo();
					pstInfo.type 			  = int.Parse(strArr[0]);
					pstInfo.value 			  = int.Parse(strArr[1]);

					pLst.Add(pstInfo);
				}
			}
		}

		return pLst;
	}


	public	BaseTemplate		getBaseTemByItem(SanguoItem item)
	{
		// Picks the template table by item.type 1 to 7; any other type returns null.
		BaseTemplate	bTemplate = null;

		switch (item.type) 
		{
		case 1:
			bTemplate = MaterialTemplate.manager[item.sid];
			break;
		case 2:
			bTemplate = GemTemplate.manager[item.sid];
			break;
		case 3:
			bTemplate = EquipTemplate.manager[item.sid];
			break;
		case 4:
			bTemplate = GiftTemplate.manager[item.sid];
			break;
		case 5:
			bTemplate = PetFragmentTemplate.manager[item.sid];
			break;
		case 6:
			bTemplate = EquipFragmentTemplate.manager[item.sid];
			break;
		case 7:
			bTemplate = ExpMaterialTemplate.manager[item.sid];
			break;
		}

		return bTemplate;
	}

	public void SetButtonStatue(GameObject obj)
	{
		// A name that matches no case keeps btn_guanka as the type.
		DropConditionType curType = DropConditionType.btn_guanka;
		switch (obj.name) 
		{
		case "btn_shop":
			curType = DropConditionType.btn_shop;
			break;
		case "btn_guanka":
			curType = DropConditionType.btn_guanka;
			break;
		case "btn_activity":
			curType = DropConditionType.btn_activity;
			break;
		case "btn_pvp":
			curType = DropConditionType.btn_pvp;
			break;
		case "btn_other":
			curType = DropConditionType.btn_other;
			break;
		}

		// The dropCondition string is parsed again on every call, so once per tab.
		List<DropConditionInfo> pLst = ParseDropCondtion(getBaseTemByItem(m_item).dropCondition);
		List<DropConditionInfo> curLst = new List<DropConditionInfo>();
		foreach(DropConditionInfo info in pLst)
		{
			if (info.type == (int)curType) 
			{
				curLst.Add(info);
			}
		}

		UISprite sp = obj.GetComponent<UISprite>();
		// The sprite switches by suffix. With no entries, "2" is appended, so "btnA" becomes
		// "btnA2". Otherwise a trailing "2" is removed. The EndsWith checks keep repeated calls
		// from adding or stripping it twice.
		if (curLst.Count == 0) 
		{
			if (!sp.spriteName.EndsWith("2")) {
				sp.spriteName = sp.spriteName + "2";
			}
		} else {
			if (sp.spriteName.EndsWith("2"))
			{
				sp.spriteName = sp.spriteName.Remove(sp.spriteName.Length - 1, 1);
			}
		}
	}

	public void InitAndShowListByWeight(DropConditionType type)
	{
		switch (type) 
		{
		case DropConditionType.btn_activity:
			labelTitle.text = LocalizationLoader.manager[30068];
			break;
		case DropConditionType.btn_guanka:
			labelTitle.text = LocalizationLoader.manager[30066];
			break;
		case DropConditionType.btn_other:
			labelTitle.text = LocalizationLoader.manager[30070];
			break;
		case DropConditionType.btn_pvp:
			labelTitle.text = LocalizationLoader.manager[30069];
			break;
		case DropConditionType.btn_shop:
			labelTitle.text = LocalizationLoader.manager[30067];
			break;
		default:
			break;
		}


		// GetComponentsInChildren includes scrollRoot itself, so the name check keeps the root and
		// destroys every row left from the previous tab.
		Transform[] trans = scrollRoot.GetComponentsInChildren<Transform>();
		foreach (Transform tran in trans) 
		{
			if (!tran.gameObject.name.Equals("scrollRoot")) 
			{
				Destroy(tran.gameObject);	
			}
		}

		List<DropConditionInfo> pLst = ParseDropCondtion(getBaseTemByItem(m_item).dropCondition);
		List<DropConditionInfo> curLst = new List<DropConditionInfo>();
		foreach(DropConditionInfo info in pLst)
		{
			if (info.type == (int)type) 
			{
				curLst.Add(info);
			}
		}

		// Without the ItemObj template no rows are built, and labelNodrop keeps its old state.
		if (ItemObj != null) 
		{
			if (curLst.Count == 0)
			{
				labelNodrop.gameObject.SetActive(true);
			} else {
				labelNodrop.gameObject.SetActive(false);
			}
			for (int i=0 ; i < curLst.Count; i++)
			{
				// Each row is a copy of ItemObj parented under scrollRoot; the grid positions it
				// later.
				GameObject pTempObj = Instantiate(ItemObj) as GameObject;
				pTempObj.transform.parent = scrollRoot.transform;
				pTempObj.transform.localScale = Vector3.one;
				pTempObj.transform.localPosition = Vector3.zero;
				pTempObj.SetActive(true);
				UILabel curLabel = SanguoPlayer.getObjByName(pTempObj,"Label").GetComponent<UILabel>();

				// Type 1 entries are stages: the label comes from the stage template, and the
				// sprite becomes "anjian3" when the stage id is not in the player's stageList.
				// Other types are looked up through NewFunOpenTemplate and checked with
				// BtnFunManager by sid.
				if (curLst[i].type == 1) 
				{
					StageTemplate stage = StageTemplate.getTemplate(curLst[i].value);
					curLabel.text = LocalizationLoader.manager[int.Parse(stage.name)];
					if (!SanguoPlayer.instance.stageList.ContainsKey(curLst[i].value))
					{
						SanguoPlayer.getObjByName(pTempObj,"Sprite").GetComponent<UISprite>().spriteName = "anjian3";
					}
				} else {
					NewFunOpenTemplate pTemp = NewFunOpenTemplate.getNewFunTemplateBySid(curLst[i].value);
					if (pTemp != null) 
					{
						curLabel.text = LocalizationLoader.manager[int.Parse(pTemp.name)];
					}

					if (!BtnFunManager.getInstance().CheckBtnIsOpenBySid(curLst[i].value, false)) 
					{
						SanguoPlayer.getObjByName(pTempObj,"Sprite").GetComponent<UISprite>().spriteName = "anjian3";
					}
				}


				// The type and value are kept on the row, so FunListItemClick can act on them
				// without parsing again.
				DropItemTypeAndValue sc = pTempObj.AddComponent<DropItemTypeAndValue>();
				sc.m_type  = curLst[i].type;
				sc.m_value = curLst[i].value;

				UIEventListener.Get(pTempObj).onClick = FunListItemClick;
			}

			UIGrid pGrid = scrollRoot.GetComponent<UIGrid>();
			// repositionNow makes UIGrid lay out the new rows, and the SpringPanel then moves
			// scrollRoot back to the same target each time a tab is shown.
			pGrid.repositionNow = true;
			
			SpringPanel sp = scrollRoot.GetComponent<SpringPanel>(); 
			if (sp == null) 
			{
				sp = scrollRoot.AddComponent<SpringPanel>();
			}
			sp.target  = new Vector3(0f, 152, 0f);
			sp.enabled = true;
		}
	}

	public void FunListItemClick(GameObject obj)
	{
		//点击脚本
		AudioSourcePrefab.instance.audio[12].Play();
		Debug.Log("FunListItemClick");
		
		// Relies on the DropItemTypeAndValue component added when the row was built.
		DropItemTypeAndValue dv = obj.GetComponent<DropItemTypeAndValue>();
		//已解锁
		if (dv.m_type == 1) {
			// A stage row acts only when the stage is in stageList; otherwise the click just plays
			// the sound.
			if (SanguoPlayer.instance.stageList.ContainsKey(dv.m_value))
			{
				onExit(false);
				// Before navigating, it runs the back handlers of the two other panels as well as
				// closing this one.
				RENRELIOBagPanel.instance.OnBackClicked();
				PlayerAtlasPanel.instance.OnBackClicked();
				StageTemplate stage = StageTemplate.getTemplate(dv.m_value);
				// citytype 1 uses the map path directly, and any other value goes through
				// EliteStageButton. Both paths end with the map sid and the stage sid, so map 3
				// and stage 12 give ".../guide_map_3/checkpoint12".
				if (stage.citytype == 1) {
				SanguoHome.shortcut(SanguoHome.instance.gameObject,"shortcutSlideCenter/main_stage_open/guide_map_"+stage.providedMapSid+"/checkpoint"+stage.sid);
			}
				else
				{
					SanguoHome.shortcut(SanguoHome.instance.gameObject,"shortcutSlideCenter/main_stage_open/EliteStageButton/guide_map_"+stage.providedMapSid+"/checkpoint"+stage.sid);
				}
			}
		} else {
			onExit(false);
			RENRELIOBagPanel.instance.OnBackClicked();
			PlayerAtlasPanel.instance.OnBackClicked();
			// Non-stage rows close the panels the same way and then run the function whose sid is
			// stored on the row.
			BtnFunManager.getInstance().RunFunBysid(dv.m_value);
		}
	}
}

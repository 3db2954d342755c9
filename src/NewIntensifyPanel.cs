/*
 * Drives the equipment advancement panel: the player picks one target equipment and some material
 * equipment, the panel projects the level, experience and gold cost those materials would give,
 * and a button sends the request and plays a scaling effect on the reply. State lives in
 * IntensifyObjID (target, -1 for none), IntensifyMateID (materials) and the projected
 * IntensifyExp, IntensifyLvl and IntensifyMoney, which updateUILeft refills and the auto-add and
 * advance handlers read. initWidget calls initUI before any refresh, because the refresh methods
 * use the widgets initUI caches. Picking is done by NewIntensifySelectPanel through bufferMateID,
 * whose first entry is the target and the rest materials.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 装备进阶界面
/// </summary>
public class NewIntensifyPanel : MonoBehaviour 
{
	#region 变量
	/// 单例
	public static NewIntensifyPanel instance;

	private bool isRead = false;

	/// <summary>
	/// 加载过的单位列表
	/// </summary>
	private List<GameObject> cellList = new List<GameObject>();
	/// <summary>
	/// Grid pitch for material cells: each column is 98 units to the right and each row 98 units
	/// down, with lineCount giving 5 columns per row.
	/// </summary>
	private Vector2 cellSize = new Vector2(98,98);

	private UILabel NameLabel;
	private UILabel DressLabel;

	private UILabel SelectObjLabel;
	private UILabel LvlLabel;
	private UILabel MoneyNumberLabel;
	private UILabel AutoSelectMateLabel;
	private UILabel IntensifyLabel;
	private UILabel MateLabel;
	private UILabel PlanNumberLabel;
	private UILabel HintLvlLabel;
	private UILabel IntensifyAttrLabel;
	private UILabel LvlNumberLabel;
	private UILabel Tishilabel;

	private GameObject IntensifyObjBox;
	private GameObject IntensifyObjBoxNode;
	private GameObject SelectObjButton;

	private GameObject AutoSelectMateNoSprite;
	private GameObject AutoSelectMateButton;
	private GameObject IntensifyNoSprite;
	private GameObject IntensifyButton;
	private GameObject AddMateButton;

	private GameObject RootNode;
	private int lineCount = 5;

	private GameObject ScrollViewR;
	private GameObject PlanBgSprite;
	private GameObject PlanSprite;
	private GameObject AttrBg2;
	private UILabel[] AttrNameLabel;
	private UILabel[] AttrNewLabel;
	
	/// <summary>
	/// Hand-off slot: initWidget copies a positive value into IntensifyObjID and sets this back to
	/// -1, so each value is used only once.
	/// </summary>
	public static long IntensifyObjId = -1;

	long IntensifyObjID = -1;
	private List<long> IntensifyMateID = new List<long>();
	/// <summary>
	/// Passed by ref to the selection panel: entry 0 is the target id and the rest are material
	/// ids, and CallAddObj reads it back in the same layout.
	/// </summary>
	private List<long> bufferMateID = new List<long>();
	/// <summary>
	/// Projection after the current materials, refilled by updateUILeft; the auto-add and advance
	/// handlers read the values from the last refresh.
	/// </summary>
	private int IntensifyExp;
	private int IntensifyLvl;
	private int IntensifyMoney;
	#endregion

	#region UI

	private GameObject heroBg;
	private GameObject fxGame;
	private int oneAnimCount = 0;

	#endregion 

	#region 初始化

	private void Awake()
	{
		instance = this;

		// The panel starts hidden and far off screen; CallBackClicked later only moves it back
		// here without deactivating it.
		gameObject.SetActive(false);
		gameObject.transform.localPosition = new Vector3(5000,5000,0);
		isRead = false;
	}

	public void initWidget()
	{
		gameObject.SetActive(true);
		gameObject.transform.localPosition = new Vector3(0,0,0);
		
		initUI();

		// A non-positive hand-off id leaves the panel with no target, dropping any target from an
		// earlier opening.
		if(IntensifyObjId>0)
		{
			IntensifyObjID = IntensifyObjId;
			IntensifyObjId = -1;
		}
		else
		{
			IntensifyObjID = -1;
		}
		updateUI();

		
		// With no spare material-type equipment, a popup offers GotoMate as its confirm callback.
		if(!IsSPMate())
		{
			PopupLayer.instance.initWidget(LocalizationLoader.getNS(40672),new Callback(GotoMate),null);
			
			PopupLayer.instance.setBut1Layer(LocalizationLoader.getNS(40336));
			PopupLayer.instance.setBut2Layer(LocalizationLoader.getNS(40468));

		}

	}
	void GotoMate()
	{
		CallBackClicked();
		QianghuaWidget.instance.ShortcutBackClicked(false);
		SanguoHome.shortcut(SanguoHome.instance.gameObject, "shortcutSlideCenter/gameActivity/GameActivityLootButton");
		
	}
	/// <summary>
	/// Returns true on the first owned equipment that getEquipOnHero reports below 0 and whose
	/// template position is 5, the same position sortSP keeps; an empty equipment list gives false.
	/// </summary>
	private bool IsSPMate()
	{
		foreach(KeyValuePair<long,SanguoEquip> kvp in SanguoPlayer.instance.equipList)
		{
			long heroid = SanguoPlayer.instance.getEquipOnHero(kvp.Value.id);
			if(heroid < 0)
			{
				EquipTemplate es = EquipTemplate.getTemplate(kvp.Value.sid);
				if(es.position == 5 )
				{
					return true;
				}
			}
		}
		return false;
	}
	
	private void initUI()
	{
		if(isRead)
		{
			return;
		}
		isRead = true;

		IntensifyObjBoxNode = SanguoPlayer.getObjByName(gameObject,"IntensifyObjBoxNode");
		SelectObjButton = SanguoPlayer.getObjByName(gameObject,"SelectObjButton");

		AutoSelectMateNoSprite = SanguoPlayer.getObjByName(gameObject,"AutoSelectMateNoSprite");
		AutoSelectMateButton = SanguoPlayer.getObjByName(gameObject,"AutoSelectMateButton");
		IntensifyNoSprite = SanguoPlayer.getObjByName(gameObject,"IntensifyNoSprite");
		IntensifyButton = SanguoPlayer.getObjByName(gameObject,"IntensifyButton");
		PlanSprite = SanguoPlayer.getObjByName(gameObject,"PlanSprite");
		PlanBgSprite = SanguoPlayer.getObjByName(gameObject,"PlanBgSprite");
		AttrBg2 = SanguoPlayer.getObjByName(gameObject,"AttrBg2");

		heroBg = SanguoPlayer.getObjByName(gameObject,"heroBg");

		AddMateButton = SanguoPlayer.getObjByName(gameObject,"AddMateButton");

		RootNode = SanguoPlayer.getObjByName(gameObject,"RootNode");
		ScrollViewR = SanguoPlayer.getObjByName(gameObject,"ScrollViewR");

		AttrNameLabel = new UILabel[2] ;
		AttrNameLabel[0] = SanguoPlayer.getObjByName(gameObject, "AttrNameLabel1").GetComponent<UILabel>();
		AttrNameLabel[1] = SanguoPlayer.getObjByName(gameObject, "AttrNameLabel2").GetComponent<UILabel>();

		AttrNewLabel = new UILabel[2] ;
		AttrNewLabel[0] = SanguoPlayer.getObjByName(gameObject,"AttrNewLabel1").GetComponent<UILabel>();
		AttrNewLabel[1] = SanguoPlayer.getObjByName(gameObject,"AttrNewLabel2").GetComponent<UILabel>();
		
		MateLabel = SanguoPlayer.getObjByName(gameObject,"MateLabel").GetComponent<UILabel>();
		IntensifyLabel = SanguoPlayer.getObjByName(gameObject,"IntensifyLabel").GetComponent<UILabel>();
		LvlLabel = SanguoPlayer.getObjByName(gameObject,"LvlLabel").GetComponent<UILabel>();
		MoneyNumberLabel = SanguoPlayer.getObjByName(gameObject,"MoneyNumberLabel").GetComponent<UILabel>();
		AutoSelectMateLabel  = SanguoPlayer.getObjByName(gameObject,"AutoSelectMateLabel").GetComponent<UILabel>();
		NameLabel = SanguoPlayer.getObjByName(gameObject,"NameLabel").GetComponent<UILabel>();
		DressLabel = SanguoPlayer.getObjByName(gameObject,"DressLabel").GetComponent<UILabel>();
		SelectObjLabel = SanguoPlayer.getObjByName(gameObject,"SelectObjLabel").GetComponent<UILabel>();
		PlanNumberLabel = SanguoPlayer.getObjByName(gameObject,"PlanNumberLabel").GetComponent<UILabel>();
		HintLvlLabel = SanguoPlayer.getObjByName(gameObject,"HintLvlLabel").GetComponent<UILabel>();
		IntensifyAttrLabel = SanguoPlayer.getObjByName(gameObject,"IntensifyAttrLabel").GetComponent<UILabel>();
		LvlNumberLabel = SanguoPlayer.getObjByName(gameObject,"LvlNumberLabel").GetComponent<UILabel>();
		Tishilabel = SanguoPlayer.getObjByName(gameObject,"Tishilabel").GetComponent<UILabel>();

		MateLabel.text 					= LocalizationLoader.getNS(40627);
		AutoSelectMateLabel.text 		= LocalizationLoader.getNS(40628);
		SelectObjLabel.text 			= LocalizationLoader.getNS(40630);
		IntensifyLabel.text 			= LocalizationLoader.getNS(21307);
		Tishilabel.text = LocalizationLoader.getNS(40147);

		IntensifyObjBox = Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
		IntensifyObjBox.transform.parent = IntensifyObjBoxNode.transform;
		IntensifyObjBox.transform.localScale = new Vector3(0.75f,0.75f,0.75f);
		IntensifyObjBox.transform.localPosition = new Vector3(0,0,0);
		
		// All four buttons share ButFunClicked, which dispatches on the GameObject name, so
		// renaming these scene objects breaks the dispatch.
		UIEventListener.Get(SelectObjButton).onClick = ButFunClicked;
		UIEventListener.Get(AutoSelectMateButton).onClick = ButFunClicked;
		UIEventListener.Get(IntensifyButton).onClick = ButFunClicked;
		UIEventListener.Get(AddMateButton).onClick = ButFunClicked;
	}

	private void updateUI()
	{
		// No target: texts, progress and attribute rows are blanked, the item box is emptied and
		// the overlays on the auto-add and advance buttons are shown.
		if(IntensifyObjID<0)
		{
			Tishilabel.gameObject.SetActive(true);
			NameLabel.text = string.Empty;
			DressLabel.text = string.Empty;

			LvlLabel.text = string.Empty;
			LvlNumberLabel.text = string.Empty;
			MoneyNumberLabel.text = string.Empty;
			IntensifyAttrLabel.text = string.Empty;
			HintLvlLabel.text = string.Empty;

			PlanBgSprite.SetActive(false);
			AttrBg2.SetActive(false);
			PlanNumberLabel.text = string.Empty;

			for(int i = 0; i < AttrNameLabel.Length; i++)
			{
				AttrNewLabel[i].text = string.Empty;
				AttrNameLabel[i].text = string.Empty;
			}

			AutoSelectMateNoSprite.SetActive(true);
			IntensifyNoSprite.SetActive(true);
			IntensifyObjBox.GetComponent<ItemBox>().setItem(null,-1);
		}
		else
		{

			NameLabel.text = string.Empty;
			DressLabel.text = string.Empty;
			AttrBg2.SetActive(true);

			Tishilabel.gameObject.SetActive(false);

			updateUILeft();
			updateUIRight();
		}
		AddMateButton.SetActive(false);
		AddMateButton.SetActive(true);

	}

	private void updateUILeft()
	{
		if(IntensifyObjID>0)
		{
			SanguoEquip pl = SanguoPlayer.instance.getEquip(IntensifyObjID);
			EquipTemplate et = EquipTemplate.getTemplate(pl.sid);

			IntensifyExp = 0;
			IntensifyLvl = 0;
			
			// A null candidate list means only existing materials are counted and IntensifyMateID
			// is unchanged; the call resets and refills the three projection fields.
			IsIntensifyExpAndLvl(null, IntensifyObjID, ref IntensifyMateID,ref IntensifyExp, ref IntensifyLvl, ref IntensifyMoney);

			PlanBgSprite.SetActive(true);
			
			IntensifyAttrLabel.text = LocalizationLoader.getNS(40044);
			LvlLabel.text 					= LocalizationLoader.getNS(40150);
			HintLvlLabel.text				= LocalizationLoader.getNS(40152);
			LvlNumberLabel.text  			= IntensifyLvl.ToString()+"/"+SanguoPlayer.instance.level;
			MoneyNumberLabel.text = IntensifyMoney.ToString();

			IntensifyObjBox.GetComponent<ItemBox>().setItem(pl,-1);

			AutoSelectMateNoSprite.SetActive(false);
			if(IntensifyMateID.Count >0)
			{
				IntensifyNoSprite.SetActive(false);
			}
			else
			{
				IntensifyNoSprite.SetActive(true);
			}


			// Fraction of the current level's threshold filled: 30 experience toward a threshold
			// of 120 gives an x scale of 0.25 and the label 30/120.
			float scale = ((float)IntensifyExp/et.intensifyPropsNumInts[IntensifyLvl]);
			PlanSprite.GetComponent<UISprite>().transform.localScale = new Vector3(scale,1,1);

			PlanNumberLabel.text = IntensifyExp.ToString()+"/"+et.intensifyPropsNumInts[IntensifyLvl];

			for(int i = 0; i<2; i++)
			{
				if(i<et.typesInts.Length)
				{
					AttrNameLabel[i].gameObject.SetActive(true);
					AttrNewLabel[i].gameObject.SetActive(true);

					AttrNameLabel[i].text = SanguoPlayer.instance.attrList[et.typesInts[i]];

					int value =0;
					int newvalue = 0;
					
					// An attribute is the base value at level 0 and base plus
					// stepsInts[i][level-1] above it. Base 100, steps 10 and 25, current level 1,
					// projected level 2: 110 and 125, shown as 125(+15).
					if(pl.level <= 0)
					{
						value = et.valuesInts[i];
					}
					else
					{
						value = et.valuesInts[i] +et.stepsInts[i][pl.level-1];
					}
					
					if(IntensifyLvl <= 0)
					{
						newvalue = et.valuesInts[i];
					}
					else
					{
						newvalue = et.valuesInts[i] +et.stepsInts[i][IntensifyLvl-1];
					}

					string lastValue =  SanguoPlayer.getAttrValueToString((CharacterDataModel.PropertyType)et.typesInts[i],newvalue,2);
					string addLast = SanguoPlayer.getAttrValueToString((CharacterDataModel.PropertyType)et.typesInts[i],newvalue-value,2);
					AttrNewLabel[i].text = "[FEF3D0]"+lastValue +"[94E134]" +"(+" + addLast +")"+ "[-][-]";
				}
				else
				{
					AttrNameLabel[i].gameObject.SetActive(false);
					AttrNewLabel[i].gameObject.SetActive(false);
				}

			}




		}
	}
	
	/// <summary>
	/// Rebuilds the material grid from scratch: old cells are destroyed and one item box is created
	/// per material id, in list order, each removable by a click through CallItembox.
	/// </summary>
	private void updateUIRight()
	{
		for(int i = 0; i<cellList.Count; i++)
		{
			Destroy(cellList[i]);
		}
		cellList.Clear();
		// Placement starts at index 1, so grid slot 0 never holds a material. Index 6 gives column
		// 1, row 1: x = 52+98 = 150, y = -46-98 = -144.
		int index = 1;
		GameObject prefab = SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox");
		for(int i = 0; i<IntensifyMateID.Count; i++)
		{
			GameObject obj = Instantiate(prefab) as GameObject;
			obj.transform.parent = RootNode.transform;
			obj.transform.localScale = new Vector3(0.75f,0.75f,0.75f);
			obj.transform.localPosition = new Vector3( begX + cellSize.x*(index%lineCount),-begY- cellSize.y*((int)(index/lineCount)),0);
			cellList.Add(obj);
			index ++;

			ItemBox t = obj.GetComponent<ItemBox>();
			t.setItem(SanguoPlayer.instance.getEquip(IntensifyMateID[i]),-1);
			t.callback1 = new Callback<ItemBox>(CallItembox);

			t.setExpLabel();

		}
		
		ScrollViewR.GetComponent<UIScrollView>().ResetPosition();
	}

	/// <summary>
	/// Removes every cell whose item id matches the clicked one and the first matching id from
	/// IntensifyMateID, repacking the kept cells from index 1; only the left side is redrawn since
	/// the grid was adjusted in place.
	/// </summary>
	private void CallItembox(ItemBox pre)
	{
		int index = 1;
		// i advances only when a cell is kept, because RemoveAt shifts the next cell into the same
		// position.
		for(int i = 0; i<cellList.Count; )
		{
			GameObject obj = cellList[i];
			ItemBox item = obj.GetComponent<ItemBox>();
			if(item.item.id == pre.item.id)
			{
				Destroy(cellList[i]);
				cellList.RemoveAt(i);

				for(int j = 0; j<IntensifyMateID.Count; j++)
				{
					if(IntensifyMateID[j] == pre.item.id)
					{
						IntensifyMateID.RemoveAt(j);
						break;
					}
				}
			}
			else
			{
				obj.transform.localPosition =new Vector3( begX + cellSize.x*(index%lineCount),-begY- cellSize.y*((int)(index/lineCount)),0);
				index ++;
				i++;
			}
		}
		updateUILeft();
	}

	float begX = 52;
	float begY = 46;

	#endregion 

	#region 进阶计算

	/// <summary>
	/// Pours allExp into level thresholds from the current Lvl and Exp while Lvl is below the
	/// player's level; gold rises one per experience point absorbed, and experience left at the cap
	/// adds nothing. Thresholds 100 and 200, Lvl 0, Exp 40, allExp 150: 60 finishes level 0 (Money
	/// 60), then 90 goes to Exp at level 1 (Money 150).
	/// </summary>
	private void IsIntensifyExpAndLvl(long allExp,long objid,ref int Exp,ref int Lvl,ref int Money)
	{
		SanguoEquip pl = SanguoPlayer.instance.getEquip(objid);
		EquipTemplate et = EquipTemplate.getTemplate(pl.sid);
		
		bool b = true;
		while(b)
		{
			if(Lvl>= SanguoPlayer.instance.level)
			{
				b = false;
			}
			else if(allExp >= (et.intensifyPropsNumInts[Lvl] - Exp  ))
			{
				allExp = allExp -(et.intensifyPropsNumInts[Lvl] - Exp  );
				Money += (et.intensifyPropsNumInts[Lvl]-Exp);//计算花费
				Exp = 0;
				Lvl ++;
			}
			else
			{
				Exp+= (int)allExp;
				Money += (int)allExp;
				allExp = 0;
				b = false;
			}
			
		}
	}
	
	/// <summary>
	/// Resets Exp, Lvl and Money, applies the summed experience of the materials already in mateId
	/// on top of the equipment's own level and experience, then greedily appends candidates from
	/// selectID while Lvl is below the player's level and fewer than MANNUM materials are held.
	/// </summary>
	public void IsIntensifyExpAndLvl(List<long> selectID ,long objid,ref List<long> mateId,ref int Exp,ref int Lvl,ref int Money)
	{
		Exp = 0;
		Lvl = 0;

		Money = 0;
		// MANNUM, the material cap, is the first levelUpExpsInts entry of the player template.
		int MANNUM = PlayerTemplate.getTemplate(PlayerTemplate.sanguoSelectMaxSid).levelUpExpsInts[0];
		
		long allExp = 0;
		for(int i = 0; mateId != null && i<mateId.Count; i++)
		{
			allExp = allExp + SanguoPlayer.instance.getSPExp(mateId[i]);
		}

		SanguoEquip pl = SanguoPlayer.instance.getEquip(objid);
		EquipTemplate et = EquipTemplate.getTemplate(pl.sid);
		int iiLv = (int)pl.level;
		int iiEx = (int)pl.exp;
		//计算这个装备
		Lvl = (int)iiLv;
		Exp = (int)iiEx;
		IsIntensifyExpAndLvl(allExp,objid, ref Exp, ref Lvl, ref Money);


		// Candidates are tried in selectID order, so the caller's order decides the picks; with a
		// non-empty selectID, mateId must not be null because the duplicate check reads its Count.
		for(int i =0; Lvl < SanguoPlayer.instance.level && selectID != null && i<selectID.Count; i++)
		{
			long heroid = SanguoPlayer.instance.getEquipOnHero(selectID[i]);
			bool b = false;
			for(int j = 0; j<mateId.Count; j++)
			{
				if(mateId[j] == (selectID[i]))
				{
					b = true;
					break;
				}
			}
			// Taken only if getEquipOnHero returns 0 or less, it is not the target and it is not
			// already a material; only its own experience is then applied on top of the level
			// reached so far.
			if(heroid <= 0 && selectID[i] != objid && !b)  //该材料没有穿在英雄身上，并不是操作中的装备，也不是作为材料在界面中
			{
				mateId.Add(selectID[i]);
				
				allExp = SanguoPlayer.instance.getSPExp(selectID[i]);
				IsIntensifyExpAndLvl(allExp,objid, ref Exp, ref Lvl, ref Money);
				if(Lvl>=SanguoPlayer.instance.level)
				{
					break;
				}
				if(mateId.Count>=MANNUM)
				{
					break;
				}
			}
			
			
			
		}
		
		
	}
	#endregion 

	#region 进阶动画

	public void showFx()
	{
		fxGame =	Instantiate(Resources.Load("FX/UI_intensify1")) as GameObject;
		oneAnimCount = 0;
		oneAnim();
		fxGame.transform.parent = heroBg.transform;
		fxGame.transform.localScale = new Vector3(1f,1f,1f);
		fxGame.transform.localPosition = new Vector3(0,0,0);
		
		// The chain takes 0.08+0.1+0.12+0.15 = 0.45 seconds, so endAnim at 0.4 seconds comes
		// before the last stage ends and resets the scale itself.
		LeanTween.delayedCall(this.gameObject,0.4f,endAnim);
	}
	/// <summary>
	/// The closing updateUI shows the updated equipment, with materials already cleared by
	/// returnIntensify.
	/// </summary>
	private void  endAnim()
	{
		heroBg.transform.localScale = new Vector3(1f,1f,1f);
		Destroy(fxGame);
		LeanTween.cancel(heroBg);
		updateUI();
	}
	/// <summary>
	/// Each call snaps heroBg to the previous target and tweens to the next, chaining through
	/// setOnComplete: 1 to 1.4, to 0.75, to 1.2, then to 1, where the last stage has no callback
	/// and ends the chain.
	/// </summary>
	private void oneAnim()
	{
		if(oneAnimCount == 0)
		{
			heroBg.transform.localScale = new Vector3(1f,1f,1f);
			LeanTween.scale(heroBg,new Vector3(1.4f,1.4f,1.4f),0.08f).setOnComplete(oneAnim);
		}
		else if(oneAnimCount == 1)
		{
			heroBg.transform.localScale = new Vector3(1.4f,1.4f,1f);
			LeanTween.scale(heroBg,new Vector3(0.75f,0.75f,0.75f),0.1f).setOnComplete(oneAnim);
		}
		else if(oneAnimCount == 2)
		{
			heroBg.transform.localScale = new Vector3(0.75f,0.75f,1f);
			LeanTween.scale(heroBg,new Vector3(1.2f,1.2f,1.2f),0.12f).setOnComplete(oneAnim);
		}
		else
		{
			heroBg.transform.localScale = new Vector3(1.2f,1.2f,1f);
			LeanTween.scale(heroBg,new Vector3(1f,1f,1f),0.15f);
		}
		oneAnimCount ++;
	}
	#endregion 

	#region 按键回掉
	private void ButFunClicked(GameObject obj)
	{
		AudioSourcePrefab.instance.audio[12].Play();
		
		switch(obj.name)
		{
		case "BackButton": 			CallBackClicked();break;
		case "AddMateButton":		CallAddCLClicked(); break;//添加材料
		case "SelectObjButton":		CallAddQHClicked();break;						//选择装备
		case "AutoSelectMateButton":CallAutoAddClicked();break;				//自动添加材料
		case "IntensifyButton":		CallIntensifyCLClicked();break;				//进阶
		}
	}

	/// <summary>
	/// Moves the panel off screen and drops all cells, material ids and the target.
	/// </summary>
	public void CallBackClicked()
	{
		gameObject.transform.localPosition = new Vector3(5000,5000,0);
		for(int i = 0; i<cellList.Count; i++)
		{
			Destroy(cellList[i]);
		}
		cellList.Clear();
		IntensifyMateID.Clear();
		IntensifyObjID = -1;

	}
	
	private void CallAddQHClicked()
	{
		// Changing the target while materials are chosen asks for confirmation, and confirming
		// clears the materials first.
		if(IntensifyObjID>0 && IntensifyMateID.Count>0)
		{
			PopupLayer.instance.initWidget(LocalizationLoader.getNS(40633),new Callback(CallAddQHAffirm), null);
		}
		else
		{
			CallAddQH();
		}
		
	}
	
	private void CallAddQHAffirm()
	{
		IntensifyMateID.Clear();
		CallAddQH();
	}
	
	/// <summary>
	/// Packs the target id, which may be -1, and the materials into bufferMateID and opens the
	/// selection panel in object mode.
	/// </summary>
	private void CallAddQH()
	{
		bufferMateID.Clear();
		bufferMateID.Add(IntensifyObjID);
		for(int i = 0; i<IntensifyMateID.Count; i++)
		{
			bufferMateID.Add(IntensifyMateID[i]);
		}
		NewIntensifySelectPanel.instance.initWidget(ref bufferMateID ,new Callback<bool>(CallAddObj) ,NewIntensifySelectPanel.IntensifySelectType.IST_Object);
		
	}
	/// <summary>
	/// On success entry 0 becomes the target and the rest replace the materials; false leaves
	/// everything as it was.
	/// </summary>
	private void CallAddObj(bool b)
	{
		if(b)
		{
			IntensifyObjID = bufferMateID[0];
			IntensifyMateID.Clear();
			for(int i = 1; i<bufferMateID.Count; i++)
			{
				IntensifyMateID.Add(bufferMateID[i]);
			}
			
			updateUI();
		}
		else
		{
			
		}
	}
	private void CallAddCLClicked()
	{
		// Without a target a message is queued on the home screen's list and nothing opens.
		if(IntensifyObjID < 0)
		{
			SanguoHome.xialaList.Add(LocalizationLoader.getNS(40629));
			return;
		}
		
		//添加材料

		bufferMateID.Clear();
		bufferMateID.Add(IntensifyObjID);
		for(int i = 0; i<IntensifyMateID.Count; i++)
		{
			bufferMateID.Add(IntensifyMateID[i]);
		}
		NewIntensifySelectPanel.instance.initWidget(ref bufferMateID ,new Callback<bool>(CallAddObj), NewIntensifySelectPanel.IntensifySelectType.IST_Mate);
		
	}
	private void CallAutoAddClicked()
	{
		if(IntensifyObjID < 0)
		{
			SanguoHome.xialaList.Add(LocalizationLoader.getNS(40629));
			return;
		}
		
		//自动添加
		if(IntensifyLvl<SanguoPlayer.instance.level)
		{
			int beginCount = IntensifyMateID.Count;

			//自动找
			int[] quaInts = new int[]{1,2};
			AutoSelect(quaInts, IntensifyObjID, ref IntensifyMateID,ref IntensifyExp,ref IntensifyLvl,ref IntensifyMoney);
			
			// An unchanged count means nothing was added, so a message is queued instead of
			// redrawing.
			if(beginCount != IntensifyMateID.Count)
			{
				updateUI();
			}
			else
			{
				SanguoHome.xialaList.Add(LocalizationLoader.getNS(40631));
			}
		}
		else
		{
			SanguoHome.xialaList.Add(LocalizationLoader.getNS(40632));
		}
	}
	
	/// <summary>
	/// Builds the candidate list with sortSP and, unless mateId already holds MANNUM entries, hands
	/// it to the greedy projection.
	/// </summary>
	public void AutoSelect(int[] qua,long objid, ref List<long> mateId,ref int Exp,ref int Lvl,ref int Money)
	{
		//找到可以作为材料的列表
		List<long> listId = new List<long>();
		sortSP(ref listId, qua );

		int MANNUM = PlayerTemplate.getTemplate(PlayerTemplate.sanguoSelectMaxSid).levelUpExpsInts[0];
		if(mateId!= null && MANNUM <= mateId.Count)
		{
			SanguoHome.xialaList.Add(LocalizationLoader.getNS(40712));
			return;
		}
		IsIntensifyExpAndLvl(listId,objid,ref mateId, ref Exp, ref Lvl, ref Money);
	}
	
	/// <summary>
	/// Keeps owned equipment whose template position is 5 and whose quality is in qua, ordered by
	/// mySortList with a comparator that returns 1 only when the first has the higher quality and
	/// -1 otherwise, never 0; worn pieces stay in, the greedy loop skips them.
	/// </summary>
	private void sortSP(ref List<long> showID,int[] qua)
	{
		showID.Clear();
		List<KeyValuePair<long,SanguoEquip>> list = new List<KeyValuePair<long, SanguoEquip>>(SanguoPlayer.instance.equipList);
		for(int i = 0; i<list.Count; )
		{
			EquipTemplate ney = EquipTemplate.getTemplate(list[i].Value.sid);
			if(ney.position != 5)
			{
				list.RemoveAt(i);
				continue;
			}
			int j = 0;
			for(; j<qua.Length; j++)
			{
				if(ney.quality == qua[j] )
				{
					break;
				}
			}
			if(j>=qua.Length)
			{
				list.RemoveAt(i);
				continue;
			}
			
			i++;
		}
		
		SanguoPlayer.mySortList(list,new CallbackList<KeyValuePair<long, SanguoEquip>, KeyValuePair<long, SanguoEquip>>((s1, s2) =>
		{
			EquipTemplate ey1 = EquipTemplate.getTemplate(s1.Value.sid);
			EquipTemplate ey2 = EquipTemplate.getTemplate(s2.Value.sid);
			if(ey1.quality>ey2.quality)
			{
				return 1;
			}
			return -1;
		}));
		showID.Clear();
		for(int i = 0; i<list.Count; i++)
		{
			showID.Add(list[i].Value.id);
		}
	}

	/// <summary>
	/// Needs a target, at least one material and enough gold for IntensifyMoney from the last
	/// refresh; otherwise no request is sent.
	/// </summary>
	private void CallIntensifyCLClicked()
	{
		if(IntensifyObjID < 0)
		{
			SanguoHome.xialaList.Add(LocalizationLoader.getNS(40629));
			return;
		}
		
		if(IntensifyMateID.Count <= 0)
		{
			SanguoHome.xialaList.Add(LocalizationLoader.getNS(40629));
			return;
		}
		if(!SanguoPlayer.instance.IsGoldEnoughFor(IntensifyMoney))
		{
			return;
		}
		
		long hid = SanguoPlayer.instance.getEquipOnHero(IntensifyObjID);
		
		QianghuaWidget.instance.setRefreshPowerID(hid);
		
		SanguoNetQianghua net = new SanguoNetQianghua();
		net.getQianghuaSP(hid,IntensifyObjID,IntensifyMateID,new Callback<NetMessageModel>(returnIntensify));
		//网络
	}
	/// <summary>
	/// Reads one byte, then the new level and experience as ints, which overwrite the target
	/// equipment; materials are cleared before showFx so the later redraw shows an empty grid.
	/// </summary>
	private void returnIntensify(NetMessageModel message)
	{
		message.ReadByte();
		IntensifyMateID.Clear();
		
		SanguoEquip pe = SanguoPlayer.instance.getEquip(IntensifyObjID);
		pe.level =  message.ReadInt();
		pe.exp =  message.ReadInt();
		
		
		showFx();
		
		SanguoHome.instance.forceRefreshAllPowerLalbes();
		
	}
	
	
	#endregion
	
}

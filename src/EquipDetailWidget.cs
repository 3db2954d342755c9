/*
 * Fills the detail panel for the item whose id EquipUpgradeWidget.instance.goalId holds, or shows
 * an empty-state panel when that id is not positive. updateUI is the entry point: it creates the
 * item box once, clears the attribute labels, then picks setWidget2, setWidget3 or setWidget4 from
 * QianghuaWidget.instance.funcState. setWidget3 and setWidget4 build one row per random attribute,
 * then recount locked rows to set the costs, the all-locked flags and lockedType. The click
 * handlers check those values and send them with a request, and the reply handlers parse the
 * returned attribute list and pass it to UIEquipSLSubView.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EquipDetailWidget : MonoBehaviour
{
	
	/// <summary>
	/// widget1 is shown only when no item is selected; widget2, widget3 and widget4 are the
	/// per-mode panels, and updateUI leaves at most one of them active.
	/// </summary>
	public UIWidget widget1;//空状态
	public UILabel tishiLabel;
	public UIWidget widget3;//fumo 
	public UIWidget widget4;//xilian
	public UIWidget widget2;//qianghua
	
	public GameObject equipObjNode;
	/// <summary>
	/// Item box created by the first updateUI call and reused by every later call.
	/// </summary>
	private GameObject equipObject;
	public UILabel nameLabel;
	public UILabel levelLabel;
	/// <summary>
	/// attrName and attrValue1 are parallel: resetUI indexes attrValue1 with attrName's length, and
	/// setWidget2 indexes both once per attribute type of the template, so each must be at least
	/// that long.
	/// </summary>
	public UILabel[] attrName;
	public UILabel[] attrValue1;
	public UILabel moneyLabel;
	public BoxCollider qianghauButton;
	public BoxCollider autoQianghuaButton;
	public UISprite qianghauNoSprite;
	public UISprite autoQianghuaNoSprite;
	
	public GameObject UI_enhancement1; //动画的控制器
	/// <summary>
	/// Rebuilt by each cost refresh; it holds the attribute type of every unlocked row, cast to
	/// short, and is sent with its count cast to a byte.
	/// </summary>
	private List<short> lockedType = new List<short>();
    /// <summary>
    /// The cost fields are written by RefreshFuMoCast and RefreshXiLianCast and read by the click
    /// and reply handlers, so they reflect the last refresh.
    /// </summary>
    int FuMoGoldCast;
    int FuMoShiCast;
    int FuModiamondCast;
    int XiLianGoldCast;
    int XiLianShiCast;
    int XiLiandiamondCast;
	/// <summary>
	/// Set by setWidget2; read by getConsumeMoney and isCanQianghua.
	/// </summary>
	int moneyNumber;
    /// <summary>
    /// When true, the next setWidget3 or setWidget4 keeps the existing rows and their lock states,
    /// plays the change effect on them instead of rebuilding, and clears the flag.
    /// </summary>
    public bool IsRefreshAfterFuMo;
    public bool IsRefreshAfterXiLian;
	
	/// <summary>
	/// Returns equipObjNode, the parent node, not the item box created under it.
	/// </summary>
	public GameObject EquipObject
	{
		get{return equipObjNode;}
	}
    public GameObject detailBg3;
    public UILabel qianghuadengjiLabel;
    public UILabel xiayijixiaoguoLabel;

    public UILabel qianghauLabel;
    public UILabel zidongqianghuaLabel;

    /// <summary>
    /// Shared by both cost refresh methods; each resets it to zero before counting.
    /// </summary>
    int lockedNum = 0;//条目里有多少个是锁定的

    public SanguoEquip m_CurXLequip;
    public EquipTemplate m_CurXLtemp;
    public SanguoEquip m_CurFMequip;
    public EquipTemplate m_CurFMtemp;

    /// <summary>
    /// Set by the cost refreshes; true also when there are no rows at all, because 0 equals 0.
    /// </summary>
    public bool isXLAllLock;
    public bool isFMAllLock;


    /// <summary>
    /// Sets fixed captions once from Start; updateUI later replaces tishiLabel's text in its four
    /// named modes.
    /// </summary>
    void initLabel()
    {
        qianghuadengjiLabel.text = LocalizationLoader.getNS(40150);
        xiayijixiaoguoLabel.text = LocalizationLoader.getNS(40416);

        tishiLabel.text = "[C69E6B]" + LocalizationLoader.getNS(40152) + "[-]";
        qianghauLabel.text = LocalizationLoader.getNS(40155);
        zidongqianghuaLabel.text = LocalizationLoader.getNS(40156);
    }
	
	void Start ()
	{
        initLabel();
	}

    long yingxiongId;
    /// <summary>
    /// Finds UI_enhancement1 by name before the first refresh, because setWidget3 and setWidget4
    /// deactivate it.
    /// </summary>
    public void initWidget()
    {
        UI_enhancement1 = SanguoPlayer.getObjByName(gameObject, "UI_enhancement1");
        updateUI();
    }
	
	public void updateUI()
	{
		// Created only once; later calls skip this block.
		if(equipObject == null)
		{
			equipObject = Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
			equipObject.transform.parent = equipObjNode.transform;
			equipObject.transform.localScale = new Vector3(0.75f,0.75f,0.75f);
			equipObject.transform.localPosition = new Vector3(0f,0f,0f);
		}
		// Cleared first so labels from a previously shown item don't remain when the new template
		// has fewer attribute types.
		resetUI();
		long goalId = EquipUpgradeWidget.instance.goalId;
		if(goalId > 0)
		{
			equipObject.SetActive(true);
			ItemBox itemBox = equipObject.GetComponent<ItemBox>();
			itemBox.setTouchEnabled(false);
			itemBox.setItem(SanguoPlayer.instance.getItem(goalId), -1);
            // Every panel is turned off first so only the one chosen below is visible.
            widget1.gameObject.SetActive(false);
            widget2.gameObject.SetActive(false);
            widget3.gameObject.SetActive(false);
            widget4.gameObject.SetActive(false);
            detailBg3.SetActive(true);
			
			// Fs_Fumo selects widget3, Fs_Xilian selects widget4, and any other state selects
			// widget2.
			if(QianghuaWidget.instance.funcState == FunctionState.Fs_Fumo)
            {
                widget3.gameObject.SetActive(true);
                setWidget3();
            }
            else if (QianghuaWidget.instance.funcState == FunctionState.Fs_Xilian)
            {
                widget4.gameObject.SetActive(true);
                setWidget4();
            }
            else 
            {
                widget2.gameObject.SetActive(true);
                setWidget2();
            }
		}
		else
		{
            equipObject.SetActive(false);
            widget1.gameObject.SetActive(true);
            detailBg3.SetActive(false);
            widget2.gameObject.SetActive(false);
            widget3.gameObject.SetActive(false);
            widget4.gameObject.SetActive(false);
		}
        // The hint is chosen by mode whether or not an item is selected; in any other state
        // tishiLabel keeps its previous text.
        if (QianghuaWidget.instance.funcState == FunctionState.FS_Equip)
        {
            tishiLabel.text = "[C69E6B]" + LocalizationLoader.getNS(40146) + "[-]";
        }
        else if (QianghuaWidget.instance.funcState == FunctionState.FS_Desc)
        {
            tishiLabel.text = "[C69E6B]" + LocalizationLoader.getNS(40147) + "[-]";
        }
        else if (QianghuaWidget.instance.funcState == FunctionState.Fs_Fumo)
        {
            tishiLabel.text = "[C69E6B]" + LocalizationLoader.getNS(30083) + "[-]";
        }
        else if (QianghuaWidget.instance.funcState == FunctionState.Fs_Xilian)
        {
            tishiLabel.text = "[C69E6B]" + LocalizationLoader.getNS(30270) + "[-]";
        }
	}
	/// <summary>
	/// Only empties the attribute labels and resets the money label; panel visibility is left to
	/// updateUI.
	/// </summary>
	private void resetUI() 
	{
        for (int i = 0; i < attrName.Length; i++)
        {
			attrName[i].text = string.Empty;
			attrValue1[i].text = string.Empty;
		}
		moneyLabel.text = "0";
	}
    /// <summary>
    /// 洗练
    /// </summary>
    void setWidget4()
    {
        // Stores the item and template in m_CurXLequip and m_CurXLtemp, then either rebuilds the
        // rows or animates the existing ones, and finally recomputes the costs.
        long goalId = EquipUpgradeWidget.instance.goalId;
        SanguoEquip equip = SanguoPlayer.instance.getEquip(goalId);
        EquipTemplate equipTemplate = EquipTemplate.getTemplate(equip.sid);
        m_CurXLequip = equip;
        m_CurXLtemp = equipTemplate;

        UILabel LabelW02 = SanguoPlayer.getObjByName(widget4.gameObject, "LabelW02").GetComponent<UILabel>();
        UILabel LabelW03 = SanguoPlayer.getObjByName(widget4.gameObject, "LabelW03").GetComponent<UILabel>();
        UILabel LabelW05 = SanguoPlayer.getObjByName(widget4.gameObject, "LabelW05").GetComponent<UILabel>();
        LabelW02.text = LocalizationLoader.getNS(30266);
        LabelW03.text = LocalizationLoader.getNS(40064);
        LabelW05.text = LocalizationLoader.getNS(30267);

        UILabel labelOwnerName = SanguoPlayer.getObjByName(widget4.gameObject, "labelOwnerName").GetComponent<UILabel>();
        GameObject ObjXiLianItemRoot = SanguoPlayer.getObjByName(widget4.gameObject, "ObjXiLianItemRoot");
        GameObject ObjXiLianItem = SanguoPlayer.getObjByName(widget4.gameObject, "ObjXiLianItem");

        UILabel labelGoldCast = SanguoPlayer.getObjByName(widget4.gameObject, "labelGoldCast").GetComponent<UILabel>();
        UILabel labelSuiPianCast = SanguoPlayer.getObjByName(widget4.gameObject, "labelSuiPianCast").GetComponent<UILabel>();
        UILabel labelDiamondCast = SanguoPlayer.getObjByName(widget4.gameObject, "labelDiamondCast").GetComponent<UILabel>();
        GameObject btnXiLian = SanguoPlayer.getObjByName(widget4.gameObject, "btnXiLian");
        // onClick is assigned, not added to, so repeated calls leave a single handler.
        UIEventListener.Get(btnXiLian).onClick = FunRequestXiLianClick;

        //英雄名称
        yingxiongId = SanguoPlayer.instance.getEquipOnHero(equip.id);
        // getEquipOnHero returns -1 when no hero holds the item.
        if (yingxiongId == -1)
        {
            labelOwnerName.text = LocalizationLoader.getNS(30084);
        }
        else
        {
            SanguoHero hero = SanguoPlayer.instance.getHero(yingxiongId);
            HeroTemplate heroT = ((HeroTemplate)(HeroTemplate.manager[hero.sid]));
            // The hero template's name holds a localization id as text, so it must parse as an
            // integer.
            string heroName = LocalizationLoader.getNS(int.Parse(heroT.name));
            labelOwnerName.text = heroName;
        }
        // The true argument includes inactive rows in the search.
        XiLianItemStatue[] xilianItem = ObjXiLianItemRoot.GetComponentsInChildren<XiLianItemStatue>(true);
        if (!IsRefreshAfterXiLian)
        {
            UI_enhancement1.SetActive(false);
            for (int i = 0; i < xilianItem.Length; i++)
            {
                // DestroyImmediate removes the rows at once; with a deferred Destroy the old rows
                // would still exist this frame and RefreshXiLianCast would count them along with
                // the new ones.
                DestroyImmediate(xilianItem[i].gameObject);
            }
            for (int i = 0; i < equip.randomAttr.Length; i++)
            {
                GameObject fumoItem = Instantiate(ObjXiLianItem) as GameObject;
                fumoItem.transform.parent = ObjXiLianItemRoot.transform;
                // Rows stack downward 43 units apart: row 0 at y 0, row 2 at y -86.
                fumoItem.transform.localPosition = new Vector3(0, i * -43, 0);
                fumoItem.transform.localScale = Vector3.one;
                // The row component is added at runtime, so the template object need not carry it.
                XiLianItemStatue itemStatue = fumoItem.AddComponent<XiLianItemStatue>();
                itemStatue.RefreshXiLianItem(equip, equipTemplate, equip.randomAttr[i]);
                fumoItem.SetActive(true);
            }
        }
        else
        {
            // Cleared first so the next call rebuilds the rows normally.
            IsRefreshAfterXiLian = false;
            // Copies only the outer array; the inner attribute arrays are still those of equip.
            int[][] _randomAttr = new int[equip.randomAttr.Length][];
            for (int a = 0; a < equip.randomAttr.Length; a++)
            {
                _randomAttr[a] = equip.randomAttr[a];
            }
            List<int> listFor = new List<int>();
            // Collects the index of each attribute whose type matches a locked row's type; those
            // entries stay with their locked rows.
            for (int c = 0; c < xilianItem.Length; c++)
            {
                if (xilianItem[c].isLock)
                {
                    for (int i = 0; i < _randomAttr.Length; i++)
                    {
                        if (_randomAttr[i][0] == xilianItem[c].m_randomAttr[0])
                            listFor.Add(i);
                    }
                }
            }
            // Example: attribute types [5, 8, 2] with the type-8 row locked give listFor [1] and
            // _newze [type 5, type 2]. The first unlocked row then gets the type-5 entry and the
            // second gets the type-2 entry. The unlocked row count must equal _newze.Length, and
            // child order must match the remaining attribute order.
            int[][] _newze = new int[_randomAttr.Length - listFor.Count][];
            int num = 0;
            for (int i = 0; i < _randomAttr.Length; i++)
            {
                if (!listFor.Contains(i))
                {
                    _newze[num] = _randomAttr[i];
                    num++;
                }
            }
            num = 0;
            for (int i = 0; i < xilianItem.Length; i++)
            {
                if (!xilianItem[i].isLock)
                {
                    // The coroutine runs on the row's own component, so it ends if that row is
                    // destroyed.
                    xilianItem[i].StartCoroutine(xilianItem[i].showXiLianEffect(equip, equipTemplate, _newze[num]));
                    num++;
                }
            }
        }
        // Costs are recomputed last so they count the rows as they stand after the rebuild.
        RefreshXiLianCast();
    }
    void setWidget3()
    {
        // Follows setWidget4 step by step for the other mode, using widget3, FuMoItemStatue,
        // btnFuMo, IsRefreshAfterFuMo and the m_CurFM fields.
        long goalId = EquipUpgradeWidget.instance.goalId;
        SanguoEquip equip = SanguoPlayer.instance.getEquip(goalId);
        EquipTemplate equipTemplate = EquipTemplate.getTemplate(equip.sid);
        m_CurFMequip = equip;
        m_CurFMtemp = equipTemplate;
        UILabel LabelW02 = SanguoPlayer.getObjByName(widget3.gameObject, "LabelW02").GetComponent<UILabel>();
        UILabel LabelW03 = SanguoPlayer.getObjByName(widget3.gameObject, "LabelW03").GetComponent<UILabel>();
        UILabel LabelW05 = SanguoPlayer.getObjByName(widget3.gameObject, "LabelW05").GetComponent<UILabel>();
        LabelW02.text = LocalizationLoader.getNS(30078);
        LabelW03.text = LocalizationLoader.getNS(40064);
        LabelW05.text = LocalizationLoader.getNS(30081);
        UILabel labelOwnerName = SanguoPlayer.getObjByName(widget3.gameObject, "labelOwnerName").GetComponent<UILabel>();
        GameObject ObjFumoItemRoot = SanguoPlayer.getObjByName(widget3.gameObject, "ObjFumoItemRoot");
        GameObject ObjFumoItem = SanguoPlayer.getObjByName(widget3.gameObject, "ObjFumoItem");

        UILabel labelGoldCast = SanguoPlayer.getObjByName(widget3.gameObject, "labelGoldCast").GetComponent<UILabel>();
        UILabel labelSuiPianCast = SanguoPlayer.getObjByName(widget3.gameObject, "labelSuiPianCast").GetComponent<UILabel>();
        UILabel labelDiamondCast = SanguoPlayer.getObjByName(widget3.gameObject, "labelDiamondCast").GetComponent<UILabel>();
        GameObject btnFuMo = SanguoPlayer.getObjByName(widget3.gameObject, "btnFuMo");
        // Assigned rather than added, so only one handler is kept.
        UIEventListener.Get(btnFuMo).onClick = FunRequestFuMoClick;

        //英雄名称
        yingxiongId = SanguoPlayer.instance.getEquipOnHero(equip.id);
        if (yingxiongId == -1)
        {
            labelOwnerName.text = LocalizationLoader.getNS(30084);
        }
        else
        {
            SanguoHero hero = SanguoPlayer.instance.getHero(yingxiongId);
            HeroTemplate heroT = ((HeroTemplate)(HeroTemplate.manager[hero.sid]));
            string heroName = LocalizationLoader.getNS(int.Parse(heroT.name));
            labelOwnerName.text = heroName;
        }

        // Inactive rows are included so lock states on hidden rows still count.
        FuMoItemStatue[] fumoItem = ObjFumoItemRoot.GetComponentsInChildren<FuMoItemStatue>(true);
        if (!IsRefreshAfterFuMo)
        {
            UI_enhancement1.SetActive(false);
            for (int i = 0; i < fumoItem.Length; i++)
            {
                // Removed immediately so RefreshFuMoCast below does not count the old rows.
                DestroyImmediate(fumoItem[i].gameObject);
            }
            for (int i = 0; i < equip.randomAttr.Length; i++)
            {
                GameObject fumoItem1 = Instantiate(ObjFumoItem) as GameObject;
                fumoItem1.transform.parent = ObjFumoItemRoot.transform;
                fumoItem1.transform.localPosition = new Vector3(0, i * -43, 0);
                fumoItem1.transform.localScale = Vector3.one;
                FuMoItemStatue itemStatue = fumoItem1.AddComponent<FuMoItemStatue>();
                itemStatue.RefreshFumoItem(equip, equipTemplate, equip.randomAttr[i]);
                fumoItem1.SetActive(true);
            }
        }
        else
        {
            // Reset before animating so the following call rebuilds.
            IsRefreshAfterFuMo = false;
            int[][] _randomAttr = new int[equip.randomAttr.Length][];
            for (int a = 0; a < equip.randomAttr.Length; a++)
            {
                _randomAttr[a] = equip.randomAttr[a];
            }
            List<int> listFor = new List<int>();
            for (int c = 0; c < fumoItem.Length; c++)
            {
                if (fumoItem[c].isLock)
                {
                    for (int i = 0; i < _randomAttr.Length; i++)
                    {
                        if (_randomAttr[i][0] == fumoItem[c].m_randomAttr[0])
                            listFor.Add(i);
                    }
                }
            }
            // Same matching as in setWidget4: unlocked rows take the remaining attributes in
            // order, and their count must equal _newze.Length.
            int[][] _newze = new int[_randomAttr.Length - listFor.Count][];
            int num = 0;
            for (int i = 0; i < _randomAttr.Length; i++)
            {
                if (!listFor.Contains(i))
                {
                    _newze[num] = _randomAttr[i];
                    num++;
                }
            }
            num = 0;
            for (int i = 0; i < fumoItem.Length; i++)
            {
                if (!fumoItem[i].isLock)
                {
                    fumoItem[i].StartCoroutine(fumoItem[i].showFuMoEffect(equip, equipTemplate, _newze[num]));
                    num++;
                }
            }
        }
        RefreshFuMoCast();
    }





    /// <summary>
    /// Bubble sort, in place and ascending by the attribute type in element 0; it returns the same
    /// array. Example: types [7, 3, 5] become [3, 5, 7]. Equal types keep their order, and each
    /// inner array needs at least one element.
    /// </summary>
    public int[][] SortRandomAttr(int[][] _randomAttr)
    {
        for (int i = 0; i < _randomAttr.Length; i++)
        {
            for (int j = 0; j < _randomAttr.Length - 1; j++)
            {
                if (_randomAttr[j][0] > _randomAttr[j + 1][0])
                {
                    int[] nu = _randomAttr[j];
                    _randomAttr[j] = _randomAttr[j + 1];
                    _randomAttr[j + 1] = nu;
                }
            }
        }
        return _randomAttr;
    }

    /// <summary>
    /// Checks run in order: gold, count of items with sid 107, diamonds, then all rows locked; the
    /// first failing check returns without sending. Only the item-count and all-locked failures
    /// open a popup here.
    /// </summary>
    public void FunRequestXiLianClick(GameObject obj)
    {
        long goalId = EquipUpgradeWidget.instance.goalId;
        SanguoEquip equip = SanguoPlayer.instance.getEquip(goalId);
        EquipTemplate equipTemplate = EquipTemplate.getTemplate(equip.sid);
        if (!SanguoPlayer.instance.IsGoldEnoughFor(XiLianGoldCast))
            return;

        if (SanguoPlayer.instance.getItemSidInNumber(107) < XiLianShiCast)
        {
            // QhJumpToStore is passed as the popup's callback.
            PopupLayer.instance.initWidget(LocalizationLoader.getNS(30268), QhJumpToStore, null);
            PopupLayer.instance.setBut1Layer(LocalizationLoader.getNS(40104));
            PopupLayer.instance.setBut2Layer(LocalizationLoader.getNS(40468));
            return;
        }
        if (!SanguoPlayer.instance.IsDiamonEnoughFor(XiLiandiamondCast))
            return;
        if (isXLAllLock)
        {
            PopupLayer.instance.initWidget(LocalizationLoader.getNS(30269), null, null);
            PopupLayer.instance.setShow2Button(false);
            return;
        }
        yingxiongId = SanguoPlayer.instance.getEquipOnHero(equip.id);
        // An unequipped item is sent with hero id 0; for an equipped one, the hero is handed to
        // ForceComparator.setBeforeHero before the request.
        if (yingxiongId == -1)
        {
            yingxiongId = 0;
        }
        else
        {
            ForceComparator.setBeforeHero(SanguoPlayer.instance.getHero(yingxiongId));
        }
        
        SanguoNetQianghua netQianghua = new SanguoNetQianghua();
        // setRefreshPowerID gets the same id that is sent, so 0 for an unequipped item.
        QianghuaWidget.instance.setRefreshPowerID(yingxiongId);
        // lockedType and the costs come from the last RefreshXiLianCast, so it must have run since
        // the locks last changed.
        netQianghua.requestXiLian(yingxiongId, equip.id, (byte)lockedType.Count, lockedType, HandleMsgOnXiLianReturn);
    }
    /// <summary>
    /// Same checks and request steps as FunRequestXiLianClick, with fumo costs, item sid 105,
    /// isFMAllLock, requestFuMo and HandleMsgOnFuMoReturn.
    /// </summary>
    public void FunRequestFuMoClick(GameObject obj)
    {
        long goalId = EquipUpgradeWidget.instance.goalId;
        SanguoEquip equip = SanguoPlayer.instance.getEquip(goalId);
        EquipTemplate equipTemplate = EquipTemplate.getTemplate(equip.sid);
        if (!SanguoPlayer.instance.IsGoldEnoughFor(FuMoGoldCast))
            return;

        if (SanguoPlayer.instance.getItemSidInNumber(105) < FuMoShiCast)
        {
            PopupLayer.instance.initWidget(LocalizationLoader.getNS(30085), QhJumpToStore, null);
            PopupLayer.instance.setBut1Layer(LocalizationLoader.getNS(40104));
            PopupLayer.instance.setBut2Layer(LocalizationLoader.getNS(40468));
            return;
        }
        if (!SanguoPlayer.instance.IsDiamonEnoughFor(FuModiamondCast))
            return;
        if (isFMAllLock)
        {
            PopupLayer.instance.initWidget(LocalizationLoader.getNS(30086), null, null);
            PopupLayer.instance.setShow2Button(false);
            return;
        }
        yingxiongId = SanguoPlayer.instance.getEquipOnHero(equip.id);
        if (yingxiongId == -1)
        {
            yingxiongId = 0;
        }
        else
        {
            ForceComparator.setBeforeHero(SanguoPlayer.instance.getHero(yingxiongId));
        }
        
        SanguoNetQianghua netQianghua = new SanguoNetQianghua();
        QianghuaWidget.instance.setRefreshPowerID(yingxiongId);
        netQianghua.requestFuMo(yingxiongId, equip.id, (byte)lockedType.Count, lockedType, HandleMsgOnFuMoReturn);
    }

    public void QhJumpToStore()
    {
        // The shop page index is set before the shortcut runs, so it is already in place when the
        // shop opens; the sub view and QianghuaWidget are closed around the jump.
        ShopLayer.ShopLayerPageIndex = 2;
        UIEquipSLSubView.instance.ViewBack();
        SanguoHome.shortcut(SanguoHome.instance.gameObject, "shortcutSlideShop/ShopBut");
        QianghuaWidget.instance.OnBackClicked();
    }




    /// <summary>
    /// Counts locked and unlocked rows under ObjXiLianItemRoot, rebuilds lockedType, sets
    /// isXLAllLock, prices the three costs from template 3005 and writes them to widget4's labels.
    /// </summary>
    public void RefreshXiLianCast()
    {
        EquipFumoXilianTemplate templates3 = EquipFumoXilianTemplate.getFumoXilianTemplate(3005);
        GameObject ObjXiLianItemRoot = SanguoPlayer.getObjByName(widget4.gameObject, "ObjXiLianItemRoot");
        XiLianItemStatue[] xilianItem = ObjXiLianItemRoot.GetComponentsInChildren<XiLianItemStatue>(true);
        lockedNum = 0;
        int IsUnlockedNum = 0;
        lockedType.Clear();
        for (int i = 0; i < xilianItem.Length; i++)
        {
            if (xilianItem[i].isLock)
            {
                lockedNum = lockedNum + 1; ;
            }
            else
            {
                IsUnlockedNum = IsUnlockedNum + 1;
                lockedType.Add((short)xilianItem[i].m_randomAttr[0]);
            }
        }
        // With zero rows lockedNum is also zero, so the flag becomes true.
        if (lockedNum == xilianItem.Length)
        {
            isXLAllLock = true;
        }
        else
        {
            isXLAllLock = false;
        }
        if (IsUnlockedNum > 0)
        {
            // Example: 4 rows with 1 locked, goldList[3] = 1000 and goldvalue = 100 give 1000 -
            // 100 * 1 = 900; with every row locked the gold cost is 0.
            XiLianGoldCast = templates3.goldList[xilianItem.Length - 1] - templates3.goldvalue * lockedNum;
        }
        else { XiLianGoldCast = 0; }
        // The item cost depends only on the row count, not on locks: 4 rows read suipianList[3].
        if (xilianItem.Length > 0)
        { XiLianShiCast = templates3.suipianList[xilianItem.Length - 1]; }
        else { XiLianShiCast = 0; }
        // The diamond cost is indexed by lock count: 2 locked rows read diamondList[1], and no
        // locks cost 0.
        if (lockedNum > 0)
        { XiLiandiamondCast = templates3.diamondList[lockedNum - 1]; }
        else { XiLiandiamondCast = 0; }
        UILabel labelGoldCast = SanguoPlayer.getObjByName(widget4.gameObject, "labelGoldCast").GetComponent<UILabel>();
        UILabel labelSuiPianCast = SanguoPlayer.getObjByName(widget4.gameObject, "labelSuiPianCast").GetComponent<UILabel>();
        UILabel labelDiamondCast = SanguoPlayer.getObjByName(widget4.gameObject, "labelDiamondCast").GetComponent<UILabel>();
        labelGoldCast.text = XiLianGoldCast.ToString();
        labelSuiPianCast.text = XiLianShiCast.ToString();
        labelDiamondCast.text = XiLiandiamondCast.ToString();
    }
    /// <summary>
    /// Same counting and pricing as RefreshXiLianCast, for the widget3 rows, template 3004 and the
    /// FuMo cost fields.
    /// </summary>
    public void RefreshFuMoCast()
    {
        EquipFumoXilianTemplate templates3 = EquipFumoXilianTemplate.getFumoXilianTemplate(3004);
        GameObject ObjFumoItemRoot = SanguoPlayer.getObjByName(widget3.gameObject, "ObjFumoItemRoot");
        FuMoItemStatue[] fumoItem = ObjFumoItemRoot.GetComponentsInChildren<FuMoItemStatue>(true);
        lockedNum = 0;
        int IsUnlockedNum = 0;
        lockedType.Clear();
        for (int i = 0; i < fumoItem.Length; i++)
        {
            if (fumoItem[i].isLock)
            {
                lockedNum = lockedNum + 1; ;
            }
            else
            {
                IsUnlockedNum = IsUnlockedNum + 1;
                lockedType.Add((short)fumoItem[i].m_randomAttr[0]);
            }
        }
        if (lockedNum == fumoItem.Length)
        {
            isFMAllLock = true;
        }
        else
        {
            isFMAllLock = false;
        }
        if (IsUnlockedNum > 0)
        {
            // Example: 3 rows with 2 locked give goldList[2] - goldvalue * 2.
            FuMoGoldCast = templates3.goldList[fumoItem.Length - 1] - templates3.goldvalue * lockedNum;
        }
        else { FuMoGoldCast = 0; }
        if (fumoItem.Length > 0)
        { FuMoShiCast = templates3.suipianList[fumoItem.Length - 1]; }
        else { FuMoShiCast = 0; }
        if (lockedNum > 0)
        { FuModiamondCast = templates3.diamondList[lockedNum - 1]; }
        else { FuModiamondCast = 0; }
        UILabel labelGoldCast = SanguoPlayer.getObjByName(widget3.gameObject, "labelGoldCast").GetComponent<UILabel>();
        UILabel labelSuiPianCast = SanguoPlayer.getObjByName(widget3.gameObject, "labelSuiPianCast").GetComponent<UILabel>();
        UILabel labelDiamondCast = SanguoPlayer.getObjByName(widget3.gameObject, "labelDiamondCast").GetComponent<UILabel>();
        labelGoldCast.text = FuMoGoldCast.ToString();
        labelSuiPianCast.text = FuMoShiCast.ToString();
        labelDiamondCast.text = FuModiamondCast.ToString();
    }



    /// <summary>
    /// Reply layout: one discarded byte, a count byte, then per entry a short attribute type and an
    /// int value. Because the count is a byte, there are at most 255 entries.
    /// </summary>
    public void HandleMsgOnXiLianReturn(NetMessageModel message)
    {
        long goalId = EquipUpgradeWidget.instance.goalId;
        SanguoEquip equip = SanguoPlayer.instance.getEquip(goalId);
        // Logs the diamond cost from the last refresh, not one read from the reply.
        ReYun.Game_SetEconomy("洗练锁定", 1, XiLiandiamondCast, SanguoPlayer.instance.level);
		AudioSourcePrefab.instance.audio[19].Play();
        message.ReadByte();
        int num = (int)message.ReadByte();//长度
        List<List<int>> newRandAttr = new List<List<int>>();
        for (int i = 0; i < num; i++)
        {
            List<int> attrs = new List<int>();
            attrs.Add((int)message.ReadShort()); //属性
            attrs.Add(message.ReadInt());//取值
            newRandAttr.Add(attrs);
        }
        
        // Passes mode 2 here and 1 in HandleMsgOnFuMoReturn; the rows are not changed in this
        // method.
        UIEquipSLSubView.instance.InitWidget(2, newRandAttr);
        SanguoHome.instance.forceRefreshAllPowerLalbes();
        
    }

    /// <summary>
    /// 附魔
    /// </summary>
    /// <param name="message"></param>
    public void HandleMsgOnFuMoReturn(NetMessageModel message)
    {
        // Parses the same reply layout as HandleMsgOnXiLianReturn and logs the last fumo diamond
        // cost.
        ReYun.Game_SetEconomy("附魔锁定", 1, FuModiamondCast, SanguoPlayer.instance.level);
		AudioSourcePrefab.instance.audio[19].Play();
        message.ReadByte();
        int num = (int)message.ReadByte();//长度
        List<List<int>> newRandAttr = new List<List<int>>();
        for (int i = 0; i < num; i++)
        {
            List<int> attrs = new List<int>();
            attrs.Add((int)message.ReadShort()); //属性
            attrs.Add(message.ReadInt());//取值
            newRandAttr.Add(attrs);
        }
        // Mode 1 tells the sub view which flow the list came from.
        UIEquipSLSubView.instance.InitWidget(1, newRandAttr);
        SanguoHome.instance.forceRefreshAllPowerLalbes();
    }





    void setWidget2()
	{
		// Fills widget2 with the level, each attribute's value and step gain, the cost and the
		// owner, then sets the button states.
		long goalId = EquipUpgradeWidget.instance.goalId;
		SanguoEquip equip = SanguoPlayer.instance.getEquip(goalId);
		EquipTemplate equipTemplate = EquipTemplate.getTemplate(equip.sid);
		
		
		int curLevel = equip.level;
		// Shown as item level over player level, e.g. "12/30".
		levelLabel.text = curLevel.ToString() + "/" + SanguoPlayer.instance.level;
		
		for (int i = 0; i < equipTemplate.typesInts.Length; i++)
        {
			int type = equipTemplate.typesInts[i];
			// Example: base 100, steps [10, 25, 45] and level 1 give value 125 and step 25 - 10 =
			// 15, shown as "125(+15)". At level 0 the step is steps[0], 10. At level 3 or higher
			// the value becomes the localized text instead.
			string value1 = curLevel < equipTemplate.stepsInts[i].Length ? SanguoPlayer.getAttrValueToString((CharacterDataModel.PropertyType)type, equipTemplate.valuesInts[i] 
                + equipTemplate.stepsInts[i][curLevel], 2) : string.Empty;
			
			if (curLevel >= equipTemplate.stepsInts[i].Length)
			{
				value1 = LocalizationLoader.getNS(40152);
			}
			else
			{
				int stepValue = 0;
				if(curLevel <= 0)
				{
					stepValue = equipTemplate.stepsInts[i][0];
				}
				else
				{
					stepValue = equipTemplate.stepsInts[i][curLevel] - equipTemplate.stepsInts[i][curLevel - 1];	
				}
				
				string addStr = SanguoPlayer.getAttrValueToString((CharacterDataModel.PropertyType)type, stepValue, 2);
				value1 = "[FEF3D0]" + value1 + "[94E134](+" + addStr + ")[-][-]";;
			}
			
			// attrList is indexed by the attribute type number, not by position.
			attrName[i].text = SanguoPlayer.instance.attrList[type];
			attrValue1[i].text = value1;
		}
		// A first entry of -1 in intensifyMoneyInts means no upgrade cost. In that case
		// moneyNumber is zero.
		moneyNumber = 0;
		// Checking the length first keeps the index within bounds for high levels.
		if (curLevel < equipTemplate.intensifyMoneyInts.Length
			&& equipTemplate.intensifyMoneyInts[0] != -1)
		{
			moneyNumber = equipTemplate.intensifyMoneyInts[curLevel];
			moneyLabel.text = moneyNumber.ToString();
		}
        long heroId = SanguoPlayer.instance.getEquipOnHero(equip.id);
        if (heroId == -1)
        {
            nameLabel.text = LocalizationLoader.getNS(30077) + ":" + LocalizationLoader.getNS(30084);
        }
        else
        {
            SanguoHero hero = SanguoPlayer.instance.getHero(heroId);
            HeroTemplate heroT = ((HeroTemplate)(HeroTemplate.manager[hero.sid]));
            string heroName = LocalizationLoader.getNS(int.Parse(heroT.name));
            nameLabel.text = LocalizationLoader.getNS(30077) + ":" + heroName;
        }
		 
        // Three states: if the player can't afford the cost, the auto button is disabled with its
        // blocking sprite shown and the cost turns red; if the item level has reached the player
        // level, both buttons are disabled; otherwise both are enabled.
        if (moneyNumber > SanguoPlayer.instance.money)
        {
			qianghauButton.enabled = true;
			qianghauNoSprite.gameObject.SetActive(false);
			autoQianghuaButton.enabled = false;
			autoQianghuaNoSprite.gameObject.SetActive(true);

            if (moneyNumber > SanguoPlayer.instance.money)
            {
                moneyLabel.text = "[FF0505]" + moneyNumber + "[-]";
            }
        }
        else if (equip.level >= SanguoPlayer.instance.level)
        {
			qianghauButton.enabled = false;
            autoQianghuaButton.enabled = false;
			qianghauNoSprite.gameObject.SetActive(true);
			autoQianghuaNoSprite.gameObject.SetActive(true);
        }
        else
        {
			qianghauButton.enabled = true;
			autoQianghuaButton.enabled = true;
			qianghauNoSprite.gameObject.SetActive(false);
			autoQianghuaNoSprite.gameObject.SetActive(false);
        }
	}
	/// <summary>
	/// Returns the cost from the last setWidget2, or 0 when none applied.
	/// </summary>
	public int getConsumeMoney(){
		return moneyNumber;
	}
	/// <summary>
	/// Uses moneyNumber from the last setWidget2, so it is only current after updateUI.
	/// </summary>
	public bool isCanQianghua(){
		if (!SanguoPlayer.instance.IsGoldEnoughFor(moneyNumber)) {
			return false;
		}
		return true;
	}
	/// <summary>
	/// Rebuilds the whole panel through updateUI, not just the cost label.
	/// </summary>
	public void updateGold(){
		updateUI();
	}
}

/*
 * Shows a hero's current and next-star stats, the fragment and money cost of the next star, and
 * sends the star-up request. initWidget builds the item boxes and calls updateUI, which compares a
 * data model of the hero with one for a copy that has one more star. It also switches between the
 * upgrade view and the max-star view. OnUpStarClicked checks the cost against the counts that
 * updateUI saved, and returnUpstar applies the new star. After that, it plays an effect and
 * refreshes the panel again 0.4 s later through allUpdate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UpStarWidget : SanguoPanel
{
    public GameObject fxNode;
    private GameObject fxGame;
    private UILabel UpstarMaxHintLabel;
    public UIWidget upstarWidget;//上升显示
    public UIWidget maxstarWidget;//满星显示
    public BoxCollider starButton;
    public UISprite noStarSprite;
    public UILabel nameLabel;		//英雄名字
    public GameObject heroNode;		//英雄图片节点
    private ItemBox heroItemBox;
    private GameObject heroItemObj;
    public UILabel hpNumber1;
    public UILabel hpNumber2;
    public UILabel atkNumber1;
    public UILabel atkNumber2;
    public UILabel pdefNumber1;
    public UILabel pdefNumber2;
    public UILabel mdefNumber1;
    public UILabel mdefNumber2;
    public GameObject expendNode;	//消耗将魄节点
    private GameObject expendItemBox;
    private ItemBox expendIcon;
    public UILabel expendNumber;
    public UILabel ownNumber;
    private int cailiaoSid;
    public UILabel lvlLabel;		//英雄等级

    public UILabel hpNameLabel;
    public UILabel atkNameLabel;
    public UILabel pdefNameLabel;
    public UILabel mdefNameLabel;
    public UILabel shengxin1Lanel;
    public UILabel tishengzhiLabel;
    public UILabel shengxin2Label;
    private void initLabel()
    {
		hpNameLabel.text = LocalizationLoader.getNS (40058);
		atkNameLabel.text = LocalizationLoader.getNS (40059);
		pdefNameLabel.text = LocalizationLoader.getNS (40060);
		mdefNameLabel.text = LocalizationLoader.getNS (40061);
		shengxin1Lanel.text = LocalizationLoader.getNS (40648);
		tishengzhiLabel.text = LocalizationLoader.getNS(40062);
        shengxin2Label.text = LocalizationLoader.getNS (40043);
    }
    void Start()
    { 
        initLabel(); 
    }
	public GameObject OldStarNode;
	public GameObject NewStarNode;
	private GameObject OldStarObj;
	private GameObject NewStarObj;

    private long m_heroId;
    private SanguoHero m_sanguoHero;
    private HeroTemplate m_heroTemp;
    private CharacterDataModel dataModel1;
    private CharacterDataModel dataModel2;
    private int expendCount;
    private int ownCount;
    private Callback m_backCall;

    public void initWidget(long id, Callback call = null)
    {
        m_backCall = call;
        onEnter(false, false);
        this.gameObject.transform.localPosition = new Vector3(0, 0, -800);
        this.m_heroId = id;
        // The hero is kept as getHero returns it, without cloneBy, so returnUpstar writes the new
        // star straight into that object.
        this.m_sanguoHero = SanguoPlayer.instance.getHero(m_heroId);
        this.m_heroTemp = HeroTemplate.getTemplate(m_sanguoHero.sid);
        initUI();
        updateUI();
        return;
    }
    private void initUI()
    {
        // Both item boxes are created only on the first call and reused on later openings; the
        // hint label lookup runs every time.
        if (expendItemBox == null)
        {
            expendItemBox = UnityEngine.Object.Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
            expendItemBox.transform.parent = expendNode.transform;
            expendItemBox.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
            expendItemBox.transform.localPosition = new Vector3(0, 0, 0);
            expendIcon = expendItemBox.GetComponent<ItemBox>();
        }
        if (heroItemObj == null)
        {
            heroItemObj = UnityEngine.Object.Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
            heroItemObj.transform.parent = heroNode.transform;
            heroItemObj.transform.localScale = new Vector3(1f, 1f, 1f);
            heroItemObj.transform.localPosition = new Vector3(0, 0, 0);
            heroItemBox = heroItemObj.GetComponent<ItemBox>();
        }

        UpstarMaxHintLabel = SanguoPlayer.getObjByName(gameObject, "UpstarMaxHintLabel").GetComponent<UILabel>();
        UpstarMaxHintLabel.text = LocalizationLoader.getNS(40744);
    }
    public void updateUI()
    {
        // The second model is built from a copy with star+1, so each stat pair shows the current
        // value against the next-star value without changing the hero.
        dataModel1 = new CharacterDataModel();
        dataModel1.init(null, m_sanguoHero, null, false, null);
        SanguoHero nextstarhero = new SanguoHero();
        nextstarhero.cloneBy(m_sanguoHero);
        nextstarhero.star++;
        dataModel2 = new CharacterDataModel();
        dataModel2.init(null, nextstarhero, null, false, null);

        this.lvlLabel.text = "Lv." + m_sanguoHero.level;
        string heroname = LocalizationLoader.getNS(int.Parse(m_heroTemp.name));
        this.nameLabel.text = SanguoPlayer.getNameQuaColor(heroname, m_sanguoHero.awakenCount / 10 + 1);
        heroItemBox.setItem(m_sanguoHero, -1);
        heroItemBox.setStars();
        // nowStar is the star after the upgrade. Up to 10 the upgrade view is shown; past that the
        // button is disabled and the max-star view is shown.
        int nowStar = m_sanguoHero.star + 1;
        if (nowStar <= 10)
        {
            setButtonState(starButton, noStarSprite, true);
            this.upstarWidget.gameObject.SetActive(true);
            this.maxstarWidget.gameObject.SetActive(false);
			if (OldStarObj == null)
			{
				OldStarObj = UnityEngine.Object.Instantiate (SanguoPlayer.getPrefabGameObject ("UI/Prefab/StarShowPrefab")) as GameObject;
				OldStarObj.transform.parent = OldStarNode.transform;
				OldStarObj.transform.localScale = new Vector3 (1f, 1f, 1f);
				OldStarObj.transform.localPosition = new Vector3 (0, 0, 0);
			}
			if (NewStarObj == null)
			{
				NewStarObj = UnityEngine.Object.Instantiate (SanguoPlayer.getPrefabGameObject ("UI/Prefab/StarShowPrefab")) as GameObject;
				NewStarObj.transform.parent = NewStarNode.transform;
				NewStarObj.transform.localScale = new Vector3 (1f, 1f, 1f);
				NewStarObj.transform.localPosition = new Vector3 (0, 0, 0);
			}
			// The old display shows the current star count and the new one shows one more.
			OldStarObj.GetComponent<StarShowPrefab> ().initWidget (nowStar - 1, 20, StarShowPrefab.StarShowAlignType.SSAT_Right);
			NewStarObj.GetComponent<StarShowPrefab> ().initWidget (nowStar, 20, StarShowPrefab.StarShowAlignType.SSAT_Right);

			hpNumber1.text = ((int)dataModel1.getValue(CharacterDataModel.PropertyType.PT_hp)).ToString();
			hpNumber2.text = ((int)dataModel2.getValue(CharacterDataModel.PropertyType.PT_hp)).ToString();
            atkNumber1.text = dataModel1.getShowOccAtk().ToString();
            atkNumber2.text = dataModel2.getShowOccAtk().ToString();
			pdefNumber1.text = ((int)dataModel1.getValue(CharacterDataModel.PropertyType.PT_pdef)).ToString();
			pdefNumber2.text = ((int)dataModel2.getValue(CharacterDataModel.PropertyType.PT_pdef)).ToString();
			mdefNumber1.text = ((int)dataModel1.getValue(CharacterDataModel.PropertyType.PT_mdef)).ToString();
			mdefNumber2.text = ((int)dataModel2.getValue(CharacterDataModel.PropertyType.PT_mdef)).ToString();

            UpStarTemplate ust = UpStarTemplate.getTemplate(m_heroTemp.quality);
            int cailiaoSid = m_heroTemp.stoneSid;
            SanguoHeroFragment hf = new SanguoHeroFragment();
            hf.sid = cailiaoSid;
            this.expendIcon.setItem(hf, -1);
            this.expendIcon.setLvlLabel(false);
            this.expendIcon.setNumberLabel(false);
            this.expendIcon.callback1 = callCailiao;
            // The cost row is upStarStrInts[current star]: column 0 is the number of fragments and
            // column 1 is the money. For example, a 3-star hero reads row 3. expendCount and
            // ownCount are kept for OnUpStarClicked.
            expendCount = ust.upStarStrInts[nowStar - 1][0];
            ownCount = SanguoPlayer.instance.getItemSidInNumber(cailiaoSid);
            // When fragments are short, the owned number gets a different color tag from the one
            // used when there are enough.
            if (expendCount > ownCount)
            {
                this.expendNumber.text = "[F4471C]" + ownCount + "[-][C69E6B]/" + expendCount;
            }
            else
            {
                this.expendNumber.text = "[C69E6B]" + ownCount + "[-][C69E6B]/" + expendCount;
            }
            int moneyCosumeCnt = ust.upStarStrInts[nowStar - 1][1];
            this.ownNumber.text = "[C69E6B]" + moneyCosumeCnt.ToString()+ "[-]";
        }
        else
        {
            setButtonState(starButton, noStarSprite, false);
            this.upstarWidget.gameObject.SetActive(false);
            this.maxstarWidget.gameObject.SetActive(true);

            this.ownNumber.text = string.Empty;
            this.expendNumber.text = string.Empty;
            // The fragment icon is still set in the max-star view, so clicking it still opens the
            // drop source through callCailiao.
            int cailiaoSid = m_heroTemp.stoneSid;
            SanguoHeroFragment hf = new SanguoHeroFragment();
            hf.sid = cailiaoSid;
            this.expendIcon.setItem(hf, -1);
            this.expendIcon.setLvlLabel(false);
            this.expendIcon.setNumberLabel(false);
            this.expendIcon.callback1 = callCailiao;
        }
    }
    /// <summary>
    /// Disabling the collider blocks touches on the button, and the overlay sprite is shown only
    /// while the button is disabled.
    /// </summary>
    public void setButtonState(BoxCollider button, UISprite noSprite, bool isTouch)
    {
        button.enabled = isTouch;
        noSprite.gameObject.SetActive(!isTouch);
    }
    private void callCailiao(ItemBox ii)
    {
        NewThingsDropPanel.instance.initWidget(ii.item);
    }

    //返回
    public void OnBackClicked()
    {
        // Any leftover star-up effect is destroyed before the panel closes.
        clearFx();
        onExit(false);
        if (FunctionHintComn.getInstance.getIsUpdateData())
        {
            FunctionHintComn.getInstance.initBagData();
            HeroFunctionWidget.instance.updateHintUI();
        }
        if (m_backCall != null)
            m_backCall();
    }
    //升星
    public void OnUpStarClicked()
    {
        UpStarTemplate ust = UpStarTemplate.getTemplate(m_heroTemp.quality);
        // This reads the same row as updateUI, because index star equals nowStar - 1.
        int needMoney = ust.upStarStrInts[m_sanguoHero.star][1];
        int ownMoney = SanguoPlayer.instance.money;

        // The fragment check uses the counts saved by the last updateUI, not a new inventory read.
        if (ownCount >= expendCount && needMoney <= ownMoney)
        {
            clearFx();
            ForceComparator.setBeforeHero(SanguoPlayer.instance.getHero(m_heroId));
            SanguoNetGetHeroBag snb = new SanguoNetGetHeroBag();
            snb.setHeroUpStar(m_heroId, returnUpstar);
        }
        else
        {
            // When the cost is not met, the popup that leads to the fragment source opens only if
            // IsGoldEnoughFor accepts the money needed; otherwise nothing is shown.
            if (SanguoPlayer.instance.IsGoldEnoughFor(needMoney))
            {
                PopupLayer.instance.initWidget(LocalizationLoader.getNS(40079), GotoEliteLabel, null);
                PopupLayer.instance.setBut1Layer(LocalizationLoader.getNS(40104));
                PopupLayer.instance.setBut2Layer(LocalizationLoader.getNS(40468));
            }
        }
    }
    public void GotoEliteLabel()
    {
        SanguoHeroFragment hf = new SanguoHeroFragment();
        hf.sid = m_heroTemp.stoneSid;
        NewThingsDropPanel.instance.initWidget(hf);
    }
    public void returnUpstar(NetMessageModel message)
    {
        byte cmdid = message.ReadByte();
        // The reply holds a command byte, followed by the new star count, which replaces the local
        // star.
        int star = message.ReadInt();
        m_sanguoHero.star = star;
        showFx();
        // The hero is compared with the copy saved before the request, to show the change in
        // power.
        List<KeyValuePair<CharacterDataModel.PropertyType, int>> list = ForceComparator.compareWith(m_sanguoHero);
        UIDialogManager.getInstance().showEffectOfPowerChange(list);
        SanguoHome.instance.forceRefreshAllPowerLalbes();
        //红点提示
        FunctionHintComn.getInstance.setIsUpdateData();
        RENRELIOHeroBagPanel.instance.setUpdateHeroId(m_heroId);
        // This refresh runs right away; allUpdate refreshes again after the effect delay and also
        // runs the hero callbacks.
        updateUI();
        
        HeroTemplate ht = HeroTemplate.getTemplate(m_sanguoHero.sid);
        string heroname = LocalizationLoader.getNS(int.Parse(ht.name));
        ReYun.Game_SetEvent(heroname + "升星", new Dictionary<string, string>());
        ReYun.Game_SetEvent("升星到:" + star + "星", new Dictionary<string, string>());
    }
    public void allUpdate()
    {
        updateUI();
        SanguoPlayer.instance.forceExecuteHeroCallbackList();
    }
    public void clearFx()
    {
        if (fxGame != null)
            UnityEngine.Object.Destroy(fxGame);
    }
    /// <summary>
    /// The effect object is kept in fxGame so that clearFx can destroy it before the next request
    /// or when the panel closes.
    /// </summary>
    public void showFx()
    {
        fxGame = SanguoPlayer.getAreaFXName("英雄升星特效", fxNode, new UnityEngine.Vector3(1f, 1f, 1f), new UnityEngine.Vector3(0f, 0f, 0f));
        LeanTween.delayedCall(gameObject, 0.40f, allUpdate);
    }
}

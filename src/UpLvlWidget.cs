/*
 * Lets the player pick one of four experience books and a quantity, previews the hero's resulting
 * level and experience, and sends the level-up request. initWidget builds the item boxes once.
 * updateUI then counts the owned books from the inventory, and setExpbookDesc resets the quantity
 * and runs setLvlChange. setLvlChange simulates the gain on the preview hero m_sanguoHero, while
 * the hero returned by getHero stays the baseline. The left and right buttons change the quantity
 * through the same simulation. OnUplvlClicked saves the before and after values into the upTiao
 * fields, and returnHeroUplvl rebuilds the panel and starts the chained experience bar animation
 * in LevelUpC.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UpLvlWidget : SanguoPanel
{
    private GameObject levelUpSprite;//升级提示对象
    private GameObject jiantou1Sprite;//升级箭头对象一
    private GameObject jiantou2Sprite;//升级箭头对象二
    private GameObject RENRELIOExpFXSprite;//经验条气泡特效对象
    private UILabel levelUpLabel;	//升级文字标签
	public UILabel nameLabel;		//名字
    public GameObject heroItemNode;//英雄图片节点
    private GameObject heroItemObj = null;//英雄图片
    private ItemBox heroItemBox = null;//itembox面板
    public UILabel lvlLabel;		//等级标签
    public UISprite lvlSprite;		//经验条
    public UILabel expLabel;		//经验值
    public UILabel tishiLabel;		//提示标签
    public UILabel expNameLabel;	//经验书名称
    public UILabel expDescLabel;	//经验书描述
    public UILabel numberLabel;		//消耗个数
    /// <summary>
    /// Item box objects for the books, one per row of expBooks and in the same order; they are
    /// created only once, in initUI.
    /// </summary>
    private GameObject[] expItemobj = new GameObject[4];
    public GameObject[] expItemNode;//经验物品节点
    private ItemBox[] expItembox = new ItemBox[4];
    public GameObject[] hiItemSprite;//亮框节点
    public UIButton uplvlButton;	//升级按钮
    public UISprite noUplvlSprite;	//升级按钮不亮的图片
    
    private long m_heroId;
    private SanguoHero m_sanguoHero;
    private HeroTemplate m_heroTemp;
    /// <summary>
    /// Number of the selected book queued for use; setLvlChange changes it only when the simulation
    /// is accepted.
    /// </summary>
    private int expBookCount;
    /// <summary>
    /// Index into expBooks of the highlighted book, which is also the index into expItembox and
    /// hiItemSprite.
    /// </summary>
    private int indexExpBook;
    /// <summary>
    /// Each row is {item sid, owned count}; the sid is matched against inventory items, and
    /// updateUI rewrites the count column on every refresh.
    /// </summary>
    private int[][] expBooks = new int[][]{new int[]{23000,0},new int[]{23001,0},new int[]{23002,0},new int[]{23003,0}};
    private Callback m_backCall;

    public UILabel shengji1Label;
    public UILabel bunengchaoguoLabel;
    public UILabel shengji2Label;
    public UILabel shengji2NoLabel;
    private void initLabel()
    {
		shengji1Label.text = LocalizationLoader.getNS (40039);
		bunengchaoguoLabel.text = LocalizationLoader.getNS (40068);
		shengji2Label.text = LocalizationLoader.getNS (40039);
		shengji2NoLabel.text = LocalizationLoader.getNS (40039);
    }
    void Start()
    { 
        initLabel(); 
    }
    /// <summary>
    /// The hero is copied into a new SanguoHero with cloneBy, so the preview edits in setLvlChange
    /// go to m_sanguoHero and not to the object held by SanguoPlayer.
    /// </summary>
    public void initWidget(long id, Callback call = null)
    {
        m_backCall = call;
        onEnter(false, false);
        this.gameObject.transform.localPosition = new Vector3(0, 0, -800);
        this.m_heroId = id;
        this.m_sanguoHero = new SanguoHero();
        this.m_sanguoHero.cloneBy((SanguoHero)SanguoPlayer.instance.getHero(this.m_heroId));
        this.m_heroTemp = (HeroTemplate)HeroTemplate.manager[this.m_sanguoHero.sid];
        indexExpBook = 0;
        expBookCount = 1;
        initUI();
        updateUI();
        return;
    }
    private void initUI()
    {
        // The first book box stands for all four, so reopening the widget reuses the boxes built
        // on the first call instead of stacking new ones.
        if (expItemobj[0] == null)
        {
            for (int i = 0; i < expBooks.Length; i++)
            {
                expItemobj[i] = UnityEngine.Object.Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
                expItemobj[i].transform.parent = expItemNode[i].transform;
                expItemobj[i].transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                expItemobj[i].transform.localPosition = new Vector3(0, 0, 0);
                expItembox[i] = expItemobj[i].GetComponent<ItemBox>();
            }
        }
        if (heroItemObj == null)
        {
            heroItemObj = UnityEngine.Object.Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
            heroItemObj.transform.parent = heroItemNode.transform;
            heroItemObj.transform.localScale = new Vector3(1f, 1f, 1f);
            heroItemObj.transform.localPosition = new Vector3(0, 0, 0);
            heroItemBox = heroItemObj.GetComponent<ItemBox>();
        }
        // These lookups run on every initUI, before updateUI uses them, so updateUI must not be
        // called before initWidget.
        this.levelUpSprite = SanguoPlayer.getObjByName(this.gameObject, "levelUpSprite");
        this.jiantou1Sprite = SanguoPlayer.getObjByName(this.gameObject, "jiantou1Sprite");
        this.jiantou2Sprite = SanguoPlayer.getObjByName(this.gameObject, "jiantou2Sprite");
        this.RENRELIOExpFXSprite = SanguoPlayer.getObjByName(this.gameObject, "RENRELIOExpFXSprite");
        this.levelUpLabel = SanguoPlayer.getObjByName(this.gameObject, "levelUpLabel").GetComponent<UILabel>();
    }
    public void updateUI()
    {
        // Clearing the flag makes SetLevelUp restart the level-up animation the next time the
        // preview shows a gain.
        IslevelUp = false;
        this.levelUpLabel.gameObject.SetActive(false);
        this.levelUpSprite.SetActive(false);
        this.jiantou1Sprite.SetActive(false);
        this.jiantou2Sprite.SetActive(false);
        this.RENRELIOExpFXSprite.SetActive(false);

        updateUILeft();
        // Each box shows its book with a count of zero, and each box click goes to callItemBox.
        for (int i = 0; i < expBooks.Length; i++)
        {
            expBooks[i][1] = 0;
            SanguoExpMaterial material = new SanguoExpMaterial();
            material.sid = expBooks[i][0];
            material.num = 0;
            expItembox[i].setItem(material, -1);
            expItembox[i].callback1 = callItemBox;
        }
        // Only items of type 7 are counted; stacks that share a sid are added together, so several
        // stacks of one book give one total.
        foreach (KeyValuePair<long, SanguoItem> pair in SanguoPlayer.instance.itemList)
        {
            SanguoItem p = pair.Value;
            if (p.type != 7)
                continue;
            for (int i = 0; i < expBooks.Length; i++)
            {
                if (p.sid == expBooks[i][0])
                {
                    expBooks[i][1] += p.num;
                    break;
                }
            }
        }
        // setExpbookDesc must run after the counts are filled, because it chooses the starting
        // quantity from the selected count.
        setExpbookDesc();
    }
    public void updateUILeft()
    {
		string heroname = LocalizationLoader.getNS (int.Parse (this.m_heroTemp.name));
		this.nameLabel.text = SanguoPlayer.getNameQuaColor (heroname, m_sanguoHero.awakenCount / 10 + 1);
        heroItemBox.setItem(m_sanguoHero, -1);
        this.lvlLabel.text = "Lv." + this.m_sanguoHero.level;
        float exppercent = 0;
        int exp = m_sanguoHero.exp;
        // levelUpExpsInts is indexed by level minus one, so a level 1 hero reads entry 0.
        int levexp = ((PlayerTemplate)PlayerTemplate.manager[PlayerTemplate.sanguoHeroSid]).levelUpExpsInts[m_sanguoHero.level - 1];
        exppercent = (float)exp / (float)levexp;
        this.lvlSprite.fillAmount = exppercent;
        // The fraction is scaled by 10000, the same scale LevelUpD uses (percent times 100), so
        // both show the same label for the same fill.
        this.expLabel.text = SanguoPlayer.getAttrValueToString(exppercent * 10000, 0) + "%";
    }
    private void setExpbookDesc()
    {
        for (int i = 0; i < expBooks.Length; i++)
        {
            if (indexExpBook == i)
                this.hiItemSprite[i].SetActive(true);
            else
                this.hiItemSprite[i].SetActive(false);
        }
        // The preview is reset to the hero's stored level and experience before the quantity is
        // reset, so old previews never carry over.
        SanguoHero hero = SanguoPlayer.instance.getHero(m_heroId);
        m_sanguoHero.level = hero.level;
        m_sanguoHero.exp = hero.exp;
        ExpMaterialTemplate emt = ExpMaterialTemplate.getTemplate(expBooks[indexExpBook][0]);
        string materialName = LocalizationLoader.getNS(int.Parse(emt.name));
        this.expDescLabel.text = "[C69E6B]" + LocalizationLoader.getNS(40066) + "[-]  [94E134]" + expBooks[indexExpBook][1] + "[-]  [C69E6B]" + LocalizationLoader.getNS(40067) + "[-]";
        this.expNameLabel.text = SanguoPlayer.getNameQuaColor (materialName, emt.quality);
        // The quantity starts at 0, and then one book is added only if the player owns at least
        // one. For example, owning 5 shows 1, and owning 0 shows 0 with no gain.
        expBookCount = 0;
        int value = 0;
        if (expBooks[indexExpBook][1] > 0)
            value = 1;
        updateLvlChange(value);
    }
    private void updateLvlChange(int val)
    {
        if (setLvlChange(val) == false)
            return;
    }
    /// <summary>
    /// Simulates using (expBookCount + val) books on the stored hero and, if accepted, writes the
    /// result into the preview and adds val to the quantity. Only an increase is refused, and only
    /// when the preview has already reached the player's level. The labels, indicator and left
    /// panel refresh in either case.
    /// </summary>
    private bool setLvlChange(int val)
    {
        bool isOk = true;
        SanguoHero oldHero = SanguoPlayer.instance.getHero(m_heroId);
        int level = oldHero.level;
        int exp = oldHero.exp;
        if (val > 0 && m_sanguoHero.level >= SanguoPlayer.instance.level)
        {
            isOk = false;
        }
        else
        {
            isOk = true;
            PlayerTemplate pt = (PlayerTemplate)PlayerTemplate.manager[PlayerTemplate.sanguoHeroSid];
            int addExp = 0;
            ExpMaterialTemplate emt = ExpMaterialTemplate.getTemplate(expBooks[indexExpBook][0]);
            // The gain is always recomputed from the stored hero and the full quantity, not added
            // to the last preview, so a step down by one undoes a step up exactly.
            addExp = (expBookCount + val) * emt.value;
            // The loop stops only on the break statements, or when addExp reaches zero. Each pass
            // uses the current level's requirement. Example: level 5 with 100 of 500 exp and two
            // books worth 300 each give 600; 400 fills level 5, and the other 200 is applied at
            // level 6.
            for (int i = level; addExp > 0; i++)
            {
                int needExp = pt.levelUpExpsInts[level - 1];
                if (addExp > needExp - exp)
                {
                    addExp -= (needExp - exp);
                    exp = 0;
                    level++;
                    int heroLevel = SanguoPlayer.instance.level;//英雄等级不能超过君主等级
                    // When the player's level is reached, the hero stops there with 0 exp, and any
                    // leftover gain is dropped.
                    if (level >= heroLevel)
                    {
                        level = heroLevel;
                        exp = 0;
                        break;
                    }
                }
                else
                {
                    exp += addExp;
                    addExp = 0;
                    break;
                }
            }
        }
        if (isOk)
        {
            m_sanguoHero.level = level;
            m_sanguoHero.exp = exp;
            this.expBookCount += val;
        }
        // These refreshes run even when the step was refused, so the display always matches the
        // preview.
        SetLevelUp();
        setTishiLabel();
        setNumberLabel();
        updateUILeft();
        return isOk;
    }

    /// <summary>
    /// Fields for the level-up indicator and the bar animation. The upTiao pairs hold the level and
    /// exp before and after the request; LevelUpC moves the old pair toward the new pair.
    /// </summary>
    private bool IslevelUp;
    private int upTiaoOldLvl;
    private int upTiaoOldExp;
    private int upTiaoNewLvl;
    private int upTiaoNewExp;
    private bool dengjibianhua;
    private float levelUpMoveTime = 0.8f;
    private int bufferAnimMaxCoun = 4;
    private int bufferAnimCoun = 0;
    private void SetLevelUp()
    {
        SanguoHero oldHero = SanguoPlayer.instance.getHero(m_heroId);
        // The difference between the preview and the stored hero is the number of levels the
        // chosen books would give.
        int leveldiff= m_sanguoHero.level - oldHero.level;
        if (leveldiff > 0)
        {
            // The animation starts only on the change from no gain to a gain; later steps only
            // update the text, so the running loop is not restarted.
            if (IslevelUp == false)
            {
                IslevelUp = true;
                this.levelUpLabel.gameObject.SetActive(true);
                this.levelUpSprite.SetActive(true);
                this.jiantou1Sprite.SetActive(true);
                this.jiantou2Sprite.SetActive(true);
                LevelUpAnim();
            }
            this.levelUpLabel.text = "+" + leveldiff + LocalizationLoader.getNS(40677);
        }
        else
        {
            SetLevelUpExit();
        }
    }

    private void SetLevelUpExit()
    {
        IslevelUp = false;
        LeanTween.cancel(this.levelUpSprite);
        LeanTween.cancel(this.jiantou1Sprite);
        this.levelUpLabel.gameObject.SetActive(false);
        this.levelUpSprite.SetActive(false);
        this.jiantou1Sprite.SetActive(false);
        this.jiantou2Sprite.SetActive(false);
    }
    /// <summary>
    /// Resets the indicator sprites and starts four tweens of the same length. Each tween calls
    /// LevelUp when it finishes, so the loop restarts after all four finish.
    /// </summary>
    private void LevelUpAnim()
    {
        this.levelUpSprite.transform.localPosition = new Vector3(154f,28f,0f);
        this.levelUpSprite.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1f);
        this.jiantou1Sprite.transform.localScale = new Vector3(1f, 1f, 1f);
        this.jiantou1Sprite.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1f);
        bufferAnimCoun = 0;
        // Any tweens still running on these objects are cancelled first, so that finishes left
        // over from an earlier cycle do not add to the counter.
        LeanTween.cancel(this.levelUpSprite);
        LeanTween.cancel(this.jiantou1Sprite);
        LeanTween.moveLocal(this.levelUpSprite, new Vector3(154f, 46f, 0f), levelUpMoveTime).setOnComplete(LevelUp);
        LeanTween.value(this.levelUpSprite, LevelUpA, 1f, 0.3f, levelUpMoveTime).setOnComplete(LevelUp);
        LeanTween.scale(this.jiantou1Sprite, new Vector3(1.5f, 1.5f, 1f), levelUpMoveTime).setOnComplete(LevelUp);
        LeanTween.value(this.jiantou1Sprite, LevelUpB, 1, 0.1f, levelUpMoveTime).setOnComplete(LevelUp);
    }

    private void LevelUp()
    {
        bufferAnimCoun++;
        // The maximum of 4 matches the four tweens started in LevelUpAnim, so the animation
        // restarts only once every one has finished.
        if (bufferAnimCoun >= bufferAnimMaxCoun)
        {
            LevelUpAnim();
        }
    }
    private void LevelUpA(float a)
    {
        this.levelUpSprite.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, a);
    }
    private void LevelUpB(float a)
    {
        this.jiantou1Sprite.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, a);
    }
    private void LevelUpCFX()
    {
        LevelUpC();
    }
    private void LevelUpBFX(float a)
    {
        this.jiantou1Sprite.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, a);
    }
    /// <summary>
    /// Advances the bar animation by one step. If the old level is below the new level, the bar
    /// fills from the old exp to 100% and the old level goes up with 0 exp. Otherwise the bar moves
    /// from the old exp to the new exp. Each finished tween calls this again through LevelUpCFX,
    /// until both values match. Example: level 5 at 100/500 to level 6 at 200/700 gives 20→100,
    /// then 0→about 28.6, then it stops.
    /// </summary>
    private void LevelUpC()
    {
        this.RENRELIOExpFXSprite.SetActive(false);
        LeanTween.cancel(this.RENRELIOExpFXSprite);
        dengjibianhua = false;
        if (upTiaoOldLvl != upTiaoNewLvl)
        {
            int a = PlayerTemplate.getTemplate(PlayerTemplate.sanguoHeroSid).levelUpExpsInts[upTiaoOldLvl - 1];
            LevelUpTiao(100f * (float)upTiaoOldExp / (float)a, 100f);
            upTiaoOldExp = 0;
            upTiaoOldLvl++;
            dengjibianhua = true;
        }
        else if (upTiaoOldExp != upTiaoNewExp)
        {
            int a = PlayerTemplate.getTemplate(PlayerTemplate.sanguoHeroSid).levelUpExpsInts[upTiaoOldLvl - 1];
            LevelUpTiao(100f * (float)upTiaoOldExp / (float)a, 100f * (float)upTiaoNewExp / (float)a);
            upTiaoOldExp = upTiaoNewExp;
        }
    }
    private float sudu=0.5f;
    private void LevelUpTiao(float a, float b)
    {
        // The duration grows with the distance: a full bar takes sudu (0.5 s), so 20→100 takes 0.4
        // s. The tween belongs to jiantou1Sprite, so the LeanTween.cancel calls on that object
        // also stop it.
        LeanTween.value(this.jiantou1Sprite, LevelUpD, a, b, sudu * (b - a) / 100).setOnComplete(LevelUpCFX);
    }
    private void LevelUpD(float a)
    {
        // a is a percentage from 0 to 100.
        this.lvlSprite.fillAmount = a / 100f;
        this.expLabel.text = SanguoPlayer.getAttrValueToString(a * 100, 0) + "%";
    }
    private void setNumberLabel()
    {
        this.numberLabel.text = expBookCount.ToString();
    }
    private void setTishiLabel()
    {
        if (this.m_sanguoHero.level >= SanguoPlayer.instance.level)
            this.tishiLabel.gameObject.SetActive(true);
        else
            this.tishiLabel.gameObject.SetActive(false);
        this.tishiLabel.gameObject.SetActive(true);
        // The button depends on the stored hero and not the preview, so it stays enabled until the
        // real level reaches the player's level.
        SanguoHero oldhero = SanguoPlayer.instance.getHero(m_heroId);
        if (oldhero.level >= SanguoPlayer.instance.level)
        {
            this.uplvlButton.enabled = false;
            this.noUplvlSprite.gameObject.SetActive(true);
        }
        else
        {
            this.uplvlButton.enabled = true;
            this.noUplvlSprite.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Finds the clicked book's row by sid; choosing the book that is already selected does
    /// nothing, so the quantity is kept.
    /// </summary>
    public void callItemBox(ItemBox item)
    {
        int i = 0;
        for (; i < expBooks.Length; i++)
        {
            if (expBooks[i][0] == item.item.sid)
            {
                break;
            }
        }
        if (i != indexExpBook)
        {
            indexExpBook = i;
            setExpbookDesc();
        }
    }
    //返回
    public void OnBackClicked()
    {
        onExit(false);
        // The hint data is rebuilt only if a level-up set the update flag while the panel was
        // open.
        if (FunctionHintComn.getInstance.getIsUpdateData())
        {
            FunctionHintComn.getInstance.initBagData();
            HeroFunctionWidget.instance.updateHintUI();
        }
        if (m_backCall != null)
            m_backCall();
    }
    //升级
    public void OnUplvlClicked()
    {
        // Nothing is sent when the quantity is 0, for example when the player owns none of the
        // selected book.
        if (expBookCount > 0)
        {
            SetLevelUpExit();
            SanguoHero hero = SanguoPlayer.instance.getHero(m_heroId);
            // The stored hero still holds the old values and the preview holds the new ones;
            // LevelUpC animates between them after the reply.
            upTiaoOldExp = hero.exp;
            upTiaoOldLvl = hero.level;
            upTiaoNewExp = m_sanguoHero.exp;
            upTiaoNewLvl = m_sanguoHero.level;
            // The hero is saved before the request so that compareWith in returnHeroUplvl can show
            // the change in power.
            ForceComparator.setBeforeHero(hero);
            SanguoNetGetHeroBag snb = new SanguoNetGetHeroBag();
            snb.setHeroUplvl(m_heroId, expBooks[indexExpBook][0], expBookCount, returnHeroUplvl);
        }
    }
    public void returnHeroUplvl(NetMessageModel message)
    {
        byte cmdid = message.ReadByte();
        // updateUI runs before LevelUpC. It reads the refreshed inventory and hero, and the bar
        // animation then overwrites the fill that updateUILeft just set.
        updateUI();
        LevelUpC();
        SanguoPlayer.instance.forceExecuteHeroCallbackList();//执行回调
        List<KeyValuePair<CharacterDataModel.PropertyType, int>> list = ForceComparator.compareWith(SanguoPlayer.instance.getHero(m_heroId));
        UIDialogManager.getInstance().showEffectOfPowerChange(list);
        SanguoHome.instance.forceRefreshAllPowerLalbes();
        //红点提示
        FunctionHintComn.getInstance.setIsUpdateData();
        RENRELIOHeroBagPanel.instance.setUpdateHeroId(m_heroId);
    }

    //左右调节经验书使用数量
    public void OnLeftClicked()
    {
        // The quantity never goes below 1 from this button.
        if (this.expBookCount > 1)
            updateLvlChange(-1);
    }
    public void OnRightClicked()
    {
        // The quantity is limited to the owned count of the selected book; setLvlChange can still
        // refuse the step at the level cap.
        if (this.expBookCount < expBooks[indexExpBook][1])
            updateLvlChange(1);
    }
}

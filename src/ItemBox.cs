/*
 * Renders one SanguoItem as a grid cell and turns pointer input into tips and click callbacks.
 * setItem resets the cell's callbacks, layering, check mark and badges, then calls update().
 * update() hides every overlay and fills the icon, quality background, frame, name, level and
 * count according to item.type. Pressing starts a timer that Update advances; once it passes
 * longPressDuration, tips are shown and the next click is swallowed. Otherwise isClicked fires
 * callback1 and then callback2. Optional decorations such as setStars, setBagStage, setMaxShow and
 * setCheck should be applied after setItem, because setItem and update() clear them. The file also
 * holds an empty behaviour and two plain data holders.
 */
using UnityEngine;
using LitJson;

public class ItemBox : MonoBehaviour
{
	/// <summary>
	/// Called with the shown item and m_index on a click that was not swallowed. setItem nulls both
	/// callbacks, so callers must assign them after each setItem.
	/// </summary>
	public Callback<SanguoItem, int> callback2;
	public Callback<ItemBox> callback1;
	public GameObject maxObj;
	public UILabel nameLabel;
	public GameObject maxBg;
	public GameObject expDb;
	public UILabel expLabel;
	public UIWidget baseWidget;
	public UISprite itemQuaBg;
	public UISprite itemIcon;
	public UISprite suipianMengban;
	public UISprite selectFrame;
	public UISprite checkSprite;
	public UISprite kuangSprite;
	public UILabel levelLabel;
	public UILabel numberLabel;
	public UISprite gem1;
	public UISprite gem2;
	public UISprite gem3;
	public UISprite noSprite;
	public UISprite shangzhengSprite;
	public UILabel shangzhengLabel;
	public UISprite duizhangSprite;
	public UILabel duizhangLabel;
	public UISprite qiandaoSprite;
    public UISprite jiqirenSprite;
	public UISprite bossSprite;
	public UISprite attrSprite;
	public GameObject starNode;
	public GameObject starMengban;
    public UISprite[] StarSprites;
	public GameObject HeroKuang; // 武将头像框
	public GameObject ZhuangshiKuang; // 装饰头像框
	public GameObject VIPSprite;
	public UILabel VIPLabel;
    public UISprite itemBoxTishiSprite;
    public GameObject HelperTagSprite;

	/// <summary>
	/// Static, so one value is shared by every ItemBox. It is the number of seconds a press must be
	/// held before longPress runs.
	/// </summary>
	public static float longPressDuration = 0.2f;
	public bool showInfo1 = true;
	/// <summary>
	/// Set by setItem, where it defaults to -1, and handed back unchanged through callback2.
	/// </summary>
	public int m_index = 0;
	/// <summary>
	/// A null item renders as an empty slot with no icon or frame.
	/// </summary>
	public SanguoItem item = null;
	private bool isCheck = false;
	public bool isEquiped = false;
	/// <summary>
	/// m_name and m_qua are cached by update() for getName and getQua. A null item returns early
	/// and leaves the values from the previous item.
	/// </summary>
	private string m_name = string.Empty;
	private int m_qua = 0;
	public int depth = 1;
	/// <summary>
	/// Set by setMaxShow and cleared by setItem. When true, showSelect and setNoSprite use the
	/// taller layout (height +38, shifted down 19) that matches the enlarged collider.
	/// </summary>
	private bool isShowMax = false;
    /// <summary>
    /// Found by child name inside setItem. setItem calls setDepth before that lookup, so this label
    /// gets its depth only from a later setItem or setDepth(int) call.
    /// </summary>
    private UILabel DoubleHintLabel = null;
    /// <summary>
    /// When false, Update never advances the long-press timer, so neither tips nor click swallowing
    /// happen.
    /// </summary>
    public bool IsTipsOpen = true;

    /// <summary>
    /// Arms the long-press timer from zero and clears any leftover swallow flag, so every press
    /// starts fresh.
    /// </summary>
    public void onPress()
    {
        isLongPressing = true;
        longPressAcc = 0.0f;
        swallowClicked = false;
    }

    /// <summary>
    /// The timer is only reset when SanguoHome.instance exists; without it, Update can still reach
    /// longPress, which then does nothing.
    /// </summary>
    public void onRelease()
    {
        if (SanguoHome.instance != null)
        {
            SanguoHome.instance.hideTips();
            longPressAcc = 0.0f;
            isLongPressing = false;
        }
    }

    /// <summary>
    /// Converts the cell's world position into SanguoHome's local space so the tips panel is placed
    /// next to the cell. It sets swallowClicked so the click that follows the release does not also
    /// trigger the callbacks.
    /// </summary>
    private void longPress()
    {
        if (SanguoHome.instance != null && item != null)
        {
            Vector3 position = SanguoHome.instance.transform.InverseTransformPoint(gameObject.transform.position);

            if (item.type == 9)
            {
                // Type 9 entries are shop wrappers, so the item shown in the tips is looked up
                // again by sid.
                var eItem = SanguoPlayer.getSidOnSanguoItem(item.sid);
                SanguoHome.instance.showTipsForItem(eItem, position);
            }
            else
            {
                SanguoHome.instance.showTipsForItem(item, position);
            }
            swallowClicked = true;
        }
    }

    /// <summary>
    /// longPressAcc is the seconds accumulated since onPress. isLongPressing gates accumulation,
    /// and swallowClicked marks that tips were shown for this press.
    /// </summary>
    private float longPressAcc = 0.0f;
    private bool isLongPressing = false;
    private bool swallowClicked = false;

    /// <summary>
    /// Accumulates frame time while pressed. At 60 fps (about 0.0167 s per frame) with the 0.2 s
    /// default, longPress fires around the 12th frame. Clearing isLongPressing first makes it fire
    /// once per press.
    /// </summary>
    void Update()
    {
        if (IsTipsOpen)
        {
            if (isLongPressing)
            {
                longPressAcc += Time.deltaTime;
                if (longPressAcc >= longPressDuration)
                {
                    longPressAcc = 0.0f;
                    isLongPressing = false;
                    longPress();
                }
            }
        }
    }

    public void setTipsOpen(bool b)
    {
        this.IsTipsOpen = b;
    }

	/// <summary>
	/// Clears the timer so a quick tap can't later become a long press. A swallowed click resets
	/// the flag and returns, consuming exactly one click; otherwise callback1 runs before
	/// callback2.
	/// </summary>
	public void isClicked()
	{
        longPressAcc = 0.0f;
        isLongPressing = false;
        if (swallowClicked)
        {
            swallowClicked = false;
            return;
        }
        if (callback1 != null) callback1(this);
        if (callback2 != null) callback2(item, m_index);
	}

    /// <summary>
    /// Order matters. Callbacks are cleared and the stored depth is reapplied before the new item
    /// is assigned, and setCheck(false) with no callback hides the check mark without animating.
    /// update() runs last and draws everything for the new item.
    /// </summary>
    public void setItem(SanguoItem e, int index = -1)
    {
        isShowMax = false;
        callback2 = null;
        callback1 = null;
        setDepth();
        item = e;
		m_index = index;
        setCheck(false);

        // Requires a child named DoubleHintLabel with a UILabel; the label is then cleared.
        DoubleHintLabel = SanguoPlayer.getObjByName(gameObject, "DoubleHintLabel").GetComponent<UILabel>();
        setDoubleHintLabel(string.Empty);
		if (VIPSprite != null) {
			VIPSprite.SetActive(false);
		}
		if (ZhuangshiKuang != null) {
			ZhuangshiKuang.SetActive(false);
		}
        if (HelperTagSprite != null)
        {
            // The helper tag's sprite is refreshed but left hidden; callers show it themselves.
            HelperTagSprite.GetComponent<UISprite>().spriteName = SanguoPlayer.GetHelperSpriteName();
            HelperTagSprite.SetActive(false);
        }
        itemBoxTishiSprite.gameObject.SetActive(false);
        update();
    }

    /// <summary>
    /// Resizes the collider on this GameObject, not the one on baseWidget. The Vector2 converts to
    /// a Vector3 with z = 0.
    /// </summary>
    public void setBoxColliderSize(Vector2 var)
    {
        var box = gameObject.GetComponent<BoxCollider>();
        box.size = var;
    }

    /// <summary>
    /// Every overlay is first returned to its default state, then one branch fills in the content
    /// for item.type. A type with no branch keeps only that reset state plus the final
    /// setNoSprite(false).
    /// </summary>
    public void update()
    {
        // Looked up by name on each call, replacing any inspector assignment.
        duizhangLabel = SanguoPlayer.getObjByName(gameObject, "DuizhangLabel").GetComponent<UILabel>();
        duizhangLabel.text = LocalizationLoader.getNS(40647);
        if (expDb != null)
        {
            expDb.SetActive(false);
        }
        if (starMengban != null)
        {
            starMengban.SetActive(false);
        }


        gem1.gameObject.SetActive(false);
        gem2.gameObject.SetActive(false);
        gem3.gameObject.SetActive(false);

        itemIcon.color = new Color(1, 1, 1, 1);
        // Resets the size to 120x120 but leaves the center untouched, so after setMaxShow the
        // center stays at -19 until set again.
        setItemboxColliderSize(new Vector2(120, 120));
		setTouchEnabled(true);
        kuangSprite.gameObject.SetActive(true);
        bossSprite.gameObject.SetActive(false);
        isEquiped = false;
        setShadeSprite(false);
        suipianMengban.gameObject.SetActive(false);
        levelLabel.text = string.Empty;
        numberLabel.text = string.Empty;
        shangzhengSprite.gameObject.SetActive(false);
        duizhangSprite.gameObject.SetActive(false);
        qiandaoSprite.gameObject.SetActive(false);
        jiqirenSprite.gameObject.SetActive(false);
        selectFrame.gameObject.SetActive(false);
        attrSprite.gameObject.SetActive(false);
		if(HeroKuang!=null){
			HeroKuang.SetActive(false);
		}
        setLvlLabel(false);
        setNumberLabel(true);
        starNode.SetActive(false);
        maxObj.SetActive(false);
        itemIcon.gameObject.SetActive(true);
        itemQuaBg.gameObject.SetActive(true);
        // Empty slot: shows the plain slot background and returns before setNoSprite(false), so
        // the grey overlay keeps whatever state it had.
        if (item == null)
        {
            itemIcon.gameObject.SetActive(false);
            itemQuaBg.spriteName ="beibaogezi";
            kuangSprite.gameObject.SetActive(false);
            return;
        }
        else if (item.type == 99)
        {
            gameObject.name = "squad_hero_" + item.sid;
            HeroTemplate heroTemplate = HeroTemplate.getTemplate(item.sid);
            // A type-99 item must be a SanguoHero; otherwise the cast throws InvalidCastException.
            SanguoHero hero = (SanguoHero)item;
            // Template names are numeric keys parsed for LocalizationLoader.getNS. The name's
            // color index is awakenCount / 10 + 1, for example 25 → 3.
            nameLabel.text = SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(heroTemplate.name)), hero.awakenCount / 10 + 1);
            int qua = 0;
            // Same tiers of ten as the name color, but capped: awakenCount 63 gives a name color
            // index of 7 and a background quality of 6.
            if (hero.awakenCount < 10)
            {
                qua = 1;
            }
            else if (hero.awakenCount < 20)
            {
                qua = 2;
            }
            else if (hero.awakenCount < 30)
            {
                qua = 3;
            }
            else if (hero.awakenCount < 40)
            {
                qua = 4;
            }
            else if (hero.awakenCount < 50)
            {
                qua = 5;
            }
            else
            {
                qua = 6;
            }
			m_qua = qua;
			m_name = LocalizationLoader.getNS(int.Parse(heroTemplate.name));
            itemQuaBg.spriteName = SanguoPlayer.getQuaBgName(qua);
            itemIcon.atlas = AtlasManager.getInstance().avatarIcon;
            itemIcon.spriteName = heroTemplate.headSprite;
            kuangSprite.spriteName = "tubiaopingzhikuang1";
            // A level of 0 is still shown as Lv.0; only negative levels hide the label.
            if (hero.level >= 0)
            {
                setLvlLabel(true);
                levelLabel.text = "Lv." + hero.level;
            }
            else
            {
                setLvlLabel(false);
            }
        }
        else if (item.type == 3)
        {
			gameObject.name = "squad_equip_" + item.sid;
            EquipTemplate equipTemplate = EquipTemplate.getTemplate(item.sid);
            nameLabel.text = SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(equipTemplate.name)), equipTemplate.quality);
            itemQuaBg.spriteName = SanguoPlayer.getQuaBgName(equipTemplate.quality);
            kuangSprite.spriteName = SanguoPlayer.getQuaKuangName(equipTemplate.quality);
            itemIcon.atlas = AtlasManager.getInstance().equipIcon;
            itemIcon.spriteName = equipTemplate.sprite;
            SanguoEquip equip = (SanguoEquip)item;
            // The +N enhancement label appears only above level 0 and takes its font color from
            // the equipment quality.
            if (equip.level > 0)
            {
                setLvlLabel(true);
                levelLabel.text = "+" + equip.level;
                SanguoPlayer.getQuaFontColor(equipTemplate.quality, levelLabel);
            }
            else
            {
                setLvlLabel(false);
            }
            m_qua = equipTemplate.quality;
			m_name = LocalizationLoader.getNS(int.Parse(equipTemplate.name));
            // Gem slots 0–2 map to gem1–gem3. Null slots are skipped and any index beyond 2 is
            // ignored.
            for (int i = 0; i < equip.drillGems.Count; i++)
            {
                SanguoGem gem = (SanguoGem)equip.drillGems[i];
                 if (gem == null)
                     continue;
                GemTemplate gemTemplate = GemTemplate.getTemplate(gem.sid);
                if (i == 0)
                {
                    gem1.gameObject.SetActive(true);
                    gem1.spriteName = gemTemplate.sprite;
                }
                if (i == 1)
                {
                    gem2.gameObject.SetActive(true);
                    gem2.spriteName = gemTemplate.sprite;
                }
                if (i == 2)
                {
                    gem3.gameObject.SetActive(true);
                    gem3.spriteName = gemTemplate.sprite;
                }
            }
        }
        else if (item.type == 2)
        {
            GemTemplate gemTemplate = GemTemplate.getTemplate(item.sid);
            nameLabel.text = SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(gemTemplate.name)), gemTemplate.quality);
            itemQuaBg.spriteName = SanguoPlayer.getQuaBgName(gemTemplate.quality);
            kuangSprite.spriteName = SanguoPlayer.getQuaKuangName(gemTemplate.quality);
            itemIcon.atlas = AtlasManager.getInstance().gemIcon;
            itemIcon.spriteName = gemTemplate.sprite;
            SanguoGem sgem = (SanguoGem)item;
            m_qua = gemTemplate.quality;
			m_name = LocalizationLoader.getNS(int.Parse(gemTemplate.name));
            // Gem stacks show their count with an X prefix, unlike the plain counts of the other
            // types.
            if (sgem.num > 0)
            {
                numberLabel.text = "X" + sgem.num;
            }
        }
        else if (item.type == 4)
        {
            GiftTemplate gItem = GiftTemplate.getTemplate(item.sid);
            nameLabel.text = SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(gItem.name)), gItem.quality);
            itemQuaBg.spriteName = SanguoPlayer.getQuaBgName(gItem.quality);
            kuangSprite.spriteName = SanguoPlayer.getQuaKuangName(gItem.quality);
            itemIcon.atlas = AtlasManager.getInstance().itemIcon;
            itemIcon.spriteName = gItem.sprite;
            m_qua = gItem.quality;
			m_name = LocalizationLoader.getNS(int.Parse(gItem.name));
            // Counts are shown only when positive; the text stays empty from the reset otherwise.
            if (item.num > 0)
            {
                numberLabel.text = item.num.ToString();
            }
        }
        else if (item.type == 32)
        {
            // Skills show no frame, count or quality background, and the name is not
            // quality-colored. m_qua is therefore 0.
            kuangSprite.gameObject.SetActive(false);
			setNumberLabel(false);
            SkillTemplate sitem = SkillTemplate.getTemplate(item.sid);
            m_qua = 0;
			m_name = LocalizationLoader.getNS(int.Parse(sitem.name));
            nameLabel.text = LocalizationLoader.getNS(int.Parse(sitem.name));
            itemQuaBg.gameObject.SetActive(false);
            itemIcon.atlas = AtlasManager.getInstance().skillIcon;
            itemIcon.spriteName = sitem.pic;
        }
        else if (item.type == 1)
		{
            MaterialTemplate mItem = MaterialTemplate.getTemplate(item.sid);
            m_qua = mItem.quality;
			m_name = LocalizationLoader.getNS(int.Parse(mItem.name));
			nameLabel.text = SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(mItem.name)), mItem.quality);
            itemQuaBg.spriteName = SanguoPlayer.getQuaBgName(mItem.quality);
            kuangSprite.spriteName = SanguoPlayer.getQuaKuangName(mItem.quality);
            itemIcon.atlas = AtlasManager.getInstance().itemIcon;
            itemIcon.spriteName = mItem.sprite;
            if (item.num > 0)
            {
                numberLabel.text = item.num.ToString();
            }
        }
        else if (item.type == 7)
        {
            ExpMaterialTemplate t = ExpMaterialTemplate.getTemplate(item.sid);
            m_qua = t.quality;
			m_name = LocalizationLoader.getNS(int.Parse(t.name));
            nameLabel.text = SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(t.name)), t.quality);
            itemQuaBg.spriteName = SanguoPlayer.getQuaBgName(t.quality);
            kuangSprite.spriteName = SanguoPlayer.getQuaKuangName(t.quality);
            itemIcon.atlas = AtlasManager.getInstance().itemIcon;
            itemIcon.spriteName = t.sprite;
            if (item.num > 0)
            {
                numberLabel.text = item.num.ToString();
            }
        }
		else if (item.type == 5)
        {
            // Type 5 shows the fragment overlay and takes its icon from the item atlas.
            suipianMengban.gameObject.SetActive(true);
            PetFragmentTemplate pos = PetFragmentTemplate.getTemplate(item.sid);
            m_qua = pos.quality;
			m_name = LocalizationLoader.getNS(int.Parse(pos.name));
            nameLabel.text = SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(pos.name)), pos.quality);
            itemQuaBg.spriteName = SanguoPlayer.getQuaBgName(pos.quality);
            kuangSprite.spriteName = SanguoPlayer.getQuaKuangName(pos.quality);

            itemIcon.atlas = AtlasManager.getInstance().itemIcon;
            itemIcon.spriteName = pos.sprite;
            if (item.num > 0)
            {
                numberLabel.text = item.num.ToString();
            }
        }
		else if (item.type == 6)
        {
            // Type 6 also shows the fragment overlay but takes its icon from the equipment atlas.
            suipianMengban.gameObject.SetActive(true);
            EquipFragmentTemplate food = EquipFragmentTemplate.getTemplate(item.sid);
            m_qua = food.quality;
			m_name = LocalizationLoader.getNS(int.Parse(food.name));
            nameLabel.text = SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(food.name)), food.quality);
            itemQuaBg.spriteName = SanguoPlayer.getQuaBgName(food.quality);
            kuangSprite.spriteName = SanguoPlayer.getQuaKuangName(food.quality);

            itemIcon.atlas = AtlasManager.getInstance().equipIcon;
            itemIcon.spriteName = food.sprite;
            if (item.num > 0)
            {
                numberLabel.text = item.num.ToString();
            }
        }
		else if (item.type == 8)
		{
            // Type 8 items are ShopTemplate instances. Their name is already an int key, so it is
            // not parsed.
            ShopTemplate baseequ = (ShopTemplate)item;
			// ttype 4 uses the gem atlas. Any other ttype chooses the atlas from the base
			// template's type, and base types 5 and 6 add the fragment overlay.
			if(baseequ.ttype == 4)
			{
				itemIcon.atlas = AtlasManager.getInstance().gemIcon;
			}
			else 
			{
				BaseEquipTemplate baseEquipTem = SanguoPlayer.getSidOnBaseEquipTemplate(item.sid);
				itemIcon.atlas = SanguoPlayer.instance.getBaseEquipToAtlas(baseEquipTem.type);
				if(baseEquipTem.type == 6 || baseEquipTem.type == 5)
				{
					suipianMengban.gameObject.SetActive(true);
				}
			}
			m_qua = baseequ.pingzi;
			m_name = LocalizationLoader.getNS(baseequ.name);
			nameLabel.text=SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(baseequ.name),baseequ.pingzi);
			itemIcon.spriteName = baseequ.str;
			
			if (baseequ.num > 0)
			{
				numberLabel.text = baseequ.num.ToString();
			}
			else
			{
				numberLabel.text = string.Empty;
			}

			itemQuaBg.spriteName=SanguoPlayer.getQuaBgName(baseequ.pingzi);
            kuangSprite.spriteName = SanguoPlayer.getQuaKuangName(baseequ.pingzi);
		}
        else if (item.type == 9)
		{
            SanguoArenaShop arenaShopItem = (SanguoArenaShop)item;
            BaseEquipTemplate t = SanguoPlayer.getSidOnBaseEquipTemplate(arenaShopItem.sid);
            m_qua = t.quality;
			m_name = LocalizationLoader.getNS(int.Parse(t.name));
			nameLabel.text=SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(t.name)), t.quality);
            itemQuaBg.spriteName = SanguoPlayer.getQuaBgName(t.quality);
            kuangSprite.spriteName = SanguoPlayer.getQuaKuangName(t.quality);
            itemIcon.atlas = SanguoPlayer.getItemTypeOnAtlas(t.type);
            itemIcon.spriteName = t.sprite;
            if (t.type == 6 || t.type == 5 )
            {
                suipianMengban.gameObject.SetActive(true);
            }
            // The level text is set without a prefix, but levelLabel stays hidden from the reset
            // unless a caller calls setLvlLabel(true).
            if (arenaShopItem.level > 0)
            {
                levelLabel.text = arenaShopItem.level.ToString();
            }
            numberLabel.text = string.Empty;
        }
        else if (item.type == 199)
        {
            SanguoMonster monster = (SanguoMonster)item;
            MonsterTemplate t = MonsterTemplate.getTemplate(monster.sid);
            m_qua = t.quality;
            m_name = LocalizationLoader.getNS(int.Parse(t.name));
            nameLabel.text = SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(t.name)), t.quality);
            // The attribute icon is chosen here, but attrSprite stays hidden from the reset until
            // setAttrSprite(true) is called.
            attrSprite.spriteName = SanguoPlayer.getAttrIconName(t.kindtype);
            itemQuaBg.spriteName = SanguoPlayer.getQuaBgName(t.quality);
            kuangSprite.spriteName = SanguoPlayer.getQuaKuangName(t.quality);
            // The boss badge is shown only when monstertype equals 300.
            if (t.monstertype == 300)
            {
                this.bossSprite.gameObject.SetActive(true);
            }
            itemIcon.atlas = SanguoPlayer.getItemTypeOnAtlas(monster.type);
            itemIcon.spriteName = t.sprite;
            if (monster.num > 0)
            {
                numberLabel.text = monster.num.ToString();
            }
        }
        // Re-lays out the grey overlay for the current isShowMax and hides it.
        setNoSprite(false);

    }
	public string getName(){
		return m_name;
	}
	public int getQua(){
		return m_qua;
	}
	/// <summary>
	/// Only acts when expDb is assigned. item must be non-null because its id is read.
	/// </summary>
	public void setExpLabel()
	{
		if(expDb!=null)
		{
			expDb.SetActive(true);
			expLabel.text= "+" + SanguoPlayer.instance.getSPExp(item.id);
		}
	}
	
	//设置选中状态
    public void showSelect(bool show)
    {
        if (isShowMax)
        {
            selectFrame.width = 124;
            selectFrame.height =162;
            selectFrame.transform.localPosition = new Vector3(0, -19, 0);
        } else{
            selectFrame.width = 124;
            selectFrame.height =124;
            selectFrame.transform.localPosition = new Vector3(0, 0, 0);
        }
        selectFrame.gameObject.SetActive(show);
    }

    //设置物品是否置灰状态
    public void setNoSprite(bool b)
    {

        if (isShowMax)
        {
            noSprite.width = 120;
            noSprite.height =158;
            noSprite.transform.localPosition = new Vector3(0, -19, 0);
        }else{
            noSprite.width = 120;
            noSprite.height =120;
            noSprite.transform.localPosition = new Vector3(0, 0, 0);
        }
        noSprite.gameObject.SetActive(b);
    }

    /// <summary>
    /// Call after setItem, which clears isShowMax. The 120x158 collider centered at -19 extends the
    /// 120x120 box 38 px downward to cover maxObj.
    /// </summary>
    public void setMaxShow(){
        maxObj.SetActive(true);
        isShowMax = true;
        var box = baseWidget.GetComponent<BoxCollider>();
        box.size = new Vector3(120f,158f,0f);
        box.center = new Vector3(0f,-19f,0f);
    }

    public void setAttrSprite(bool b){
        attrSprite.gameObject.SetActive(b);
    }

    public void setNumberLabel(bool b)
    {
        numberLabel.gameObject.SetActive(b);
    }

    public void setHeiKuang(bool b)
    {
        kuangSprite.gameObject.SetActive(b);
    }

    public void setLvlLabel(bool b)
    {
        levelLabel.gameObject.SetActive(b);
    }

    /// <summary>
    /// Only ever shows the badge; it is hidden again by update(). item must be set.
    /// </summary>
    public void setJiqirenSprite()
    {
        if (SanguoPlayer.getHeroIsRobot(item.id))
        {
            jiqirenSprite.gameObject.SetActive(true);
        }
    }

	public void setHeroKuang(bool b)
	{
        if (HeroKuang != null)
        {
            HeroKuang.SetActive(b);
        }
	}

	public void setItemboxColliderSize(Vector2 size)
	{
		var box =baseWidget.GetComponent<BoxCollider>();
		if(box!=null)
		{
			box.size = new Vector3(size.x,size.y,0f);
		}
	}

    /// <summary>
    /// A positive id is treated as an owned SanguoHero and uses its star field; otherwise the
    /// template's star count is used.
    /// </summary>
    public void setStars()
    {
        int num = 0;
        if (item.id > 0)
        {
            SanguoHero hero = (SanguoHero)item;
            num = hero.star;
        }
        else
        {
            HeroTemplate t = HeroTemplate.getTemplate(item.sid);
            num = t.star;
        }
        // Each star is 17 px wide and five slots exist. Fewer stars shift the row right to center
        // it: with 3 stars, x = 17 × (5 − 3) / 2 = 17, and with 1 star, x = 34.
        int xx = 17;
        int max = 5;
        if (num < max)
        {
            starNode.transform.localPosition = new Vector3(xx * ((max - num) / 2.0f), -41, 0);
        }
        else
        {
            starNode.transform.localPosition = new Vector3(0, -41, 0);
        }
        for (int i = 0; i < max; i++)
        {
            if (i < num)
            {
                StarSprites[i].gameObject.SetActive(true);
                // The first num − 5 visible slots use xing001 and the rest xing002. For example, 7
                // stars gives slots 0 and 1 xing001 and slots 2–4 xing002; for 5 or fewer, every
                // slot uses xing002. StarSprites needs at least five entries.
                if (i + max < num)
                {
                    StarSprites[i].spriteName = "xing001";
                }
                else
                {
                    StarSprites[i].spriteName = "xing002";
                }
            }
            else
            {
                StarSprites[i].gameObject.SetActive(false);
            }
        }
        if (starMengban != null)
        {
            starMengban.SetActive(true);
        }
        starNode.SetActive(true);
    }

    /// <summary>
    /// Adds status badges after update() has hidden them. Owned heroes (id &gt; 0) get the
    /// formation badge and the captain badge; owned equipment gets the badge when it is worn by a
    /// hero.
    /// </summary>
    public void setBagStage()
    {
        if (item == null)
            return;
        if (item.type == 99 && item.id > 0)
        {
            if (SanguoPlayer.instance != null && SanguoPlayer.instance.getHeroOnFormatio(item.id))
            {
                shangzhengSprite.gameObject.SetActive(true);
                shangzhengLabel.text = LocalizationLoader.getNS(40687); 
            }
            if (item.id == SanguoPlayer.instance.duizhangId)
            {
                duizhangSprite.gameObject.SetActive(true);
            }
        }
        if (item.type == 3 && item.id > 0)
        {
            long heroId = SanguoPlayer.instance.getEquipOnHero(item.id);
            if (heroId > 0)
            {
                shangzhengSprite.gameObject.SetActive(true);
                shangzhengLabel.text = LocalizationLoader.getNS(40688);
            }
        }
        if (item.type == 6)
        {
            EquipFragmentTemplate et = EquipFragmentTemplate.getTemplate(item.sid);
            if (item.num >= et.fuseNum)
            {
                shangzhengSprite.gameObject.SetActive(false);
            }
            else
            {
                shangzhengSprite.gameObject.SetActive(false);
            }
        }
        if (item.type == 5)
        {
            PetFragmentTemplate pt = PetFragmentTemplate.getTemplate(item.sid);
            if (item.num >= pt.fuseNum)
            {
                shangzhengSprite.gameObject.SetActive(false);
            }
            else
            {
                shangzhengSprite.gameObject.SetActive(false);
            }
        }
    }

    public bool getCheck() { return isCheck; }

    /// <summary>
    /// Shared by setCheck and setQiandaoSprite; the later call overwrites the earlier callback.
    /// </summary>
    Callback m_animCallBack = null;

    /// <summary>
    /// Without a callback, the check mark is simply toggled. With one, it is shown at scale 15 and
    /// tweened to 0.8 over 0.4 s with easeInCubic, and checkAnimCall is scheduled at that same
    /// delay.
    /// </summary>
    public void setCheck(bool val, Callback animCallBack = null)
    {
        m_animCallBack = animCallBack;
        isCheck = val;
        if (animCallBack == null)
        {
            checkSprite.gameObject.SetActive(isCheck);
        }
        else
        {
            float time = 0.4f;
            checkSprite.gameObject.SetActive(isCheck);
            checkSprite.transform.localScale = new Vector3(15, 15, 15);
            LeanTween.scale(checkSprite.gameObject, new Vector3(0.8f, 0.8f, 0.8f), time)
                .setEase(LeanTweenType.easeInCubic);
            LeanTween.delayedCall(checkSprite.gameObject, time, checkAnimCall);
        }
    }

    /// <summary>
    /// The sprite is hidden first. Without a callback it is set to val; with one, val is not used
    /// and checkAnimCall runs on the next tween update with a zero delay.
    /// </summary>
    public void setQiandaoSprite(bool val, Callback animCallBack = null)
    {
        qiandaoSprite.gameObject.SetActive(false);
        m_animCallBack = animCallBack;
        if (animCallBack == null)
        {
            qiandaoSprite.gameObject.SetActive(val);
        }
        else
        {
            LeanTween.delayedCall(qiandaoSprite.gameObject, 0.0f, checkAnimCall);
        }
    }

    /// <summary>
    /// Three-step chain: scale 15 → 0.8 over 0.4 s, then 0.8 → 1 over 0.05 s, then the stored
    /// callback is invoked, about 0.45 s after the start.
    /// </summary>
    private void checkAnimCall()
    {
        float time = 0.4f;
        qiandaoSprite.gameObject.SetActive(true);
        qiandaoSprite.transform.localScale = new Vector3(15, 15, 15);
        LeanTween.scale(qiandaoSprite.gameObject, new Vector3(0.8f, 0.8f, 0.8f), time)
            .setEase(LeanTweenType.easeInCubic);
        LeanTween.delayedCall(qiandaoSprite.gameObject, time, checkAnimCall1);
    }
    private void checkAnimCall1()
    {
        LeanTween.scale(qiandaoSprite.gameObject, new Vector3(1f, 1f, 1f), 0.05f).setOnComplete(checkAnimCall2);
    }
    private void checkAnimCall2()
    {
        m_animCallBack();
    }

    /// <summary>
    /// Toggles the collider on baseWidget, which is the one resized by setItemboxColliderSize and
    /// setMaxShow.
    /// </summary>
    public void setTouchEnabled(bool ss){
        BoxCollider b = baseWidget.GetComponent<BoxCollider>();
		b.enabled = ss;
    }

    /// <summary>
    /// Requires a non-null item.
    /// </summary>
    public long getObjectId()
    {
        return item.id;
    }

    public GameObject getGameObject()
    {
        return this.gameObject;
    }

    public void setShadeSprite(bool isShade)
    {
        if (noSprite != null)
        {
            noSprite.gameObject.SetActive(isShade);
        }
    }

    /// <summary>
    /// Passes the item's id and the hint sprite's GameObject to the shared FunctionHintComn
    /// instance, which decides whether the hint is shown.
    /// </summary>
    public void setFunctionHint(RENRELIOBagPanel.RENRELIOBagOpenType openType, FunctionHintComn.FunctionHintType type)
    {
        FunctionHintComn.getInstance.setFunctionHint(openType, type, item.id, itemBoxTishiSprite.gameObject);
    }

    public void setDoubleHintLabel(string str)
    {
        if (DoubleHintLabel != null)
        {
            DoubleHintLabel.text = str;
        }
    }

    /// <summary>
    /// Stacks the parts at fixed offsets above depth. For example, depth 1 gives maxBg 0,
    /// background 1, icon 2, fragment overlay 3, name and frame 4, count and gems 14, level 15,
    /// grey overlay 20, selection and boss 26, check 27, hint 28 and double hint 29.
    /// </summary>
    private void setDepth()
    {
        baseWidget.depth = depth;
        itemQuaBg.depth = depth;
        itemIcon.depth = depth + 1;
        suipianMengban.depth = depth + 2;
        maxBg.GetComponent<UISprite>().depth = depth - 1;
        nameLabel.depth = depth + 3;

        kuangSprite.depth = depth + 3;
        shangzhengSprite.depth = depth + 5;
        duizhangSprite.depth = depth + 5;
        jiqirenSprite.depth = depth + 5;
        levelLabel.depth = depth + 14;
        numberLabel.depth = depth + 13;
        gem1.depth = depth + 13;
        gem2.depth = depth + 13;
        gem3.depth = depth + 13;

        noSprite.depth = depth + 19;
		if (VIPSprite != null) {
			VIPSprite.GetComponent<UISprite>().depth = depth + 20;
			VIPLabel.depth = depth + 21;
		}
		if (ZhuangshiKuang != null) {
			ZhuangshiKuang.GetComponent<UISprite>().depth = depth + 18;
		}
        if (HelperTagSprite != null)
        {
            HelperTagSprite.GetComponent<UISprite>().depth = depth + 20;
        }

        selectFrame.depth = depth + 25;
        checkSprite.depth = depth + 26;
        qiandaoSprite.depth = depth + 26;
        itemBoxTishiSprite.depth = depth + 27;
        bossSprite.depth = depth + 25;
        if (DoubleHintLabel != null)
        {
            DoubleHintLabel.depth = depth + 28;
        }
		if(HeroKuang!=null){
			HeroKuang.gameObject.GetComponent<UISprite>().depth=depth+18;
		}

		if (starMengban != null) 
			starMengban.GetComponent<UISprite>().depth = depth + 13;

        for (int i = 0; i < StarSprites.Length; i++)
        {
            // Stars take consecutive depths starting at depth + 14, so the five stars occupy depth
            // + 14 to depth + 18.
            StarSprites[i].depth = depth + 14 + i;
        }
    }

    /// <summary>
    /// Stores the base depth and reapplies it immediately; setItem reapplies the stored value again
    /// on every item change.
    /// </summary>
    public void setDepth(int dd)
    {
        depth = dd;
        setDepth();
    }
}

/// <summary>
/// Both Unity lifecycle methods are empty, so attaching this component has no behaviour.
/// </summary>
public class ItemBoxDelegate : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}

/// <summary>
/// Plain data holder; all three fields default to 0.
/// </summary>
public class LookBattleMemberData
{
    public int heroSid = 0;
    public int capSid = 0;
    public int level = 0;
}

/// <summary>
/// Plain data holder; the strings default to empty and the numbers to 0.
/// </summary>
public class LookBattleMemberComData
{
	public string butName=string.Empty;
	public string heroName=string.Empty;
	public int zhandouli = 0;
	public int level=0;
}

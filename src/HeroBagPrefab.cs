/*
 * Draws one hero entry in the hero bag. initWidget looks up the named child widgets, stores the
 * hero and click callback, and calls updateUI. An owned hero (id above zero) shows name, class
 * icon, awakening and stars. An unowned hero shows fragment progress toward the stoneNum its
 * template requires. Both layouts borrow a pooled item box from CacheManage, which stays with the
 * entry until cacheRecycle returns it. Clicks on the entry or the box pass the hero to the
 * callback, and setFunctionHint drives the red sprite for each function page.
 */
using UnityEngine;

public class HeroBagPrefab : MonoBehaviour
{
    GameObject OccSprite;
    GameObject RedSprite;
    GameObject obj1;
    GameObject obj2;
    GameObject StarShowPrefab;
    GameObject WakeNumber1Sprite;
    GameObject jinduSprite;
    UILabel NameLabel;
    UILabel WakeLabel;
    UILabel StarLabel;
    UILabel WakeNumberLabel;
    UILabel JinduLabel;
    UILabel WakeNumber1Label;
    UILabel WakeNumber2Label;

    /// <summary>
    /// The pooled item box. It is null until the first updateUI, reused on later updates, and
    /// handed back by cacheRecycle.
    /// </summary>
    CommonCacheData<ItemBox> cellObj;
    Callback<SanguoHero> m_call;

    /// <summary>
    /// The hero shown. An id of zero or less marks a hero the player does not own yet.
    /// </summary>
    public SanguoHero item;

    
    public void initWidget(SanguoHero e, Callback<SanguoHero> call)
    {
        // Runs before item is set, so the child lookups and captions are repeated on each
        // initWidget call.
        initUI();

        item = e;
        m_call = call;

        updateUI();
    }

    void initUI()
    {
        OccSprite = SanguoPlayer.getObjByName(this.gameObject, "OccSprite");
        RedSprite = SanguoPlayer.getObjByName(this.gameObject, "RedSprite");
        StarShowPrefab = SanguoPlayer.getObjByName(this.gameObject, "StarShowPrefab");
        obj1 = SanguoPlayer.getObjByName(this.gameObject, "obj1");
        obj2 = SanguoPlayer.getObjByName(this.gameObject, "obj2");
        jinduSprite = SanguoPlayer.getObjByName(this.gameObject, "jinduSprite");
        WakeNumber1Sprite = SanguoPlayer.getObjByName(this.gameObject, "WakeNumber1Sprite");

        NameLabel = SanguoPlayer.getObjByName(this.gameObject, "NameLabel").GetComponent<UILabel>();
        WakeLabel = SanguoPlayer.getObjByName(this.gameObject, "WakeLabel").GetComponent<UILabel>();
        StarLabel = SanguoPlayer.getObjByName(this.gameObject, "StarLabel").GetComponent<UILabel>();
        WakeNumberLabel = SanguoPlayer.getObjByName(this.gameObject, "WakeNumberLabel").GetComponent<UILabel>();
        JinduLabel = SanguoPlayer.getObjByName(this.gameObject, "JinduLabel").GetComponent<UILabel>();
        WakeNumber1Label = SanguoPlayer.getObjByName(this.gameObject, "WakeNumber1Label").GetComponent<UILabel>();
        WakeNumber2Label = SanguoPlayer.getObjByName(this.gameObject, "WakeNumber2Label").GetComponent<UILabel>();

        WakeLabel.text = LocalizationLoader.getNS(40041);
        StarLabel.text = LocalizationLoader.getNS(40042);
    }

    public void updateUI()
    {
        // Both layouts are hidden first, and only the matching one is enabled again.
        obj1.SetActive(false);
        obj2.SetActive(false);
        HeroTemplate hTemp = HeroTemplate.getTemplate(item.sid);
        if (item.id > 0)    //已有英雄
        {
            obj1.SetActive(true);
            int bingWakeCount = SanguoPlayer.getHeroBigWakeCount(item.awakenCount);
            // The small count is the last decimal digit of awakenCount, so 23 gives 3.
            int smallWakeCount = item.awakenCount % 10;

            if (bingWakeCount <= 0)
            {
                // The name colour uses the big awakening count plus one as its quality, so 0 big
                // awakenings gives quality 1.
                NameLabel.text = SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(hTemp.name)), bingWakeCount + 1);
            }
            else
            {
                NameLabel.text = SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(hTemp.name)), bingWakeCount + 1);
            }

            OccSprite.GetComponent<UISprite>().spriteName = SanguoPlayer.getOccIconName(hTemp.profession);


            // The two format slots are filled with spaces. The digits come from WakeNumber1Sprite
            // or WakeNumber1Label, and from WakeNumber2Label.
            WakeNumberLabel.text = string.Format(LocalizationLoader.getNS(40002), "   ", "   ");
            if (bingWakeCount > 0)
            {
                WakeNumber1Label.gameObject.SetActive(false);
                WakeNumber1Sprite.SetActive(true);
                WakeNumber1Sprite.GetComponent<UISprite>().spriteName = "juexingmeishuzi0" + bingWakeCount;
            }
            else
            {
                WakeNumber1Label.gameObject.SetActive(true);
                WakeNumber1Sprite.SetActive(false);
                WakeNumber1Label.text = "0";
            }

            WakeNumber2Label.text = smallWakeCount.ToString();

            // global:: is needed because the field named StarShowPrefab hides the type of the same
            // name inside this class.
            StarShowPrefab.GetComponent<StarShowPrefab>().initWidget(item.star, 5, global::StarShowPrefab.StarShowAlignType.SSAT_Right);

            // Fetched from the pool once and kept, so repeated updates move the same box back to x
            // -127.
            if (cellObj == null)
            {
                cellObj = CacheManage.getInstance.getItembox();
            }

            cellObj.gameObj.transform.parent = this.gameObject.transform;
            cellObj.gameObj.transform.localScale = new Vector3(1f, 1f, 1f);
            cellObj.gameObj.transform.localPosition = new Vector3(-127f, 0, 0);

            ItemBox itembox = cellObj.component;
            itembox.setItem(item, -1);
            itembox.callback1 = callItemBox;
            // The entry takes the box's name and the box is renamed XXX. The entry's name is
            // replaced again at the end of updateUI.
            this.gameObject.name = cellObj.gameObj.name;
            cellObj.gameObj.name = "XXX";
            itembox.showSelect(false);

            itembox.setBagStage();
        }
        else   //未拥有
        {
            obj2.SetActive(true);
           

            // When the owned fragment count reaches stoneNum, the label shows stoneNum over
            // stoneNum and the bar is full, so any extra fragments are not shown. In that case the
            // red sprite plays its hint animation if it has one.
            if (SanguoPlayer.instance.getItemSidInNumber(hTemp.stoneSid) >= hTemp.stoneNum)
            {
                JinduLabel.text = hTemp.stoneNum + "/" + hTemp.stoneNum;// 碎片数量/合成所需碎片  
                RedSprite.SetActive(true);
                FunctionHintAnim ann = RedSprite.GetComponent<FunctionHintAnim>();
                if (ann != null)
                {
                    ann.play();
                }
                jinduSprite.transform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                int hasNum = SanguoPlayer.instance.getItemSidInNumber(hTemp.stoneSid);
                JinduLabel.text = hasNum + "/" + hTemp.stoneNum;// 碎片数量/合成所需碎片
                RedSprite.SetActive(false);

                // Partial progress scales the bar on X, so 12 of 40 fragments gives 0.3.
                float per = (float)hasNum / (float)hTemp.stoneNum;
                jinduSprite.transform.localScale = new Vector3(per, 1, 1);
            }
            
            // Unowned heroes use quality 1 for the name colour.
            NameLabel.text = SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(hTemp.name)), 1);
            OccSprite.GetComponent<UISprite>().spriteName = SanguoPlayer.getOccIconName(hTemp.profession);


            if (cellObj == null)
            {
                cellObj = CacheManage.getInstance.getItembox();
            }

            cellObj.gameObj.transform.parent = this.gameObject.transform;
            cellObj.gameObj.transform.localScale = new Vector3(1f, 1f, 1f);
            cellObj.gameObj.transform.localPosition = new Vector3(-127f, 0, 0);

            ItemBox itembox = cellObj.component;
            itembox.setItem(item, -1);
            itembox.callback1 = callItemBox;
            this.gameObject.name = cellObj.gameObj.name;
            cellObj.gameObj.name = "XXX";
            itembox.showSelect(false);
            itembox.setLvlLabel(false);

            itembox.setBagStage();

            // Sets the icon to 111/255 on each colour channel at full alpha.
            itembox.itemIcon.color = new Color(111f/255, 111f / 255, 111f / 255, 1);
        }
        ///重命名为武将的名字以便寻找
        this.gameObject.name = "squad_hero_" + item.sid;
    }

    public void setFunctionHint(RENRELIOBagPanel.RENRELIOBagOpenType openType, RENRELIOHeroFuncPagType funcIndex)
    {
        // Each check is separate. The first compares against the enum's zero value and applies the
        // bag hint, and the next four map to the wake, star, level and skill hints. The attribute
        // page only hides the red sprite.
        if (funcIndex == 0)
        {
            FunctionHintComn.getInstance.setFunctionHint(openType,FunctionHintComn.FunctionHintType.FHT_Bag_Hero, item.id,RedSprite);
        }
        if (funcIndex == RENRELIOHeroFuncPagType.WQPHFPT_Wake)
        {
            FunctionHintComn.getInstance.setFunctionHint(openType,FunctionHintComn.FunctionHintType.FHT_HeroWake, item.id, RedSprite);
        }
        if (funcIndex == RENRELIOHeroFuncPagType.WQPHFPT_Upstar)
        {
            FunctionHintComn.getInstance.setFunctionHint(openType,FunctionHintComn.FunctionHintType.FHT_HeroStar, item.id, RedSprite);
        }
        if (funcIndex == RENRELIOHeroFuncPagType.WQPHFPT_Uplvl)
        {
            FunctionHintComn.getInstance.setFunctionHint(openType,FunctionHintComn.FunctionHintType.FHT_HeroLevel, item.id, RedSprite);
        }
        if (funcIndex == RENRELIOHeroFuncPagType.WQPHFPT_Upskill)
        {
            FunctionHintComn.getInstance.setFunctionHint(openType,FunctionHintComn.FunctionHintType.FHT_HeroSkill, item.id, RedSprite);
        }
        if (funcIndex == RENRELIOHeroFuncPagType.WQPHFPT_Attr)
        {
            RedSprite.SetActive(false);
        }
    }

    void callItemBox(ItemBox box)
    {
        // Item box clicks go through OnClicked, which ignores its argument and reports the stored
        // hero.
        OnClicked(new GameObject());
    }

    public void OnClicked(GameObject obj)
    {
        if (m_call != null)
        {
            m_call(item);
        }
    }

    public void cacheRecycle()
    {
        // Returns the box to the pool and clears the reference, so the next updateUI fetches a new
        // one.
        CacheManage.getInstance.cacheRecycleItembox(cellObj);
        cellObj = null;
    }
    
}

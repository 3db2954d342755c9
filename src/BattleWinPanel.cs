/*
 * Shows the post-battle victory panel and plays its result sequence as a chain of LeanTween
 * delayed calls. registerBeforeBattle must run before the battle results are applied, because it
 * snapshots the player's and each formation hero's level, experience ratio, experience and force.
 * initData, called after the battle, fills labels, hero cards and drop boxes and chooses which
 * buttons stay active for the battle type and stage, then starts playUIEnter. Each step after that
 * schedules the next: slide-in and stars, an optional star-condition screen that waits for
 * starConditionClicked, the player exp bar, hero cards and their exp bars, drop items, buttons,
 * and finally the finish callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleWinPanel : SanguoPanel
{
    public UnityEngine.GameObject hRoot;
    public UnityEngine.GameObject iRoot;

    /// <summary>
    /// Star widgets shown in playUIEnter when the matching afterStar flag is 1. They start at
    /// delays of 0.167, 0.367 and 0.567 seconds with x offsets of -100, 0 and 100.
    /// </summary>
    public BattleWinStar s1;
    public BattleWinStar s2;
    public BattleWinStar s3;

    public UILabel playerLevel;

    public BattleExpBar playerExpBar;

    public UILabel gold;
    public UILabel damage;
    public UILabel maxcombo;

    public UILabel retryLabel;
    public UILabel nextLabel;
    public UILabel backLabel;
    public UILabel getLabel;
    public UILabel heroLabel;

    public BattleWinHero[] teamMembers;
    public ItemBox[] dropItems;

    public GameObject leftNode;
    public GameObject rightNode;

    public UISprite bg;

    public GameObject retryButton;
    public GameObject nextButton;
    public GameObject backButton;

    public GameObject starRoot;
    public GameObject objMeishuzi;

    /// <summary>
    /// Pieces used instead of the stars when no afterStar flag is 1. playUIEnter shows seven of
    /// them for language type 2, five for type 3 and four for any other type, each laid out on an
    /// arc.
    /// </summary>
    public BattleWinStar msz1;
    public BattleWinStar msz2;
    public BattleWinStar msz3;
    public BattleWinStar msz4;
    public BattleWinStar msz5;
    public BattleWinStar msz6;
    public BattleWinStar msz7;

    /// <summary>
    /// Set to true only when registerBeforeBattle runs past its early return for BT_迷宫界面.
    /// </summary>
    private bool registed = false;
    /// <summary>
    /// Player values captured by registerBeforeBattle; playPlayerEXP animates the bar from these to
    /// the current values.
    /// </summary>
    private int playerBeforeLevel;
    private int playerBeforeExp;
    private float playerBeforeExpRatio;
    /// <summary>
    /// Per-hero snapshots keyed by hero id, filled by registerBeforeBattle. initData shows a hero
    /// card only when its id is present in beforeLevelDict, and reads the other three dictionaries
    /// with the same id, so all four need an entry for it.
    /// </summary>
    private Dictionary<long, int> beforeLevelDict = new Dictionary<long, int>();
    private Dictionary<long, float> beforeExpRatioDict = new Dictionary<long, float>();
    private Dictionary<long, int> beforeExpDict = new Dictionary<long, int>();
    private Dictionary<long, int> beforeForceDict = new Dictionary<long, int>();

    public UILabel damageLabel;
    public UILabel comboLabel;

    public GameObject starConditionRoot;
    public GameObject condition1;
    public GameObject conditionMark1;
    public GameObject conditionBG1;
    public UILabel conditionLabel1;
    public GameObject condition2;
    public GameObject conditionMark2;
    public GameObject conditionBG2;
    public UILabel conditionLabel2;
    public GameObject condition3;
    public GameObject conditionMark3;
    public GameObject conditionBG3;
    public UILabel conditionLabel3;
    public GameObject resultRoot;

    /// <summary>
    /// Level-up effect created anew by each initData call, which destroys the previous one first.
    /// playPlayerLevelup turns it off and on again to restart it.
    /// </summary>
    private GameObject playerLevelupFX;

    /// <summary>
    /// Star count passed to initData; forceNextStage and forceBackToHome only return true when it
    /// is 0.
    /// </summary>
    private int beforeStar;
    /// <summary>
    /// Per-condition flags where 1 means the condition was met. Whenever any entry is 1, indexes 0,
    /// 1 and 2 are read directly, so the list must then hold at least three entries.
    /// </summary>
    private List<int> afterStar;
    private Callback finishCallback;

    /// <summary>
    /// Nothing in this class resets this flag, so only the first click on a panel instance advances
    /// the sequence.
    /// </summary>
    private bool isStarConditionClicked = false;

    public BattleWinPanel()
    {
    }

    /// <summary>
    /// Entries are written per hero id, so every hero in the chosen formation gets fresh values.
    /// The exp labels are hidden and the player bar is set to the old ratio so the later animation
    /// starts from the pre-battle state.
    /// </summary>
    public void registerBeforeBattle()
    {
        if (Field.battleInfo.battleType == BattleInfo.BattleType.BT_迷宫界面) return;
        this.beforeLevelDict.Clear();
        this.beforeExpRatioDict.Clear();
        this.beforeExpDict.Clear();

        if (SanguoPlayer.instance != null)
        {
            this.playerBeforeLevel = SanguoPlayer.instance.level;
            this.playerBeforeExp = SanguoPlayer.instance.exp;
            this.playerBeforeExpRatio = SanguoPlayer.instance.getExpRatio();

            SanguoFormation f = null;
            // Arena battles read the fixed FT_竞技场 formation slot and other battles read
            // activeFormationIndex; initData picks the formation the same way, so both see the
            // same heroes.
            if (Field.battleInfo.battleType == BattleInfo.BattleType.BT_竞技场)
            {
                f = (SanguoFormation)SanguoPlayer.instance.formatioList[(int)SanguoFormation.FormationType.FT_竞技场];
            }
            else
            {
                f = (SanguoFormation)SanguoPlayer.instance.formatioList[Field.battleInfo.activeFormationIndex];
            }
            for (int i = 0; i < f.memList.Count; i++)
            {
                long heroID = f.memList[i];
                // Ids of 0 or below are empty formation slots and get no snapshot.
                if (heroID > 0)
                {
                    SanguoHero h = SanguoPlayer.instance.getHero(heroID);
                    this.beforeLevelDict[heroID] = h.level;
                    this.beforeExpRatioDict[heroID] = h.getExpRatio();
                    this.beforeExpDict[heroID] = h.exp;
                    this.beforeForceDict[heroID] = ForceRegister.getForceForHeroByID(h.id);
                }
            }

            for (int i = 0; i < this.teamMembers.Length; i++)
            {
                this.teamMembers[i].expBar.expLabel.gameObject.SetActive(false);
            }
            this.playerExpBar.expLabel.gameObject.SetActive(false);
            this.playerExpBar.expSprite.fillAmount = this.playerBeforeExpRatio;

        }
        this.registed = true;
    }

    /// <summary>
    /// Fills the panel from the battle result and starts the entry animation. lootFragmentSID and
    /// lootFragmentCount are used only when reward is null, and a lootFragmentSID below 0 means no
    /// fragment is shown.
    /// </summary>
    public void initData(Callback _callback, int _beforeStar, List<int> _afterStar, SanguoReward reward, int _damage, int _mc, int lootFragmentSID = -1,int lootFragmentCount = 0)
    {
        this.heroLabel.text = LocalizationLoader.getNS(21331);
        this.getLabel.text = LocalizationLoader.getNS(50042);
        this.retryLabel.text = LocalizationLoader.getNS(50020);
        this.nextLabel.text = LocalizationLoader.getNS(50038);
        this.backLabel.text = LocalizationLoader.getNS(50021);

        this.damageLabel.text = LocalizationLoader.getNS(50023);
        this.comboLabel.text = LocalizationLoader.getNS(50024);

        // Destroying the old effect keeps repeated initData calls from stacking several effects on
        // the panel.
        if (playerLevelupFX != null)
        {
            GameObject.Destroy(playerLevelupFX);
            playerLevelupFX = null;
        }

        playerLevelupFX = SanguoPlayer.getAreaFXName("主角升级特效", this.gameObject, new Vector3(1, 1, 1), new Vector3(0, 0, -122));
        playerLevelupFX.SetActive(false);

        this.finishCallback = _callback;
        this.beforeStar = _beforeStar;
        this.afterStar = _afterStar;

        // Every card and drop box starts hidden; the loops below activate only the slots they
        // fill, and later animation steps act only on active ones.
        for (int i = 0; i < this.teamMembers.Length; i++)
        {
            this.teamMembers[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < this.dropItems.Length; i++)
        {
            this.dropItems[i].gameObject.SetActive(false);
        }
        if (SanguoPlayer.instance != null)
        {
            SanguoPlayer.instance.DelayUpdatePlayerExp();
            // j compacts the cards so shown heroes fill from index 0. Example: memList [0, 7, 0,
            // 9] puts hero 7 on card 0 and hero 9 on card 1, leaving the other cards hidden.
            int j = 0;
            SanguoFormation f = null;
            if (Field.battleInfo.battleType == BattleInfo.BattleType.BT_竞技场)
            {
                f = (SanguoFormation)SanguoPlayer.instance.formatioList[(int)SanguoFormation.FormationType.FT_竞技场];
            }
            else
            {
                f = (SanguoFormation)SanguoPlayer.instance.formatioList[Field.battleInfo.activeFormationIndex];
            }
            
            for (int i = 0; i < f.memList.Count; i++)
            {
                long heroID = f.memList[i];
                if (heroID > 0)
                {
                    SanguoHero h = SanguoPlayer.instance.getHero(heroID);
                    // Heroes missing from the snapshot are skipped, because their card needs the
                    // before-battle values from the dictionaries.
                    if (!this.beforeLevelDict.ContainsKey(h.id)) continue;
                    if (h != null)
                    {
                        // Heroes beyond the number of cards are not shown.
                        if (j >= this.teamMembers.Length) continue;
                        this.teamMembers[j].gameObject.SetActive(true);
                        if (SanguoPlayer.instance != null)
                        {
                            this.teamMembers[j].setHero(h, this.beforeLevelDict[h.id], this.beforeExpRatioDict[h.id], this.beforeExpDict[h.id], this.beforeForceDict[h.id]);
                        }
                        else
                        {
                            this.teamMembers[j].setHero(h, 0, 0.5f, 5, 50);
                        }
                        j++;
                    }
                }
            }
        }


        if (SanguoPlayer.instance != null)
        {
            this.playerLevel.text = SanguoPlayer.instance.level.ToString();
        }
        else
        {
            // Placeholder level shown when no player instance exists.
            this.playerLevel.text = "99";
        }

        this.damage.text = _damage.ToString();
        this.maxcombo.text = _mc.ToString();
        if (reward != null)
        {
            Debug.Log(reward.ToString());
            this.gold.text = "+" + reward.gold.ToString();
            int s = 0;
            if (reward.itemSIDs != null)
            {
                Debug.Log(reward.itemSIDs.Length);
                // itemSIDs is a flat list of pairs, an item SID at each even index and its count
                // at the next odd index. Example: {3001, 2, 3005, 1} fills two boxes, 3001 with
                // count 2 and 3005 with count 1; an odd trailing element is dropped by the integer
                // division.
                for (int i = 0; i < reward.itemSIDs.Length / 2; i++)
                {
                    this.dropItems[s].gameObject.SetActive(true);
                    ItemBox item = this.dropItems[s].GetComponent<ItemBox>();
                    SanguoItem si = SanguoPlayer.getSidOnSanguoItem(reward.itemSIDs[i * 2]);
                    si.num = reward.itemSIDs[i * 2 + 1];
                    this.dropItems[s].setItem(si);
                    this.dropItems[s].maxObj.SetActive(true);
                    this.dropItems[s].maxBg.gameObject.SetActive(false);
                    this.dropItems[s].nameLabel.gameObject.SetActive(true);
                    s++;
                }
            }
            // Hero rewards continue in the same drop boxes after the items because s keeps
            // counting. Each is a new SanguoHero with only sid set and star and awakenCount at 0,
            // built just to display the reward.
            if (reward.heroSIDs != null)
            {
                for (int i = 0; i < reward.heroSIDs.Length; i++)
                {
                    SanguoHero h = new SanguoHero();
                    h.awakenCount = 0;
                    h.star = 0;
                    h.sid = reward.heroSIDs[i];
                    this.dropItems[s].gameObject.SetActive(true);
                    this.dropItems[s].setItem(h);
                    s++;
                }

            }
        }
        else
        {
            // Without a reward, gold shows +0 and at most one fragment box, in slot 0, is shown.
            this.gold.text = "+0";
            if (lootFragmentSID >= 0)
            {
                this.dropItems[0].gameObject.SetActive(true);
                ItemBox item = this.dropItems[0].GetComponent<ItemBox>();
                SanguoItem si = SanguoPlayer.getSidOnSanguoItem(lootFragmentSID);
                si.num = lootFragmentCount;
                this.dropItems[0].setItem(si);
            }
            else
            {
                for (int i = 0; i < this.dropItems.Length; i++)
                {
                    this.dropItems[i].gameObject.SetActive(false);

                }
            }
            
        }

        // Both buttons start with the anjian2 sprite; the stage checks below may change the next
        // button or deactivate buttons.
        this.nextButton.GetComponent<UISprite>().spriteName = "anjian2";
        this.retryButton.GetComponent<UISprite>().spriteName = "anjian2";
        this.retryButton.transform.localScale = new Vector3(0, 0, 0);

        // For BT_推图 with pveStageType 1 or 2: a forced return keeps only back, a forced next stage
        // keeps only next, and otherwise, if the next stage is not open, next stays visible with
        // sprite anjian3. Types 3 and 4 keep only back, and any other type keeps back and retry.
        if (Field.battleInfo.battleType == BattleInfo.BattleType.BT_推图)
        {
            if (Field.battleInfo.pveStageType == 1 || Field.battleInfo.pveStageType == 2)
            {
                this.nextButton.GetComponent<UISprite>().spriteName = "anjian2";
                this.retryButton.GetComponent<UISprite>().spriteName = "anjian2";
                if (forceBackToHome())
                {
                    this.nextButton.SetActive(false);
                    this.retryButton.SetActive(false);
                }
                else if (forceNextStage())
                {
                    this.backButton.SetActive(false);
                    this.retryButton.SetActive(false);

                }

                else if (!SanguoPlayer.instance.isStageOpened(SanguoPlayer.instance.getNextStageSID(Field.battleInfo.stageSID)))
                {
                    this.nextButton.GetComponent<UISprite>().spriteName = "anjian3";
                    var trigger = this.nextButton.GetComponent<UIEventTrigger>();
                    // Clearing the handlers before adding showPopupMustFinishMission on
                    // Field.instance.uiRoot means a click only shows that popup and no longer runs
                    // the button's earlier handlers.
                    trigger.onClick.Clear();
                    var eventDelegate = new EventDelegate();
                    eventDelegate.Set(Field.instance.uiRoot, "showPopupMustFinishMission");
                    trigger.onClick.Add(eventDelegate);
                }
            }
            else if(Field.battleInfo.pveStageType == 3 || Field.battleInfo.pveStageType == 4)
            {
                this.nextButton.SetActive(false);
                this.retryButton.SetActive(false);
            }
            else
            {
                this.nextButton.SetActive(false);
            }
        }
        else if (Field.battleInfo.battleType == BattleInfo.BattleType.BT_竞技场
            || Field.battleInfo.battleType == BattleInfo.BattleType.BT_夺宝
            || Field.battleInfo.battleType == BattleInfo.BattleType.BT_神秘入侵
            || Field.battleInfo.battleType == BattleInfo.BattleType.BT_试炼
            || Field.battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS
            || Field.battleInfo.battleType == BattleInfo.BattleType.BT_公会战
            || Field.battleInfo.battleType == BattleInfo.BattleType.BT_大乱斗
            || Field.battleInfo.battleType == BattleInfo.BattleType.BT_迷宫战斗
            )
        {
            // These battle types keep only the back button.
            this.nextButton.SetActive(false);
            this.retryButton.SetActive(false);
        }
        else
        {
            // Any other battle type keeps retry and back.
            this.nextButton.SetActive(false);
        }
        // All three buttons start at zero scale so functionBtnsEnter can pop them in; deactivated
        // buttons stay hidden throughout.
        this.nextButton.transform.localScale = new Vector3(0, 0, 0);
        this.backButton.transform.localScale = new Vector3(0, 0, 0);
        this.retryButton.transform.localScale = new Vector3(0, 0, 0);

        // The condition rows stay hidden until playStarCondition activates them.
        this.starConditionRoot.SetActive(false);

        // playUIEnter reads afterStar and the active flags set above, so it must run after the
        // cards and drops are filled. resultRoot is hidden after it returns, so it stays hidden
        // even where playUIEnter activated it, until playPlayerEXP shows it.
        this.playUIEnter();
        this.resultRoot.SetActive(false);
    }

    /// <summary>
    /// True only for stageSID 102 with beforeStar 0. It hides back and retry in initData and puts
    /// the guide effect on the next button in runFinishCallback.
    /// </summary>
    private bool forceNextStage()
    {
        bool firstOpen = Field.battleInfo.stageSID == 102;
        if(firstOpen && beforeStar == 0)
            return true;
        return false;
    }

    /// <summary>
    /// True only for the stage SIDs listed here with beforeStar 0. It hides next and retry in
    /// initData and puts the guide effect on the back button in runFinishCallback.
    /// </summary>
    private bool forceBackToHome()
    {
        bool firstOpen = (Field.battleInfo.stageSID == 103 || Field.battleInfo.stageSID == 104 || Field.battleInfo.stageSID == 105 || Field.battleInfo.stageSID == 201
            || Field.battleInfo.stageSID == 202 || Field.battleInfo.stageSID == 204 || Field.battleInfo.stageSID == 206 || Field.battleInfo.stageSID == 302
            || Field.battleInfo.stageSID == 304 || Field.battleInfo.stageSID == 402
            || Field.battleInfo.stageSID == 208
            || Field.battleInfo.stageSID == 310 || Field.battleInfo.stageSID == 403 || Field.battleInfo.stageSID == 406
            || Field.battleInfo.stageSID == 410
            || Field.battleInfo.stageSID == 503 || Field.battleInfo.stageSID == 506 || Field.battleInfo.stageSID == 510
            || Field.battleInfo.stageSID == 603 || Field.battleInfo.stageSID == 606 || Field.battleInfo.stageSID == 610
            || Field.battleInfo.stageSID == 703 || Field.battleInfo.stageSID == 706 || Field.battleInfo.stageSID == 710
            || Field.battleInfo.stageSID == 803 || Field.battleInfo.stageSID == 806 || Field.battleInfo.stageSID == 810
            || Field.battleInfo.stageSID == 903 || Field.battleInfo.stageSID == 906 || Field.battleInfo.stageSID == 910
            || Field.battleInfo.stageSID == 1003 || Field.battleInfo.stageSID == 1006 || Field.battleInfo.stageSID == 1010
            || Field.battleInfo.stageSID == 3011);
        if (firstOpen && beforeStar == 0)
            return true;
        return false;
    }


    /// <summary>
    /// Each piece is first moved off its resting place and then tweened back, so the layout
    /// positions are where the pieces end up. The background slides 1500 units in from the left
    /// over 0.167 seconds, and the left and right nodes come 310 units in from their sides over
    /// 0.333 seconds after it.
    /// </summary>
    private void playUIEnter()
    {
        //bg
        bg.transform.localPosition = bg.transform.localPosition - new Vector3(1500, 0, 0);
        LeanTween.moveLocal(bg.gameObject, bg.transform.localPosition + new Vector3(1500, 0, 0), 0.167f);

        //lr
        leftNode.transform.localPosition = leftNode.transform.localPosition - new Vector3(310, 0, 0);
        LeanTween.moveLocal(leftNode.gameObject, leftNode.transform.localPosition + new Vector3(310, 0, 0), 0.333f).setDelay(0.167f);

        rightNode.transform.localPosition = rightNode.transform.localPosition + new Vector3(310, 0, 0);
        LeanTween.moveLocal(rightNode.gameObject, rightNode.transform.localPosition - new Vector3(310, 0, 0), 0.333f).setDelay(0.167f);


        //3 stars
        float starsDelay = 0.167f;
        bool hasMiracle = false;
        float miracleDelay = starsDelay;
        // An empty list leaves hasMiracle false and takes the no-star path.
        for (int i = 0; i < this.afterStar.Count; i++)
        {
            if (this.afterStar[i] == 1)
            {
                hasMiracle = true;
                break;
            }
        }
        if (!hasMiracle)
        {
            this.starRoot.SetActive(false);
            this.objMeishuzi.SetActive(true);

            // Later pieces of the arc start 0.1 seconds apart for language types 2 and 3, and 0.2
            // seconds apart for the four-piece layout.
            if (SanguoPlayer.getPlayerLanguageType == 2)
            {
                this.msz1.gameObject.SetActive(true);
                this.msz2.gameObject.SetActive(true);
                this.msz3.gameObject.SetActive(true);
                this.msz4.gameObject.SetActive(true);
                this.msz5.gameObject.SetActive(true);
                this.msz6.gameObject.SetActive(true);
                this.msz7.gameObject.SetActive(true);

                this.msz1.gameObject.transform.localPosition = new Vector3(-270, -35, 0);
                this.msz1.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 30));
                this.msz2.gameObject.transform.localPosition = new Vector3(-186, 3, 0);
                this.msz2.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 20));
                this.msz3.gameObject.transform.localPosition = new Vector3(-90, 30, 0);
                this.msz3.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 10));
                this.msz4.gameObject.transform.localPosition = new Vector3(0, 38, 0);
                this.msz4.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                this.msz5.gameObject.transform.localPosition = new Vector3(90, 30, 0);
                this.msz5.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -10));
                this.msz6.gameObject.transform.localPosition = new Vector3(186, 3, 0);
                this.msz6.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -20));
                this.msz7.gameObject.transform.localPosition = new Vector3(270, -35, 0);
                this.msz7.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -30));

                msz1.playMszAnim(0);
                msz2.playMszAnim(0.1f);
                msz3.playMszAnim(0.2f);
                msz4.playMszAnim(0.3f);
                msz5.playMszAnim(0.4f);
                msz6.playMszAnim(0.5f);
                msz7.playMszAnim(0.6f);

            }
            else if (SanguoPlayer.getPlayerLanguageType == 3)
            {
                this.msz1.gameObject.SetActive(true);
                this.msz2.gameObject.SetActive(true);
                this.msz3.gameObject.SetActive(true);
                this.msz4.gameObject.SetActive(true);
                this.msz5.gameObject.SetActive(true);
                this.msz6.gameObject.SetActive(false);
                this.msz7.gameObject.SetActive(false);

                this.msz1.gameObject.transform.localPosition = new Vector3(-186, 3, 0);
                this.msz1.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 20));
                this.msz2.gameObject.transform.localPosition = new Vector3(-90, 30, 0);
                this.msz2.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 10));
                this.msz3.gameObject.transform.localPosition = new Vector3(0, 38, 0);
                this.msz3.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                this.msz4.gameObject.transform.localPosition = new Vector3(90, 30, 0);
                this.msz4.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -10));
                this.msz5.gameObject.transform.localPosition = new Vector3(186, 3, 0);
                this.msz5.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -20));

                msz1.playMszAnim(0);
                msz2.playMszAnim(0.1f);
                msz3.playMszAnim(0.2f);
                msz4.playMszAnim(0.3f);
                msz5.playMszAnim(0.4f);

            }
            else
            {
                this.msz1.gameObject.SetActive(true);
                this.msz2.gameObject.SetActive(true);
                this.msz3.gameObject.SetActive(true);
                this.msz4.gameObject.SetActive(true);
                this.msz5.gameObject.SetActive(false);
                this.msz6.gameObject.SetActive(false);
                this.msz7.gameObject.SetActive(false);

                this.msz1.gameObject.transform.localPosition = new Vector3(-155f, 12, 0);
                this.msz1.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 17));
                this.msz2.gameObject.transform.localPosition = new Vector3(-50f, 32, 0);
                this.msz2.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 6));
                this.msz3.gameObject.transform.localPosition = new Vector3(50f, 32, 0);
                this.msz3.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -6));
                this.msz4.gameObject.transform.localPosition = new Vector3(155f, 12, 0);
                this.msz4.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -15));

                msz1.playMszAnim(0);
                msz2.playMszAnim(0.2f);
                msz3.playMszAnim(0.4f);
                msz4.playMszAnim(0.6f);
            }


        }
        else
        {
            this.starRoot.SetActive(true);
            this.objMeishuzi.SetActive(false);

            if (this.afterStar[0] == 1)
            {
                this.s1.gameObject.SetActive(true);
                this.s1.playAnim(0.167f, -100);
            }
            else
            {
                this.s1.gameObject.SetActive(false);
            }

            if (this.afterStar[1] == 1)
            {
                this.s2.gameObject.SetActive(true);
                this.s2.playAnim(0.367f, 0);
            }
            else
            {
                this.s2.gameObject.SetActive(false);
            }

            if (this.afterStar[2] == 1)
            {
                this.s3.gameObject.SetActive(true);
                this.s3.playAnim(0.567f, 100);
            }
            else
            {
                this.s3.gameObject.SetActive(false);
            }

        }

        //heroes
        for (int i = 0; i < this.teamMembers.Length; i++)
        {
            // Visible cards are shifted 940 units left here; playHeroesEnter slides them the same
            // 940 units back.
            if (this.teamMembers[i].gameObject.active)
            {
                this.teamMembers[i].transform.localPosition = this.teamMembers[i].transform.localPosition - new Vector3(940, 0, 0);
            }
        }

        //get
        this.getLabel.transform.localPosition = this.getLabel.transform.localPosition - new Vector3(0, 300, 0);

        //droplist

        for (int i = 0; i < this.dropItems.Length; i++)
        {
            if (this.dropItems[i].gameObject.active)
            {
                // Drop boxes start at zero scale and are popped in by playDropItemsEnter.
                this.dropItems[i].transform.localScale = new Vector3(0, 0, 0);
            }
        }

        // Both paths wait 1.067 seconds for the slide-in. With no star the sequence goes straight
        // to the player exp bar; otherwise the condition screen comes first.
        if (!hasMiracle)
        {
            resultRoot.SetActive(true);
            LeanTween.delayedCall(base.gameObject, 1.067f, playPlayerEXP);
        }
        else
        {
            LeanTween.delayedCall(base.gameObject, 1.067f, playStarCondition);
        }
    }



    /// <summary>
    /// Labels come from the stage template's first three starConditionSids. The rows slide from x
    /// 1000 to -160 at 0.25-second steps and their backgrounds grow from zero at 0.5, 0.75 and 1.0
    /// seconds. Nothing is scheduled at the end, so the sequence waits here until
    /// starConditionClicked runs.
    /// </summary>
    private void playStarCondition()
    {
        resultRoot.SetActive(false);
        this.starConditionRoot.SetActive(true);
        StageTemplate st = (StageTemplate)StageTemplate.manager[Field.battleInfo.stageSID];
        this.conditionLabel1.text = LocalizationLoader.getNS(st.starConditionSids[0]);
        this.conditionLabel2.text = LocalizationLoader.getNS(st.starConditionSids[1]);
        this.conditionLabel3.text = LocalizationLoader.getNS(st.starConditionSids[2]);

        condition1.transform.localPosition = new Vector3(1000, -170, 0);
        condition2.transform.localPosition = new Vector3(1000, -240, 0);
        condition3.transform.localPosition = new Vector3(1000, -310, 0);
        if (this.afterStar[0] == 1)
        {
            conditionMark1.SetActive(true);
        }
        else
        {
            conditionMark1.SetActive(false);
        }
        if (this.afterStar[1] == 1)
        {
            conditionMark2.SetActive(true);
        }
        else
        {
            conditionMark2.SetActive(false);
        }
        if (this.afterStar[2] == 1)
        {
            conditionMark3.SetActive(true);
        }
        else
        {
            conditionMark3.SetActive(false);
        }
        LeanTween.moveLocal(condition1, new Vector3(-160, -170, 0), 0.5f);
        LeanTween.moveLocal(condition2, new Vector3(-160, -240, 0), 0.5f).setDelay(0.25f);
        LeanTween.moveLocal(condition3, new Vector3(-160, -310, 0), 0.5f).setDelay(0.5f);
        conditionBG1.transform.localScale = Vector3.zero;
        conditionBG2.transform.localScale = Vector3.zero;
        conditionBG3.transform.localScale = Vector3.zero;
        LeanTween.scale(conditionBG1,new Vector3(1,1,1),0.2f).setDelay(0.5f);
        LeanTween.scale(conditionBG2, new Vector3(1, 1, 1), 0.2f).setDelay(0.75f);
        LeanTween.scale(conditionBG3, new Vector3(1, 1, 1), 0.2f).setDelay(1f);


    }

    /// <summary>
    /// Rows are first snapped to their resting place and the background tweens cancelled and set to
    /// full scale, so a click during the entry animation still starts from the finished layout. The
    /// rows then slide out to x -1000, and the player exp step runs one second later.
    /// </summary>
    public void starConditionClicked()
    {
        if (isStarConditionClicked) return;
        isStarConditionClicked = true;
        condition1.transform.localPosition = new Vector3(-160, -170, 0);
        condition2.transform.localPosition = new Vector3(-160, -240, 0);
        condition3.transform.localPosition = new Vector3(-160, -310, 0);
        LeanTween.moveLocal(condition1, new Vector3(-1000, -170, 0), 0.5f);
        LeanTween.moveLocal(condition2, new Vector3(-1000, -240, 0), 0.5f).setDelay(0.25f);
        LeanTween.moveLocal(condition3, new Vector3(-1000, -310, 0), 0.5f).setDelay(0.5f);
        LeanTween.cancel(conditionBG1);
        LeanTween.cancel(conditionBG2);
        LeanTween.cancel(conditionBG3);
        conditionBG1.transform.localScale = new Vector3(1, 1, 1);
        conditionBG2.transform.localScale = new Vector3(1, 1, 1);
        conditionBG3.transform.localScale = new Vector3(1, 1, 1);

        LeanTween.delayedCall(base.gameObject, 1, playPlayerEXP);
    }

    /// <summary>
    /// needExp adds the level-up cost of each level passed, then subtracts the old experience and
    /// adds the current experience. Example: from level 3 to 5 with costs 100 and 150 at indexes 2
    /// and 3, old exp 40 and current exp 30, it gives 100 + 150 - 40 + 30 = 240. With no level
    /// change the loop adds nothing and it is current minus old.
    /// </summary>
    private void playPlayerEXP()
    {
        this.starConditionRoot.SetActive(false);
        resultRoot.SetActive(true);
        if (SanguoPlayer.instance != null)
        {
            int needExp = 0;
            for (int i = this.playerBeforeLevel; i < SanguoPlayer.instance.level; i++)
            {
                needExp += ((PlayerTemplate)PlayerTemplate.manager[PlayerTemplate.sanguoPlayerSid]).levelUpExpsInts[i - 1];
            }
            needExp = needExp - this.playerBeforeExp + SanguoPlayer.instance.exp;
            this.playerExpBar.animFromTo(this.playerBeforeLevel, SanguoPlayer.instance.level,
                this.playerBeforeExpRatio, SanguoPlayer.instance.getExpRatio(), needExp, 0,
                playPlayerLevelup);
        }
        else
        {
            // Fixed demo values used when there is no player instance.
            this.playerExpBar.animFromTo(1, 3,
                0.2f, 0.8f, 0, 0,
                playPlayerLevelup);
        }
    }

    /// <summary>
    /// A level change restarts the level-up effect and waits 1.5 seconds before the hero cards;
    /// with no level change they follow after 0.2 seconds.
    /// </summary>
    private void playPlayerLevelup()
    {
        if (SanguoPlayer.instance != null)
        {
            if (this.playerBeforeLevel != SanguoPlayer.instance.level)
            {
                this.playerLevelupFX.SetActive(false);
                this.playerLevelupFX.SetActive(true);
                LeanTween.delayedCall(base.gameObject, 3.0f / 2.0f, playHeroesEnter);
            }
            else
            {
                LeanTween.delayedCall(base.gameObject, 0.2f, playHeroesEnter);
            }
        }
        else
        {
            this.playerLevelupFX.SetActive(false);
            this.playerLevelupFX.SetActive(true);
            LeanTween.delayedCall(base.gameObject, 3.0f / 2.0f, playHeroesEnter);
        }
    }

    /// <summary>
    /// Each visible card slides in over 0.2 seconds, starting 0.067 seconds after the previous
    /// card. The final wait is the last card's start plus its 0.2-second slide plus a 0.5-second
    /// pause. Example: three cards give 0.201 - 0.067 + 0.2 + 0.5 = 0.834 seconds.
    /// </summary>
    private void playHeroesEnter()
    {
        float currentGap = 0;
        for (int i = 0; i < this.teamMembers.Length; i++)
        {
            if (this.teamMembers[i].gameObject.active)
            {
                LeanTween.moveLocal(this.teamMembers[i].gameObject, 
                    this.teamMembers[i].transform.localPosition + new Vector3(940, 0, 0), 
                    0.2f).setDelay(
                        currentGap);
                currentGap += 0.067f;
            }
        }
        LeanTween.delayedCall(base.gameObject, currentGap - 0.067f + 0.2f + 0.5f, playHeroesEXP);
    }

    /// <summary>
    /// Number of hero exp animations still running; heroEXPAnimFinished counts it down.
    /// </summary>
    private int heroExpAnimCount = 0;
    private void playHeroesEXP()
    {
        this.heroExpAnimCount = 0;
        for (int i = 0; i < this.teamMembers.Length; i++)
        {
            if (this.teamMembers[i].gameObject.active)
            {
                this.heroExpAnimCount++;
            }
        }
        // With no visible card the drops follow at once. Otherwise each card's beginAnim starts
        // 0.2 seconds after the previous card's, and each card reports back through
        // heroEXPAnimFinished.
        if (this.heroExpAnimCount == 0)
        {
            this.heroEXPAnimFinished();
            return;
        }
        float currentGap = 0;
        for (int i = 0; i < this.teamMembers.Length; i++)
        {
            if (this.teamMembers[i].gameObject.active)
            {
                // The callback is set before beginAnim is scheduled, so every started card is
                // counted when it finishes.
                this.teamMembers[i].setFinishCallback(heroEXPAnimFinished);
                LeanTween.delayedCall(this.teamMembers[i].gameObject, currentGap, this.teamMembers[i].beginAnim);
                currentGap += 0.2f;
            }
        }

        
    }

    /// <summary>
    /// The drops start only when the count reaches zero, so the slowest hero bar decides when the
    /// drop items appear.
    /// </summary>
    private void heroEXPAnimFinished()
    {
        this.heroExpAnimCount--;
        if (this.heroExpAnimCount <= 0)
        {
            playDropItemsEnter();
        }
        
    }

    /// <summary>
    /// With no active drop box the sequence goes straight to the buttons. Otherwise the label rises
    /// over 0.267 seconds and, after a 0.2-second pause, each box pops 0.95, 0.65, 0.75 over 0.5
    /// seconds, 0.1333 seconds after the previous box. Example: two boxes give 0.467 + 0.2666 =
    /// 0.7336, and the buttons follow after 1.2336 seconds.
    /// </summary>
    private void playDropItemsEnter()
    {
        int dropItemCount = 0;
        for (int i = 0; i < this.dropItems.Length; i++)
        {
            if (this.dropItems[i].gameObject.active)
            {
                dropItemCount++;
            }
        }
        if (dropItemCount == 0)
        {
            functionBtnsEnter();
            return;
        }
        float currentTime = 0;
        LeanTween.moveLocal(this.getLabel.gameObject, this.getLabel.transform.localPosition + new Vector3(0, 300, 0), 0.267f);
        currentTime += 0.267f;

        currentTime += 1 / 5f;
        float longestTime = currentTime;
        for (int i = 0; i < this.dropItems.Length; i++)
        {
            if (this.dropItems[i].gameObject.active)
            {
                LeanTween.scale(this.dropItems[i].gameObject, new Vector3(0.95f, 0.95f, 0.95f), 0.2f).setDelay(longestTime);
                LeanTween.scale(this.dropItems[i].gameObject, new Vector3(0.65f, 0.65f, 0.65f), 0.1f).setDelay(longestTime + 0.2f);
                LeanTween.scale(this.dropItems[i].gameObject, new Vector3(0.75f, 0.75f, 0.75f), 0.2f).setDelay(longestTime + 0.3f);
                longestTime += 0.1333f;
            }
        }
        currentTime = longestTime + 1 / 2f;

        LeanTween.delayedCall(base.gameObject, currentTime, functionBtnsEnter);
    }

    /// <summary>
    /// Retry, next and back each pop in 0.2 seconds apart: retry and next go 1.4, 0.8, 1, while
    /// back goes 1.4, 1, 1.2. The finish step runs 0.9 seconds after the first pop begins, just as
    /// the back button's last tween ends.
    /// </summary>
    private void functionBtnsEnter()
    {
        LeanTween.scale(this.retryButton, new Vector3(1.4f, 1.4f, 1.4f), 0.2f).setDelay(0);
        LeanTween.scale(this.retryButton, new Vector3(0.8f, 0.8f, 0.8f), 0.1f).setDelay(0.2f);
        LeanTween.scale(this.retryButton, new Vector3(1f, 1f, 1f), 0.2f).setDelay(0.3f);


        LeanTween.scale(this.nextButton, new Vector3(1.4f, 1.4f, 1.4f), 0.2f).setDelay(0.2f);
        LeanTween.scale(this.nextButton, new Vector3(0.8f, 0.8f, 0.8f), 0.1f).setDelay(0.4f);
        LeanTween.scale(this.nextButton, new Vector3(1f, 1f, 1f), 0.2f).setDelay(0.5f);

        LeanTween.scale(this.backButton, new Vector3(1.4f, 1.4f, 1.4f), 0.2f).setDelay(0.4f);
        LeanTween.scale(this.backButton, new Vector3(1f, 1f, 1f), 0.1f).setDelay(0.6f);
        LeanTween.scale(this.backButton, new Vector3(1.2f, 1.2f, 1.2f), 0.2f).setDelay(0.7f);
        LeanTween.delayedCall(base.gameObject, 0.9f, runFinishCallback);
    }

    /// <summary>
    /// When isPopHelper is set, the popup text is joined from localized entries 50009 and 50010
    /// around the helper's name, and askFriend and finishCallback are passed to it. In that case
    /// finishCallback is not called here directly.
    /// </summary>
    private void runFinishCallback()
    {
        if (Field.battleInfo != null)
        {
            if (Field.battleInfo.isPopHelper)
            {
                PopupLayer.instance.initWidget(LocalizationLoader.manager[50009] + Field.battleInfo.helperPlayerName + LocalizationLoader.manager[50010]
                , askFriend, finishCallback);
            }
            else
            {
                finishCallback();
            }
        }
        else
        {
            finishCallback();
        }
        // The guide effect goes on the one button left active for a forced path.
        if (forceBackToHome())
        {
            guide(this.backButton);
        }
        if (forceNextStage())
        {
            guide(this.nextButton);
        }
    }

    /// <summary>
    /// Sends a friend request to the helper with an empty second argument; returnAskFriend runs on
    /// the response, so on this path finishCallback waits for the network reply.
    /// </summary>
    private void askFriend()
    {
        SanguoNetFriend friend = new SanguoNetFriend();
        friend.getFriendReq(Field.battleInfo.helperPlayerID,string.Empty,returnAskFriend);
    }

    private void returnAskFriend(NetMessageModel message)
    {
        // Shows localized entry 50011 through the dialog manager, then finishes the panel.
        UIDialogManager.getInstance().ShowXialaUI(new string[1] { LocalizationLoader.manager[50011] }, Field.instance.camera2D.transform);
        finishCallback();
    }

    /// <summary>
    /// The one guide effect this panel owns; guide and endGuide destroy it before clearing the
    /// field.
    /// </summary>
    private GameObject fxGame1;

    /// <summary>
    /// Only one guide effect exists at a time: any previous one is destroyed before the
    /// FX/fx_dianji prefab is made a child of the button, at its local origin with unit scale.
    /// </summary>
    private void guide(GameObject btn)
    {
        if (this.fxGame1 != null)
        {
            GameObject.Destroy(fxGame1);
            fxGame1 = null;
        }

        this.fxGame1 = GameObject.Instantiate(Resources.Load("FX/fx_dianji")) as GameObject;
        this.fxGame1.transform.parent = btn.transform;
        this.fxGame1.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        this.fxGame1.transform.localScale = new Vector3(1f, 1f, 1f);
        this.fxGame1.SetActive(true);
    }

    /// <summary>
    /// Destroys the guide effect, if there is one, and clears the field so guide can make a new one
    /// later.
    /// </summary>
    private void endGuide()
    {
        if (fxGame1 != null)
        {
            GameObject.Destroy(fxGame1);
            fxGame1 = null;
        }
    }
}

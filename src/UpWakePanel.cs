/*
 * Drives a hero awakening screen. initWidget loads the hero and its template by id and creates the
 * item boxes and flash effect once. updateUI then redraws the left side (material costs and one
 * path cell per awakening step) and the right side (summed attribute bonuses, skill cells and the
 * wake button state). OnWakeClicked checks materials, sets isLockScene and sends a network
 * request. returnUpwake starts either a three-effect fly animation or, on every tenth step, a
 * camera animation with a big-awake view, and both paths finish in animMoveEnd, which raises
 * awakenCount locally, redraws and clears the lock. While the panel is open, Update polls every
 * 0.1 s so onFinished can switch the highlight on the next path cell by scroll position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static CharacterDataModel;

public class UpWakePanel : SanguoPanel
{
    /// <summary>
    /// Shown only during a tenth-step animation, holding a clone of the hero whose equipList slot 4
    /// is cleared; animMoveEnd hides it again.
    /// </summary>
    public GameObject bigWakeModelNode;
    public GameObject tiankong;
    public GameObject uiRoot;
    public GameObject wakeUIRoot;
    public GameObject wakeUITop;
    public GameObject wakeUIDown;
    public HeroBigWakeUIRoot heroBigWakePre;

    public GameObject xingkongBg;

    public GameObject smallWakeFXNode;
    private GameObject smallWakeFX;

    public UISprite occSprite;
    public GameObject hero3DModel;
    public GameObject itemboxNode1;
    public GameObject itemboxNode2;
    private GameObject itemboxObj1;
    private GameObject itemboxObj2;
    private ItemBox itembox1;
    private ItemBox itembox2;
    public UILabel costLabel1;
    public UILabel costLabel2;
    public UILabel costLabel3;
    public UILabel costLabel4;

    public GameObject rootNode1;
    /// <summary>
    /// Only y (93) is used: it is the vertical spacing of path cells and drives the scroll math in
    /// Reset and onFinished.
    /// </summary>
    private Vector2 cellSize1 = new Vector2(384f, 93f);
    /// <summary>
    /// Path cells built by updateLeftUI, indexed by awakening step; all are destroyed and rebuilt
    /// on every refresh.
    /// </summary>
    private ArrayList cellArray1 = new ArrayList();
    public GameObject cellObject1;

    public GameObject m_nodeObject1;
    public GameObject m_nodeObject2;

    public GameObject scrollView1;
    private UIPanel scrollView1Panel;
    /// <summary>
    /// Both label arrays are indexed by the four slots of attrType, so each needs at least four
    /// entries.
    /// </summary>
    public UILabel[] attrNameLabel;
    public UILabel[] attrValueLabel;
    private int[] attrType;
    private int[] attrValue;

    public UIScrollView scrollView2;
    public GameObject rootNode2;
    private ArrayList cellArray2 = new ArrayList();
    public GameObject cellObject2;

    public GameObject updateNode;

    public UISprite noWakeSprite;
    public GameObject wakeButton;
    public UILabel costLabel5;

    public UILabel topLabel;
    public UILabel wakeLabel;
    public UISprite wakeNumber1Sprite;
    public UILabel wakeNumber1Label;
    public UILabel wakeNumber2Label;

    private LeanTweenType leanType = LeanTweenType.easeInCubic;
    private float moveTime = 0.8f;
    /// <summary>
    /// Waypoints for the three fly effects; animMove gives each effect a different index 0..2, so
    /// every pair is used once per awakening.
    /// </summary>
    private Vector3[] posA = new Vector3[3] { new Vector3(-150, 250, 0), new Vector3(40, -20, 0), new Vector3(10, 100, 0)};
    private Vector3[] posB = new Vector3[3] { new Vector3(-150, 250, 0), new Vector3(40, -20, 0), new Vector3(10, 100, 0) };
    /// <summary>
    /// Final waypoint shared by all three fly effects.
    /// </summary>
    private Vector3 exitPos = new Vector3(-401, -39, 0);
    /// <summary>
    /// Fly effects of the current small awakening, destroyed at the start of the next one and in
    /// animMoveEnd.
    /// </summary>
    private ArrayList moveFxGame = new ArrayList();
    /// <summary>
    /// Set in Awake to the most recently awakened panel.
    /// </summary>
    public static UpWakePanel instance = null;

    public UpWakePanel()
    {
    }

    private long m_heroId;
    private SanguoHero m_sanguoHero;
    private HeroTemplate m_heroTemp;
    private int stuffNumber;
    private int stuffSid;
    /// <summary>
    /// True from a wake request until animMoveEnd or a failed reply; it blocks further
    /// OnWakeClicked calls and stops OnBackClicked from closing the panel.
    /// </summary>
    private bool isLockScene;

    public UILabel xiaohaoLabel;
    public UILabel juexingyizhiLabel;
    public UILabel juexingLabel;
    public UILabel juexingNoLabel;
    public UILabel juexingshuxingLabel;
    public UILabel kaiqijinengLabel;
    private void initLabel()
    {
        this.xiaohaoLabel.text = LocalizationLoader.getNS(40080);
        this.juexingyizhiLabel.text = LocalizationLoader.getNS(40081);
        this.juexingLabel.text = LocalizationLoader.getNS(40041);
        this.juexingNoLabel.text = LocalizationLoader.getNS(40041);
        this.juexingshuxingLabel.text = LocalizationLoader.getNS(40085);
        this.kaiqijinengLabel.text = LocalizationLoader.getNS(40086);
    }

    private Callback m_backCall;
    /// <summary>
    /// True from initWidget until OnBackClicked and gates the polling in Update.
    /// </summary>
    private bool isOpenTime = false;
    private float bufferTime;
    /// <summary>
    /// Adds frame time and calls onFinished once 0.1 s has built up, then resets to zero, so any
    /// remainder is dropped and at most one call happens per frame.
    /// </summary>
    private void Update()
    {
        if (this.isOpenTime)
        {
            bufferTime += Time.deltaTime;
            if (bufferTime >= 0.1f)
            {
                bufferTime = 0;
                onFinished();
            }
        }
    }

    private void Start()
    {
        initLabel();
    }
    /// <summary>
    /// Registers the instance and closes the panel right away, so it stays hidden until initWidget
    /// opens it.
    /// </summary>
    private void Awake()
    {
        instance = this;
        onExit(false);
    }

    /// <summary>
    /// Opens the panel with updatePos as its enter callback, then loads the hero. scrollView1Panel
    /// must be fetched before updateUI, because Reset returns early while it is null and onFinished
    /// reads it.
    /// </summary>
    public void initWidget(long id, Callback call = null)
    {
        this.isOpenTime = true;
        this.m_backCall = call;
        m_enterCall = new Callback(this.updatePos);
        onEnter(false, false);

        this.isLockScene = false;
        this.gameObject.transform.localPosition = new Vector3(0f, 0f, -800f);
        this.m_heroId = id;
        this.m_sanguoHero = SanguoPlayer.instance.getHero(this.m_heroId);
        // Assumes the hero exists and its sid has an entry in HeroTemplate.manager; otherwise the
        // later template reads fail.
        this.m_heroTemp = (HeroTemplate)HeroTemplate.manager[this.m_sanguoHero.sid];
        this.scrollView1Panel = this.scrollView1.GetComponent<UIPanel>();
        this.initUI();
        this.updateUI();
    }

    private void initUI()
    {
        // The effect and both item boxes are created only on the first open, and reopening reuses
        // them.
        if (this.smallWakeFX == null)
        {
            this.smallWakeFX = Object.Instantiate(SanguoPlayer.getPrefabGameObject("FX/UI_awakenflash")) as GameObject;
            this.smallWakeFX.transform.parent = this.smallWakeFXNode.transform;
            this.smallWakeFX.transform.localScale = new Vector3(1, 1, 1);
            this.smallWakeFX.transform.localPosition = new Vector3(17.31f, -235.9f, 0);
        }
        // Kept hidden here; animMoveEnd switches it off and on again to replay it after a small
        // awakening.
        this.smallWakeFX.SetActive(false);

        if (this.itemboxObj1 == null)
        {
            this.itemboxObj1 = Object.Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
            this.itemboxObj1.transform.parent = this.itemboxNode1.transform;
            itemboxObj1.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
            this.itemboxObj1.transform.localPosition = new Vector3(0f, 0f, 0f);
            this.itembox1 = this.itemboxObj1.GetComponent<ItemBox>();
        }
        if (this.itemboxObj2 == null)
        {
            this.itemboxObj2 = Object.Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
            this.itemboxObj2.transform.parent = this.itemboxNode2.transform;
            itemboxObj2.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
            this.itemboxObj2.transform.localPosition = new Vector3(0f, 0f, 0f);
            this.itembox2 = this.itemboxObj2.GetComponent<ItemBox>();
        }

        // The shared top bar's back button is routed to OnBackClicked.
        SanguoPlayer.getObjByName(this.gameObject, "TopComPrefab").GetComponent<TopComPrefab>()
            .initWidget(TopComType.TCT_HeroWake, new Callback(this.OnBackClicked), LocalizationLoader.getNS(40649));
    }

    /// <summary>
    /// Both item box nodes are reactivated first, because updateLeftUI hides a node whose cost
    /// count is zero and would otherwise leave it hidden on later redraws.
    /// </summary>
    public void updateUI()
    {
        this.costLabel5.depth = 20;
        this.itemboxNode1.SetActive(true);
        this.itemboxNode2.SetActive(true);
        this.updateLeftUI();
        this.updateRightUI();
    }

    private void updateLeftUI()
    {
        this.occSprite.spriteName = SanguoPlayer.getOccIconName(this.m_heroTemp.profession);

        HomeCharacter hcC = this.hero3DModel.GetComponent<HomeCharacter>();
        hcC.setCharacter(this.m_sanguoHero, false, true);
        hcC.getCharGO().transform.localPosition = new Vector3(0f, 0f, 0f);
        hcC.getCharGO().transform.localScale = new Vector3(106f, 106f, 106f);
        hcC.getCharGO().transform.localRotation = Quaternion.Euler(0f, 180f, 0f);

        // Once awakenCount reaches the number of rows in wakeConsumeSidNumbersInt, the hero is
        // fully awakened, so m_nodeObject2 replaces the cost area.
        if (this.m_sanguoHero.awakenCount >= this.m_heroTemp.wakeConsumeSidNumbersInt.Length)
        {
            this.m_nodeObject1.SetActive(false);
            this.m_nodeObject2.SetActive(true);
        }
        else
        {
            this.m_nodeObject1.SetActive(true);
            this.m_nodeObject2.SetActive(false);

            // Each row holds [sid1, count1, sid2, count2] for the step at index awakenCount; for
            // example, awakenCount 3 reads row 3.
            int itemSid1 = this.m_heroTemp.wakeConsumeSidNumbersInt[this.m_sanguoHero.awakenCount][0];
            int needCount1 = this.m_heroTemp.wakeConsumeSidNumbersInt[this.m_sanguoHero.awakenCount][1];
            this.itembox1.setItem(SanguoPlayer.getSidOnSanguoItem(itemSid1), -1);
            this.itembox1.callback1 = new Callback<ItemBox>(this.CallItem);

            int itemSid2 = this.m_heroTemp.wakeConsumeSidNumbersInt[this.m_sanguoHero.awakenCount][2];
            int needCount2 = this.m_heroTemp.wakeConsumeSidNumbersInt[this.m_sanguoHero.awakenCount][3];
            this.itembox2.setItem(SanguoPlayer.getSidOnSanguoItem(itemSid2), -1);
            this.itembox2.callback1 = new Callback<ItemBox>(this.CallItem);
            // A step whose next count is a multiple of ten (awakenCount 9, 19, …) is a big
            // awakening. There the first cost is the equipment in equipList slot 4 with sid
            // itemSid1 rather than a stack count, so costLabel1 and costLabel2 show its state
            // instead of costLabel3.
            if ((this.m_sanguoHero.awakenCount + 1) % 10 == 0)
            {
                long equipId = (long)this.m_sanguoHero.equipList[4];
                SanguoEquip equip = SanguoPlayer.instance.getEquip(equipId);

                costLabel1.gameObject.SetActive(true);
                costLabel2.gameObject.SetActive(true);
                costLabel3.gameObject.SetActive(false);
                // The NGUI color markup uses one color when the requirement is met and another
                // when it is not, the same pairing as the count labels.
                if (equip != null && equip.sid == itemSid1)
                {
                    this.costLabel1.text = "[C69E6B]" + LocalizationLoader.getNS(40069) + "[-]";
                    this.costLabel2.text = "[C69E6B]" + LocalizationLoader.getNS(40070) + "[-]";
                }
                else
                {
                    this.costLabel1.text = "[F4471C]" + LocalizationLoader.getNS(40073) + "[-]";
                    this.costLabel2.text = "[F4471C]" + LocalizationLoader.getNS(40070) + "[-]";
                }

                // On a big step only the second material is counted, as owned/needed, for example
                // "2/3".
                int count2 = SanguoPlayer.instance.getItemSidInNumber(itemSid2);
                if (count2 < needCount2)
                {
                    this.costLabel4.text = "[F4471C]" + count2 + "/" + needCount2 + "[-]";
                }
                else
                {
                    this.costLabel4.text = "[C69E6B]" + count2 + "/" + needCount2 + "[-]";
                }
            }
            else
            {
                this.costLabel1.gameObject.SetActive(false);
                this.costLabel2.gameObject.SetActive(false);
                this.costLabel3.gameObject.SetActive(true);
                int count1 = SanguoPlayer.instance.getItemSidInNumber(itemSid1);
                // A need of zero or less means the step has no such cost, so its box is hidden and
                // its label cleared.
                if (needCount1 <= 0)
                {
                    this.itemboxNode1.SetActive(false);
                    costLabel3.text = string.Empty;
                }
                else if (count1 < needCount1)
                {
                    this.costLabel3.text = "[F4471C]" + count1 + "/" + needCount1 + "[-]";
                }
                else
                {
                    this.costLabel3.text = "[C69E6B]" + count1 + "/" + needCount1 + "[-]";
                }

                int count2 = SanguoPlayer.instance.getItemSidInNumber(itemSid2);
                if (needCount2 <= 0)
                {
                    this.itemboxNode2.SetActive(false);
                    this.costLabel4.text = string.Empty;
                }
                else if (count2 < needCount2)
                {
                    this.costLabel4.text = "[F4471C]" + count2 + "/" + needCount2 + "[-]";
                }
                else
                {
                    this.costLabel4.text = "[C69E6B]" + count2 + "/" + needCount2 + "[-]";
                }
            }
        }

        for (int i = 0; i < this.cellArray1.Count; i++)
        {
            Object.Destroy((GameObject)this.cellArray1[i]);
        }
        this.cellArray1.Clear();

        for (int i = 0; i < this.m_heroTemp.wakeConsumeSidNumbersInt.Length; i++)
        {
            GameObject cell = Object.Instantiate(this.cellObject1) as GameObject;
            cell.transform.parent = this.rootNode1.transform;
            cell.transform.localScale = new Vector3(1f, 1f, 1f);

            // Cells are stacked downward from the root, so cell i sits at y = -i × 93; cell 3, for
            // example, is at -279.
            cell.transform.localPosition = new Vector3(0f, -i * this.cellSize1.y, 0f);

            WakePathPrefab script = cell.GetComponent<WakePathPrefab>();
            script.initWidget(m_sanguoHero, i);

            this.cellArray1.Add(cell);
        }

        // Points at the cell of the next step. It stays null when the hero is fully awakened,
        // which makes onFinished do nothing.
        this.wakePreShow = null;
        if (this.m_sanguoHero.awakenCount < this.m_heroTemp.wakeConsumeSidNumbersInt.Length)
        {
            this.wakePreShow = ((GameObject)this.cellArray1[this.m_sanguoHero.awakenCount]).GetComponent<WakePathPrefab>();
        }

        this.Reset();
    }

    private void CallItem(ItemBox ii)
    {
        NewThingsDropPanel.instance.initWidget(ii.item);
    }

    private WakePathPrefab wakePreShow;
    /// <summary>
    /// The highlight is on only while the next cell is inside the view. Its top offset (awakenCount
    /// × 93) must be at least panel y − 14, and its bottom ((awakenCount + 1) × 93) at most panel y
    /// + 500. With awakenCount 7 the cell spans 651..744: panel y 400 passes (400 ≤ 665, 900 ≥
    /// 744), while panel y 200 fails (700 &lt; 744).
    /// </summary>
    private void onFinished()
    {
        if (this.wakePreShow == null)
        {
            return;
        }

        if (this.scrollView1Panel.transform.localPosition.y <= this.m_sanguoHero.awakenCount * this.cellSize1.y + 14f)
        {
            if (this.scrollView1Panel.transform.localPosition.y + 500 >= this.m_sanguoHero.awakenCount * this.cellSize1.y + this.cellSize1.y)
            {
                this.wakePreShow.setFXGame(true);
                return;
            }
        }
        this.wakePreShow.setFXGame(false);
    }

    /// <summary>
    /// Steps are grouped by five, and wakeNum is the 1-based group of the next step, or of the last
    /// completed group when fully awakened. For awakenCount 7: wakeNum = 12/5 = 2 and nowY = (5 +
    /// 2) × 93 − 200 = 451. For a fully awakened count of 30: wakeNum = 6 and nowY = 27 × 93 − 200
    /// = 2311. Group 1 stays at 0.
    /// </summary>
    private void Reset()
    {
        if (this.scrollView1Panel == null)
        {
            return;
        }

        int wakeNum;
        if (this.m_sanguoHero.awakenCount >= this.m_heroTemp.wakeConsumeSidNumbersInt.Length)
        {
            wakeNum = this.m_sanguoHero.awakenCount / 5;
        }
        else
        {
            wakeNum = (this.m_sanguoHero.awakenCount + 5) / 5;
        }

        float nowY = 0f;
        if (wakeNum != 1)
        {
            nowY = ((wakeNum - 1) * 5 + 2) * this.cellSize1.y - 200f;
        }
        this.scrollView1Panel.transform.localPosition = new Vector3(0f, nowY, 0f);
        // clipOffset is set to the negated y so the clip region moves back by the same amount the
        // panel moved, which scrolls the content.
        this.scrollView1Panel.clipOffset = new Vector2(0f, -1f * nowY);
    }



    private void updateRightUI()
    {
        this.topLabel.text = LocalizationLoader.getNS(40074);
        this.wakeLabel.text = string.Format(LocalizationLoader.getNS(40002), "    ", "     ");
        // The count is split into tens and units: 23 gives m = 2, shown as a sprite whose name
        // ends in "02", and n = 3 in the second label. With no tens, a label shows "0".
        int m = this.m_sanguoHero.awakenCount / 10;
        int n = this.m_sanguoHero.awakenCount % 10;

        if (m > 0)
        {
            this.wakeNumber1Label.gameObject.SetActive(false);
            this.wakeNumber1Sprite.gameObject.SetActive(true);
            this.wakeNumber1Sprite.spriteName = "juexingmeishuzi0" + m;
        }
        else
        {
            this.wakeNumber1Label.gameObject.SetActive(true);
            this.wakeNumber1Sprite.gameObject.SetActive(false);
            this.wakeNumber1Label.text = m.ToString();
        }
        this.wakeNumber2Label.text = n.ToString();



        this.attrType = new int[4];
        this.attrValue = new int[4];
        // Only the second attribute depends on profession: WARRIOR and MASTER get DEF_MAGIC, all
        // others DEF_PHYSICS.
        if (this.m_heroTemp.profession == (int)Profession.WARRIOR || this.m_heroTemp.profession == (int)Profession.MASTER)
        {
            attrType[0] = (int)PropertyType.ATK_PHYSICS;
            attrType[1] = (int)PropertyType.DEF_MAGIC;
            attrType[2] = (int)PropertyType.HIT_RATE;
            attrType[3] = (int)PropertyType.DODGE_RATE;
        }
        else
        {
            attrType[0] = (int)PropertyType.ATK_PHYSICS;
            attrType[1] = (int)PropertyType.DEF_PHYSICS;
            attrType[2] = (int)PropertyType.HIT_RATE;
            attrType[3] = (int)PropertyType.DODGE_RATE;
        }
        for (int i = 0; i < this.attrType.Length; i++)
        {
            this.attrNameLabel[i].text = SanguoPlayer.instance.attrList[(int)this.attrType[i]];
        }

        // For each completed step i, getOccInWakeAttr fills type and factor by ref. A type of -1
        // adds nothing; otherwise factor is added to the first slot with that type, and types not
        // among the four are ignored.
        int type = 0;
        int factor = 2;
        for (int i = 0; i < this.m_sanguoHero.awakenCount; i++)
        {
            SanguoPlayer.getOccInWakeAttr(this.m_heroTemp.profession, i, ref type, ref factor);
            if (type != -1)
            {
                for (int j = 0; j < this.attrType.Length; j++)
                {
                    if (this.attrType[j] == type)
                    {
                        this.attrValue[j] = this.attrValue[j] + factor;
                        break;
                    }
                }
            }
        }
        for (int i = 0; i < this.attrValue.Length; i++)
        {
            this.attrValueLabel[i].text = "+" + this.attrValue[i];
        }
        // Deactivating and then reactivating updateNode runs its children's OnDisable and OnEnable
        // again.
        this.updateNode.SetActive(false);
        this.updateNode.SetActive(true);

        for (int i = 0; i < this.cellArray2.Count; i++)
        {
            Object.Destroy((GameObject)this.cellArray2[i]);
        }
        this.cellArray2.Clear();

        float nowY = 0f;
        // The skill list covers the previous and next big awakening. When the hero is at the top
        // big count, only cell bigWakeCount − 1 is built; otherwise the cells run from
        // max(bigWakeCount − 1, 0) up to bigWakeCount. For example, 0 builds cell 0 and 2 builds
        // cells 1 and 2.
        int bigWakeCount = SanguoPlayer.getHeroBigWakeCount(this.m_sanguoHero.awakenCount);
        int endNum;
        if (bigWakeCount == SanguoPlayer.getHeroBigWakeCount(this.m_heroTemp.wakeConsumeSidNumbersInt.Length))
        {//显示到最高级了
            endNum = bigWakeCount - 1;
        }
        else
        {
            endNum = bigWakeCount - 1 > 0 ? (bigWakeCount - 1) : 0;
            bigWakeCount++;
        }
        for (int i = endNum; i < bigWakeCount; i++)
        {
            GameObject cell = Object.Instantiate(this.cellObject2) as GameObject;
            cell.transform.parent = this.rootNode2.transform;
            cell.transform.localScale = new Vector3(1f, 1f, 1f);

            OpenSkillPrefab script = cell.GetComponent<OpenSkillPrefab>();
            script.initWidget(this.m_sanguoHero, i);

            // Each cell goes below the previous one by that cell's own getSize height plus a
            // 2-unit gap.
            cell.transform.localPosition = new Vector3(0f, -1f * nowY, 0f);
            this.cellArray1.Add(cell);

            Vector2 size = script.getSize();
            nowY += size.y + 2f;
        }
        scrollView2.ResetPosition();

        this.juexingNoLabel.gameObject.SetActive(true);
        // The button is disabled when the hero is fully awakened or when the level needed for the
        // next step is above the hero's level. Only the level case shows costLabel5 with the
        // required level, in place of juexingNoLabel.
        if (this.m_sanguoHero.awakenCount >= this.m_heroTemp.wakeConsumeSidNumbersInt.Length
            || SanguoPlayer.getPalyerWakeLvl(this.m_sanguoHero.awakenCount + 1) > this.m_sanguoHero.level)
        {
            wakeButton.GetComponent<UIButton>().enabled = false;
            noWakeSprite.gameObject.SetActive(true);
            if (this.m_sanguoHero.awakenCount < this.m_heroTemp.wakeConsumeSidNumbersInt.Length )
            {
                if (SanguoPlayer.getPalyerWakeLvl(this.m_sanguoHero.awakenCount + 1) > this.m_sanguoHero.level)
                {
                    costLabel5.gameObject.SetActive(true);
                    this.juexingNoLabel.gameObject.SetActive(false);
                    this.costLabel5.text = "(" + LocalizationLoader.getNS(40076) + "Lv." + SanguoPlayer.getPalyerWakeLvl(this.m_sanguoHero.awakenCount + 1) + ")";
                }
                else
                {
                    this.costLabel5.gameObject.SetActive(false);
                }
            }
            else
            {
                this.costLabel5.gameObject.SetActive(false);
            }
            
        }
        else
        {
            this.costLabel5.gameObject.SetActive(false);
            this.wakeButton.GetComponent<UIButton>().enabled = true;
            this.noWakeSprite.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs as the enter callback: it resets the skill list scroll and toggles the panel's active
    /// state.
    /// </summary>
    private void updatePos()
    {
        this.scrollView2.ResetPosition();
        this.gameObject.SetActive(false);
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Bag hint data is rebuilt only when animMoveEnd has flagged a change. The panel closes only
    /// when not locked, but the callback and stopping the polling run in either case.
    /// </summary>
    public void OnBackClicked()
    {
        if(FunctionHintComn.getInstance.getIsUpdateData())
        {
            FunctionHintComn.getInstance.initBagData();
            HeroFunctionWidget.instance.updateHintUI();
        }

        if (!isLockScene)
        {
            this.onExit(false);
        }

        if (m_backCall != null) m_backCall();
        this.isOpenTime = false;
       
    }

    /// <summary>
    /// Action of the shortage popup: closes this panel and jumps to a home screen button by its
    /// path.
    /// </summary>
    void GotoXunlianChang()
    {
        onExit(false);
        SanguoHome.instance.shortcutToCenter();
        SanguoHome.shortcut(SanguoHome.instance.gameObject, "gameActivity/GameActivityExamButton");
    }

    /// <summary>
    /// Repeats the cost checks of updateLeftUI on the row for the current awakenCount before any
    /// request is sent.
    /// </summary>
    public void OnWakeClicked()
    {
        if (!this.isLockScene)
        {
            int itemSid1 = this.m_heroTemp.wakeConsumeSidNumbersInt[this.m_sanguoHero.awakenCount][0];
            int needCount1 = this.m_heroTemp.wakeConsumeSidNumbersInt[this.m_sanguoHero.awakenCount][1];
            int itemSid2 = this.m_heroTemp.wakeConsumeSidNumbersInt[this.m_sanguoHero.awakenCount][2];
            int needCount2 = this.m_heroTemp.wakeConsumeSidNumbersInt[this.m_sanguoHero.awakenCount][3];

            if ((this.m_sanguoHero.awakenCount + 1) % 10 == 0)
            {
                long equipId = (long)this.m_sanguoHero.equipList[4];
                SanguoEquip equip = SanguoPlayer.instance.getEquip(equipId);
                if (equip == null || equip.sid != itemSid1)
                {
                    EquipTemplate temp = EquipTemplate.getTemplate(itemSid1);
                    // Template name fields hold numeric localization ids, parsed with int.Parse,
                    // which throws on non-numeric text.
                    string heroName = LocalizationLoader.getNS(int.Parse(this.m_heroTemp.name));
                    string itemName = LocalizationLoader.getNS(int.Parse(temp.name));
                    string str = string.Format(LocalizationLoader.getNS(40676), heroName, itemName);
                    PopupLayer.instance.initWidget(str);
                    return;
                }
                else
                {
                    if (SanguoPlayer.instance.getItemSidInNumber(itemSid2) < needCount2)
                    {
                        // A shortage, whether of the second material on a big step or of either
                        // material on a normal step, shows the same popup with GotoXunlianChang as
                        // its action.
                        PopupLayer.instance.initWidget(LocalizationLoader.getNS(40079), GotoXunlianChang);
						PopupLayer.instance.setBut1Layer(LocalizationLoader.getNS(40104));
						PopupLayer.instance.setBut2Layer(LocalizationLoader.getNS(40468));
                        return;
                    }
                }
            }
            else if (SanguoPlayer.instance.getItemSidInNumber(itemSid1) < needCount1 ||
                SanguoPlayer.instance.getItemSidInNumber(itemSid2) < needCount2)
            {
                PopupLayer.instance.initWidget(LocalizationLoader.getNS(40079), GotoXunlianChang);
				PopupLayer.instance.setBut1Layer(LocalizationLoader.getNS(40104));
				PopupLayer.instance.setBut2Layer(LocalizationLoader.getNS(40468));
                return;
            }

            // The lock is set before sending so repeated clicks are ignored until the reply or the
            // animation releases it. ForceComparator keeps the hero's pre-awakening state so
            // animMoveEnd can show the power change.
            this.isLockScene = true;
            ForceComparator.setBeforeHero(SanguoPlayer.instance.getHero(this.m_heroId));
            SanguoNetGetHeroBag handle = new SanguoNetGetHeroBag();
            handle.wakeHero(this.m_heroId, returnUpwake);
            this.Reset();

        }
    }

    /// <summary>
    /// The first int is a result code. Zero starts the animation, and any other code goes to the
    /// shared error handler and releases the lock. Either way the hero bag panel is told to refresh
    /// this hero.
    /// </summary>
    public void returnUpwake(NetMessageModel message)
    {
        int backPro = message.ReadInt();
        if (backPro == 0)
        {
            byte effect = message.ReadByte();


            this.animMove();
        }
        else
        {
            SanguoNetGetHeroBag gh = new SanguoNetGetHeroBag();
            gh.handleErrorCode(backPro);
            this.isLockScene = false;
        }


        RENRELIOHeroBagPanel.instance.setUpdateHeroId(this.m_heroId);
    }

    private Vector3 startPos;
    private int _gameCount;
    /// <summary>
    /// awakenCount is not yet raised here, so (awakenCount + 1) % 10 selects the big path for the
    /// count about to be reached.
    /// </summary>
    private void animMove()
    {
        if ((this.m_sanguoHero.awakenCount + 1) % 10 == 0)
        {
            this.isBigClicked = false;
            // At 2.9 s the top and bottom wake UI slide in, and at 3.1 s the big animation becomes
            // clickable; OnBigEndAnimClicked then finishes it.
            LeanTween.delayedCall(this.wakeUIRoot, 2.9f + 0.2f, this.animBigMoveEnd);
            LeanTween.delayedCall(this.wakeUIRoot, 2.9f, this.animWakeMoveEnd);

            this.bigWakeModelNode.SetActive(true);
            this.bigWakeModelNode.transform.position = new Vector3(-1000f, -1000f, 0f);

            // The home camera's transform is saved here because the Animator moves it, and
            // animMoveEnd restores these values.
            this.thisScale = SanguoHome.instance.thisCamera.transform.localScale;
            this.thisPosition = SanguoHome.instance.thisCamera.transform.position;
            this.thisQuaternion = SanguoHome.instance.thisCamera.transform.rotation;
            Animator anim = SanguoHome.instance.thisCamera.GetComponent<Animator>();
            anim.enabled = true;
            anim.Play("juexing_Animation", 0, 0.0f);
            this.tiankong.SetActive(false);
            this.uiRoot.SetActive(false);

            // The preview gets a clone one count ahead, while the 3D model uses another clone with
            // equipList slot 4 set to -1.
            SanguoHero nHero = new SanguoHero();
            nHero.cloneBy(this.m_sanguoHero);
            nHero.awakenCount = this.m_sanguoHero.awakenCount + 1;
            this.heroBigWakePre.initWidget(nHero);

            SanguoHero cHero = new SanguoHero();
            cHero.cloneBy(this.m_sanguoHero);
            cHero.equipList[4] = -1L;
            HomeCharacter hcC = this.bigWakeModelNode.GetComponent<HomeCharacter>();
            hcC.setCharacter(cHero, false, true);
            hcC.getCharGO().transform.localPosition = new Vector3(0f, 0f, 0f);
            hcC.getCharGO().transform.localScale = new Vector3(0.66f, 0.66f, 0.66f);
            hcC.getCharGO().transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        }
        else
        {
            for (int i = 0; i < this.moveFxGame.Count; i++)
            {
                Object.Destroy((GameObject)this.moveFxGame[i]);
            }
            this.moveFxGame.Clear();

            // Three fly effects are created, all starting at the position given by WakePathPrefab.
            int newLust = 3;
            this._gameCount = newLust;
            for (int i = 0; i < newLust; i++)
            {
                GameObject fxGame = Object.Instantiate(Resources.Load("FX/UI_awakenmove")) as GameObject;
                fxGame.transform.parent = this.gameObject.transform;
                fxGame.transform.localScale = new Vector3(1, 1, 1);

                startPos = WakePathPrefab.getWakeMoveStartPos();
                fxGame.transform.localPosition = startPos;


                this.moveFxGame.Add(fxGame);

            }

            // Each pass picks a random remaining index and removes it (Random.Range with ints
            // excludes the upper bound), so the three effects get a permutation of waypoint pairs
            // 0, 1 and 2. Each moves start → posA → posB → exitPos in 0.8 s, delayed by 0, 0.2 and
            // 0.4 s.
            List<int> indexList = new List<int>();
            indexList.Add(0);
            indexList.Add(1);
            indexList.Add(2);
            for (int i = 0; i < newLust; i++)
            {
                int index = Random.Range(0, newLust - i);
                Vector3[] pos = new Vector3[]{
                    this.startPos,
                    this.posA[indexList[index]],
                    this.posB[indexList[index]],
                    this.exitPos
                };
                indexList.RemoveAt(index);

                LeanTween.moveLocal((GameObject)this.moveFxGame[i], pos, this.moveTime).setEase(this.leanType).setOnComplete(this.animSmallMoveEnd).setDelay(i * 0.2f);
            }
        }
    }

    /// <summary>
    /// Slides the top bar from y 433 to 266 and the bottom bar from -495 to -278, each in 0.2 s.
    /// </summary>
    private void animWakeMoveEnd()
    {
        this.wakeUIRoot.SetActive(true);

        this.wakeUITop.transform.localPosition = new Vector3(0, 433, 0);
        LeanTween.moveLocal(this.wakeUITop, new Vector3(0, 266, 0), 0.2f);

        this.wakeUIDown.transform.localPosition = new Vector3(0, -495, 0);
        LeanTween.moveLocal(this.wakeUIDown, new Vector3(0, -278, 0), 0.2f);
    }

    /// <summary>
    /// Stays false until 3.1 s into a big awakening, so earlier taps cannot end it.
    /// </summary>
    private bool isBigClicked = false;
    private void animBigMoveEnd()
    {
        this.isBigClicked = true;
    }
    public void OnBigEndAnimClicked()
    {
        if (this.isBigClicked)
        {
            this.animMoveEnd();
        }
    }

    /// <summary>
    /// Called once per finished fly effect; animMoveEnd runs only after all three have finished.
    /// </summary>
    private void animSmallMoveEnd()
    {
        this._gameCount--;
        if (this._gameCount <= 0)
        {
            this.animMoveEnd();
        }
    }

    private Quaternion thisQuaternion;
    private Vector3 thisPosition;
    private Vector3 thisScale;
    /// <summary>
    /// Shared end of both animations. Once awakenCount is incremented, a multiple of ten marks a
    /// big step: the camera and UI are restored, and the slot-4 equipment is removed from the
    /// player's equipment list and the slot set to -1. Afterwards it shows the power difference,
    /// flags hint data for OnBackClicked, redraws, and releases the lock.
    /// </summary>
    private void animMoveEnd()
    {
        for (int i = 0; i < this.moveFxGame.Count; i++)
        {
            Object.Destroy((GameObject)this.moveFxGame[i]);
        }
        this.moveFxGame.Clear();

        this.m_sanguoHero.awakenCount++;
        if (this.m_sanguoHero.awakenCount % 10 == 0)
        {
            this.bigWakeModelNode.SetActive(false);
            Animator anim = SanguoHome.instance.thisCamera.GetComponent<Animator>();
            anim.enabled = false;
            SanguoHome.instance.thisCamera.transform.localScale = this.thisScale;
            SanguoHome.instance.thisCamera.transform.position = this.thisPosition;
            SanguoHome.instance.thisCamera.transform.rotation = this.thisQuaternion;
            this.tiankong.SetActive(true);
            this.uiRoot.SetActive(true);
            this.wakeUIRoot.SetActive(false);


            long equipId = (long)this.m_sanguoHero.equipList[4];
            if (SanguoPlayer.instance.equipList.ContainsKey(equipId))
            {
                SanguoPlayer.instance.equipList.Remove(equipId);
            }
            this.m_sanguoHero.equipList[4] = -1L;
        }
        else
        {
            this.smallWakeFX.SetActive(false);
            this.smallWakeFX.SetActive(true);
        }

        List<KeyValuePair<PropertyType, int>> pairs =
                   ForceComparator.compareWith(SanguoPlayer.instance.getHero(m_heroId));
        UIDialogManager.getInstance().showEffectOfPowerChange(pairs);

		SanguoHome.instance.forceRefreshAllPowerLalbes();
		FunctionHintComn.getInstance.setIsUpdateData();
        this.updateUI();
        SanguoPlayer.instance.forceExecuteHeroCallbackList();
        this.isLockScene = false;
        SanguoHome.instance.mainCharacter.refreshFX();
        SanguoHome.instance.mainCharacter.refreshHat();
		// Toggling the main character's active state makes its components run OnDisable and
		// OnEnable again after the effect and hat refresh.
		SanguoHome.instance.mainCharacter.gameObject.SetActive(false);
		SanguoHome.instance.mainCharacter.gameObject.SetActive(true);
		SanguoHeroPanel.instance.updateRefreshFX();

        //觉醒记录打点
        HeroTemplate hTemp = HeroTemplate.getTemplate(m_sanguoHero.sid);
        string peopleName = LocalizationLoader.getNS(int.Parse(hTemp.name));
        ReYun.Game_SetEvent(peopleName + "觉醒", new System.Collections.Generic.Dictionary<string, string>());
        ReYun.Game_SetEvent("觉醒到" + m_sanguoHero.awakenCount + "星", new System.Collections.Generic.Dictionary<string, string> ());
    }
}

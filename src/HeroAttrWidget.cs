/*
 * Fills a hero attribute panel with three kinds of content: header data (name, level, awakening,
 * stars), combat stats read from a CharacterDataModel built for the hero, and a scrollable list of
 * the hero's bond cells. initWidget must run first: it stores the back callback, fetches both
 * scroll views, loads the hero and its template, builds the data model and bond list, resets the
 * title help panel, and calls updateUI. updateUI runs the three stat sections and the bond list in
 * turn, then returns both views to their start. The panel is shown by moving it to z -1000 and
 * hidden by moving it to 5000, 5000.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class HeroAttrWidget : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened instance. Because it is public and
    /// static, other code can reach the panel through it.
    /// </summary>
    public static HeroAttrWidget instance = null;

    public UILabel titleLabel;

    public GameObject AttrScrollObject;     //属性的滚动视图
    private UIScrollView AttrScrollView = null;
    public GameObject JibanScrollObject;    //羁绊的滚动视图
    private UIScrollView JibanScrollView = null;

    public UILabel nameNumber;              //名字
    public UILabel lvlNumber;               //等级
    public UILabel wakeNumber;              //觉醒
    public GameObject wakeNumberSprite1;
    public GameObject wakeNumberLabel1;
    public GameObject wakeNumberLabel2;
    public StarShowPrefab starShowWidget;   //星级
    private AttrTitlePanel attrTitlePanel;  //标题上的问号的控件

    public UILabel patkNumber;              //物攻
    public UILabel matkNumber;              //法攻
    public UILabel pdefNumber;              //物防
    public UILabel mdefNumber;              //法防
    public UILabel hpNumber;                //生命
    public UILabel pcritNumber;             //物暴
    public UILabel vcritNumber;             //物抗
    public UILabel phitNumber;              //物命
    public UILabel pdodgeNumber;            //物闪
    public UILabel toughnessNumber;         //韧性
    public UILabel ppenabsatkNumber;        //物穿
    public UILabel mpenabsatkNumber;        //法穿
    public UILabel pvignoNumber;            //物无
    public UILabel mvignoNumber;            //法无
    public UILabel coldtimecoefNumber;      //冷却系数

    public GameObject cellObjectJiban;           //羁绊的cell控件
    public GameObject rootNodeJiban;             //羁绊的父节点
    /// <summary>
    /// Holds the bond cells that updateJiban instantiated, so the next call can destroy them before
    /// building new ones.
    /// </summary>
    System.Collections.ArrayList cellArrayJiban = new ArrayList();  //所有cell的数组
    /// <summary>
    /// Pairs each bond sid with its satisfaction result, as returned by
    /// JibanTemplate.getHeroAllJiban for the hero's sid. This order is the on-screen order.
    /// </summary>
    List<KeyValuePair<int, JibanSatisfyResult>> jibanDict;        //英雄羁绊的数组

    long m_heroId;
    SanguoHero m_sanguoHero;
    HeroTemplate m_heroTemp;
    CharacterDataModel dataModel;

    //获得文字描述的组件
    public UILabel nameLabel;
    public UILabel lvlLabel;
    public UILabel wakeLabel;
    public UILabel starLabel;
    public UILabel patkLabel;
    public UILabel matkLabel;
    public UILabel pdefLabel;
    public UILabel mdefLabel;
    public UILabel hpLabel;
    public UILabel pcritLabel;
    public UILabel vcritLabel;
    public UILabel phitLabel;
    public UILabel pdodgeLabel;
    public UILabel toughnessLabel;
    public UILabel ppenabsatkLabel;
    public UILabel mpenabsatkLabel;
    public UILabel pvignoLabel;
    public UILabel mvignoLabel;
    public UILabel coldtimecoefLabel;
    public UILabel yxJibanLabel;
    public UILabel yxShuxingLabel;

    Callback m_backCall; //返回按钮 调用的方法

    /// <summary>
    /// Last physical and magical defence values written by updateUIWidget2.
    /// </summary>
    int tmpMDEF;
    int tmpPDEF;

    /// <summary>
    /// NGUI colour tags that are prefixed to label text and closed with [-]. Each constant is its
    /// own string, so changing one recolours only the labels that use it.
    /// </summary>
    string JIBAN_LV = "[FFFFFF]";
    string JIBAN_HUANG = "[FFFFFF]";
    string JIBAN_ANHUANG = "[FFFFFF]";
    string JIBAN_ANTUHUI = "[FFFFFF]";
    string JIBAN_LAN = "[FFFFFF]";
    string JIBAN_BIAOTI = "[FFFFFF]";
    string JIBAN_VALUE = "[FFFFFF]";
    string JIBAN_KEY = "[FFFFFF]";

    /// <summary>
    /// Writes the fixed captions from localization ids. It runs from Start and does not depend on
    /// which hero is shown.
    /// </summary>
    void initLabel()
    {
        titleLabel.text = LocalizationLoader.getNS(40417);

        nameLabel.text = JIBAN_KEY + LocalizationLoader.getNS(40365) + "[-]";
        lvlLabel.text = JIBAN_KEY + LocalizationLoader.getNS(40038) + "[-]";
        wakeLabel.text = JIBAN_KEY + LocalizationLoader.getNS(40041) + "[-]";
        starLabel.text = JIBAN_KEY + LocalizationLoader.getNS(40042) + "[-]";
        patkLabel.text = JIBAN_KEY + LocalizationLoader.getNS(40280) + "[-]";
        matkLabel.text = JIBAN_KEY + LocalizationLoader.getNS(40281) + "[-]";
        pdefLabel.text = JIBAN_KEY + LocalizationLoader.getNS(40282) + "[-]";
        mdefLabel.text = JIBAN_KEY + LocalizationLoader.getNS(40283) + "[-]";
        hpLabel.text = JIBAN_KEY + LocalizationLoader.getNS(40045) + "[-]";
        pcritLabel.text = JIBAN_KEY + LocalizationLoader.getNS(40284) + "[-]";
        vcritLabel.text = JIBAN_KEY + LocalizationLoader.getNS(40285) + "[-]";
        phitLabel.text = JIBAN_KEY + LocalizationLoader.getNS(40287) + "[-]";
        pdodgeLabel.text = JIBAN_KEY + LocalizationLoader.getNS(40288) + "[-]";
        toughnessLabel.text = JIBAN_KEY + LocalizationLoader.getNS(40286) + "[-]";
        ppenabsatkLabel.text = JIBAN_KEY + LocalizationLoader.getNS(40293) + "[-]";
        mpenabsatkLabel.text = JIBAN_KEY + LocalizationLoader.getNS(40294) + "[-]";
        pvignoLabel.text = JIBAN_KEY + LocalizationLoader.getNS(40398) + "[-]";
        mvignoLabel.text = JIBAN_KEY + LocalizationLoader.getNS(40399) + "[-]";
        coldtimecoefLabel.text = JIBAN_KEY + LocalizationLoader.getNS(40301) + "[-]";
        yxJibanLabel.text = JIBAN_BIAOTI + LocalizationLoader.getNS(40366) + "[-]";
        yxShuxingLabel.text = JIBAN_BIAOTI + LocalizationLoader.getNS(40367) + "[-]";
    }

	// Use this for initialization
	void Start () {
        initLabel();
	}

    void Awake()
    {
        // Assigned in Awake, so instance is set before any Start runs.
        instance = this;
    }

    public void initWidget(long id, Callback call = null)
    {
        m_backCall = call;
        // Looked up on every initWidget call. updateUI needs both views to be non-null for
        // ResetPosition.
        AttrScrollView = AttrScrollObject.GetComponent<UIScrollView>();
        JibanScrollView = JibanScrollObject.GetComponent<UIScrollView>();

        //一些效果
        this.gameObject.transform.localPosition = new Vector3(0, 0, -1000f);

        m_heroId = id;
        m_sanguoHero = SanguoPlayer.instance.getHero(m_heroId);
        // Takes the template straight from HeroTemplate.manager, keyed by the hero's sid.
        m_heroTemp = (HeroTemplate)HeroTemplate.manager[m_sanguoHero.sid];

        dataModel = new CharacterDataModel();
        // Every stat value shown below is read from this model, which is rebuilt on each
        // initWidget call.
        dataModel.init(null, m_sanguoHero, null, false, null);

        jibanDict = JibanTemplate.getHeroAllJiban(m_sanguoHero.sid);

        //让标题上的问号恢复到初始状态
        attrTitlePanel = SanguoPlayer.getObjByName(this.gameObject, "AttrTitlePanel").GetComponent<AttrTitlePanel>();
        attrTitlePanel.OnBackClicked();

        updateUI();
	}

    public void updateUI()
    {
        updateUIWidget1();
        updateUIWidget2();
        updateUIWidget3();
        updateJiban();

        // Reset after the content is rebuilt, so each view returns to its starting position
        // instead of keeping the previous scroll offset.
        AttrScrollView.ResetPosition();
        JibanScrollView.ResetPosition();
    }

    public void updateJiban()
    {
        //清理掉缓存数组
        for (int i = 0; i < cellArrayJiban.Count; ++i)
        {
            // Destroys every previous cell, so repeated calls do not stack old bonds under
            // rootNodeJiban.
            Destroy((GameObject)(cellArrayJiban[i]));
        }
        cellArrayJiban.Clear();


        // Cells are stacked downward. fHeight is the running offset: it starts at 5 and grows by
        // each cell's height after that cell is placed. With heights 80 and 60, the cells sit at y
        // = -5 and y = -85, and a third would go to -145.
        float fHeight = 5;
        for (int i = 0; i < jibanDict.Count; ++i)
        {
            int jbSid = jibanDict[i].Key;
            JibanSatisfyResult jsr = jibanDict[i].Value;

            GameObject obj = UnityEngine.Object.Instantiate(cellObjectJiban) as GameObject;
            obj.transform.parent = rootNodeJiban.transform;
            obj.transform.localScale = new Vector3(1, 1, 1);

            DuiwuJibanPrefab wiget = obj.GetComponent<DuiwuJibanPrefab>();
            wiget.initWidget(jbSid, jsr);

            // getSize is read after initWidget, so the offset uses the size of the filled cell.
            Vector2 size = wiget.getSize();
            obj.transform.localPosition = new Vector3(0, -1 * fHeight, 0);

            fHeight = fHeight + size.y;
            cellArrayJiban.Add(obj);
        }
    }

    public void updateUIWidget1 () 
    {
        string name = LocalizationLoader.getNS(int.Parse(m_heroTemp.name));
        int awakeCount = m_sanguoHero.awakenCount;

        // SanguoPlayer splits awakening into a big and a small count. A big count above zero adds
        // a +N suffix to the quality-coloured name and selects the number sprite.
        int bigawakeCount = SanguoPlayer.getHeroBigWakeCount(awakeCount);
        int smallawakeCount = SanguoPlayer.getHeroSmallWakeCount(awakeCount);
        if (bigawakeCount > 0)
        {
            nameNumber.text = SanguoPlayer.getNameQuaColor(name, m_heroTemp.quality) + "+" + JIBAN_HUANG + bigawakeCount + "[-]";
        }
        else
        {
            awakeCount = 0;
            nameNumber.text = SanguoPlayer.getNameQuaColor(name, m_heroTemp.quality);
        }
        lvlNumber.text = JIBAN_LV+m_sanguoHero.level+"[-]";
        // Both format slots get four spaces. The digits themselves are shown by wakeNumberSprite1
        // or wakeNumberLabel1, and by wakeNumberLabel2.
        wakeNumber.text = string.Format(LocalizationLoader.getNS(40002), "    ", "    ");
        
        if (bigawakeCount > 0)
        {
            wakeNumberSprite1.SetActive(true);
            wakeNumberLabel1.SetActive(false);
            wakeNumberLabel2.SetActive(true);
            // The sprite name is the prefix followed by the big count, so a big count of 2 gives
            // juexingmeishuzi02.
            wakeNumberSprite1.GetComponent<UISprite>().spriteName = "juexingmeishuzi0" + bigawakeCount;
            wakeNumberLabel2.GetComponent<UILabel>().text = "" + smallawakeCount;
        }
        else
        {
            // With no big awakening, a plain 0 label takes the sprite's place.
            wakeNumberSprite1.SetActive(false);
            wakeNumberLabel1.SetActive(true);
            wakeNumberLabel2.SetActive(true);
            wakeNumberLabel1.GetComponent<UILabel>().text = "0";
            wakeNumberLabel2.GetComponent<UILabel>().text = "" + smallawakeCount;
        }

        // Passes the star count, 100 and right alignment to the shared star widget.
        starShowWidget.initWidget(m_sanguoHero.star, 100, StarShowPrefab.StarShowAlignType.SSAT_Right);
    }

    public void updateUIWidget2()
    {
        //物攻
        int val = (int)dataModel.getValue(CharacterDataModel.PropertyType.PT_patk);
        // Whole-number stats are truncated from the model's float before display.
        patkNumber.text = JIBAN_VALUE+val.ToString()+"[-]";

        //法攻
        val = (int)dataModel.getValue(CharacterDataModel.PropertyType.PT_matk);
        matkNumber.text =JIBAN_VALUE+ val.ToString()+"[-]";

        //物防
        val = (int)dataModel.getValue(CharacterDataModel.PropertyType.PT_pdef);
        string perStr = getDefString(val);
        pdefNumber.text =JIBAN_VALUE+ val.ToString() + "[-]";
        // The physical value is kept in tmpPDEF, and tmpMDEF below gets the magical value the same
        // way.
        tmpPDEF = val;

        //法防
        val = (int)dataModel.getValue(CharacterDataModel.PropertyType.PT_mdef);
        perStr = getDefString(val);
        mdefNumber.text = JIBAN_VALUE+val.ToString() +"[-]";
        tmpMDEF = val;

        //生命
        val = (int)dataModel.getValue(CharacterDataModel.PropertyType.PT_hp);
        hpNumber.text = JIBAN_VALUE + val.ToString() + "[-]";
    }

    private string getDefString(int val)
    {
        // Maps a defence value to the ratio val·0.0005 / (1 + val·0.0005), which stays below 1 and
        // grows more slowly as val rises. For example, 2000 gives 1 / 2 = 0.5, and 6000 gives 3 /
        // 4 = 0.75. The ratio is multiplied by 10000 before formatting, so 0.5 is passed as 5000
        // with 2.
        float per = val * 0.0005f / (1 + val * 0.0005f);
        return SanguoPlayer.getAttrValueToString(per * 10000, 2) + "%";
    }

    public void updateUIWidget3()
    {
        //物爆
        float val = dataModel.getValue(CharacterDataModel.PropertyType.PT_pcrit);
        // Rate stats keep the model's float and are formatted with getAttrValueToString and 2,
        // followed by a percent sign.
        pcritNumber.text = JIBAN_VALUE + SanguoPlayer.getAttrValueToString(val, 2) + "%[-]";

        //物抗
        val = dataModel.getValue(CharacterDataModel.PropertyType.PT_vcrit);
        vcritNumber.text = JIBAN_VALUE + SanguoPlayer.getAttrValueToString(val, 2) + "%[-]";


        //命中
        val = dataModel.getValue(CharacterDataModel.PropertyType.PT_phit);
        phitNumber.text = JIBAN_VALUE + SanguoPlayer.getAttrValueToString(val, 2) + "%[-]";

        //闪避
        val = dataModel.getValue(CharacterDataModel.PropertyType.PT_pdodge);
        pdodgeNumber.text = JIBAN_VALUE + SanguoPlayer.getAttrValueToString(val, 2) + "%[-]";

        //减伤
        val = dataModel.getValue(CharacterDataModel.PropertyType.PT_toughness);
        toughnessNumber.text = JIBAN_VALUE + SanguoPlayer.getAttrValueToString(val, 2) + "%[-]";

        //物穿
        val = dataModel.getValue(CharacterDataModel.PropertyType.PT_ppenatk);
        int val2 = (int)dataModel.getValue(CharacterDataModel.PropertyType.PT_ppenabsatk);
        // Penetration and ignore stats combine a percentage part and a flat part shown as x%+n,
        // with the flat part truncated to int.
        ppenabsatkNumber.text = JIBAN_VALUE + SanguoPlayer.getAttrValueToString(val, 2) + "%+" + val2 + "[-]";

        //法穿
        val = dataModel.getValue(CharacterDataModel.PropertyType.PT_mpenatk);
        val2 = (int)dataModel.getValue(CharacterDataModel.PropertyType.PT_mpenabsatk);
        mpenabsatkNumber.text = JIBAN_VALUE + SanguoPlayer.getAttrValueToString(val, 2) + "%+" + val2 + "[-]";

        //物无
        val = dataModel.getValue(CharacterDataModel.PropertyType.PT_pvignoper);
        val2 = (int)dataModel.getValue(CharacterDataModel.PropertyType.PT_pvigno);
        pvignoNumber.text = JIBAN_VALUE + SanguoPlayer.getAttrValueToString(val, 2) + "%+" + val2 + "[-]";

        //法无
        val = dataModel.getValue(CharacterDataModel.PropertyType.PT_mvignoper);
        val2 = (int)dataModel.getValue(CharacterDataModel.PropertyType.PT_mvigno);
        mvignoNumber.text = JIBAN_VALUE + SanguoPlayer.getAttrValueToString(val, 2) + "%+" + val2 + "[-]";


        //冷却系数
        val = dataModel.getValue(CharacterDataModel.PropertyType.PT_coldtimecoef);
        coldtimecoefNumber.text = JIBAN_VALUE+SanguoPlayer.getAttrValueToString(val, 2) + "%[-]";
    }

    public void OnBackClicked()
    {
        // Hides the panel by moving it to 5000, 5000 instead of deactivating it, so the object
        // stays active and initWidget can bring it back to the origin.
        this.gameObject.transform.localPosition = new Vector3(5000f, 5000f, 0);

        // The back callback is optional and defaults to null in initWidget.
        if (m_backCall != null)
        {
            m_backCall();
        }
    }

    public void OnWenhaoClicked()
    {
        // Uses the panel found in initWidget, so initWidget must have run first.
        attrTitlePanel.initWidget();
    }
}

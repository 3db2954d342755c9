/*
 * Runs a cumulative-consumption activity panel, with the same flow as ActivityAllCZ but over the
 * player's CUMULATIVE_CONSUMPTION_VALUE statistic and AllXFData tiers. Tiers in m_AllXFData are
 * filled elsewhere before initWidget runs. initWidget marks each tier whose threshold the total
 * reaches as finished, caches child widgets once and rebuilds one ActivityAllXFPrefab row per
 * tier, unclaimed first. The panel is shown and hidden by moving it off-screen. Update counts down
 * to the end time, re-parsing it from the formatted string on every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class AllXFData
{
    /// <summary>
    /// initWidget compares this against the cumulative consumption total, so it acts as the spend
    /// threshold for the tier.
    /// </summary>
    public int czNum;			//充值所需数量
    public int giftSid;			//充值领取奖励的SID
    /// <summary>
    /// Is the tier's position in m_AllXFData.
    /// </summary>
    public int index;
    public bool isGet;
    public bool isFinish;

}

public class ActivityAllXF : MonoBehaviour
{

    public static ActivityAllXF instance = null;
    public int allXF;
    public DoubleXSActivityInfo allXFInfo;
    private string time1, time2, time3;
    public List<AllXFData> m_AllXFData = new List<AllXFData>();
    private List<AllXFData> sortAllXFData = new List<AllXFData>();

    private GameObject ContinueItem;
    private GameObject ContinueScrollRoot;
    private UILabel LabelCDES;
    private UILabel labelOpenTime;
    private UILabel LabelWTitle;

    private bool isRead = false;

    private List<GameObject> cellList = new List<GameObject>();
    public bool beginCount = false;
    public UILabel labelCountDown;
    public float countFloat = 0;

    void Awake()
    {
        instance = this;
        // Parks the panel off-screen until initWidget moves it into view.
        gameObject.transform.localPosition = new Vector3(5000f, 5000f, 0);
    }

    public void initWidget()
    {
        beginCount = true;
        countFloat = 0;
        labelCountDown = SanguoPlayer.getObjByName(gameObject, "labelCountDown").GetComponent<UILabel>();
        gameObject.transform.localPosition = new Vector3(-110f, 0, 0);
        // time2 is parsed back in Update, so this format must stay readable by DateTime.Parse.
        time1 = allXFInfo.time_start.ToString("yyyy-M-d HH:mm:ss");
        time2 = allXFInfo.time_end.ToString("yyyy-M-d HH:mm:ss");
        time3 = allXFInfo.time_hide.ToString("yyyy-M-d HH:mm:ss");
        allXF = SanguoPlayer.instance.getStageDictValue(DailyState.CUMULATIVE_CONSUMPTION_VALUE);
        // isFinish is only set here, never cleared. For example, allXF 800 finishes tiers of 500
        // and 800 but not 1000.
        for (int i = 0; i < m_AllXFData.Count; i++)
        {
            if (allXF >= m_AllXFData[i].czNum)
            {
                m_AllXFData[i].isFinish = true;
            }
        }
        initUI();
        updateUI();
    }

    void Update()
    {
        if (beginCount)
        {
            // Parses time2 again on every frame while counting; the round trip through the string
            // drops fractional seconds from the end time.
            beginCount = RunActivityPanel.instance.EndTimeCountDown(ref countFloat, System.DateTime.Parse(time2), labelCountDown);
        }
    }

    private void initUI()
    {
        // Child lookups happen only on the first call; later calls reuse the cached widgets.
        if (isRead)
        {
            return;
        }
        labelOpenTime = SanguoPlayer.getObjByName(gameObject, "labelOpenTime").GetComponent<UILabel>();
        LabelWTitle = SanguoPlayer.getObjByName(gameObject, "LabelWTitle").GetComponent<UILabel>();
        LabelCDES = SanguoPlayer.getObjByName(gameObject, "LabelCDES").GetComponent<UILabel>();
        ContinueItem = SanguoPlayer.getObjByName(gameObject, "ContinueItem");
        ContinueScrollRoot = SanguoPlayer.getObjByName(gameObject, "ContinueScrollRoot");

        isRead = true;
    }

    public void updateUI()
    {
        sortData();
        labelOpenTime.text = SanguoPlayer.cutTimeString(time1) + LocalizationLoader.getNS(30315) + "\n" + SanguoPlayer.cutTimeString(time2);
        LabelWTitle.text = GuideManage.getLanguage(allXFInfo.name);
        LabelCDES.text = GuideManage.getLanguage(allXFInfo.des);
        // Old rows are destroyed before rebuilding, so refreshes do not duplicate rows.
        for (int i = 0; i < cellList.Count; i++)
        {
            Destroy(cellList[i]);
        }

        cellList.Clear();

        for (int j = 0; j < sortAllXFData.Count; j++)
        {
            GameObject continueItem = Instantiate(ContinueItem) as GameObject;
            continueItem.transform.parent = ContinueScrollRoot.transform;
            continueItem.transform.localPosition = Vector3.zero;
            continueItem.transform.localScale = Vector3.one;
            // The row component is added at runtime to a clone of the template row, which stays
            // hidden itself.
            ActivityAllXFPrefab prefab = continueItem.AddComponent<ActivityAllXFPrefab>();
            continueItem.SetActive(true);
            prefab.initWidget(sortAllXFData[j]);
            cellList.Add(continueItem);
        }
        // The grid is repositioned and the scroll view reset after all rows are added.
        ContinueScrollRoot.GetComponent<UIGrid>().repositionNow = true;
        ContinueScrollRoot.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Does two stable passes, so unclaimed tiers keep their order ahead of claimed ones; for
    /// example, A (claimed), B gives B, A.
    /// </summary>
    private void sortData()
    {
        sortAllXFData.Clear();
        for (int i = 0; i < m_AllXFData.Count; i++)
        {
            if (!m_AllXFData[i].isGet)
                sortAllXFData.Add(m_AllXFData[i]);
        }
        for (int j = 0; j < m_AllXFData.Count; j++)
        {
            if (m_AllXFData[j].isGet)
                sortAllXFData.Add(m_AllXFData[j]);
        }
    }

    public void OnBackClicked()
    {
        // Hides the panel by moving it off-screen; the rows and data stay in place for the next
        // initWidget.
        gameObject.transform.localPosition = new Vector3(5000f, 5000f, 0);
    }
}

/*
 * Shows the ZhongZhi activity panel: a period label, an activity-over marker, a live countdown and
 * a scrolling list of task rows. initWidget moves the panel on screen, fills the labels and starts
 * a coroutine. After a short delay, that coroutine creates or refreshes one ZhongZhiItem row per
 * entry of m_totalList in sorted order. m_getedList holds claimed sids; it decides the sort and
 * the rows read it to pick their state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 
/// 众志成城
/// Zhongzhi widget.
/// </summary>
public class ZhongzhiWidget : MonoBehaviour {

    /// <summary>
    /// Nothing in this class fills this list; initWidget renders whatever it holds.
    /// </summary>
    public List<ZhongZhiInfo> m_totalList = new List<ZhongZhiInfo>();
    public List<Int16> m_getedList = new List<Int16>();
    public bool isInited = false;
    private UILabel labelOpenTime;
    //众志成城List
    private GameObject ZhongZhiScrollRoot;


    //活动已结束标志
    private GameObject spriteActivityOver;

    //众志成城gameobject
    private GameObject ZhongZhiItem;

    /// <summary>
    /// time1 is shown as the first part of the period label. time2 is the end time and must parse,
    /// since initWidget and every Update convert it.
    /// </summary>
    public string time1;
    public string time2;
    public string time3;
    public static ZhongzhiWidget instance = null;

    public UILabel LabelLvDes;
    public UILabel LabelLvDes1;
    public UILabel LabelLvDes2;
    public bool beginCount = false;
    public UILabel labelCountDown;
    public float countFloat = 0.0f;
    public void initWidget()
    {
        updateUI();

        // Countdown state is reset here, so Update restarts from zero each time the panel opens.
        beginCount = true;
        countFloat = 0.0f;
        labelCountDown = SanguoPlayer.getObjByName(this.gameObject, "labelCountDown").GetComponent<UILabel>();
        LabelLvDes1 = SanguoPlayer.getObjByName(this.gameObject, "LabelLvDes1").GetComponent<UILabel>();
        LabelLvDes2 = SanguoPlayer.getObjByName(this.gameObject, "LabelLvDes2").GetComponent<UILabel>();
        LabelLvDes1.text = LocalizationLoader.getNS(30318);
        LabelLvDes2.text = LocalizationLoader.getNS(30319);

 
        UILabel LabelWTitle = SanguoPlayer.getObjByName(this.gameObject, "LabelWTitle").GetComponent<UILabel>();
        LabelWTitle.text = LocalizationLoader.getNS(30218);//每日充值


        gameObject.transform.localPosition = new Vector3(-110f, 0f, 0f);


        LabelLvDes = SanguoPlayer.getObjByName(this.gameObject, "LabelLvDes").GetComponent<UILabel>();
        spriteActivityOver = SanguoPlayer.getObjByName(this.gameObject, "spriteActivityOver");
        ZhongZhiItem = SanguoPlayer.getObjByName(this.gameObject, "ZhongZhiItem");
        ZhongZhiScrollRoot = SanguoPlayer.getObjByName(this.gameObject, "ZhongZhiScrollRoot");

        labelOpenTime = SanguoPlayer.getObjByName(this.gameObject, "labelOpenTime").GetComponent<UILabel>();
        labelOpenTime.text = SanguoPlayer.cutTimeString(time1) + LocalizationLoader.getNS(30315) +"\n"+ SanguoPlayer.cutTimeString(time2);
       
        // The coroutine is started by name, so the method must keep this exact name.
        StartCoroutine("InitAndRefreshGrid");
         LabelLvDes.text = LocalizationLoader.getNS(30223);
            
        // Convert.ToDateTime throws FormatException on an unparsable time2. The end is compared
        // with local DateTime.Now; at or past it the over marker shows, but the list is still
        // built.
        DateTime timeEnd = Convert.ToDateTime(time2);
        if (DateTime.Now >= timeEnd)
        {
            spriteActivityOver.SetActive(true);
        }
        else
        {
            spriteActivityOver.SetActive(false);
        }
    }
    private IEnumerator InitAndRefreshGrid()
    {
        //item去创建
        yield return new WaitForSeconds(0.1f);
        //刷新item
        if (ZhongZhiScrollRoot != null && ZhongZhiItem != null)
        {
            // Inactive rows are found too, so hidden rows are reused rather than duplicated.
            ZhongZhiItem[] scripts = ZhongZhiScrollRoot.GetComponentsInChildren<ZhongZhiItem>(true);

            List<ZhongZhiInfo> _list = sortZzList();
            // The first build clones the row template once per sorted entry, names the clone after
            // its sid and adds a fresh ZhongZhiItem. Later builds reuse existing rows in order,
            // with row i taking sorted entry i, so a reopened list reflects new claims without new
            // objects.
            if (scripts.Length == 0)
            {
                for (int i = 0; i < _list.Count; i++)
                {

                    GameObject _go = UnityEngine.Object.Instantiate(ZhongZhiItem) as GameObject;
                    //命名sid
                    _go.name = _list[i].sid + string.Empty;
                    _go.transform.parent = ZhongZhiScrollRoot.transform;
                    _go.transform.localPosition = Vector3.zero;
                    _go.transform.localScale = Vector3.one;

                    ZhongZhiItem statue = _go.AddComponent<ZhongZhiItem>();
                    statue.zzInfo = _list[i];
                    statue.RefreshInfo();
                    //确保GameObject active为true
                    _go.SetActive(true);
                }
            }
            else
            {
                for (int i = 0; i < scripts.Length;i++ )
                {
                    scripts[i].zzInfo = _list[i];
                    scripts[i].RefreshInfo();
                }
            }
                
            ZhongZhiScrollRoot.GetComponent<UIGrid>().repositionNow = true;
        }
    }
    /// <summary>
    /// Sorts the zz list.
    /// 众志成城
    /// </summary>
    /// <returns>The zz list.</returns>
    public List<ZhongZhiInfo> sortZzList()
    {
        List<ZhongZhiInfo> _list = new List<ZhongZhiInfo>();


        // Three buckets put claimable entries first, then in-progress ones, then claimed ones, and
        // each bucket keeps m_totalList order. Example: A (claimed), B (2 of 5) and C (5 of 5)
        // come out as C, B, A.
        List<ZhongZhiInfo> _FinishedList = new List<ZhongZhiInfo>();
        List<ZhongZhiInfo> _UnFinishedList = new List<ZhongZhiInfo>();
        List<ZhongZhiInfo> _GetedList = new List<ZhongZhiInfo>();
        
        for (int i = 0; i < m_totalList.Count;i++ )
        {


            if (m_getedList.Contains(m_totalList[i].sid))
            {
                _GetedList.Add(m_totalList[i]);
            }
            else
            {
                ZhongZhiTemplate temp = ZhongZhiTemplate.getZhongZhiTemplate(m_totalList[i].sid);
                if (m_totalList[i].num < temp.targetValue1)
                {
                    _UnFinishedList.Add(m_totalList[i]);
                }
                else
                {
                    _FinishedList.Add(m_totalList[i]);
                }

            }
           
                //先按照已完成未领取，再按照未完成，最后按照已领取
               
           
          
            
        }
        _list.AddRange(_FinishedList);
        _list.AddRange(_UnFinishedList);
        _list.AddRange(_GetedList);

        return _list;
    }
    /// <summary>
    /// Updates the user interface.
    /// </summary>
    public void updateUI()
    {
    }
    //------------------------------------fun---------------------------------------------------
    private void Awake()
    {
        instance = this;
        gameObject.transform.localPosition = new Vector3(5000f, 5000f, 0f);
    }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // EndTimeCountDown updates the label and the accumulated countFloat by ref. Once it
        // returns false, counting stops until initWidget runs again.
        if (beginCount)
        {
            beginCount = RunActivityPanel.instance.EndTimeCountDown(ref countFloat, System.DateTime.Parse(time2), labelCountDown);
        }
	}

    /// <summary>
    /// Ons the back clicked.
    ///  关闭
    /// </summary>
    public void OnBackClicked()
    {
        // This only moves the panel off screen. beginCount is not cleared, so Update keeps calling
        // the countdown while the panel is hidden.
        gameObject.transform.localPosition = new Vector3(5000f, 5000f, 0f);
    }
}

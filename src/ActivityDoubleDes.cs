/*
 * Shows a description page for one activity held in m_info, which must be set before InitWidget is
 * called. Without it the panel moves on screen but nothing is filled in and no countdown starts.
 * InitWidget fills the name, the description and the start-to-end range, and resets the inner
 * description scroll. It then starts the countdown that Update advances toward m_info.time_end
 * until EndTimeCountDown returns false.
 */
using UnityEngine;

public class ActivityDoubleDes : MonoBehaviour 
{
    public DoubleXSActivityInfo m_info;
    public static ActivityDoubleDes instance = null;
    public bool beginCount;

    public GameObject ObjInnerDes;
    public UILabel LabelAcName;
    public UILabel LabelOpenTime;
    public UILabel LabelAcDes;
    public UILabel labelCountDown;
    public float countFloat = 0;
    void Awake()
    {
        instance = this;
        // Hidden far off screen; InitWidget and OnBackClicked move it in and out.
        this.gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
    }
    
    void Start() 
    {

    }
	
	void Update () 
    {
	    if (beginCount && m_info != null)
            beginCount = RunActivityPanel.instance.EndTimeCountDown(ref countFloat, m_info.time_end, labelCountDown);
	}

    public void InitWidget()
    {
		this.gameObject.transform.localPosition = new Vector3(-110,0,0);
        if (m_info != null)
        {
            beginCount = true;
            countFloat = 0;
            labelCountDown = SanguoPlayer.getObjByName(gameObject, "labelCountDown").GetComponent<UILabel>();
            ObjInnerDes = SanguoPlayer.getObjByName(gameObject, "ObjInnerDes");
            LabelAcName = SanguoPlayer.getObjByName(gameObject, "LabelAcName").GetComponent<UILabel>();
            LabelOpenTime = SanguoPlayer.getObjByName(gameObject, "LabelOpenTime").GetComponent<UILabel>();
            LabelAcDes = SanguoPlayer.getObjByName(gameObject, "LabelAcDes").GetComponent<UILabel>();
            // Both times are formatted as full timestamps, trimmed by cutTimeString, and joined
            // with a localized separator.
            LabelOpenTime.text = SanguoPlayer.cutTimeString(m_info.time_start.ToString("yyyy-MM-dd HH:mm:ss"))  + LocalizationLoader.getNS(30315) + SanguoPlayer.cutTimeString(m_info.time_end.ToString("yyyy-MM-dd HH:mm:ss"));
            LabelAcName.text = m_info.name;
            LabelAcDes.text = m_info.des;

            SpringPanel panel = ObjInnerDes.GetComponent<SpringPanel>();
            if (panel == null) { panel = ObjInnerDes.AddComponent<SpringPanel>(); }
            // Springs the description back to a fixed position, so each opening starts at its top.
            panel.target = new Vector3(-424, 80, 0);
            panel.enabled = true;
        }
	}

    public void OnBackClicked()
    {
        this.gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
    }
}

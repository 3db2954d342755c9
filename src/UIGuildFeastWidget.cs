/*
 * Shows a guild feast panel whose state comes from SanguoPlayer.instance.guildFeast and the
 * current timestamp: getFeastTimeStart picks one of three FeastTimeStartType values, and updateUI
 * sets labels, colours and button clickability for it. While the feast runs, Update counts
 * feastTime down once per second and switches to FTST_Yijieshu at zero. The one button either
 * opens a feast after a cost confirmation (isOpenFeast true) or sends the getGetFeast request.
 * Each server reply updates guildFeast, recomputes the state and redraws.
 */
using UnityEngine;

/// <summary>
/// id above zero marks an open feast, time is in seconds (multiplied by 1000 before comparing with
/// getCurrentTimestamp), openTime is checked against the current day, and canyuIds holds the player
/// ids searched by getIsGetTili.
/// </summary>
public class SanguoFeast
{
	public long id;
	public int time;
	public long openTime;
	public System.Collections.Generic.List<long> canyuIds = new System.Collections.Generic.List<long>();
}

public class UIGuildFeastWidget : MonoBehaviour 
{

	public static UIGuildFeastWidget instance = null;
	
	public UnityEngine.GameObject moneyIcon;
    public UILabel moneyLabel;
    public UILabel timeLabel;
    public UnityEngine.GameObject openFeastObj;
    public UILabel openButtonLabel;

	public UnityEngine.GameObject openButton;
	public UnityEngine.GameObject noOpenButton;
	
	/// <summary>
	/// Chooses what OnOpenFeastClicked does: true shows the open confirmation, false sends the
	/// getGetFeast request.
	/// </summary>
	private bool isOpenFeast;
	public UnityEngine.GameObject moneyWidget;
	
	public UILabel xiangyongLabel;
	public UILabel gonghuisyLabel;
	public UILabel kaiqiButtonLabel;
	public UILabel tishiLabel;
	public UILabel kaiqiTishiLabel;
	public UILabel time2Label;

	private void initLabel()
	{
		gonghuisyLabel.text = LocalizationLoader.getNS(ns.n40381);
		kaiqiButtonLabel.text = LocalizationLoader.getNS(ns.n40382);
		tishiLabel.text = LocalizationLoader.getNS(ns.n40383);
		kaiqiTishiLabel.text = LocalizationLoader.getNS(ns.n40384);
		time2Label.text = LocalizationLoader.getNS(ns.n40385);
	}

	// Use this for initialization
	void Start()
	{
		initLabel();
	}
	
	// Update is called once per frame
	void Update()
	{
		// Only the running state counts down; reaching zero switches the state directly instead of
		// asking getFeastTimeStart again.
		if (timeStart == FeastTimeStartType.FTST_Jinxinzhong) {
			bufferTime += Time.deltaTime;
			if (bufferTime >= 1.0f) {
				// Removes one second per whole second of frame time and stops at zero, so a long
				// frame cannot push feastTime below zero.
				while (bufferTime >= 1.0f && feastTime > 0) {
					bufferTime -= 1.0f;
					feastTime -= 1;
				}
				
				if (feastTime <= 0) {
					timeStart = FeastTimeStartType.FTST_Yijieshu;
					updateUI ();
				} else {
					updateTimeUI ();
				}
			}
		}
	}
	
	void Awake()
	{
		instance = this;
        // Parks the panel at (5000, 5000) away from view until initWidget moves it to the origin.
        this.gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
	}

	private FeastTimeStartType timeStart;
	private int feastTime;
	private float bufferTime;
    public void initWidget()
    {
        this.gameObject.transform.localPosition = new Vector3(0,0,0);
		
		// The state is computed once here and afterwards only by the reply handlers and the
		// countdown.
		timeStart = getFeastTimeStart();
		
		updateUI();
    }

	private void setMoneyColor(bool b)
	{
		if(b)
		{
			moneyIcon.GetComponent<UISprite>().color = new Color(1,1,1,1);
			// Enabled look: plain white icon and cream text; the disabled look greys all three to
			// 111/255.
			moneyLabel.color = new Color(254.0f / 255.0f, 243.0f /255.0f, 208.0f / 255.0f);
			openButtonLabel.color = new Color(254.0f / 255.0f, 243.0f /255.0f, 208.0f / 255.0f);
		}
		else
		{
			Color temp = new Color(111.0f /255.0f, 111.0f / 255.0f, 111.0f / 255.0f);
			moneyIcon.GetComponent<UISprite>().color = temp;
			moneyLabel.color = temp;
			openButtonLabel.color = temp;
		}
	}
	
	public void updateUI()
	{
		moneyLabel.text = SanguoPlayer.getOpenGuildFeast().ToString();
		
		moneyWidget.SetActive(false);
		
		if(timeStart == FeastTimeStartType.FTST_Weikaishi)
		{
			timeLabel.gameObject.SetActive(false);
			time2Label.gameObject.SetActive(false);
			xiangyongLabel.gameObject.SetActive(false);

			kaiqiTishiLabel.gameObject.SetActive(true);
			
			// Players whose m_selfPosition is 1 see a disabled button with a different label; all
			// others may open the feast.
			if(UiGuildMainUiWidget.instance.m_guildInfo.m_selfPosition != 1)
			{
				noOpenButton.SetActive(false);
				openButton.GetComponent<BoxCollider>().enabled = true;
				openButtonLabel.text = LocalizationLoader.getNS(ns.n40382);
				openButtonLabel.pivot = UIWidget.Pivot.Right;
				openButtonLabel.transform.localPosition = new Vector3(80.5f, 0f, 0f);
				isOpenFeast = true;
				moneyWidget.SetActive(true);
				
				setMoneyColor(true);
			}
			else
			{
				noOpenButton.SetActive(true);
				openButton.GetComponent<BoxCollider>().enabled = false;
				openButtonLabel.text = LocalizationLoader.getNS(ns.n40390);
				openButtonLabel.pivot = UIWidget.Pivot.Center;
				openButtonLabel.transform.localPosition = new Vector3(0f, 0f, 0f);
				setMoneyColor(false);
			}
		}
		else if(timeStart == FeastTimeStartType.FTST_Jinxinzhong)
		{
			timeLabel.gameObject.SetActive(true);
			time2Label.gameObject.SetActive(true);
			xiangyongLabel.gameObject.SetActive(true);
			// NGUI colour tags: the sentence uses one colour and the participant count another,
			// closed by "[-]".
			xiangyongLabel.text = "[C69E6B]" + string.Format(LocalizationLoader.getNS(ns.n40386), "[D6C7A5]" + SanguoPlayer.instance.guildFeast.canyuIds.Count + "[-]");
			kaiqiTishiLabel.gameObject.SetActive(false);
			
			
			// Remaining seconds from the stored end time, for example time 1000 with a timestamp
			// of 990000 gives 10.
			feastTime = (int)((SanguoPlayer.instance.guildFeast.time * 1000L - SanguoPlayer.getCurrentTimestamp()) / 1000L);
			bufferTime = 0;
			updateTimeUI();
			// A player already in canyuIds gets a disabled button; others may click it to send
			// getGetFeast.
			if(getIsGetTili(SanguoPlayer.instance.id))
			{
				noOpenButton.SetActive(true);
				setMoneyColor(false);				
				openButton.GetComponent<BoxCollider>().enabled = false;
				openButtonLabel.text = LocalizationLoader.getNS(ns.n40388);
			}
			else
			{
				noOpenButton.SetActive(false);
				setMoneyColor(true);
				openButton.GetComponent<BoxCollider>().enabled = true;
				openButtonLabel.text = LocalizationLoader.getNS(ns.n30032);
				isOpenFeast = false;
			}
			openButtonLabel.pivot = UIWidget.Pivot.Center;
			openButtonLabel.transform.localPosition = new Vector3(0f, 0f, 0f);
		}
		else
		{
			xiangyongLabel.gameObject.SetActive(false);
			kaiqiTishiLabel.gameObject.SetActive(true);
			
			timeLabel.gameObject.SetActive(false);
			time2Label.gameObject.SetActive(false);
			noOpenButton.SetActive(true);
			setMoneyColor(false);
			openButton.GetComponent<BoxCollider>().enabled = false;
			openButtonLabel.text = LocalizationLoader.getNS(ns.n40387);
			openButtonLabel.pivot = UIWidget.Pivot.Center;
			openButtonLabel.transform.localPosition = new Vector3(0f, 0f, 0f);
		}
	}

    private enum FeastTimeStartType
    {
        FTST_Weikaishi,
        FTST_Jinxinzhong,
        FTST_Yijieshu
    }
	
	private bool getIsGetTili(long id)
	{
		for(int i = 0; i < SanguoPlayer.instance.guildFeast.canyuIds.Count; i++)
		{
			if(id == SanguoPlayer.instance.guildFeast.canyuIds[i])
			{
				return true;
			}
		}
		return false;
	}

    private FeastTimeStartType getFeastTimeStart()
    {
        // An existing feast is running until its end time passes; with no feast, an openTime on
        // the current day still counts as ended, so one feast a day can be opened.
        if (SanguoPlayer.instance.guildFeast.id > 0)
        {
            if (SanguoPlayer.instance.guildFeast.time * 1000L <= SanguoPlayer.getCurrentTimestamp())
            {
                return FeastTimeStartType.FTST_Yijieshu;
            }

            return FeastTimeStartType.FTST_Jinxinzhong;
        }

        if (SanguoPlayer.instance.guildFeast.openTime > 0 && SanguoPlayer.getIsEqualDay(SanguoPlayer.instance.guildFeast.openTime))
        {
            return FeastTimeStartType.FTST_Yijieshu;
        }

        return FeastTimeStartType.FTST_Weikaishi;
    }

    private void updateTimeUI()
    {
        int h, m, s;
        // Same hh:mm:ss layout as the mine cooldown: 3725 shows 01:02:05.
        h = feastTime / 3600;
        m = feastTime / 60 % 60;
        s = feastTime % 60;
        timeLabel.text = h.ToString("D2") + ":" + m.ToString("D2") + ":" + s.ToString("D2");
    }

    private void returnOpenFeast(NetMessageModel message)
    {
        message.ReadByte();

        // The reply gives the end time, and setting id to the player's own id makes
        // getFeastTimeStart report a feast.
        SanguoPlayer.instance.guildFeast.time = message.ReadInt();
        SanguoPlayer.instance.guildFeast.id = SanguoPlayer.instance.id;

        timeStart = getFeastTimeStart();

        updateUI();

        PopupLayer.instance.initWidget(LocalizationLoader.getNS(ns.n40392), null, null);
    }

    private void returnGetFeast(NetMessageModel message)
    {
        message.ReadByte();

        // Adding the player to canyuIds makes updateUI disable the button on the next redraw.
        SanguoPlayer.instance.guildFeast.canyuIds.Add(SanguoPlayer.instance.id);

        timeStart = getFeastTimeStart();

        updateUI();
    }
    
    public void OnClickBack()
	{
		UiGuildMainUiWidget.instance.initWidget(false);
        this.gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
	}

    public void OnOpenFeastClicked()
    {
        if (isOpenFeast)
        {
            // The confirmation text includes the cost from getOpenGuildFeast; OpenFeast runs only
            // if the player confirms.
            PopupLayer.instance.initWidget(string.Format(LocalizationLoader.getNS(ns.n40391), SanguoPlayer.getOpenGuildFeast()), new Callback(OpenFeast), null);
        }
		else
		{
			OnGetClicked();
		}
    }

    public void OpenFeast()
    {
        // The request is sent only when IsDiamonEnoughFor passes for the same cost.
        if (SanguoPlayer.instance.IsDiamonEnoughFor(SanguoPlayer.getOpenGuildFeast()))
        {
            SanguoNetArmyGroupActivity provider = new SanguoNetArmyGroupActivity();

            provider.getOpenFeast(new Callback<NetMessageModel>(returnOpenFeast));
        }
    }
	
	public void OnGetClicked()
	{
		SanguoNetArmyGroupActivity provider = new SanguoNetArmyGroupActivity();
		
		provider.getGetFeast(new Callback<NetMessageModel>(returnGetFeast));
	}
}

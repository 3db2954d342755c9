/*
 * Shows the countdown to the next online-time reward and handles its server replies. m_time holds
 * remaining seconds and Update lowers it once per elapsed second, formatting it as HH:MM:SS.
 * initWidget sends one init request, returnOnlineInit parses the state and refreshes, and
 * returnOnlineGet shows the claimed reward and then parses the same message as init data.
 */
using UnityEngine;
using System.Collections;

public class HomeLineWidget : MonoBehaviour
{

    /// <summary>
    /// Leftover fraction of a second; the while loop removes whole seconds, so a 2.5 s frame
    /// subtracts 2 from m_time and keeps 0.5.
    /// </summary>
    private float bufferTime = 0;
    private const float updateTime = 1;
    private bool isUpdateNet;
    public OnLineButtonPrefab onlinePre;

    public UILabel timeLabel;

    public int m_time;

    public int m_index;
    // Use this for initialization
    void Awake()
    {
        isUpdateNet = false;
        instance = this;
    }

    public static HomeLineWidget instance = null;
    // Update is called once per frame
    void Update()
    {
        if (m_time > 0)
        {
            bufferTime = bufferTime + Time.deltaTime;

            if (bufferTime >= updateTime)
            {
                while (bufferTime >= updateTime)
                {
                    bufferTime = bufferTime - updateTime;
                    m_time = m_time - 1;
                }
                updateTimeUI();
            }
        }
    }

    public void initWidget()
    {
        // isUpdateNet makes only the first call query the server; later calls just refresh.
        if (!isUpdateNet&& BtnFunManager.getInstance().CheckBtnIsOpenBySid(10004, true))
        {
            isUpdateNet = true;
            SanguoNetOnline temp = new SanguoNetOnline();
            temp.getOnlineInit(new Callback<NetMessageModel>(returnOnlineInit));
        }
        else
        {
            updateUI();
        }
    }

    public void updateUI()
    {
        gameObject.SetActive(true);

        updateTimeUI();

        if (OnLinePanel.instance.state == SanguoPanel.PanelState.PS_Active)
        {
            OnLinePanel.instance.updateUI();
        }

        onlinePre.setCall(new CallbackB(isShow));
    }

    private bool isShow()
    {
        if (m_time <= 0)
        {
            return true;
        }
        return false;
    }


    public void updateTimeUI()
    {
        if (m_time > 0)
        {
            // 3725 seconds gives hour 1, minute 2, second 5, shown as 01:02:05.
            int hour = m_time / 3600;
            int minute = (m_time % 3600) / 60;
            int second = m_time % 60;
            timeLabel.text = hour.ToString("D2") + ":" + minute.ToString("D2") + ":" + second.ToString("D2");
        }
        else
        {
            // At zero or below, the label shows a localized string instead of a time, and isShow
            // reports true.
            timeLabel.text = LocalizationLoader.getNS(40027);
            if (OnLinePanel.instance.state == SanguoPanel.PanelState.PS_Active)
            {
                OnLinePanel.instance.updateUI();
            }
            
        }
    }

    public void returnOnlineInit(NetMessageModel message)
    {
        // The list is cleared first, so each reply replaces the rewards rather than adding to
        // them.
        SanguoPlayer.instance.onlineArray.Clear();

        // Read order must match the reply: code byte, open flag, entry count, each entry's time
        // and reward, then current index and remaining seconds.
        byte rCode = message.ReadByte();
        bool isOpen = message.ReadBool();

        if (isOpen)
        {
            int count = message.ReadShort();
            for (int i = 0; i < count; i++)
            {
                SanguoOnline temp = new SanguoOnline();
                temp.time = message.ReadInt();
                temp.reward = message.ReadReward();
                SanguoPlayer.instance.onlineArray.Add(temp);
            }
            m_index = message.ReadShort();
            m_time = message.ReadInt();
            // 领取
            updateUI();
        }
        else
        {
            // When the feature is closed, the open panel is closed and the home button is hidden.
            OnBackClicked();
            if (OnLinePanel.instance.state == SanguoPanel.PanelState.PS_Active)
            {
                OnLinePanel.instance.OnBackClicked();
            }

            if (SanguoHome.instance.BtnOnLineReward != null)
            {
                SanguoHome.instance.BtnOnLineReward.SetActive(false);
            }
        }
    }

    public void returnOnlineGet(NetMessageModel message)
    {

        ArrayList itemList = new ArrayList();
        // m_index still holds the index from the previous parse, so the reward shown is the one
        // just claimed, before returnOnlineInit overwrites it.
        SanguoOnline temp = (SanguoOnline)SanguoPlayer.instance.onlineArray[m_index];
        itemList.Add(temp.reward);
        AwardPopupPanel.instance.initWidget(itemList,null, AwardPopupPanel.AwakePopupType.APT_Node);

        returnOnlineInit(message);
    }
    public void OnBackClicked()
    {
    }
    public void OnOnlineClicked()
    {
        OnLinePanel.instance.initWidget();

    }

    public void OnGetClicked()
    {
        SanguoNetOnline temp = new SanguoNetOnline();
        temp.getOnlineGet(new Callback<NetMessageModel>(returnOnlineGet));
    }

    
}

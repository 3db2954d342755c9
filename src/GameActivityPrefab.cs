/*
 * Sets up one activity card in the activity menu from a GameActivityTemplate. It sets the
 * localized name and description, a GameObject name chosen by sid, a "double" hint label, the card
 * size and collider, and a lock overlay with the condition text. initWidget stores the template
 * and callback, then calls updateUI. OnClicked passes the template back to the owner.
 */
using UnityEngine;

public class GameActivityPrefab : MonoBehaviour {
    public UIWidget PrefabBG;
    public UIButton button;
    public UILabel nameLabel;
    public UITexture iconSprite;
    public UILabel dictLabel;
    public UILabel labelDesc;
    public GameObject lockObj;
    public UILabel lockLabel;

    /// <summary>
    /// Not assigned in the inspector. updateUI looks it up by child name each time it runs.
    /// </summary>
    private UILabel DoubleHintLabel;

    private Callback<GameActivityTemplate> m_call;
    private GameActivityTemplate m_temp;

    //初始化控件
    public void initWidget(GameActivityTemplate temp, Callback<GameActivityTemplate> call)
    {
        m_temp = temp;
        m_call = call;
        updateUI();
    }

    public void updateUI()
    {
        DoubleHintLabel = SanguoPlayer.getObjByName(this.gameObject, "DoubleHintLabel").GetComponent<UILabel>();

        string path = string.Empty;
        labelDesc.text = LocalizationLoader.getNS(int.Parse(m_temp.desc));
        nameLabel.text = LocalizationLoader.getNS(int.Parse(m_temp.name)); 
        DoubleHintLabel.gameObject.SetActive(false);

        int doubleInt = 0;

        // Each sid listed here gets a fixed GameObject name, and some also get a double-activity
        // number. Sids 12 and 17 set only the name. A sid not listed keeps its current name, and
        // doubleInt stays 0 so no hint shows.
        if (m_temp.sid == 10)
        {
            gameObject.name = "GameActivityGoldButton";
            doubleInt = SanguoPlayer.instance.getDoubleActivityNumber(5);
        }
        else if (m_temp.sid == 11)
        {
            gameObject.name = "GameActivityBookButton";
            doubleInt = SanguoPlayer.instance.getDoubleActivityNumber(6);
        }
        else if (m_temp.sid == 12)
        {
            gameObject.name = "GameActivityLootButton";
        }
        else if (m_temp.sid == 13)
        {
            gameObject.name = "GameActivityExamButton";
            doubleInt = SanguoPlayer.instance.getDoubleActivityNumber(4);
        }
       
        else if (m_temp.sid == 14)
        {
            gameObject.name = "GameActivityMazeBtn";
            doubleInt = SanguoPlayer.instance.getDoubleActivityNumber(7);
        }

        else if (m_temp.sid == 16)
        {
            gameObject.name = "GameActivityLinkBtn";
            doubleInt = SanguoPlayer.instance.getDoubleActivityNumber(8);
        }
        else if (m_temp.sid == 17)
        {
            gameObject.name = "GameActivityZhishiJSBtn";
        }


        if (doubleInt > 0)
        {
            DoubleHintLabel.gameObject.SetActive(true);
            DoubleHintLabel.text = LocalizationLoader.getNS(40901);            //翻倍日
        }

        BoxCollider thisCollider = gameObject.GetComponent<BoxCollider>();
        UIWidget thisWidget = gameObject.GetComponent<UIWidget>();
        // The width is always 366. Size 1 gives a height of 182, size 2 gives 376, and any other
        // value gives 574. The background, collider and widget all get the same height, so the
        // clickable area matches what is drawn.
        if (m_temp.size == 1)
        {
            PrefabBG.width = 366;
            PrefabBG.height = 182;
            thisCollider.size = new Vector3(366, 182, 0);
            thisWidget.width = 366;
            thisWidget.height = 182;
        }
        else if (m_temp.size == 2)
        {
            PrefabBG.width = 366;
            PrefabBG.height = 376;
            thisCollider.size = new Vector3(366, 376, 0);
            thisWidget.width = 366;
            thisWidget.height = 376;
        }
        else 
        {
            PrefabBG.width = 366;
            PrefabBG.height = 574;
            thisCollider.size = new Vector3(366, 574, 0);
            thisWidget.width = 366;
            thisWidget.height = 574;
        }

        BoxCollider lockColloder = lockObj.GetComponent<BoxCollider>();
        // The lock overlay's collider copies the card size so that it covers the whole card when
        // shown.
        lockColloder.size = thisCollider.size;
        // There are three states. Open and enterable: the button is enabled and the overlay
        // hidden. Open but not enterable: the overlay shows the time condition text. Closed: the
        // overlay shows the open condition text. The icon texture loads from the same path in
        // every state.
        if (m_temp.isOpen)
        {
            if (m_temp.isEnter)
            {
                path = "UI/Atlas/fullscreen/" + m_temp.sprite;
                iconSprite.mainTexture = Resources.Load(path) as Texture;
                button.enabled = true;
                lockObj.SetActive(false);
            }
            else
            {
                path = "UI/Atlas/fullscreen/" + m_temp.sprite;
                iconSprite.mainTexture = Resources.Load(path) as Texture;
                button.enabled = false;
                lockObj.SetActive(true);
                lockLabel.text = LocalizationLoader.getNS(m_temp.timeconditionDesc);
            }
        }
        else
        {
            path = "UI/Atlas/fullscreen/" + m_temp.sprite;
            iconSprite.mainTexture = Resources.Load(path) as Texture;
            button.enabled = false;

            lockObj.SetActive(true);
            lockLabel.text = LocalizationLoader.getNS(m_temp.conditionDesc);
        }

        iconSprite.width = m_temp.nameSpriteW;
        iconSprite.height = m_temp.nameSpriteH;

        // The [FF0505]...[-] tags are NGUI colour markup, so the text of a closed activity shows
        // in red.
        if (m_temp.isOpen)
        {
            dictLabel.text = LocalizationLoader.getNS(m_temp.timeconditionDesc);
        }
        else
        {
            dictLabel.text = "[FF0505]" + LocalizationLoader.getNS(m_temp.conditionDesc) + "[-]";
        }


    }

    public void OnClicked()
    {
        if (m_call != null)
        {
            m_call(m_temp);
        }
    }
}

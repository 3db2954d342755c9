/*
 * Shows one guild in a join list and sends the join request. InitAndRefreshInfo needs m_info set
 * first. It fills the labels, shows the leader in a reused item box, and sets the button text from
 * m_requestType. A click sends joinGuild. The reply handler either shows a notice (type 0) or, for
 * type 1, stores the guild id on the player and fetches that guild's details. retunGetGuildInfo
 * then loads those details into UiGuildMainUiWidget and moves the join panel out of view.
 */
using UnityEngine;

public class GuildJoinItemInfo : MonoBehaviour
{

    public GuildInfo m_info;
    private UILabel LabelGuildName;
    private UILabel LabelGuildLevel;
    private UILabel LabelGuildPlayer;
    private UILabel LabelGuildMonsterName;
    private UILabel LabelGuildNotice;
    private UILabel LabelBtnSureJoin;
    private UILabel LabelPosition, LabelGuildNoticeTitle;


    private GameObject btnSureToJoin;

    /// <summary>
    /// When true, InitAndRefreshInfo hides the join button; nothing here shows it again.
    /// </summary>
    public bool IsHideBtn;


    /// <summary>
    /// Created on the first refresh and kept for later ones.
    /// </summary>
    private GameObject itemBox;

    public string itemPath = "UI/prefab/itembox";

    void Start()
    {
    
    }

    void Update()
    {

    }

    public void InitAndRefreshInfo()

    {
        if (m_info != null)
        {
            // Only the first call clones the prefab, so repeated refreshes reuse one box at x =
            // -420 and scale 0.8.
            if (itemBox == null)
            {
                itemBox = Instantiate(Resources.Load(itemPath)) as GameObject;
                itemBox.transform.parent = gameObject.transform;
                itemBox.transform.localPosition = new Vector3(-420, 0, 0);
                itemBox.transform.localScale = new Vector3(0.8f, 0.8f, 1);
            }

            // The leader is shown as a SanguoHero built from the leader's sid with type 99, and
            // its level label is hidden.
            SanguoHero item = new SanguoHero();
            item.type = 99;
            item.sid = m_info.m_leaderInfo.sid;
            itemBox.GetComponent<ItemBox>().setItem(item, -1);
            itemBox.GetComponent<ItemBox>().setLvlLabel(false);

            LabelGuildNoticeTitle = SanguoPlayer.getObjByName(gameObject
            , "LabelGuildNoticeTitle").GetComponent<UILabel>();

            LabelPosition = SanguoPlayer.getObjByName(gameObject
            , "LabelPosition").GetComponent<UILabel>();

            LabelBtnSureJoin = SanguoPlayer.getObjByName(gameObject
                ,"LabelBtnSureJoin").GetComponent<UILabel>();

            LabelGuildName = SanguoPlayer.getObjByName(gameObject
                , "LabelGuildName").GetComponent<UILabel>();

            LabelGuildLevel = SanguoPlayer.getObjByName(gameObject
                , "LabelGuildLevel").GetComponent<UILabel>();

            LabelGuildPlayer = SanguoPlayer.getObjByName(gameObject
                , "LabelGuildPlayer").GetComponent<UILabel>();

            LabelGuildMonsterName = SanguoPlayer.getObjByName(gameObject
                , "LabelGuildMonsterName").GetComponent<UILabel>();

            LabelGuildNotice = SanguoPlayer.getObjByName(gameObject
                , "LabelGuildNotice").GetComponent<UILabel>();

            btnSureToJoin = SanguoPlayer.getObjByName(gameObject
                , "btnSureToJoin");


            UIEventListener.Get(btnSureToJoin).onClick = FunBtnClick;

            LabelGuildName.text = m_info.m_guildName;
            LabelGuildLevel.text = "Lv." + m_info.m_guildLevel;
            LabelGuildPlayer.text = LocalizationLoader.getNS(30108) + m_info.m_memberSize + "/"
                + m_info.m_memberMaxSize;
            LabelGuildMonsterName.text = m_info.m_leaderInfo.name;
            LabelGuildNotice.text = m_info.m_guildNotice;
            LabelGuildNoticeTitle.text = LocalizationLoader.getNS(30109) + ":";
            LabelPosition.text = LocalizationLoader.getNS(30110);

            // The request type picks the button text; values other than 0 and 1 leave whatever
            // text it had.
            if (m_info.m_requestType == 0)
            {
                LabelBtnSureJoin.text = LocalizationLoader.getNS(40007);
            }
            else if (m_info.m_requestType == 1)
            {
                LabelBtnSureJoin.text = LocalizationLoader.getNS(30111);
            }

            if (IsHideBtn)
            {
                btnSureToJoin.SetActive(false);
            }
        }
        else
        {
            Debug.Log("公会列表信息出错");
        }
    }

    /// <summary>
    /// Sends the join request for m_info's guild; the reply goes to retunJoinGuild.
    /// </summary>
    public void FunBtnClick(GameObject obj)
    {
        SanguoNetArmyGroup sanguoArmy = new SanguoNetArmyGroup();
            sanguoArmy.joinGuild(m_info.m_guildId, retunJoinGuild);
    }

    //加入公会返回
    public void retunJoinGuild(NetMessageModel message)
    {
        Debug.Log("加入公会返回");

        // The leading byte of the reply is read and discarded.
        message.ReadByte();

        // Type 0 only shows a notice; type 1 treats the join as done and loads the guild.
        if (m_info.m_requestType == 0)
        {
            PopupLayer.instance.initWidget(LocalizationLoader.getNS(30112), null, null);
            PopupLayer.instance.setShow2Button(false);
        }
        else if (m_info.m_requestType == 1)
        {
            //这样获取公会信息
            SanguoPlayer.instance.guildID = m_info.m_guildId;
            // guildID is set first because the info request below is made with it.
            SanguoNetArmyGroup sanguoArmy = new SanguoNetArmyGroup();
            sanguoArmy.getUserGuildInfo(SanguoPlayer.instance.guildID,
                        retunGetGuildInfo);
        }
    }

    //查询公会信息返回
    public void retunGetGuildInfo(NetMessageModel message)
    {
        Debug.Log("查询公会信息返回");

        // Reply fields are read in a fixed order: a byte that is dropped, the guild, the feast,
        // then the contribution, which is written onto the guild object just read. Reading them
        // out of order would misparse the rest.
        message.ReadByte();
        UiGuildMainUiWidget.instance.m_guildInfo = message.ReadGuild();

        SanguoPlayer.instance.guildFeast = message.ReadFeast();//读取公会宴会信息

        //读取贡献
        UiGuildMainUiWidget.instance.m_guildInfo.m_contribution = message.ReadInt();

        // The main guild widget is built from the new info, then the join/create panel is hidden
        // by moving it to 5000, 5000.
        UiGuildMainUiWidget.instance.initWidget(false);

        UiGuildObjJoinOrCreat.instance.gameObject.transform.localPosition =
            new Vector3(5000, 5000, 0);
    }
}

/*
 * Shows one guild card row with its icon, level, description and level-up button, driven by m_info
 * and the GuildCardTemplate found from its sid. refreshInfo must run after m_info is set. It
 * caches child widgets, clones a card icon from Resources, and picks one of three states from the
 * level: locked at 0, full at 20, otherwise upgradable. The level-up button hands this row and its
 * CardInfo to UIGuildCardUpgradeWidget.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Card id and level pair used by the card rows; level 0 means the card isn't open yet.
/// </summary>
public class CardInfo
{
    public int sid;
    /// <summary>
    /// 0 为没有开启 0级
    /// </summary>
    public int level;
}

public class GuildCardLevelUpItem : MonoBehaviour
{

    public CardInfo m_info = new CardInfo();
    /// <summary>
    /// Template looked up from m_info.sid in refreshInfo. It supplies the sprite, name key, type
    /// and open level.
    /// </summary>
    public GuildCardTemplate m_tem;

    private UILabel LabelCardName;
    private UILabel LabelCardLevel;
    private UILabel LabelExpJinDu;
    private UILabel LabelCardDes;
    private UILabel LabelBtnLevelUp;
    private UILabel LabelFullLevel;
    private UILabel LabelLockDes;

    private GameObject BtnLevelUp;
    private GameObject objFullLevel;
    private GameObject objLock;

    //脚底图
    private UISprite SpriteBg;
    //描述对话框
    private UISprite SpriteDesBg;
    //卡牌图标
    public GameObject CardItem;
    //预加载卡牌预制
    private string CardPath = "UI/Prefab/GuildCard";

    private static Dictionary<string, int> gp;


    void Start()
    {
    }

    void Update()
    {
    }


    /// <summary>
    /// Each call loads and clones a card icon from CardPath and places it under this row at x =
    /// -360.
    /// </summary>
    public void refreshInfo()
    {
        LabelLockDes = SanguoPlayer.getObjByName(gameObject,
            "LabelLockDes").GetComponent<UILabel>();
        LabelCardName = SanguoPlayer.getObjByName(gameObject,
            "LabelCardName").GetComponent<UILabel>();

        LabelCardLevel = SanguoPlayer.getObjByName(gameObject,
            "LabelCardLevel").GetComponent<UILabel>();

        LabelCardDes = SanguoPlayer.getObjByName(gameObject,
            "LabelCardDes").GetComponent<UILabel>();
        LabelBtnLevelUp = SanguoPlayer.getObjByName(gameObject,
            "LabelBtnLevelUp").GetComponent<UILabel>();
        LabelFullLevel = SanguoPlayer.getObjByName(gameObject,
            "LabelFullLevel").GetComponent<UILabel>();
        LabelFullLevel.text = LocalizationLoader.getNS(30177);

        BtnLevelUp = SanguoPlayer.getObjByName(gameObject, "BtnLevelUp");
        objLock = SanguoPlayer.getObjByName(gameObject, "objLock");
        objFullLevel = SanguoPlayer.getObjByName(gameObject, "objFullLevel");

        m_tem = GuildCardTemplate.getGuildCardBySid(m_info.sid);

        #region 加载卡牌
        GameObject CardPrefab = Resources.Load(CardPath) as GameObject;
        GameObject CardIcon = GameObject.Instantiate(CardPrefab) as GameObject;
        CardIcon.transform.parent = gameObject.transform;
        CardIcon.transform.localScale = Vector3.one;
        CardIcon.transform.localPosition = new Vector3(-360,0, 0);
        UISprite sprite = SanguoPlayer.getObjByName(CardIcon, "SpriteIcon")
            .GetComponent<UISprite>();

        sprite.spriteName = m_tem.sprite;
        SanguoPlayer.getObjByName(CardIcon, "SpriteBk").SetActive(true);
        #endregion

        UIEventListener.Get(BtnLevelUp).onClick = FunBtnClick;
        LabelBtnLevelUp.text = LocalizationLoader.getNS(40039);

        // The template's name is a number stored as text and is parsed into a localization key.
        LabelCardName.text = LocalizationLoader.manager[int.Parse(m_tem.name)];

        //是否开启卡牌

        //判断是否卡牌满级
        if (m_info.level != 0)
        {
            // An open card shows its effect text for the current level, wrapped in color tags for
            // the label.
            LabelCardDes.text = "[D6C7A5]" + LocalizationLoader.getNS(30263) + 
                "[-][C69E6B]" +
                SanguoPlayer.getGuildCardDes(m_tem.type, m_info.level)
                + "[-]";
            // Level 20 counts as full: only the full-level mark shows, and LabelCardLevel keeps
            // whatever text it had.
            if (m_info.level == 20)
            {
                objFullLevel.SetActive(true);
                BtnLevelUp.SetActive(false);
                objLock.SetActive(false);
            }
            else
            {
                objFullLevel.SetActive(false);
                objLock.SetActive(false);
                BtnLevelUp.SetActive(true);
                LabelCardLevel.text = "Lv." + m_info.level;
            }
        }
        else
        {
            // A locked card shows Lv.1, the open-level hint filled from m_tem.openLevel, and its
            // effect text for level 0, with no upgrade button.
            objFullLevel.SetActive(false);
            objLock.SetActive(true);
            LabelCardLevel.text = "Lv.1";
            LabelLockDes.text = string.Format(LocalizationLoader.getNS(30178),m_tem.openLevel);
            BtnLevelUp.SetActive(false);
            LabelCardDes.text = "[D6C7A5]" + LocalizationLoader.getNS(30263) + ":[-][C69E6B]" 
                + SanguoPlayer.getGuildCardDes(m_tem.type, m_info.level) + "[-]";
        }
    }


    /// <summary>
    /// Acts only when the clicked object is named BtnLevelUp; other names fall through.
    /// </summary>
    public void FunBtnClick(GameObject obj)
    {
        switch (obj.name)
        {

            case "BtnLevelUp":
                // The row is stored on the widget before the level-up info is shown, so the widget
                // knows which row started it.
                UIGuildCardUpgradeWidget.instance.m_curUpSelectedItem = gameObject;
                UIGuildCardUpgradeWidget.instance.InitAndShowLvUpInfo(m_info);
                break;
            default:
                break;

        }
    }
}

/*
 * Drives one guild skill entry in a list. initWidget stores the skill and the two button
 * callbacks, looks up its GuildSkillTemplate by skillSid, and calls updateUI. updateUI compares
 * the guild level held by UiGuildMainUiWidget.instance with the template's openLevel. At or above
 * that level it draws the unlocked view: level, progress, current effect and both buttons. Below
 * it, it draws the locked view: first-level values plus an opening hint. The two click handlers
 * only hand the stored skill back to whichever callback was supplied.
 */
using UnityEngine;

public class GuildSkillPrefab : MonoBehaviour {

    public UISprite bg;//背景盒子
    public UILabel nameLabel;      //技能名称
    public UILabel LvlLabel;       //技能等级
    public UILabel jinduValue;     //技能进度数值
    public UILabel xiaoguoValue;   //技能效果
    public GameObject button1;     //上位技能界面
    public GameObject button2;     //升级技能按钮
    public GameObject noBg;        //未开启的背景盒子
    public UILabel jinduLabel;     //技能进度文字
    public UISprite jinduSprite;   //进度条
    public UILabel kaiqitishiLabel;//开启提示
    public UILabel xiaoguoLabel;   //效果文字
    public UILabel button1Label;   //按钮1文字
    public UILabel button2Label;   //按钮2文字

    /// <summary>
    /// Set by initWidget, and updateUI reads both m_skill and m_Temp, so updateUI must not run
    /// before initWidget has been called.
    /// </summary>
    private SanguoGuildSkill m_skill;
    private GuildSkillTemplate m_Temp;
    private Callback<SanguoGuildSkill> m_call1;
    private Callback<SanguoGuildSkill> m_call2;

	// Use this for initialization
	void Start () {
        button1Label.text = LocalizationLoader.getNS(40725);
        button2Label.text = LocalizationLoader.getNS(40726);
        jinduLabel.text = LocalizationLoader.getNS(40369);
        xiaoguoLabel.text = LocalizationLoader.getNS(40368);
	}

    /**
     * 初始化组件
     * skill 公会界面中SanguoGuildPlayer里skillDict里的每一个
     */
    public void initWidget(SanguoGuildSkill skill, Callback<SanguoGuildSkill> call1, Callback<SanguoGuildSkill> call2)
    {
        m_skill = skill;
        m_call1 = call1;
        m_call2 = call2;
        m_Temp = GuildSkillTemplate.getTemplate(m_skill.skillSid);

        updateUI();
    }

    /**
     * 刷新UI
     */
    public void updateUI()
    {
        // The template's name and desc hold numeric strings, and int.Parse turns them into
        // localization keys.
        nameLabel.text = LocalizationLoader.getNS(int.Parse(m_Temp.name));

        // The skill is unlocked when the guild level is at least openLevel. For example, guild
        // level 5 with openLevel 5 takes this branch.
        if (UiGuildMainUiWidget.instance.m_guildInfo.m_guildLevel >= m_Temp.openLevel)
        {
            noBg.SetActive(false);
            button1.SetActive(true);
            button2.SetActive(true);
            jinduValue.gameObject.SetActive(true);
            LvlLabel.gameObject.SetActive(true);

            LvlLabel.text = "Lv." + m_skill.skillLvl;

            if (m_skill.skillLvl >= m_Temp.maxLevel)
            {
                jinduValue.text = LocalizationLoader.getNS(30177);
            }
            else
            {
                // The per-level tables are indexed from zero, so level n reads entry n - 1, and
                // skillLvl is expected to be 1 or more here.
                jinduValue.text = m_skill.skillExp + "/" + m_Temp.expsInt[m_skill.skillLvl - 1];
            }

            /////进度条
            float i = (float)m_skill.skillExp / (float)m_Temp.expsInt[m_skill.skillLvl - 1];
            // Scales the bar on X by current exp over the requirement for the current level. For
            // example, 30 exp of 120 gives 0.25.
            jinduSprite.transform.localScale = new Vector3(i, 1, 1);

            // effectType 1 formats the table value as-is. Any other type passes it through
            // getAttrValueToString with 2 and appends a percent sign.
            if (m_Temp.effectType == 1)
            {
                xiaoguoValue.text = string.Format(LocalizationLoader.getNS(int.Parse(m_Temp.desc)), m_Temp.valuesInt[m_skill.skillLvl - 1]);
            }
            else
            {
                string perStr = SanguoPlayer.getAttrValueToString(m_Temp.valuesInt[m_skill.skillLvl - 1], 2) + "%";

                xiaoguoValue.text = string.Format(LocalizationLoader.getNS(int.Parse(m_Temp.desc)),perStr);
            }


        }
        else
        {
            // Locked skills hide the level and both buttons. They still show an empty progress of
            // 0 over the first level's requirement, together with the first level's effect.
            jinduValue.gameObject.SetActive(true);
            LvlLabel.gameObject.SetActive(false);
            button1.SetActive(false);
            button2.SetActive(false);

            ////进度条
            jinduValue.text = 0 + "/" + m_Temp.expsInt[0];
            jinduSprite.transform.localScale = new Vector3(0, 1, 1);

            noBg.SetActive(true);

            // The hint takes openLevel as its only format argument.
            kaiqitishiLabel.text = string.Format(LocalizationLoader.getNS(40370),m_Temp.openLevel);

            if (m_Temp.effectType == 1)
            {
                xiaoguoValue.text = string.Format(LocalizationLoader.getNS(int.Parse(m_Temp.desc)), m_Temp.valuesInt[0]);
            }
            else
            {
                string perStr = SanguoPlayer.getAttrValueToString(m_Temp.valuesInt[0], 2) + "%";

                xiaoguoValue.text = string.Format(LocalizationLoader.getNS(int.Parse(m_Temp.desc)),perStr);
            }
        }
    }

    public void OnButton1Clicked()
    {
        // Callbacks may be null, in which case the click does nothing.
        if (m_call1 != null)
        {
            m_call1(m_skill);
        }
    }

    public void OnButton2Clicked()
    {
        if (m_call2 != null)
        {
            m_call2(m_skill);
        }
    }
}

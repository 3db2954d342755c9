/*
 * A popup for spending coins (m_type 0) or diamonds (any other m_type) on a guild skill.
 * initWidget must run first: it stores the skill, its template and the callback, fills the amount
 * box with a default, and calls updateUI. updateUI draws the level, progress, effect, costs and
 * today's spending against the daily cap. OnUpClicked checks the amount and asks for confirmation
 * when the skill is at max or the gain would reach the level threshold; CallUpClicked then passes
 * the amount to the callback. updateFX plays an effect and redraws, and OnBackClicked moves the
 * popup away and removes the effect.
 */
using UnityEngine;

public class GuildSkillUpPopup : MonoBehaviour
{
    public UILabel titleLabel;

    public UILabel lvlLabel;
    public UILabel nameLabel;

    public UILabel jinduValue;
    public UISprite jinduSprite;

    public UILabel xiaoguoLabel;
    public UILabel xiaoguoValue;

    public UILabel tishi1Label;
    public UILabel tishi2Label;

    public UILabel xiaohaoLabel;
    public UILabel upMaxLabel;
    public UILabel upMaxValue;

    public UIInput input;

    public UILabel dangqianValue;

    public UILabel shangjiLabel;

    public UISprite icon1;
    public UISprite icon2;
    public UISprite icon3;
    public UISprite icon4;

    public UILabel jindu1Label;
    public UILabel jinduLabel;
    public UILabel dangqianLabel;
    public UILabel qinglingLabel;

    /// <summary>
    /// Receives the amount to spend; OnUpClicked does nothing while it is null.
    /// </summary>
    private Callback<int> m_call;

    private SanguoGuildSkill m_skill;

    private GuildSkillTemplate m_Temp;

    /// <summary>
    /// 0 selects the coin path. Every other value takes the diamond path in updateUI, while the cap
    /// checks in OnUpClicked test for exactly 0 and 1.
    /// </summary>
    private int m_type;

    private UILabel UpPopSkillHintLabel;
    /// <summary>
    /// Daily caps, compared against the amounts already spent today as read from the player's stage
    /// dictionary.
    /// </summary>
    int goldMax = 1000000;//铜钱升级最大值
    int daimMax = 1000;//钻石升级最大值


    /// <summary>
    /// Shows the popup by moving it to the origin; OnBackClicked hides it by moving it to 5000,
    /// 5000.
    /// </summary>
    public void initWidget(SanguoGuildSkill skill, int type, Callback<int> call)
    {
        this.gameObject.transform.localPosition = new Vector3(0, 0, 0);

        m_skill = skill;
        m_call = call;
        m_type = type;
        m_Temp = GuildSkillTemplate.getTemplate(m_skill.skillSid);

        // The default amount depends on the currency: 1000 for coins, 10 for diamonds.
        if (m_type == 0)
        {
            input.value = "1000";//铜钱升级默认为1000
            input.label.text = "1000";
        }
        else {
            input.value = "10";//钻石升级默认为10
            input.label.text = "10";
        }

        updateUI();
       
    }

    /// <summary>
    /// Reads m_skill and m_Temp, so it must not run before initWidget.
    /// </summary>
    private void updateUI()
    {
        UpPopSkillHintLabel = SanguoPlayer.getObjByName(this.gameObject, "UpPopSkillHintLabel").GetComponent<UILabel>();
        UpPopSkillHintLabel.text = LocalizationLoader.getNS(40720);
        qinglingLabel.text = LocalizationLoader.getNS(40651);//清零

        lvlLabel.text = "Lv." + m_skill.skillLvl;

        nameLabel.text = LocalizationLoader.getNS(int.Parse(m_Temp.name));
        jinduLabel.text = LocalizationLoader.getNS(40369);
        dangqianLabel.text = LocalizationLoader.getNS(40065);
        jindu1Label.text = LocalizationLoader.getNS(40369);

        //技能满级
        if (m_skill.skillLvl >= m_Temp.maxLevel)
        {
            // At max level the bar is full, and the effect shown is the current level's value at
            // valuesInt[skillLvl - 1].
            jinduValue.text = LocalizationLoader.getNS(30177);
            jinduSprite.transform.localScale = new Vector3(1, 1, 1);

            xiaoguoLabel.text = LocalizationLoader.getNS(40368);
            if (m_Temp.effectType == 1)
            {
                xiaoguoValue.text = string.Format(LocalizationLoader.getNS(int.Parse(m_Temp.desc)),
                    m_Temp.valuesInt[m_skill.skillLvl - 1]);
            }
            else {
                // effectType 1 shows the raw value; other types format it with
                // getAttrValueToString and add a percent sign.
                string value = SanguoPlayer.getAttrValueToString(m_Temp.valuesInt[m_skill.skillLvl - 1], 2) + "%";
                xiaoguoValue.text = string.Format(LocalizationLoader.getNS(int.Parse(m_Temp.desc)),
                    value);
            }

        }
        else {
            // Below max, progress is skillExp over expsInt[skillLvl - 1], so 30 of 120 gives an x
            // scale of 0.25. The effect shown is the next level's value at valuesInt[skillLvl].
            jinduValue.text = m_skill.skillExp + "/" + m_Temp.expsInt[m_skill.skillLvl - 1];
            float value = (float)m_skill.skillExp / (float)m_Temp.expsInt[m_skill.skillLvl - 1];
            jinduSprite.transform.localScale = new Vector3(value, 1, 1);

            xiaoguoLabel.text = LocalizationLoader.getNS(40151);
            if (m_Temp.effectType == 1)
            {
                xiaoguoValue.text = string.Format(LocalizationLoader.getNS(int.Parse(m_Temp.desc)),
                    m_Temp.valuesInt[m_skill.skillLvl ]);
            }
            else
            {
                string value1 = SanguoPlayer.getAttrValueToString(m_Temp.valuesInt[m_skill.skillLvl ], 2) + "%";
                xiaoguoValue.text = string.Format(LocalizationLoader.getNS(int.Parse(m_Temp.desc)),
                    value1);
            }
        }

        xiaohaoLabel.text = LocalizationLoader.getNS(40064);

        if(m_type == 0)
        {//升级
            titleLabel.text = LocalizationLoader.getNS(40371);//铜钱升级
            shangjiLabel.text = LocalizationLoader.getNS(40371);//铜钱升级

            icon1.spriteName = SanguoPlayer.getMoneyIcon(1);
            icon2.spriteName = SanguoPlayer.getMoneyIcon(1);
            icon3.spriteName = SanguoPlayer.getMoneyIcon(1);
            icon4.spriteName = SanguoPlayer.getMoneyIcon(1);

            // The hint text holds two parts split on '*', one for each tip label.
            string[] arr = LocalizationLoader.getNS(40394).Split('*');
            tishi1Label.text = arr[0];
            tishi2Label.text = arr[1];
            upMaxLabel.text = LocalizationLoader.getNS(40393);
            // Shows today's spent amount over the cap, for example 250000/1000000.
            upMaxValue.text = SanguoPlayer.instance.getStageDictValue(DailyState.TECH_BUILD_PT_VALUE) + "/" + goldMax;
            dangqianValue.text = SanguoPlayer.instance.money.ToString();
        }
        else { 
            titleLabel.text = LocalizationLoader.getNS(40372);//钻石升级
            shangjiLabel.text = LocalizationLoader.getNS(40372);//钻石升级

            icon1.spriteName = SanguoPlayer.getMoneyIcon(2);
            icon2.spriteName = SanguoPlayer.getMoneyIcon(2);
            icon3.spriteName = SanguoPlayer.getMoneyIcon(2);
            icon4.spriteName = SanguoPlayer.getMoneyIcon(2);

            string[] arr = LocalizationLoader.getNS(40395).Split('*');
            tishi1Label.text = arr[0];
            tishi2Label.text = arr[1];
            upMaxLabel.text = LocalizationLoader.getNS(40652);
            upMaxValue.text = SanguoPlayer.instance.getStageDictValue(DailyState.TECH_BUILD_GJ_VALUE) + "/" + daimMax;
            dangqianValue.text = SanguoPlayer.instance.diamond.ToString();
        }
    }

    /// <summary>
    /// Checks run in order: empty, zero, cap already reached, then cap exceeded by this amount.
    /// Each failure queues a message in SanguoHome.xialaList and returns without calling back.
    /// </summary>
    public void OnUpClicked()
    {
        if (m_call != null)
        {
            if (input.value == string.Empty)
            {
                SanguoHome.xialaList.Add(LocalizationLoader.getNS(40719));//升级数量不能为空
                if (m_type == 0)
                {
                    input.value = "1000";//铜钱升级默认为1000
                    input.label.text = "1000";
                }
                else
                {
                    input.value = "10";//钻石升级默认为10
                    input.label.text = "10";
                }
                return;
            }

            // A zero amount, as left by OnQinglingClicked, is rejected and the box is reset to its
            // default.
            int value = int.Parse(input.value);
            if (value == 0)
            {
                SanguoHome.xialaList.Add(LocalizationLoader.getNS(40721));//升级数量不能为0
                if (m_type == 0)
                {
                    input.value = "1000";//铜钱升级默认为1000
                    input.label.text = "1000";
                }
                else
                {
                    input.value = "10";//钻石升级默认为10
                    input.label.text = "10";
                }
                return;
            }

            if (m_type == 0 && SanguoPlayer.instance.getStageDictValue(DailyState.TECH_BUILD_PT_VALUE) >= goldMax)
            {
                SanguoHome.xialaList.Add(LocalizationLoader.getNS(40722));//已达今日最大升级值
                return;
            }
            if (m_type == 1 && SanguoPlayer.instance.getStageDictValue(DailyState.TECH_BUILD_GJ_VALUE) >= daimMax)
            {
                SanguoHome.xialaList.Add(LocalizationLoader.getNS(40722));//已达今日最大升级值
                return;
            }

            //今日已升级数量+输入数量大于上限
            if (m_type == 0 && SanguoPlayer.instance.getStageDictValue(DailyState.TECH_BUILD_PT_VALUE) + value > goldMax)
            {
                // With 999500 coins already spent today, entering 1000 gives 1000500 > 1000000, so
                // the amount is refused.
                SanguoHome.xialaList.Add(LocalizationLoader.getNS(40722));//已达今日最大升级值
                return;
            }
            if (m_type == 1 && SanguoPlayer.instance.getStageDictValue(DailyState.TECH_BUILD_GJ_VALUE) + value > daimMax)
            {
                SanguoHome.xialaList.Add(LocalizationLoader.getNS(40722));//已达今日最大升级值
                return;
            }

            //判断是否技能满级
            if (m_skill.skillLvl >= m_Temp.maxLevel)
            {
                // At max level, and when the gain would reach the current threshold, a
                // confirmation popup calls CallUpClicked on accept; otherwise it is called
                // straight away.
                PopupLayer.instance.initWidget(LocalizationLoader.getNS(40723), new Callback(CallUpClicked),null);
            }
            else {
                //判断升级会不会满级
                int exp = GetMoneyToExp(value);
                // 1000 coins give 10 exp; with 115 of 120 exp, 125 ≥ 120 triggers the
                // confirmation.
                if (exp + m_skill.skillExp >= m_Temp.expsInt[m_skill.skillLvl - 1])
                {
                    PopupLayer.instance.initWidget(LocalizationLoader.getNS(40723), new Callback(CallUpClicked), null);
                }
                else {
                    CallUpClicked();
                }
            }
        }
    }

    private void CallUpClicked()
    {
        // Parses the box again at call time, so the callback gets whatever text the box holds
        // then.
        int value = int.Parse(input.value);
        m_call(value);
    }

    //金钱换成经验
    int GetMoneyToExp(int money)
    {
        // Coins convert at 100 per exp point with integer division, so 150 coins give 1. Diamonds
        // give 25 exp each, so 10 give 250.
        int value = 0;
        if (m_type == 0)
        {
            value = money / 100;
        }
        else
        {
            value = money * 25;
        }
        return value;
    }

    private GameObject fxGame;
    /// <summary>
    /// Reuses one effect object. It is placed under the popup at (-35, -50) and toggled off and on
    /// so each call re-activates it, then the UI is redrawn.
    /// </summary>
    public void updateFX()
    {
        if (fxGame == null)
            fxGame = Instantiate(Resources.Load("FX/UI_union_technology")) as GameObject;
        fxGame.SetActive(false);
        fxGame.transform.parent = this.gameObject.transform;
        fxGame.transform.localScale = new Vector3(1, 1, 1);
        fxGame.transform.localPosition = new Vector3(-35, -50, 0);
        fxGame.SetActive(true);

        updateUI();
    }

    public void OnBackClicked()
    {
        this.gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
        // After Destroy, Unity's overloaded null check reports the field as null, so the next
        // updateFX clones a fresh effect.
        if (fxGame!=null)
        {
            Destroy(fxGame);
        }
    }

    public void OnQinglingClicked()
    {
            // Sets the amount to 0; OnUpClicked refuses 0, so the user must enter a new amount.
            input.value = "0";
            input.label.text = "0";
    }
}

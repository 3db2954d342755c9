/*
 * Shows the player's profile screen: resources, name, level, ID, VIP level, experience bar, leader
 * hero and per-team force. Awake parks the panel off screen at (5000, 5000). initWidget then
 * registers updateUI on SanguoPlayer's stateCallbackList, pushes its UI id, moves the panel to the
 * origin, finds the child widgets once through initUI and fills them with updateUI. Player values
 * are read from the SanguoPlayer singleton on each updateUI call rather than cached in the panel.
 * The back button undoes initWidget by popping the UI id and moving the panel off screen, and
 * OnDestroy removes the callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerDetailsPanel : MonoBehaviour {

    GameObject BackButton;
    GameObject JinduSprite;
    GameObject HeroNode;
    GameObject TiliAddButton;
    GameObject JinbiAddButton;
    GameObject ZuanshiAddButton;

    UILabel TitleLabel;
    UILabel NameLabel, LvlLabel;
    UILabel LvlNumberLabel, JinduNumberLabel;
    UILabel IDLabel, IDNumberLabel, VIPNumber;
    UILabel DuiwuJJName, DuiwuJJNumber, Duiwu1Name, Duiwu2Name, Duiwu3Name, Duiwu4Name;
    UILabel TiliNumberLabel, JinbiNumberLabel, ZuanshiNumberLabel, YouqingNumberLabel, GongxianNumberLabel, SuipianNumberLabel, RongyuNumberLabel;
    UILabel[] DuiwuNumber;

    //英雄(队长)
    GameObject HeroItemBox;

    /// <summary>
    /// Static handle assigned in Awake; a later Awake on another panel of this type replaces it.
    /// </summary>
    public static PlayerDetailsPanel instance = null;
    void Awake()
    {
        instance = this;
        // Parking the panel far off screen hides it while leaving it active; initWidget moves it
        // back to the origin.
        gameObject.transform.localPosition = new Vector3(5000f, 5000f, 0f);
    }

    void OnDestroy() {
        // Delegates built from the same target and method compare equal, so a fresh
        // Callback(updateUI) matches the one added in initWidget and Contains and Remove find it.
        if (SanguoPlayer.instance != null && SanguoPlayer.instance.stateCallbackList.Contains(new Callback(updateUI)))
        {
            SanguoPlayer.instance.stateCallbackList.Remove(new Callback(updateUI));
        }
    }

    /******************************** 外接口 START ***********************************/
    public void initWidget()
    {
        // The Contains check keeps repeated initWidget calls from adding updateUI to the list more
        // than once.
        if (SanguoPlayer.instance != null && !SanguoPlayer.instance.stateCallbackList.Contains(new Callback(updateUI)))
        {
            SanguoPlayer.instance.stateCallbackList.Add(new Callback(updateUI));
        }
		
		// Pushed on every open and popped in OnBackButton, so opens and back presses must stay
		// paired.
		WQPUIManage.Instance.PushUIID(WQPUIID.UIIDWanjiaXinxi);
       
	
		
        gameObject.SetActive(true);
        gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
        // initUI must run before updateUI, which dereferences the labels and HeroItemBox that
        // initUI assigns.
        initUI();
        updateUI();
    }

    /******************************** 外接口 END ***********************************/

    /******************************** 内部方法 START ***********************************/
    bool isRead = false;
    void initUI()
    {
        // isRead makes the lookups, click bindings and hero box creation happen once per panel
        // instance, however often initWidget is called.
        if (isRead) return;
        isRead = true;

        // Each lookup is by child name under this panel, so these strings must match the names in
        // the panel's hierarchy.
        BackButton = SanguoPlayer.getObjByName(gameObject, "BackButton");
        JinduSprite = SanguoPlayer.getObjByName(gameObject, "JinduSprite");
        HeroNode = SanguoPlayer.getObjByName(gameObject, "HeroNode");
        TiliAddButton = SanguoPlayer.getObjByName(gameObject, "TiliAddButton");
        JinbiAddButton = SanguoPlayer.getObjByName(gameObject, "JinbiAddButton");
        ZuanshiAddButton = SanguoPlayer.getObjByName(gameObject, "ZuanshiAddButton");
        
        TitleLabel = SanguoPlayer.getObjByName(gameObject, "TitleLabel").GetComponent<UILabel>();
        NameLabel = SanguoPlayer.getObjByName(gameObject, "NameLabel").GetComponent<UILabel>();
        LvlLabel = SanguoPlayer.getObjByName(gameObject, "LvlLabel").GetComponent<UILabel>();
        LvlNumberLabel = SanguoPlayer.getObjByName(gameObject, "LvlNumberLabel").GetComponent<UILabel>();
        JinduNumberLabel = SanguoPlayer.getObjByName(gameObject, "JinduNumberLabel").GetComponent<UILabel>();
        IDLabel = SanguoPlayer.getObjByName(gameObject, "IDLabel").GetComponent<UILabel>();
        IDNumberLabel = SanguoPlayer.getObjByName(gameObject, "IDNumberLabel").GetComponent<UILabel>();
        VIPNumber = SanguoPlayer.getObjByName(gameObject, "VIPNumber").GetComponent<UILabel>();
        DuiwuJJName = SanguoPlayer.getObjByName(gameObject, "DuiwuJJName").GetComponent<UILabel>();
        DuiwuJJNumber = SanguoPlayer.getObjByName(gameObject, "DuiwuJJNumber").GetComponent<UILabel>();
        Duiwu1Name = SanguoPlayer.getObjByName(gameObject, "Duiwu1Name").GetComponent<UILabel>();
        Duiwu2Name = SanguoPlayer.getObjByName(gameObject, "Duiwu2Name").GetComponent<UILabel>();
        Duiwu3Name = SanguoPlayer.getObjByName(gameObject, "Duiwu3Name").GetComponent<UILabel>();
        Duiwu4Name = SanguoPlayer.getObjByName(gameObject, "Duiwu4Name").GetComponent<UILabel>();
        // The team force labels are kept in an array so updateUI can fill them by team index 0 to
        // 3.
        DuiwuNumber = new UILabel[4];
        DuiwuNumber[0] = SanguoPlayer.getObjByName(gameObject, "Duiwu1Number").GetComponent<UILabel>();
        DuiwuNumber[1] = SanguoPlayer.getObjByName(gameObject, "Duiwu2Number").GetComponent<UILabel>();
        DuiwuNumber[2] = SanguoPlayer.getObjByName(gameObject, "Duiwu3Number").GetComponent<UILabel>();
        DuiwuNumber[3] = SanguoPlayer.getObjByName(gameObject, "Duiwu4Number").GetComponent<UILabel>();
        TiliNumberLabel = SanguoPlayer.getObjByName(gameObject, "TiliNumberLabel").GetComponent<UILabel>();
        JinbiNumberLabel = SanguoPlayer.getObjByName(gameObject, "JinbiNumberLabel").GetComponent<UILabel>();
        ZuanshiNumberLabel = SanguoPlayer.getObjByName(gameObject, "ZuanshiNumberLabel").GetComponent<UILabel>();
        YouqingNumberLabel = SanguoPlayer.getObjByName(gameObject, "YouqingNumberLabel").GetComponent<UILabel>();
        GongxianNumberLabel = SanguoPlayer.getObjByName(gameObject, "GongxianNumberLabel").GetComponent<UILabel>();
        SuipianNumberLabel = SanguoPlayer.getObjByName(gameObject, "SuipianNumberLabel").GetComponent<UILabel>();
        RongyuNumberLabel = SanguoPlayer.getObjByName(gameObject, "RongyuNumberLabel").GetComponent<UILabel>();

        // All four buttons share ButFunClicked, which tells them apart by GameObject name.
        UIEventListener.Get(BackButton).onClick = ButFunClicked;
        UIEventListener.Get(TiliAddButton).onClick = ButFunClicked;
        UIEventListener.Get(JinbiAddButton).onClick = ButFunClicked;
        UIEventListener.Get(ZuanshiAddButton).onClick = ButFunClicked;

        // HeroItemBox is created once and reused; updateUI only changes the item shown in it.
        if (HeroItemBox == null)
        {

            HeroItemBox = GameObject.Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;

            // The box is parented to HeroNode and reset to its local origin at three-quarter
            // scale.
            HeroItemBox.transform.parent = HeroNode.transform;
            HeroItemBox.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
            HeroItemBox.transform.localPosition = new Vector3(0f, 0f, 0f);
        }
    }
    /// <summary>
    /// Rewrites every label from current state on each call, so it can run repeatedly, including
    /// through stateCallbackList, without piling anything up.
    /// </summary>
    void updateUI()
    {
        //标题
        TitleLabel.text = LocalizationLoader.getNS(40691);

        //体力、金币、钻石、友情值、公会贡献、碎片、荣誉
        TiliNumberLabel.text = SanguoPlayer.instance.stamina + "/" + SanguoPlayer.instance.TiliMax;
        JinbiNumberLabel.text = SanguoPlayer.instance.money.ToString();
        ZuanshiNumberLabel.text = SanguoPlayer.instance.diamond.ToString();
        YouqingNumberLabel.text = SanguoPlayer.instance.friendshipDot.ToString();
        // Guild contribution is read from the daily-state dictionary rather than from a direct
        // field.
        GongxianNumberLabel.text = SanguoPlayer.instance.getStageDictValue(DailyState.GANG_CONTRIBUTE).ToString();
        SuipianNumberLabel.text = SanguoPlayer.instance.fragment.ToString();
        RongyuNumberLabel.text = SanguoPlayer.instance.honor.ToString();

        LvlLabel.text = LocalizationLoader.getNS(40012);
        IDLabel.text = LocalizationLoader.getNS(40690);

        //名字
        NameLabel.text = SanguoPlayer.instance.nickname;

        //等级
        LvlNumberLabel.text = SanguoPlayer.instance.level.ToString();

        //ID
        IDNumberLabel.text = SanguoPlayer.instance.id.ToString();

        //VIP
        VIPNumber.text = SanguoPlayer.instance.vipLevel.ToString();

        //经验
        float maxValue = SanguoPlayer.instance.exp;
        // maxValue holds the current exp and curValue the cap for the level, so percent is exp
        // over cap: 450 exp of a 1000 cap gives 0.45.
        float curValue = SanguoPlayer.instance.getPlayerMaxExp();
        float percent = 0f;
        percent = maxValue / curValue;
        // fillAmount takes the raw 0 to 1 ratio, while the label below passes percent * 100 (45
        // for 0.45) to getFloatToString with argument 1 and appends %.
        JinduSprite.GetComponent<UISprite>().fillAmount = percent;

        //经验比例
        JinduNumberLabel.text = SanguoPlayer.getFloatToString(percent * 100, 1) + "%";

        //英雄(队长)
        SanguoHero playerHero = SanguoPlayer.instance.getHero(SanguoPlayer.instance.duizhangId);
        // The leader hero is looked up by duizhangId and shown with its level label hidden and
        // touches disabled, so the box is display-only here.
        ItemBox heroIB = HeroItemBox.GetComponent<ItemBox>();
        heroIB.setItem(playerHero, -1);
        heroIB.setLvlLabel(false);
        heroIB.setTouchEnabled(false);
        heroIB.setHeroKuang(true);

        //阵型
        Duiwu1Name.text = SanguoPlayer.getFormationName(0);
        // Formation names 0 to 3 label the four teams, and index 4 labels the DuiwuJJ row.
        Duiwu2Name.text = SanguoPlayer.getFormationName(1);
        Duiwu3Name.text = SanguoPlayer.getFormationName(2);
        Duiwu4Name.text = SanguoPlayer.getFormationName(3);
        DuiwuJJName.text = SanguoPlayer.getFormationName(4);

        // While the button with sid 10012 is open, the DuiwuJJ row shows the force of team
        // formMaxCount; otherwise it shows a localized text instead.
        if (BtnFunManager.getInstance().CheckBtnIsOpenBySid(10012, false))
        {
            #region
            DuiwuJJNumber.text = ForceRegister.getForceForTeam(SanguoPlayer.instance.formMaxCount, false).ToString();
            #endregion

        }
        else
        {
            DuiwuJJNumber.text = LocalizationLoader.manager[30043];
        }

        //玩家模板
        PlayerTemplate pladt = PlayerTemplate.getTemplate(5000);
        // Slots come from template 5000's levelUpExpsInts. An index i below formCount is an
        // available team and shows its force, and any later slot shows red text formatted with
        // levelUpExpsInts[i]. For example, with formCount 2, slots 0 and 1 show force and slots 2
        // and 3 show red text. Each index also addresses DuiwuNumber[i], one of the four labels
        // set in initUI.
        for (int i = 0; i < pladt.levelUpExpsInts.Length; i++)
        {
            if (i < SanguoPlayer.instance.formCount)
            {
                DuiwuNumber[i].text = ForceRegister.getForceForTeam(i, false).ToString();
            }
            else
            {

                string content = string.Format(LocalizationLoader.manager[30045], pladt.levelUpExpsInts[i]);

                // [ff0000] and [-] are NGUI colour markup that begin and end the red text.
                DuiwuNumber[i].text = "[ff0000]" + content + "[-]";
            }
        }
    }

    /******************************** 内部方法 END ***********************************/


    /******************************** 触发器 START ***********************************/
    void ButFunClicked(GameObject obj)
    {
        // The click sound plays for every button before dispatch, including names that no case
        // matches.
        AudioSourcePrefab.instance.audio[12].Play();

        // Case strings must equal the button GameObject names found in initUI.
        switch (obj.name)
        {
            case "BackButton":
                OnBackButton();
                break;
            //体力
            case "TiliAddButton":
                SanguoPlayer.instance.ShowBuyTili();
                break;
            //金币
            case "JinbiAddButton":
                SanguoPlayer.instance.ShowBuyGold();
                break;
            //钻石
            case "ZuanshiAddButton":
                SanguoPlayer.instance.ShowBuyDiamond();
                break;
        }
    }



    /******************************** 触发器 END ***********************************/



    /******************************** 关闭 START ***********************************/

    void OnBackButton()
    {
        // Undoes initWidget: pops the pushed UI id, deactivates the panel and parks it off screen,
        // while the stateCallbackList entry stays until OnDestroy.
        WQPUIManage.Instance.PopUIID();
        gameObject.SetActive(false);
        gameObject.transform.localPosition = new Vector3(5000f, 5000f, 0f);
    }
    /******************************** 关闭 END ***********************************/
}

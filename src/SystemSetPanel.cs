/*
 * Runs the settings screen: music, sound and effect toggles, plus buttons for logout, the platform
 * user center and language choice. initWidget registers the screen with WQPUIManage, enters the
 * panel, looks up all children and labels once, and redraws. OnBackClicked pops that registration,
 * exits and notifies SanguoHome. Each toggle flips its flag in SystemSetData (PlayerIsYinyue,
 * PlayerIsYinxiao, PlayerIsBishatishi) and calls updateUI, which moves the toggle knob to x 38
 * when the flag is on and to -38 when it is off. The music and sound toggles also call
 * AudioSourceManage.setAudio. ButClicked dispatches every button by its GameObject name.
 */
using UnityEngine;

public class SystemSetPanel : SanguoPanel
{
    GameObject BackButton;
    GameObject MusicButtonSprite;
    GameObject MusicSprite;
    GameObject SoundSprite;
    GameObject SoundButtonSprite;
    GameObject EffectSprite;
    GameObject EffectButtonSprite;
    GameObject OutGameButtonSprite;
    GameObject PlayerButtonSprite;
    GameObject LanguageButtonSprite;
    UILabel SetTitleLabel;
    UILabel MusicLabel;
    UILabel MusicOpenLabel;
    UILabel MusicCloseLabel;
    UILabel SoundLabel;
    UILabel SoundOpenLabel;
    UILabel SoundCloseLabel;
    UILabel EffectLabel;
    UILabel EffectOpenLabel;
    UILabel EffectCloseLabel;
    UILabel OutGameLabel;
    UILabel PlayerLabel;
    UILabel LanguageLabel;
    UILabel LanguageButtonLabel;
    /// <summary>
    /// Becomes true at the end of the first initUI, so lookups, listeners and labels are set up
    /// only once per panel instance.
    /// </summary>
    bool isRead = false;

    public static SystemSetPanel instance = null;

    void initLabel()
    {
        // The three open labels share id 40238 and the three close labels share 40239;
        // LanguageButtonLabel is filled in updateUI instead.
        SetTitleLabel.text = LocalizationLoader.getNS(40233);
        MusicLabel.text = LocalizationLoader.getNS(40235);
        MusicOpenLabel.text = LocalizationLoader.getNS(40238);
        MusicCloseLabel.text = LocalizationLoader.getNS(40239);
        SoundLabel.text = LocalizationLoader.getNS(40236);
        SoundOpenLabel.text = LocalizationLoader.getNS(40238);
        SoundCloseLabel.text = LocalizationLoader.getNS(40239);
        EffectLabel.text = LocalizationLoader.getNS(40237);
        EffectOpenLabel.text = LocalizationLoader.getNS(40238);
        EffectCloseLabel.text = LocalizationLoader.getNS(40239);
        OutGameLabel.text = LocalizationLoader.getNS(40234);
        PlayerLabel.text = LocalizationLoader.getNS(40747) ;
		 LanguageLabel.text= LocalizationLoader.getNS(40748) ; 
    }

    void initUI()
    {
        // Returns early on later openings, so initLabel also runs only the first time.
        if (isRead)
        {
            return;
        }
        // Each lookup is by exact child name, so renaming a child in the prefab breaks the
        // matching field here.
        BackButton = SanguoPlayer.getObjByName(this.gameObject, "BackButton");
        MusicButtonSprite = SanguoPlayer.getObjByName(this.gameObject, "MusicButtonSprite");
        MusicSprite = SanguoPlayer.getObjByName(this.gameObject, "MusicSprite");
        SoundSprite = SanguoPlayer.getObjByName(this.gameObject, "SoundSprite");
        EffectSprite = SanguoPlayer.getObjByName(this.gameObject, "EffectSprite");
        OutGameButtonSprite = SanguoPlayer.getObjByName(this.gameObject, "OutGameButtonSprite");
        PlayerButtonSprite = SanguoPlayer.getObjByName(this.gameObject, "PlayerButtonSprite");
        SoundButtonSprite = SanguoPlayer.getObjByName(this.gameObject, "SoundButtonSprite");
        EffectButtonSprite = SanguoPlayer.getObjByName(this.gameObject, "EffectButtonSprite");
        LanguageButtonSprite = SanguoPlayer.getObjByName(this.gameObject, "LanguageButtonSprite");
        SetTitleLabel = SanguoPlayer.getObjByName(this.gameObject, "SetTitleLabel").GetComponent<UILabel>();
        MusicLabel = SanguoPlayer.getObjByName(this.gameObject, "MusicLabel").GetComponent<UILabel>();
        MusicOpenLabel = SanguoPlayer.getObjByName(this.gameObject, "MusicOpenLabel").GetComponent<UILabel>();
        MusicCloseLabel = SanguoPlayer.getObjByName(this.gameObject, "MusicCloseLabel").GetComponent<UILabel>();
        SoundLabel = SanguoPlayer.getObjByName(this.gameObject, "SoundLabel").GetComponent<UILabel>();
        SoundOpenLabel = SanguoPlayer.getObjByName(this.gameObject, "SoundOpenLabel").GetComponent<UILabel>();
        SoundCloseLabel = SanguoPlayer.getObjByName(this.gameObject, "SoundCloseLabel").GetComponent<UILabel>();
        EffectLabel = SanguoPlayer.getObjByName(this.gameObject, "EffectLabel").GetComponent<UILabel>();
        EffectOpenLabel = SanguoPlayer.getObjByName(this.gameObject, "EffectOpenLabel").GetComponent<UILabel>();
        EffectCloseLabel = SanguoPlayer.getObjByName(this.gameObject, "EffectCloseLabel").GetComponent<UILabel>();
        OutGameLabel = SanguoPlayer.getObjByName(this.gameObject, "OutGameLabel").GetComponent<UILabel>();
        PlayerLabel = SanguoPlayer.getObjByName(this.gameObject, "PlayerLabel").GetComponent<UILabel>();
        LanguageLabel = SanguoPlayer.getObjByName(this.gameObject, "LanguageLabel").GetComponent<UILabel>();
        LanguageButtonLabel = SanguoPlayer.getObjByName(this.gameObject, "LanguageButtonLabel").GetComponent<UILabel>();

        // All seven buttons share one handler, so each GameObject name must match a case string in
        // ButClicked exactly.
        UIEventListener.Get(BackButton).onClick = ButClicked;
        UIEventListener.Get(MusicButtonSprite).onClick = ButClicked;
        UIEventListener.Get(OutGameButtonSprite).onClick = ButClicked;
        UIEventListener.Get(PlayerButtonSprite).onClick = ButClicked;
        UIEventListener.Get(SoundButtonSprite).onClick = ButClicked;
        UIEventListener.Get(EffectButtonSprite).onClick = ButClicked;
        UIEventListener.Get(LanguageButtonSprite).onClick = ButClicked;

        // Must follow the lookups above, because initLabel writes to the label fields they fill.
        initLabel();

        isRead = true;
    }

    void Awake()
    {
        // Base-panel setup runs first; onExit(false) then puts the panel in the same state that
        // OnBackClicked leaves it in.
        setSanguoPanelInitData();
        instance = this;

        onExit(false);
    }


    //第一次进入界面
    public void initWidget()
    {
        // Pushes this screen's id; the PopUIID in OnBackClicked undoes it, so each entry should be
        // matched by one back click.
        WQPUIManage.Instance.PushUIID(WQPUIID.UIIDShezhi);
        onEnter(false, false);

        // initUI must run before updateUI, which uses the looked-up objects; on the first opening
        // they are null until initUI fills them.
        initUI();
        updateUI();
    }
    void updateUI()
    {
        //有平台才有退出和进入平台的按钮
        if (ChannelSdkManager.isHaveCenter())
        {
            // isHaveCenter returns true, so this branch is the one taken: the buttons sit at y
            // -231, 140 to each side of the centre.
            OutGameButtonSprite.SetActive(true);
            PlayerButtonSprite.SetActive(true);
            OutGameButtonSprite.transform.localPosition = new Vector3(140, -231, 0);
            PlayerButtonSprite.transform.localPosition = new Vector3(-140, -231, 0);
        }
        else
        {
            // 没有平台的时候，下线按钮显示
            OutGameButtonSprite.SetActive(true);
            // Without a user center, the logout button alone is centred at x 0.
            PlayerButtonSprite.SetActive(false);
            OutGameButtonSprite.transform.localPosition = new Vector3(0, -231, 0);
        }
        // With this value, a flag that is on puts its knob at x 38 and a flag that is off puts it
        // at -38.
        float left_x = -38f;
        if (SystemSetData.PlayerIsYinyue)
        {

            MusicSprite.transform.localPosition = new Vector3(-1.0f * left_x, 0, 0);
        }
        else
        {

            MusicSprite.transform.localPosition = new Vector3(left_x, 0, 0);
        }
        if (SystemSetData.PlayerIsYinxiao)
        {

            SoundSprite.transform.localPosition = new Vector3(-1.0f * left_x, 0, 0);
        }
        else
        {

            SoundSprite.transform.localPosition = new Vector3(left_x, 0, 0);
        }
        if (SystemSetData.PlayerIsBishatishi)
        {

            EffectSprite.transform.localPosition = new Vector3(-1.0f * left_x, 0, 0);
        }
        else
        {

            EffectSprite.transform.localPosition = new Vector3(left_x, 0, 0);
        }
        // Scans the even indexes for the current language type and shows the paired name; if none
        // matches, the label keeps its previous text.
        PlayerTemplate PlayerTemp = PlayerTemplate.getTemplate(PlayerTemplate.sanguoLanguageSid);
        for (int i = 0; i < PlayerTemp.levelUpExpsInts.Length; i += 2)
        {
            if (SanguoPlayer.getPlayerLanguageType == PlayerTemp.levelUpExpsInts[i])
            {
                LanguageButtonLabel.text = LocalizationLoader.getNS(PlayerTemp.levelUpExpsInts[i+1]);
                break;
            }
        }
    }
    void ButClicked(GameObject obj)
    {
        // Plays the clip at index 12 on every click before dispatch, even for names that match no
        // case.
        AudioSourcePrefab.instance.audio[12].Play();

        switch (obj.name)
        {
            case "BackButton":
                OnBackClicked();
                break;
            case "MusicButtonSprite":
                OnYinyueClicked();
                break;
            case "SoundButtonSprite":
                OnYinxiaoClicked();
                break;
            case "EffectButtonSprite":
                OnAoyiTexiaoClicked();
                break;
            case "OutGameButtonSprite":
                OnOutClicked();
                break;
            case "PlayerButtonSprite":
                OnPlayerClicked();
                break;
            case "LanguageButtonSprite":
                OnLanguageClicked();
                break;
        }
    }
    void OnBackClicked()
    {
        // Undoes the push made in initWidget before the panel exits.
        WQPUIManage.Instance.PopUIID();
        onExit(false);
        SanguoHome.instance.onExitGameSet();
    }
    void OnYinyueClicked()
    {

        // The flag is flipped first, so updateUI moves the knob to the new side before setAudio is
        // called.
        SystemSetData.PlayerIsYinyue = (!SystemSetData.PlayerIsYinyue);
        updateUI();
        AudioSourceManage.Instance.setAudio();
    }

    void OnYinxiaoClicked()
    {


        SystemSetData.PlayerIsYinxiao = (!SystemSetData.PlayerIsYinxiao);
        updateUI();
        AudioSourceManage.Instance.setAudio();
    }

    void OnAoyiTexiaoClicked()
    {

        // This toggle only redraws its knob; unlike music and sound, it does not call setAudio.
        SystemSetData.PlayerIsBishatishi = (!SystemSetData.PlayerIsBishatishi);
        updateUI();
    }

    public void OnOutClicked()
    {
        // Only starts the logout through the bridge; the scene change happens later in
        // ChannelSdkManager.logoutSuccess.
        ChannelSdkManager.logout();
    }

    void OnPlayerClicked()
    {
        SanguoHome.instance.SetPlayerButtonSpriteDia(false);
        ChannelSdkManager.showCenter();
    }

    void OnLanguageClicked()
    {
        // Opens the language panel by moving it on screen; this panel stays where it is behind it.
        SystemLanguagePanel.instance.initWidget();
    }
}

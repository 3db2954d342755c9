/*
 * Drives a two-tab panel: one tab lists opponents that can be challenged singly, viewed or
 * challenged ten times, and the other picks a craftable item and spends fragments on it.
 * initWidget sends an init request, and returnLootInit stores the counters and opponent list,
 * sorts them, then calls updateUI to rebuild whichever tab tagIndex selects. Each action sends an
 * SanguoNetGameActivity request, and its return handler updates the shared counters, the cell list
 * in cellArray or the fuse selection. Update counts down a timer in seconds that
 * updateMianzhanTime reloads from player state, and updateUIFragment is registered with the
 * player's state callbacks while the panel is shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameActivityLoot : SanguoPanel{

    public TopComPrefab topComPrefab;

    public UISprite			hiSprite1;
    public UISprite			hiSprite2;

    public UILabel			noLabel1;
    public UILabel			noLabel2;

    public UILabel			hiLabel1;
    public UILabel			hiLabel2;

    public GameObject		lootWidget;
    public GameObject		fuseWidget;

    public GameObject		fuseObject;
    public GameObject		lootObject;

    public UIScrollView		LootScrollView;
    public UIPanel			LootScrollViewPanel;
    public GameObject		LootRootNode;

    public UIScrollView		FuseScrollView;
    public UIPanel			FuseScrollViewPanel;
    public GameObject		FuseRootNode;

    public FormationPrefab		formationPre;

    /// <summary>
    /// Counters from the init reply; canBatCount is the locally tracked number of challenges left
    /// and is adjusted after purchases and ten-challenges without asking the server again.
    /// </summary>
    int							batCount;
    int							buyCount;
    int							canBatCount;

    public UILabel				batLabel;

    /// <summary>
    /// Selected fuse entry; entry n reads levelUpExpsInts[2n] as the item sid and [2n+1] as the
    /// fragment cost.
    /// </summary>
    int							fuseIndex;
    public GameObject			xiaohaoIcon;
    public UILabel				numberLabel;
    public UILabel[]			attrLabel;
    public GameObject			itemBoxNode;
    GameObject                  itemBoxObj;
    ItemBox attrItemBox;
    public UISprite				fuseNoSprite;
    public UIButton				fuseButton;
    public UILabel				nameLabel;
    // 免战牌
    public UILabel				baohuTimeLabel;
    public UILabel				mianzhanpaiLabel;

    /// <summary>
    /// Remaining time in whole seconds; bufferTime gathers frame time until a full second can be
    /// taken off it.
    /// </summary>
    int mianzhanTime;
    /// <summary>
    /// Gate for updateMianzhanTime: when false, the timer keeps counting locally instead of being
    /// reloaded from player state.
    /// </summary>
    bool isUpdateMianzhanTime;
    float bufferTime;

    // 第一次进入
    bool _isEnter;

    // 描述说明
    public UILabel				compDescLabel;
    public UILabel				baohushijianLabel;
    public UILabel				shiyongLabel;
    public UILabel				paiqianduiwuLabel;
    public UILabel				ketiaozhanLabel;
    public UILabel				shuaxinduishouLabel;

    public UILabel				hechengbutLabel;
    public UILabel				hechengbutNoLabel;

    SanguoGameLoot bufferLoot;

    Vector2 LootCellSize = new Vector2(312, 118);
    Vector2 FuseCellSize = new Vector2(644, 118);

    /// <summary>
    /// Holds the cells of the visible tab only, in creation order, so an index here matches the
    /// loot row or fuse entry index.
    /// </summary>
    ArrayList cellArray = new ArrayList();

    /// <summary>
    /// 1 shows the loot tab, 2 the fuse tab.
    /// </summary>
    int tagIndex = 1;
    ArrayList lootData = new ArrayList();

    public static GameActivityLoot instance = null;


    void initLabel() {

        baohushijianLabel.text = LocalizationLoader.getNS(40220);
        shiyongLabel.text = LocalizationLoader.getNS(40221);
        paiqianduiwuLabel.text = LocalizationLoader.getNS(30021);
        ketiaozhanLabel.text = LocalizationLoader.getNS(30041);
        shuaxinduishouLabel.text = LocalizationLoader.getNS(40222);

        noLabel1.text = LocalizationLoader.getNS(40224);
        noLabel2.text = LocalizationLoader.getNS(40223);

        hiLabel1.text = LocalizationLoader.getNS(40224);
        hiLabel2.text = LocalizationLoader.getNS(40223);

        hechengbutLabel.text = LocalizationLoader.getNS(30074);
        hechengbutNoLabel.text = LocalizationLoader.getNS(30074);
    }

    /// <summary>
    /// Labels are filled once here, after Awake has run.
    /// </summary>
    void Start() {
        initLabel();
    }

    /// <summary>
    /// Sets instance and calls onExit(false) before any initWidget; the flag makes the first
    /// initWidget read the timer.
    /// </summary>
    void Awake() {
        setSanguoPanelInitData();
        instance = this;
        onExit(false);
        isUpdateMianzhanTime = true;
    }

    /// <summary>
    /// Removes the callback that initWidget registered; delegates made from the same method on this
    /// object compare equal, so the new Callback matches the stored one.
    /// </summary>
    void OnDisable() {

        if (SanguoPlayer.instance != null && SanguoPlayer.instance.stateCallbackList.Contains(new Callback(updateUIFragment))) {
            SanguoPlayer.instance.stateCallbackList.Remove(new Callback(updateUIFragment));
        }
    }

    /// <summary>
    /// Once at least a second has gathered, the whole seconds are taken off the timer and the label
    /// is redrawn as hh:mm:ss; for 3725 seconds that gives 01:02:05.
    /// </summary>
    void Update() {

        if (mianzhanTime > 0) {
            bufferTime += Time.deltaTime;
            if (bufferTime >= 1) {
                while (bufferTime >= 1) {
                    bufferTime -= 1;
                    mianzhanTime -= 1;
                }

                int hour = mianzhanTime / 3600;
                int minute = (mianzhanTime / 60) % 60;
                int second = mianzhanTime % 60;

                baohuTimeLabel.text = hour.ToString("D2") + ":" + minute.ToString("D2") + ":" + second.ToString("D2");
            }
        } else {
            // At zero or below, a localized text replaces the clock.
            baohuTimeLabel.text = LocalizationLoader.getNS(40214);
        }
    }

    /// <summary>
    /// Order matters: _isEnter is set before the async init reply reaches scrollViewUI, which uses
    /// it to finish the enter animation one time only.
    /// </summary>
    public void initWidget() {

        GuideManage.getInstance.setCurrentScreneID(9);

        onEnter(false, true);
        topComPrefab.initWidget(TopComType.TCT_GALoot, new Callback(OnBackClicked), LocalizationLoader.getNS(40216));

        _isEnter = true;

        // 初始化队伍
        setDuiwuList();

        tagIndex = 1;

        fuseIndex = 0;

        // The item box is created once and reused whenever the panel opens again.
        if (itemBoxObj == null) {
            itemBoxObj = Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
            itemBoxObj.transform.parent = itemBoxNode.transform;
            itemBoxObj.transform.localScale = new Vector3(0.8f, 0.8f, 1);
            itemBoxObj.transform.localPosition = new Vector3(0f, 0f, 0f);
            attrItemBox = itemBoxObj.GetComponent<ItemBox>();
        }

        updateMianzhanTime();

        // The add button shows only when the VIP privilege allows at least one purchase.
        if (GetBuyMaxNum() <= 0) {
            SanguoPlayer.getObjByName(gameObject, "AddButton").SetActive(false);
        }
        else {
            SanguoPlayer.getObjByName(gameObject, "AddButton").SetActive(true);
        }

        SanguoNetGameActivity netGameActivity = new SanguoNetGameActivity();
        netGameActivity.getLootInit(new Callback<NetMessageModel>(returnLootInit));

        // The Contains check stops a second registration when the panel is opened again without
        // being disabled in between.
        if (SanguoPlayer.instance != null && !SanguoPlayer.instance.stateCallbackList.Contains(new Callback(updateUIFragment))) {
            SanguoPlayer.instance.stateCallbackList.Add(new Callback(updateUIFragment));
        }
    }

    /// <summary>
    /// The stage value is multiplied by 1000 and the current timestamp subtracted before dividing
    /// by 1000 into seconds; a value of zero or below gives zero. E.g. 1000 gives 1,000,000, and
    /// with a timestamp of 400,000 that leaves 600 seconds, shown as 00:10:00.
    /// </summary>
    void updateMianzhanTime() {

        if (isUpdateMianzhanTime) {

            long dot = (long)SanguoPlayer.instance.getStageDictValue(DailyState.SNATCH_MZP_CD) * 1000;
            if (dot <= 0) {
                dot = 0;
            } else {
                dot -= SanguoPlayer.getCurrentTimestamp();
            }
            
            mianzhanTime = (int)(dot / 1000);

            int hour = mianzhanTime / 3600;
            int minute = (mianzhanTime / 60) % 60;
            int second = mianzhanTime % 60;

            baohuTimeLabel.text = hour.ToString("D2") + ":" + minute.ToString("D2") + ":" + second.ToString("D2");

            bufferTime = 0;

            isUpdateMianzhanTime = false;
        }
    }

    /// <summary>
    /// Runs on player state changes as well as from updateUI, so it refreshes only the item count
    /// and whether the fuse button can be used. The button is enabled when the player's fragment
    /// total covers the cost of the selected entry.
    /// </summary>
    void updateUIFragment() {
        
        mianzhanpaiLabel.text = "X" + SanguoPlayer.instance.getItemSidInNumber(106).ToString();
        
        PlayerTemplate guise = PlayerTemplate.getTemplate(PlayerTemplate.sanguoFuseListSid);
        int item_sid = guise.levelUpExpsInts[fuseIndex * 2];
        int xiaohao = guise.levelUpExpsInts[fuseIndex * 2 + 1];

        if (xiaohao <= SanguoPlayer.instance.fragment) {
            fuseNoSprite.gameObject.SetActive(false);
            fuseButton.enabled = true;
        }
        else {
            fuseNoSprite.gameObject.SetActive(true);
            fuseButton.enabled = false;
        }
    }

    /// <summary>
    /// updateUIFragment runs first so the fuse button state is current on either tab; scrollViewUI
    /// then rebuilds the list for the chosen tab.
    /// </summary>
    public void updateUI(){

        updateUIFragment();
        if (tagIndex == 1) {
            lootWidget.gameObject.SetActive(true);
            fuseWidget.gameObject.SetActive(false);

            // 更新对战序列
            formationPre.initWidget();
            hiSprite1.gameObject.SetActive(true);
            hiSprite2.gameObject.SetActive(false);
            updateBatCount();
        }
        else {
            lootWidget.gameObject.SetActive(false);
            fuseWidget.gameObject.SetActive(true);
            hiSprite1.gameObject.SetActive(false);
            hiSprite2.gameObject.SetActive(true);
            updateFuseWidget();
        }

        scrollViewUI();
    }

    void updateBatCount() {
        batLabel.text = canBatCount.ToString();
    }

    /// <summary>
    /// Every old cell is destroyed and the list built again from scratch. Loot rows step down by
    /// 118 units (row 2 sits at y = -236) and get the challenge count capped at 10, so 14 left
    /// shows 10 and 3 shows 3.
    /// </summary>
    public void scrollViewUI() {

        for (int i = 0; i < cellArray.Count; i++) {
            Destroy((GameObject)cellArray[i]);
        }
        cellArray.Clear();

        if (tagIndex == 1) {

            for (int j = 0; j < lootData.Count; j++) {
                GameObject cell = Instantiate(lootObject) as GameObject;
                cell.transform.parent = LootRootNode.transform;
                cell.transform.localScale = new Vector3(1, 1, 1);
                cell.transform.localPosition = new Vector3(0, -LootCellSize.y * j, 0);

                GameActivityLootLootPrefab gameActivityLootPre = cell.GetComponent<GameActivityLootLootPrefab>();
                int fcount = canBatCount > 10 ? 10 : canBatCount;
                gameActivityLootPre.initWidget((SanguoGameLoot)lootData[j], new Callback<SanguoGameLoot, int>(callLootClicked), fcount, j);

                cellArray.Add(cell);
            }

            LootScrollView.ResetPosition();

        } else {

            PlayerTemplate guise = PlayerTemplate.getTemplate(PlayerTemplate.sanguoFuseListSid);
            int index = 0;

            // One fuse cell per sid/cost pair: an array of length 6 gives cells 0, 1 and 2, and
            // the cell where k/2 equals fuseIndex is highlighted.
            for (int k = 0; k < guise.levelUpExpsInts.Length; k += 2) {
                GameObject newCell = Instantiate(fuseObject) as GameObject;
                newCell.transform.parent = FuseRootNode.transform;
                newCell.transform.localScale = new Vector3(1, 1, 1);
                newCell.transform.localPosition = new Vector3(0, -FuseCellSize.y * index, 0);

                GameActivityLootFusePrefab gameActivityFusePre = newCell.GetComponent<GameActivityLootFusePrefab>();
                gameActivityFusePre.initWidget(index, new Callback<int>(callFuseClicked));
                index++;
                cellArray.Add(newCell);

                bool isHi = k / 2 == fuseIndex ? true : false;
                gameActivityFusePre.setHiSprite(isHi);
            }

            FuseScrollView.ResetPosition();
        }

        if (_isEnter) {
            manuellyFinishBeginAnim();
            _isEnter = false;
        }
    }

    /// <summary>
    /// type 1 challenges once, type 2 fetches the opponent's formation, and any other value
    /// challenges up to ten times. bufferLoot is kept because returnLookFormation and
    /// callLookBattle read it after the reply. Both challenge paths stop if the chosen formation
    /// fails SanguoPlayer.isBattle or no challenges are left, and they store the formation index in
    /// morenIndex before sending.
    /// </summary>
    public void callLootClicked(SanguoGameLoot loot, int type) {
        
        if (type == 1) {        // 挑战

            if (!SanguoPlayer.isBattle(formationPre.getFormationIndex())) {
                return;
            }

            if (canBatCount <= 0) {
                PopupLayer.instance.initWidget(LocalizationLoader.getNS(40215), null, null);
                return;
            }
            bufferLoot = loot;
            SanguoPlayer.instance.morenIndex = formationPre.getFormationIndex();

            SanguoNetGameActivity netGameActivity = new SanguoNetGameActivity();
            netGameActivity.getLootBat(bufferLoot.id, SanguoPlayer.instance.morenIndex,
                                          new Callback<NetMessageModel>(returnLootBat));

        } else if (type == 2) {  // 查看

            bufferLoot = loot;
            SanguoNetGetHeroBag netGetHero = new SanguoNetGetHeroBag();
            netGetHero.getFormation(loot.id,
                                    new Callback<NetMessageModel>(returnLookFormation));

        } else {                // 十连

            if (!SanguoPlayer.isBattle(formationPre.getFormationIndex())) {
                return;
            }

            if (canBatCount <= 0) {
                PopupLayer.instance.initWidget(LocalizationLoader.getNS(40215), null, null);
                return;
            }
            bufferLoot = loot;
            // Ten-challenge asks for at most what is left: with 4 left it sends 4.
            int fcount = canBatCount > 10 ? 10 : canBatCount;
            SanguoPlayer.instance.morenIndex = formationPre.getFormationIndex();

            SanguoNetGameActivity netGameActivity = new SanguoNetGameActivity();
            netGameActivity.getLoot10Bat(bufferLoot.id, fcount,
                                         new Callback<NetMessageModel>(returnLoot10Bat));
        }
    }

    /// <summary>
    /// Passed as the view panel's button callback, so challenging from there reuses the opponent
    /// saved by the type 2 click.
    /// </summary>
    void callLookBattle() {
        callLootClicked(bufferLoot, 1);
    }

    /// <summary>
    /// Acts only when the selection changes. The loop relies on cellArray holding the fuse cells in
    /// index order, which scrollViewUI ensures on tab 2.
    /// </summary>
    public void callFuseClicked(int index) {

        if (fuseIndex != index) {
            fuseIndex = index;
            updateFuseWidget();
            
            for (int i = 0; i < cellArray.Count; i++){
                GameObject newCell = (GameObject)cellArray[i];
                GameActivityLootFusePrefab gameActivityFusePre = newCell.GetComponent<GameActivityLootFusePrefab>();
                bool isHi = i == fuseIndex ? true : false;
                gameActivityFusePre.setHiSprite(isHi);
            }
        }
    }

    /// <summary>
    /// The reply must be read in this exact order: a byte, two ints, a count byte, then per
    /// opponent a long, string and three ints. Challenges left are the base count plus purchases
    /// minus battles, so 5 + 2 - 4 = 3.
    /// </summary>
    public void returnLootInit(NetMessageModel message) {
        byte fcomp = message.ReadByte();

        batCount = message.ReadInt();
        buyCount = message.ReadInt();
        canBatCount = SanguoPlayer.getInitCountActivityLoot() + buyCount - batCount;
        
        int count = message.ReadByte();
        lootData.Clear();
        for (int i = 0; i < count; i++) {
            SanguoGameLoot loot = new SanguoGameLoot();
            loot.id = message.ReadLong();
            loot.name = message.ReadString();
            loot.sid = message.ReadInt();
            loot.level = message.ReadInt();
            loot.zhandouli = message.ReadInt();
            lootData.Add(loot);
            Debug.Log(loot.ToString());
        }

        sortLoot();

        updateUI();
    }

    /// <summary>
    /// The opponents are copied into a typed List for SanguoPlayer.mySortList and then copied back.
    /// The comparator returns 1 when s1 is not a robot and s2 is, and -1 in every other case.
    /// </summary>
    void sortLoot() {
        
        List<SanguoGameLoot> llist = new List<SanguoGameLoot>();
        for (int i = 0; i < lootData.Count; i++) {
            llist.Add((SanguoGameLoot)lootData[i]);
        }

        SanguoPlayer.mySortList(llist, new CallbackList<SanguoGameLoot, SanguoGameLoot>(
            (SanguoGameLoot s1, SanguoGameLoot s2) =>
            {
                if (!SanguoPlayer.getHeroIsRobot(s1.id) && SanguoPlayer.getHeroIsRobot(s2.id)) {
                    return 1;
                }
                return -1;
            }
            ));
        
        lootData.Clear();
        for (int i = 0; i < llist.Count; i++) {
            lootData.Add(llist[i]);
        }
    }

    /// <summary>
    /// The reply holds a count byte, then per member two shorts and an int. The header comes from
    /// bufferLoot, so the type 2 click must have set it.
    /// </summary>
    void returnLookFormation(NetMessageModel message) {
        
        byte fcomp = message.ReadByte();
        
        ArrayList ff = new ArrayList();
        int count = message.ReadByte();
        
        for (short i = 0; i < count; ++i)
        {
            LookBattleMemberData data = new LookBattleMemberData();
            data.heroSid = message.ReadShort();
            data.capSid = message.ReadShort();
            data.level = message.ReadInt();
            ff.Add(data);
        }
        
        LookBattleMemberComData comData = new LookBattleMemberComData();
        comData.heroName = bufferLoot.name;
        comData.level = bufferLoot.level;
        comData.zhandouli = bufferLoot.zhandouli;
        comData.butName = LocalizationLoader.getNS(40216);

        LookBattleMemberPanel.instance.initWidget(comData, ff, new Callback(callLookBattle));
    }

    /// <summary>
    /// Two hero groups follow the leading byte: the first fills hArr together with each hero's
    /// index list, the second fills aiList. Field.battleInfo has to be set before LoadScene is
    /// loaded, because the scene switch replaces this panel.
    /// </summary>
    public void returnLootBat(NetMessageModel message) {

        byte br = message.ReadByte();

        // 敌人
        ArrayList hArr = new ArrayList();
        ArrayList mindexArr = new ArrayList();
        int count = message.ReadByte();
        for (int i = 0; i < count; i ++)
        {
            ArrayList bArray;
            SanguoHero temphero = message.ReadHero(false, out bArray);
            hArr.Add(temphero);
            mindexArr.Add(bArray);
        }

        List<SanguoHero> aiList = new List<SanguoHero>();
        
        // 攻守排列标志
        count = message.ReadByte();

        for (int i = 0; i < count; i++) {

            ArrayList cc;
            SanguoHero temphero2 = message.ReadHero(false, out cc);
            aiList.Add(temphero2);
        }


        // create battle info
        Field.battleInfo = BattleInfo.createDUOBAO(hArr, mindexArr, formationPre.getFormationIndex(), aiList);
        
        
        LoadSceneData.loadSceneName = "sanguofx";
        LoadScene.setNoteTypeAndStageID(NoteType.Type_qiangduo, -1);
        Application.LoadLevel("LoadScene");
    }

    /// <summary>
    /// Each result gets a 1-based numbered name. The counter then drops by 10 or goes to zero, so
    /// 14 becomes 4 and 7 becomes 0, and every row shows the new capped count.
    /// </summary>
    public void returnLoot10Bat(NetMessageModel message) {
        byte md = message.ReadByte();

        ArrayList ff = new ArrayList();

        int count = message.ReadByte();
        for (int i = 0; i < count; i++) {
            SanguoLoot newLoot = new SanguoLoot();
            int num = message.ReadByte();
            newLoot.num = num;
            newLoot.name = string.Format(LocalizationLoader.getNS(40660), i + 1);
            ff.Add(newLoot);
        }

        MailAllLQPanel.instance.initWidget(ff, MailAllLQPanel.DataSourceType.DST_Loot);

        canBatCount = canBatCount > 10 ? canBatCount - 10 : 0;
        updateBatCount();
        for (int i = 0; i < cellArray.Count; i++) {
            int fcount = canBatCount > 10 ? 10 : canBatCount;
            GameObject newCell = (GameObject)cellArray[i];
            newCell.GetComponent<GameActivityLootLootPrefab>().setLootNum(fcount);
        }
    }

    public void OnBackClicked() {

        onExit(false);
        SanguoHome.instance.onExitGameActivityCom();
    }

    // 挑战
    public void OnBut1Clicked() {

        if (tagIndex != 1) {
            tagIndex = 1;
            updateUI();
        }
    }

    // 合成
    public void OnBut2Clicked() {
        if (tagIndex != 2) {
            tagIndex = 2;
            updateUI();
        }
    }


    // ---------- 免战牌 ------------------------
    public void OnMianzhanClicked() {

        int maxMZTime = 359999;
        if (mianzhanTime >= maxMZTime) {
            PopupLayer.instance.initWidget(LocalizationLoader.getNS(40454), null, null);
            return;
        }

        SanguoNetGameActivity netGameActivity = new SanguoNetGameActivity();
        netGameActivity.getMianzhanpai(new Callback<NetMessageModel>(returnMianzhanpai));
    }

    /// <summary>
    /// Setting the flag makes updateMianzhanTime reload the timer from player state instead of
    /// returning at once.
    /// </summary>
    void returnMianzhanpai(NetMessageModel message) {

        byte md = message.ReadByte();

        // 更新免战牌数量
        isUpdateMianzhanTime = true;
        updateMianzhanTime();
        mianzhanpaiLabel.text = "X" + SanguoPlayer.instance.getItemSidInNumber(106).ToString();
    }

    void setDuiwuList() {
        formationPre.initWidget(new Callback(updateDuiwu));
    }

    int GetBuyMaxNum() {
        return VipConfigTemplate.getPriviValueByType(VipPriviType.VPT_qdCount);
    }

    /// <summary>
    /// When the purchase limit is used up, the popup offers the recharge panel. Otherwise the
    /// counter is worked out again from the stored counts: at 99 or more only a notice appears, and
    /// below that a confirmation shows the cost and the purchases left, e.g. a limit of 5 with 2
    /// bought shows 3.
    /// </summary>
    public void OnAddBatClicked() {

        if (GetBuyMaxNum() <= buyCount) {
            PopupLayer.instance.initWidget(LocalizationLoader.getNS(30307),
                                           new Callback(UIDialogManager.getInstance().ShowChongZhiPanelRENRELIO),
                                           null);
            return;
        }

        int fexpend = SanguoPlayer.getBuyCountExpendActivityLoot(buyCount);
        int fmaxCount = 99;
        int ff = SanguoPlayer.getInitCountActivityLoot() + buyCount - batCount;
        if (ff >= fmaxCount) {                                                        // 达到叠加上限
            string szff = string.Format(LocalizationLoader.getNS(40217), fmaxCount);
            PopupLayer.instance.initWidget(szff, null, null);
        }
        else {
            string szff = string.Format(LocalizationLoader.getNS(40218), fexpend, GetBuyMaxNum() - buyCount);
            PopupLayer.instance.initWidget(szff, new Callback(callSureAdd), null);
            PopupLayer.instance.setBut2Layer(LocalizationLoader.getNS(40113));
            PopupLayer.instance.setShowPivot(UIWidget.Pivot.Center);
        }
    }

    int butQDNumCast;
    /// <summary>
    /// The cost is worked out from buyCount before the reply increments it, and is kept in
    /// butQDNumCast for the report in returnSureAdd. No request is sent when IsDiamonEnoughFor
    /// returns false.
    /// </summary>
    public void callSureAdd() {

        int fexpend = SanguoPlayer.getBuyCountExpendActivityLoot(buyCount);
        butQDNumCast = fexpend;
        if (SanguoPlayer.instance.IsDiamonEnoughFor(fexpend)) {
            SanguoNetGameActivity netGameActivity = new SanguoNetGameActivity();
            netGameActivity.getLootBuy(new Callback<NetMessageModel>(returnSureAdd));
        }
    }

    /// <summary>
    /// The counters go up by one locally to match the single purchase, and every row is given the
    /// new capped count.
    /// </summary>
    public void returnSureAdd(NetMessageModel message) {
        
        byte md = message.ReadByte();

        buyCount ++;
        canBatCount ++;
        updateBatCount();

        for (int i = 0; i < cellArray.Count; i++) {
            int fcount = canBatCount > 10 ? 10 : canBatCount;
            GameObject newCell = (GameObject)cellArray[i];
            newCell.GetComponent<GameActivityLootLootPrefab>().setLootNum(fcount);
        }

        ReYun.Game_SetEconomy("购买抢夺战次数", 1, butQDNumCast, SanguoPlayer.instance.level);
    }

    // 刷新种子
    public void OnUpdateClicked() {

        SanguoNetGameActivity netGameActivity = new SanguoNetGameActivity();
        netGameActivity.getLootInit(new Callback<NetMessageModel>(returnLootInit));
    }

    void updateDuiwu(){
        UIDialogManager.getInstance().setRefreshPowerID(gameObject, formationPre.getFormationIndex());
    }

    // ------------------------- Button2 -------------

    public void OnFuseClicked() {
        PlayerTemplate guise = PlayerTemplate.getTemplate(PlayerTemplate.sanguoFuseListSid);
        int item_sid = guise.levelUpExpsInts[fuseIndex * 2];

        EquipTemplate equip = EquipTemplate.getTemplate(item_sid);
        string sz = LocalizationLoader.getNS(40219) + LocalizationLoader.getNS(int.Parse(equip.name));
        PopupLayer.instance.initWidget(sz, new Callback(callFuseClicked), null);

        PopupLayer.instance.setPanelDepth(120);
    }

    /// <summary>
    /// The sid is read again from fuseIndex at confirm time and requested with count 1.
    /// </summary>
    void callFuseClicked() {
        PlayerTemplate guise = PlayerTemplate.getTemplate(PlayerTemplate.sanguoFuseListSid);
        int item_sid = guise.levelUpExpsInts[fuseIndex * 2];

        SanguoNetGameActivity netGameActivity = new SanguoNetGameActivity();
        netGameActivity.getFuse(item_sid, 1, new Callback<NetMessageModel>(returnFuseClicked));
    }

    /// <summary>
    /// A reward of the fused sid and quantity 1 is shown; RunGuide is passed as the award popup's
    /// callback, and the fuse widget is refreshed for the new fragment total.
    /// </summary>
    void returnFuseClicked(NetMessageModel message) {

        byte md = message.ReadByte();

        PlayerTemplate guise = PlayerTemplate.getTemplate(PlayerTemplate.sanguoFuseListSid);
        int item_sid = guise.levelUpExpsInts[fuseIndex * 2];

        ArrayList sss = new ArrayList();
        SanguoReward ddd = new SanguoReward();
        ddd.itemSIDs = new int[] { item_sid, 1 };
        sss.Add(ddd);

        AwardPopupPanel.instance.initWidget(sss, new Callback(RunGuide), AwardPopupPanel.AwakePopupType.APT_Node);

        updateFuseWidget();
    }

    void RunGuide() {
        GuideManage.getInstance.isGuide();
    }

    /// <summary>
    /// All attribute labels are hidden first so labels left from an item with more attributes do
    /// not stay visible. Attribute i fills label 2i with the name and 2i+1 with the value, so an
    /// item with two types uses labels 0 to 3. When the fragments cover the cost, the number gets
    /// its normal tint and the icon white; otherwise both turn gray and the button is disabled.
    /// </summary>
    void updateFuseWidget() {
        PlayerTemplate guise = PlayerTemplate.getTemplate(PlayerTemplate.sanguoFuseListSid);
        int item_sid = guise.levelUpExpsInts[fuseIndex * 2];
        int xiaohao = guise.levelUpExpsInts[fuseIndex * 2 + 1];

        numberLabel.text = xiaohao.ToString();

        EquipTemplate equip = EquipTemplate.getTemplate(item_sid);
        for (int i = 0; i < attrLabel.Length; i++) {
            attrLabel[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < equip.typesInts.Length; i++) {
            int type = equip.typesInts[i];
            string attrType = SanguoPlayer.instance.attrList[type];
            float fvalue = SanguoEquip.getProperty((CharacterDataModel.PropertyType)type, 0, equip.sid);
            string attrValue = SanguoPlayer.getAttrValueToString((CharacterDataModel.PropertyType)type, fvalue, 2);
            attrLabel[2 * i].text = attrType;
            attrLabel[2 * i + 1].text = "+" + attrValue;
            attrLabel[2 * i].gameObject.SetActive(true);
            attrLabel[2 * i + 1].gameObject.SetActive(true);
        }

        SanguoItem sitem = SanguoPlayer.getSidOnSanguoItem(item_sid);
        attrItemBox.setItem(sitem, -1);
        attrItemBox.setHeroKuang(true);

        if (xiaohao <= SanguoPlayer.instance.fragment) {

            fuseNoSprite.gameObject.SetActive(false);
            fuseButton.enabled = true;

            UnityEngine.Color color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            numberLabel.color = new UnityEngine.Color(0.8392157f, 0.7803922f, 0.6470588f, 1);
            xiaohaoIcon.GetComponent<UISprite>().color = color;
        }
        else {

            fuseNoSprite.gameObject.SetActive(true);
            fuseButton.enabled = false;

            UnityEngine.Color color = new Color(0.4352941f, 0.4352941f, 0.4352941f, 1.0f);
            numberLabel.color = color;
            xiaohaoIcon.GetComponent<UISprite>().color = color;

        }


        nameLabel.text = SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(equip.name)), equip.quality);

        compDescLabel.text = LocalizationLoader.getNS(int.Parse(equip.desc));
    }


}

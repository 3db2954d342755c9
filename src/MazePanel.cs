/*
 * Maze screen panel that is hidden and shown by moving it off-screen to (5000,5000) and back to
 * the origin, not by deactivating it. initWidget finds the child widgets by name, sets their
 * localized texts, sends every button click to FunBtnClick, subscribes updateUI to player state
 * changes, and asks the server for the current maze. The reply handler returnInit chooses between
 * the difficulty picker (newMazeUI) and the detail view of a running maze (mazeDetailUI). Starting
 * a maze runs through startNewMaze, then a confirm popup, then sureToInTo, then
 * returnStartNewMaze, and entering builds battle info from targetMaze. Remaining tries are always
 * computed as 1 - used + bought.
 */
using UnityEngine;
using System.Collections.Generic;

public class MazePanel : SanguoPanel {

    /// <summary>
    /// Set in Awake, so it refers to the panel awakened most recently.
    /// </summary>
    public static MazePanel instance;

    public GameObject newMaze;
    public GameObject mazeDetail;
    public GameObject helpMaze;


    /// <summary>
    /// Resources path of the prefab cloned once per reward icon in IniBtnDifficulty.
    /// </summary>
    public string itemPath = "UI/prefab/itembox";


    public UILabel detailDifficult;
    public UILabel detailCurrentEvent;
    public UILabel detailMaxEvent;


    /// <summary>
    /// The maze being viewed and the player id sent with it; both are set only by returnInit or
    /// returnStartNewMaze, and enterMaze reads them.
    /// </summary>
    private MazeModel targetMaze;
    private long targetMazeID;

    private GameObject ButAddTili;

    #region new对象
    private GameObject btnCloseMaze;
    private GameObject BtnAddNum;
    private GameObject BtnAssistExploration;

    private GameObject normal;
    private GameObject nightmare;
    private GameObject hell;

    private GameObject BtnEnter;

    private UILabel LabelTili;
    private UILabel LabelTopTt;
    private UILabel LabelRestNumTitle;
    private UILabel LabelRestNum;
    private UILabel LabelDes;
    private UILabel LabelNewMazeTitle;
    private UILabel LabelEnter;
    #endregion
    /// <summary>
    /// Diamond price of the pending chance purchase, set when BtnAddNum is clicked and read later
    /// by BuyOncChance and returnBuyOneChance.
    /// </summary>
    private int curBuyCSDcast;
    /// <summary>
    /// Difficulty from 1 to 3 that the confirm popup will request; it also offsets the localized
    /// confirm message id.
    /// </summary>
    private int curDifficult = 1;


    /// <summary>
    /// 初始化实例并隐藏界面
    /// </summary>
    void Awake()
    {
        instance = this;
        // Hides the panel by moving it off-screen while keeping it active; initWidget moves it
        // back.
        gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
    }
    void OnDestroy()
    {
        // Delegates to the same method on the same target compare equal, so a new Callback here
        // matches the one added in initWidget.
        if (SanguoPlayer.instance != null && SanguoPlayer.instance.stateCallbackList.Contains(new Callback(updateUI)))
        {
            SanguoPlayer.instance.stateCallbackList.Remove(new Callback(updateUI));
        }
    }
    public void initWidget()
    {
        // The Contains check keeps repeated initWidget calls from registering updateUI more than
        // once.
        if (SanguoPlayer.instance != null && !SanguoPlayer.instance.stateCallbackList.Contains(new Callback(updateUI)))
        {
            SanguoPlayer.instance.stateCallbackList.Add(new Callback(updateUI));
        }
        gameObject.transform.localPosition = new Vector3(0, 0, 0);
        ButAddTili = SanguoPlayer.getObjByName(gameObject, "ButAddTili");

        BtnEnter = SanguoPlayer.getObjByName(gameObject, "BtnEnter");
        btnCloseMaze = SanguoPlayer.getObjByName(gameObject, "btnCloseMaze");
        BtnAddNum = SanguoPlayer.getObjByName(gameObject, "BtnAddNum");
        BtnAssistExploration = SanguoPlayer.getObjByName(gameObject, "BtnAssistExploration");
        normal = SanguoPlayer.getObjByName(gameObject, "normal");
        nightmare = SanguoPlayer.getObjByName(gameObject, "nightmare");
        hell = SanguoPlayer.getObjByName(gameObject, "hell");

        LabelEnter = SanguoPlayer.getObjByName(gameObject, "LabelEnter").GetComponent<UILabel>();
        LabelTopTt = SanguoPlayer.getObjByName(gameObject, "LabelTopTt").GetComponent<UILabel>();
        LabelRestNumTitle = SanguoPlayer.getObjByName(gameObject, "LabelRestNumTitle").GetComponent<UILabel>();
        LabelRestNum = SanguoPlayer.getObjByName(gameObject, "LabelRestNum").GetComponent<UILabel>();
        LabelDes = SanguoPlayer.getObjByName(gameObject, "LabelDes").GetComponent<UILabel>();
        LabelTili = SanguoPlayer.getObjByName(gameObject, "LabelTili").GetComponent<UILabel>();
        LabelDes.text = LocalizationLoader.getNS(30186);

        LabelNewMazeTitle = SanguoPlayer.getObjByName(gameObject, "LabelNewMazeTitle").GetComponent<UILabel>();
        LabelNewMazeTitle.text = LocalizationLoader.getNS(30187);
        LabelEnter.text = LocalizationLoader.getNS(30188);
        LabelRestNumTitle.text = LocalizationLoader.getNS(30189);
        LabelTopTt.text = LocalizationLoader.getNS(30190);
        SanguoPlayer.getObjByName(BtnAssistExploration, "Label").GetComponent<UILabel>().text = LocalizationLoader.getNS(30194);
        // With one try used and none bought this shows 0; buying one more raises it to 1.
        int restNum = 1 - SanguoPlayer.instance.MazeUsedNum + SanguoPlayer.instance.MazeBuyedNum;
        LabelRestNum.text = restNum.ToString();
        LabelTili.text = SanguoPlayer.instance.stamina + "/" + SanguoPlayer.instance.TiliMax;
        // All buttons share one handler that switches on the clicked object's name, so the scene
        // names must match the case labels.
        UIEventListener.Get(btnCloseMaze).onClick = FunBtnClick;
        UIEventListener.Get(BtnAddNum).onClick = FunBtnClick;
        UIEventListener.Get(BtnAssistExploration).onClick = FunBtnClick;
        UIEventListener.Get(normal).onClick = FunBtnClick;
        UIEventListener.Get(nightmare).onClick = FunBtnClick;
        UIEventListener.Get(hell).onClick = FunBtnClick;
        UIEventListener.Get(BtnEnter).onClick = FunBtnClick;
        UIEventListener.Get(ButAddTili).onClick = FunBtnClick;
        // Sends the request whose reply, returnInit, builds either the difficulty picker or the
        // detail view.
        init();
    }
    /// <summary>
    /// Refreshes only the stamina label; it runs through the player's state callback list.
    /// </summary>
    void updateUI()
    {
        LabelTili.text = SanguoPlayer.instance.stamina + "/" + SanguoPlayer.instance.TiliMax;
    }
    /// <summary>
    /// 回调事件
    /// </summary>
    /// <param name="obj"></param>
    public void FunBtnClick(GameObject obj)
    {
        switch (obj.name)
        {
            case "btnCloseMaze": OnClickBack();
                break;
            case "BtnAddNum":
                // The price doubles every two purchases because MazeBuyedNum / 2 is integer
                // division: 0 or 1 bought costs 50, 2 or 3 costs 100, and 4 costs 200.
                int Num = (int)(50 * Mathf.Pow(2, SanguoPlayer.instance.MazeBuyedNum / 2));
                // The message shows the price and the purchases left, which is the VIP limit minus
                // the purchases already made.
                string str = string.Format(LocalizationLoader.getNS(30192), Num, VipConfigTemplate.getPriviValueByType(VipPriviType.VPT_mgCount) - SanguoPlayer.instance.MazeBuyedNum);
                curBuyCSDcast = Num;
                // The popup's confirm action calls BuyOncChance, which reads the price stored in
                // curBuyCSDcast.
                PopupLayer.instance.initWidget(str, BuyOncChance, null);
                break;
            case "BtnAssistExploration":
                SanguoNetMaze net1 = new SanguoNetMaze();
                net1.getAssistFriendList(returnFriendList);
                break;
            case "normal":
                startNewMaze(1);
                break;
            case "nightmare":
                startNewMaze(2);
                break;
            case "hell":
                startNewMaze(3);
                break;
            case "BtnEnter":
                enterMaze();
                break;
            // Wired in mazeDetailUI: closes this panel, backs out of the activity panel, then
            // opens the friend panel.
            case "BtnAddFirend":
                OnClickBack();
                GameActivityPanel.instance.OnBackClicked();
                FriendSystemPanel.instance.initWidget();

                break;
            // Wired in InitShowAssistUI to hide the assist overlay.
            case "BtnCloseObjTop":
                helpMaze.SetActive(false);
                break;
            case "ButAddTili": SanguoPlayer.instance.ShowBuyTili();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Checks the VIP purchase limit again at confirm time, and sends the purchase only when
    /// IsDiamonEnoughFor returns true; past the limit it offers a jump to the top-up panel instead.
    /// </summary>
    public void BuyOncChance()
    {
        if (VipConfigTemplate.getPriviValueByType(VipPriviType.VPT_mgCount) - SanguoPlayer.instance.MazeBuyedNum > 0)
        {
            if (SanguoPlayer.instance.IsDiamonEnoughFor(curBuyCSDcast))
            {
                SanguoNetMaze net = new SanguoNetMaze();
                net.BuyOneChance(returnBuyOneChance);
            }
        }
        else
        {
            PopupLayer.instance.initWidget(LocalizationLoader.getNS(30307), JumpToVip, null);
        }
    }
    public void JumpToVip()
    {
        UIDialogManager.getInstance().ShowChongZhiPanel(false, false);
    }
    /// <summary>
    /// 购买次数后的回调事件
    /// </summary>
    /// <param name="message"></param>
    public void returnBuyOneChance(NetMessageModel message)
    {
        // The leading byte of the reply is consumed before the economy event and label update.
        byte b = message.ReadByte();
        // Records the purchase with its diamond price and the player's level.
        ReYun.Game_SetEconomy("购买迷宫次数", 1, curBuyCSDcast, SanguoPlayer.instance.level);
        int restNum = 1 - SanguoPlayer.instance.MazeUsedNum + SanguoPlayer.instance.MazeBuyedNum;
        LabelRestNum.text = restNum.ToString();
        PopupLayer.instance.initWidget(LocalizationLoader.getNS(30193), null, null);
        PopupLayer.instance.setShow2Button(false);
    }
    /// <summary>
    /// Parallel lists filled by returnFriendList, where the friend at index i owns the maze at the
    /// same index.
    /// </summary>
    private List<SanguoFriend> m_helpFriends = new List<SanguoFriend>();
    private List<MazeModel> m_helpFriendMaze = new List<MazeModel>();
    /// <summary>
    /// 显示多人支援的介绍事件
    /// </summary>
    public void InitShowAssistUI()
    {
        // Rebuilds the assist overlay from m_helpFriends and m_helpFriendMaze, cloning the
        // ObjHelpItem template once per friend.
        helpMaze.SetActive(true);
        UILabel LabelTopTitle = SanguoPlayer.getObjByName(
        helpMaze, "LabelTopTitle").GetComponent<UILabel>();
        UILabel LabelTopRestDes = SanguoPlayer.getObjByName(
        helpMaze, "LabelTopRestDes").GetComponent<UILabel>();
        UILabel LabelTopRestNum = SanguoPlayer.getObjByName(
        helpMaze, "LabelTopRestNum").GetComponent<UILabel>();
        GameObject BtnTopAdd = SanguoPlayer.getObjByName(
        helpMaze, "BtnTopAdd");
        GameObject BtnCloseObjTop = SanguoPlayer.getObjByName(
        helpMaze, "BtnCloseObjTop");
        GameObject HelpScrollRoot = SanguoPlayer.getObjByName(
        helpMaze, "HelpScrollRoot");
        GameObject ObjHelpItem = SanguoPlayer.getObjByName(
        helpMaze, "ObjHelpItem");
        LabelTopTitle.text = LocalizationLoader.getNS(30194);
        LabelTopRestDes.text = LocalizationLoader.getNS(30195);
        UIEventListener.Get(
        BtnCloseObjTop).onClick = FunBtnClick;

        // Clones get MazeHelpListItem through AddComponent, so this sweep finds the rows built by
        // earlier calls; DestroyImmediate removes them before the grid is repositioned.
        MazeHelpListItem[] items = HelpScrollRoot.GetComponentsInChildren<MazeHelpListItem>(true);
        for (int i = 0; i < items.Length; i++)
        {
            DestroyImmediate(items[i].gameObject);
        }
        for (int i = 0; i < m_helpFriends.Count; i++)
        {
            // Skips a friend that has no matching maze entry.
            if (i < m_helpFriendMaze.Count)
            {
                GameObject item = Instantiate(ObjHelpItem) as GameObject;
                item.transform.parent = HelpScrollRoot.transform;
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = Vector3.one;
                item.SetActive(true);
                MazeHelpListItem itemC = item.AddComponent<MazeHelpListItem>();
                itemC.m_playerInfo = m_helpFriends[i];
                itemC.m_mazeInfo = m_helpFriendMaze[i];
                itemC.RefreshInfo();
            }
        }
        // Tells the grid to lay out the new rows on its next update.
        HelpScrollRoot.GetComponent<UIGrid>().repositionNow = true;
        // Assists left are shown as 5 minus the assists already used.
        int restNum = 5 - SanguoPlayer.instance.MazeAssitNum;
        LabelTopRestNum.text = restNum.ToString();


    }
    /// <summary>
    /// 新迷宫界面初始化
    /// </summary>
    void newMazeUI()
    {
        // Difficulty ids 1, 2 and 3 match the case labels in FunBtnClick and the keys of
        // MazeMonsterTemplate.manager.
        IniBtnDifficulty(normal, 1);
        IniBtnDifficulty(nightmare, 2);
        IniBtnDifficulty(hell, 3);
        newMaze.SetActive(true);
        mazeDetail.SetActive(false);
    }

    #region 新迷宫规则
    /// <summary>
    /// Fills one difficulty button with the reward icons from its MazeMonsterTemplate and shows the
    /// locked overlay when the player's level is below openLv.
    /// </summary>
    public void IniBtnDifficulty(GameObject obj, int Difficulty)
    {
        GameObject SpriteNoOpen = SanguoPlayer.getObjByName(obj, "SpriteNoOpen");
        UILabel LabelAwardTitle = SanguoPlayer.getObjByName(obj, "LabelAwardTitle").GetComponent<UILabel>();
        LabelAwardTitle.text = LocalizationLoader.getNS(40190);
        MazeMonsterTemplate tp = (MazeMonsterTemplate)MazeMonsterTemplate.manager[Difficulty];
        GameObject AwardRoot = SanguoPlayer.getObjByName(obj, "AwardRoot");
        // Icons from earlier calls are destroyed at once so the new ones are not mixed with old
        // ones.
        ItemBox[] items = AwardRoot.GetComponentsInChildren<ItemBox>(true);
        for (int i = 0; i < items.Length; i++)
        {
            DestroyImmediate(items[i].gameObject);
        }
        for (int i = 0; i < tp.rewardItemList.Count; i++)
        {
            SanguoItem item = SanguoPlayer.getSidOnSanguoItem(tp.rewardItemList[i]);
            GameObject itembox = Instantiate(Resources.Load(itemPath)) as GameObject;
            itembox.transform.parent = AwardRoot.transform;
            // Icons sit 90 units apart at 0.6 scale, so the third reward (i = 2) lands at x = 180.
            itembox.transform.localPosition = new Vector3(i * 90f, 0f, 0f);
            itembox.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
            itembox.SetActive(true);
            itembox.GetComponent<ItemBox>().setItem(item, -1);
        }
        if (SanguoPlayer.instance.level >= tp.openLv)
        {
            SpriteNoOpen.SetActive(false);
        }
        else
        {
            SpriteNoOpen.SetActive(true);
            UILabel LabelLvTitle01 = SanguoPlayer.getObjByName(SpriteNoOpen, "LabelLvTitle01").GetComponent<UILabel>();
            UILabel LabelLvTitle02 = SanguoPlayer.getObjByName(SpriteNoOpen, "LabelLvTitle02").GetComponent<UILabel>();
            LabelLvTitle01.text = LocalizationLoader.getNS(30256);
            // The locked text is formatted with the level needed to open this difficulty.
            LabelLvTitle02.text = string.Format(LocalizationLoader.getNS(30257), tp.openLv);
        }
    }
    #endregion
    /// <summary>
    /// 迷宫详细界面初始化
    /// </summary>
    /// <param name="model"></param>
    private void mazeDetailUI(MazeModel model)
    {
        newMaze.SetActive(false);
        mazeDetail.SetActive(true);
        GameObject BtnAddFirend = SanguoPlayer.getObjByName(gameObject, "BtnAddFirend");
        SanguoPlayer.getObjByName(BtnAddFirend, "Label").GetComponent<UILabel>().text = LocalizationLoader.getNS(40023);
        UILabel LabelMazeProgress = SanguoPlayer.getObjByName(gameObject, "LabelMazeProgress").GetComponent<UILabel>();
        UISprite SpriteDifficultIcon = SanguoPlayer.getObjByName(gameObject, "SpriteDifficultIcon").GetComponent<UISprite>();
        UISprite SpriteLabelDic = SanguoPlayer.getObjByName(gameObject, "SpriteLabelDic").GetComponent<UISprite>();
        UILabel LabelAssitTitle = SanguoPlayer.getObjByName(gameObject, "LabelAssitTitle").GetComponent<UILabel>();
        LabelAssitTitle.text = LocalizationLoader.getNS(30196);
        GameObject DetailScrollRoot = SanguoPlayer.getObjByName(gameObject, "DetailScrollRoot");
        GameObject ObjNullAssit = SanguoPlayer.getObjByName(gameObject, "ObjNullAssit");
        GameObject ObjItme = SanguoPlayer.getObjByName(gameObject, "ObjItme");
        UIEventListener.Get(BtnAddFirend).onClick = FunBtnClick;
        MazeTemplate tp = (MazeTemplate)MazeTemplate.manager[SanguoPlayer.instance.maze.terrainSID];
        // Progress counts the box, event and monster steps plus one, so a template with 3 boxes, 2
        // events and 4 monsters gives a maximum of 10.
        int maxEvent = tp.box + tp.mazeevent + tp.monster + 1;
        int curEvent = SanguoPlayer.instance.maze.boxCount + SanguoPlayer.instance.maze.eventCount
             + SanguoPlayer.instance.maze.monsterCount + 1;
        LabelMazeProgress.text = LocalizationLoader.getNS(30197) + " " + curEvent + "/" + maxEvent;
        // GetComponentsInChildren includes DetailScrollRoot's own Transform, so the root is kept
        // by its name; Destroy removes the rest at the end of the frame.
        Transform[] items = DetailScrollRoot.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < items.Length; i++)
        {
            if (!items[i].gameObject.name.Equals("DetailScrollRoot"))
            {
                Destroy(items[i].gameObject);
            }
        }
        // An empty help list shows the placeholder text instead of rows.
        if (SanguoPlayer.instance.maze.helpStrList.Count == 0)
        {
            ObjNullAssit.SetActive(true);
            SanguoPlayer.getObjByName(
            ObjNullAssit, "LabelNullAssitDes").GetComponent<UILabel>().text = LocalizationLoader.getNS(30198);
        }
        else
        {
            ObjNullAssit.SetActive(false);
            if (ObjItme != null)
            {
                for (int i = 0; i < SanguoPlayer.instance.maze.helpStrList.Count; i++)
                {
                    GameObject item = Instantiate(ObjItme) as GameObject;
                    item.transform.parent = DetailScrollRoot.transform;
                    item.transform.localScale = Vector3.one;
                    item.transform.localPosition = Vector3.zero;
                    item.SetActive(true);
                    UILabel Label = SanguoPlayer.getObjByName(item, "Label").GetComponent<UILabel>();
                    // Each stored help entry is turned into display text by
                    // GuideManage.getMazeAssitFont.
                    Label.text = GuideManage.getMazeAssitFont(SanguoPlayer.instance.maze.helpStrList[i].ToString());
                }
                DetailScrollRoot.GetComponent<UIGrid>().repositionNow = true;
            }

        }
        #region 不同类型背景帧
        // Difficulties outside 1 to 3 leave the previous sprites in place.
        if (model.difficult == 1)
        {
            SpriteDifficultIcon.spriteName = "0nandu1";
            SpriteLabelDic.spriteName = "0nandu11";
        }
        if (model.difficult == 2)
        {
            SpriteDifficultIcon.spriteName = "0nandu2";
            SpriteLabelDic.spriteName = "0nandu21";
        }
        if (model.difficult == 3)
        {
            SpriteDifficultIcon.spriteName = "0nandu3";
            SpriteLabelDic.spriteName = "0nandu31";
        }
        // The detail labels use the same plus-one formula as the progress text.
        detailCurrentEvent.text = (model.boxCount + model.monsterCount + model.eventCount + 1).ToString();
        MazeTemplate mtp = (MazeTemplate)MazeTemplate.manager[model.terrainSID];
        detailMaxEvent.text = (mtp.box + mtp.monster + mtp.mazeevent + 1).ToString();
        #endregion
    }

    private void helpMazeUI()
    {
    }

    /// <summary>
    /// 获取当前迷宫情况
    /// </summary>
    public void init()
    {
        SanguoNetMaze net = new SanguoNetMaze();
        net.getCurrentMaze(SanguoPlayer.instance.id, returnInit);
    }

    /// <summary>
    /// 开启新迷宫
    /// 
    /// 过滤 等级
    /// </summary>
    /// <param name="difficult"></param>
    public void startNewMaze(int difficult)
    {
        // Below the difficulty's open level nothing happens, not even a popup.
        MazeMonsterTemplate tp = (MazeMonsterTemplate)MazeMonsterTemplate.manager[(int)difficult];
        if (SanguoPlayer.instance.level >= tp.openLv)
        {
            int restNum = 1 - SanguoPlayer.instance.MazeUsedNum + SanguoPlayer.instance.MazeBuyedNum;
            if (restNum > 0)
            {
                curDifficult = difficult;
                // The message id is offset by difficulty, so difficulty 1 uses 30250 and
                // difficulty 3 uses 30252; curDifficult is stored so sureToInTo requests the
                // chosen level.
                PopupLayer.instance.initWidget(LocalizationLoader.getNS(30249 + curDifficult), sureToInTo, null);
            }

            else
            {
                // With no tries left, the popup is shown with a single button.
                PopupLayer.instance.initWidget(LocalizationLoader.getNS(30245), null, null);
                PopupLayer.instance.setShow2Button(false);
            }
        }
    }
    public void sureToInTo()
    {
        SanguoNetMaze net = new SanguoNetMaze();
        net.newMaze(curDifficult, returnStartNewMaze);
    }
    /// <summary>
    /// 准备进迷宫之前的处理
    /// </summary>
    /// <param name="message"></param>
    public void returnStartNewMaze(NetMessageModel message)
    {
        // The reply is one leading byte followed by a maze record; the new maze becomes the
        // player's current maze and is shown in the detail view.
        byte a = message.ReadByte();
        MazeModel model = MazeModel.readMaze(message);
        SanguoPlayer.instance.maze = model;
        targetMaze = SanguoPlayer.instance.maze;
        targetMazeID = SanguoPlayer.instance.id;
        mazeDetailUI(SanguoPlayer.instance.maze);
        // Refreshes the remaining-tries label after a new maze starts.
        int restNum = 1 - SanguoPlayer.instance.MazeUsedNum + SanguoPlayer.instance.MazeBuyedNum;
        LabelRestNum.text = restNum.ToString();
    }

    /// <summary>
    /// Reads a leading byte, a friend count, then for each friend a friend record, a short terrain
    /// id, three bytes, a string count and that many help strings. The reads must stay in this
    /// order.
    /// </summary>
    public void returnFriendList(NetMessageModel message)
    {
        byte a = message.ReadByte();
        m_helpFriends.Clear();
        m_helpFriendMaze.Clear();
        byte num = message.ReadByte();
        for (int i = 0; i < num; i++)
        {
            m_helpFriends.Add(message.ReadFriend());
            MazeModel model = new MazeModel();
            model.terrainSID = message.ReadShort();
            MazeTemplate tp = (MazeTemplate)MazeTemplate.manager[model.terrainSID];
            model.difficult = tp.difficult;
            // The bytes are remaining amounts subtracted from the template totals; a template with
            // 5 monsters and 2 remaining gives monsterCount 3.
            model.monsterCount = tp.monster - message.ReadByte();
            model.boxCount = tp.box - message.ReadByte();
            model.eventCount = tp.mazeevent - message.ReadByte();
            model.helpStrList.Clear();
            byte strCount = message.ReadByte();
            for (int j = 0; j < strCount; j++)
            {
                string help = message.ReadString();
                // Each help string is passed through GuideManage.getLanguage before it is stored.
                help = GuideManage.getLanguage(help);
                model.helpStrList.Add(help);
            }
            m_helpFriendMaze.Add(model);
        }
        InitShowAssistUI();
    }
    /// <summary>
    /// 初始化 迷宫信息 是开启新迷宫 还是显示已有 
    /// </summary>
    /// <param name="message"></param>
    public void returnInit(NetMessageModel message)
    {
        // The reply holds a leading byte, the maze player name and a flag; a true flag leads to
        // the difficulty picker, and a false flag is followed by the current maze record.
        byte a = message.ReadByte();
        SanguoPlayer.instance.mazePlayerName = message.ReadString();
        bool isClose = message.ReadBool();
        if (isClose)
        {
            newMazeUI();
        }
        else
        {
            MazeModel model = MazeModel.readMaze(message);
            SanguoPlayer.instance.maze = model;
            targetMaze = SanguoPlayer.instance.maze;
            targetMazeID = SanguoPlayer.instance.id;
            mazeDetailUI(SanguoPlayer.instance.maze);
        }
    }
    /// <summary>
    /// 进入战斗
    /// </summary>
    public void enterMaze()
    {
        // Builds battle info from the maze set by the last reply, then names the target scene
        // before loading the intermediate "LoadScene".
        Debug.Log(targetMazeID);
        Field.battleInfo = BattleInfo.createMIGONGJiemian(targetMazeID, targetMaze.difficult, targetMaze.terrainSID,
            targetMaze.boxCount, targetMaze.eventCount, targetMaze.monsterCount);
        LoadSceneData.loadSceneName = "sanguofx";
        Application.LoadLevel("LoadScene");
    }
    /// <summary>
    /// 关闭界面
    /// </summary>
    public void OnClickBack()
    {
        // Hides the panel the same way Awake does, by moving it off-screen.
        gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
    }
}

/*
 * Drives one cell of the battle maze grid. An init method sets the cell's kind and coordinates and
 * shows only the matching prop. onClicked reacts to a tap on a four-way neighbour of the player by
 * moving, opening a chest, starting a fight or starting an event. Fights and events go through
 * SanguoNetMaze, and the replies come back to enterBattleReturn and enterEventReturn on the same
 * tile. Shared maze state, such as player position, click permission, counters and the fighting
 * tile, lives on BattleMaze.instance. An init method must run before any click, because commonInit
 * is what sets x and y.
 */
using UnityEngine;
using System.Collections;

public enum BattleMazeTileType
{
    BMTT_Unknown,       // 不确定
    BMTT_Normal,        // 普通灰色
    BMTT_Start,         // 起始格
    BMTT_Monster,       // 怪物
    BMTT_Box,           // 箱子
    BMTT_Event,         // 事件
    BMTT_Boss
}

public class BattleMazeTile : MonoBehaviour
{
    public BattleMazeTileType type;

    public int x;
    public int y;

    public GameObject chestGO;  // 宝箱
    public GameObject eventGO;
    public GameObject monsterGO;
    public GameObject bossIconGO;

    public GameObject indicatorGO;

    public GameObject indicatorPointerGO;

    /// <summary>
    /// Formation index chosen when the fight was requested in onClicked. enterBattleReturn builds
    /// the battle from it, so it has to be set before the server reply arrives.
    /// </summary>
    int activeFormationIndex;
    /// <summary>
    /// Stage id for the battle. Only initMonsterTile and initBossTile set it; on other tiles it
    /// stays -1.
    /// </summary>
    int stageSID = -1;

    /// <summary>
    /// Reward from the last event reply, kept so showEventReward can show it after the talk panel
    /// finishes.
    /// </summary>
    SanguoReward eventReward;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Every init method calls this. It stores the grid coordinates that onClicked compares with
    /// the player position, and it hides the selection indicator.
    /// </summary>
    public void commonInit(int _x, int _y)
    {
        x = _x;
        y = _y;

        indicatorGO.SetActive(false);
    }

    public void initNormalTile(int x, int y)
    {
        commonInit(x, y);
        type = BattleMazeTileType.BMTT_Normal;

        chestGO.SetActive(false);
        eventGO.SetActive(false);
        monsterGO.SetActive(false);
        bossIconGO.SetActive(false);
    }

    public void initStartTile(int x, int y)
    {
        commonInit(x, y);
        type = BattleMazeTileType.BMTT_Start;

        chestGO.SetActive(false);
        eventGO.SetActive(false);
        monsterGO.SetActive(false);
        bossIconGO.SetActive(false);
    }

    /// <summary>
    /// Besides showing the monster holder, this spawns the character prefab loaded by modelName
    /// under it. The prefab is centred and scaled by 15000 on each axis. It is turned with
    /// EulerAngles in radians, a quarter turn about x and a half turn about y. Each call adds one
    /// more instance under monsterGO.
    /// </summary>
    public void initMonsterTile(int x, int y, string modelName, int ssid)
    {
        stageSID = ssid;

        commonInit(x, y);
        type = BattleMazeTileType.BMTT_Monster;

        chestGO.SetActive(false);
        eventGO.SetActive(false);
        monsterGO.SetActive(true);
        bossIconGO.SetActive(false);

        Debug.Log(modelName);
        GameObject origPrefab = DataFileDownloader.loadCharacter(modelName);
        GameObject go = Object.Instantiate(origPrefab) as GameObject;
        go.transform.parent = monsterGO.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.EulerAngles(Mathf.PI / 2, -Mathf.PI, 0);
        go.transform.localScale = new Vector3(15000, 15000, 15000);
    }

    public void initEventTile(int x, int y)
    {
        commonInit(x, y);
        type = BattleMazeTileType.BMTT_Event;

        chestGO.SetActive(false);
        eventGO.SetActive(true);
        monsterGO.SetActive(false);
        bossIconGO.SetActive(false);
    }

    /// <summary>
    /// Toggles the indicator, and the pointer part is shown only on normal tiles. When b is false
    /// only indicatorGO changes, and indicatorPointerGO keeps its last state.
    /// </summary>
    public void showIndicator(bool b)
    {
        indicatorGO.SetActive(b);

        if (b)
        {
            if (type == BattleMazeTileType.BMTT_Normal)
            {
                indicatorPointerGO.SetActive(true);
            }
            else
            {
                indicatorPointerGO.SetActive(false);
            }
        }
    }

    public void initBoxTile(int x, int y)
    {
        commonInit(x, y);
        type = BattleMazeTileType.BMTT_Box;

        chestGO.SetActive(true);
        eventGO.SetActive(false);
        monsterGO.SetActive(false);
        bossIconGO.SetActive(false);
    }

    /// <summary>
    /// Same as initMonsterTile, with the boss icon also shown. The boss flag is not stored here;
    /// onClicked sends it later with the request.
    /// </summary>
    public void initBossTile(int x, int y, string modelName, int ssid)
    {
        stageSID = ssid;

        commonInit(x, y);
        type = BattleMazeTileType.BMTT_Boss;

        chestGO.SetActive(false);
        eventGO.SetActive(false);
        monsterGO.SetActive(true);
        bossIconGO.SetActive(true);

        GameObject origPrefab = DataFileDownloader.loadCharacter(modelName);
        GameObject go = Object.Instantiate(origPrefab) as GameObject;
        go.transform.parent = monsterGO.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.EulerAngles(Mathf.PI / 2, -Mathf.PI, 0);
        go.transform.localScale = new Vector3(15000, 15000, 15000);
    }

    /// <summary>
    /// Callback for the event request. It reads a byte, the event id and a reward in that order,
    /// which has to match the reply layout. It shows the talk for that event with showEventReward
    /// as the panel's callback. Then it lowers the maze's remaining event count and refreshes its
    /// progress display.
    /// </summary>
    public void enterEventReturn(NetMessageModel message)
    {
        int result = message.ReadByte();
        int eventID = message.ReadInt();
        SanguoReward reward = message.ReadReward();

        eventReward = reward;

        TalkTemplate tt = TalkTemplate.getTalkTemplate(eventID);

        Field.instance.uiRoot.talkPanel.initWidget(tt, new Callback(showEventReward), TalkPanel.TalkEnterType.TET_Node);

        BattleMaze.instance.eventCount--;
        BattleMaze.instance.updateJindu();
    }

    /// <summary>
    /// Runs after the event talk. It shows the saved reward in the award popup, then turns this
    /// tile into a normal one, so later taps move onto it instead of starting the event again.
    /// </summary>
    void showEventReward()
    {
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        list.Add(eventReward);

        AwardPopupPanel.instance.initWidget(list, null, AwardPopupPanel.AwakePopupType.APT_Node);

        initNormalTile(x, y);
    }

    /// <summary>
    /// Callback for both monster and boss battle requests. It builds the battle from the formation
    /// saved in onClicked and the stage saved at init. It then enters the maze battle UI and starts
    /// the fight once the screen close finishes. The monster count is lowered for boss tiles too.
    /// </summary>
    public void enterBattleReturn(NetMessageModel message)
    {
        Field.battleInfo = BattleInfo.createMIGONGZhandou(activeFormationIndex, stageSID);

        Field.instance.uiRoot.enterMazeBattle();
        Field.instance.uiRoot.closeScreen(false, null, new Callback(Field.instance.battleStart));

        BattleMaze.instance.monsterCount--;
        BattleMaze.instance.updateJindu();
    }

    /// <summary>
    /// Taps are ignored while BattleMaze disallows clicks, and taps on the player's own tile do
    /// nothing. Only the four neighbours react. With the player at (3,4), tiles (2,4), (4,4), (3,3)
    /// and (3,5) respond, while (4,5) does nothing. Chest, monster, event and boss tiles need at
    /// least 5 stamina; otherwise a popup offers GoumaiTili.
    /// </summary>
    public void onClicked()
    {
        Debug.Log("clicked");

        if (!BattleMaze.instance.allowClick)
        {
            return;
        }

        if (x == BattleMaze.instance.playerPosx && y == BattleMaze.instance.playerPosy)
        {
            Debug.Log("原地不动");
        }
        else
        {
            if ((x == BattleMaze.instance.playerPosx - 1 || x == BattleMaze.instance.playerPosx + 1) && y == BattleMaze.instance.playerPosy
               || (y == BattleMaze.instance.playerPosy - 1 || y == BattleMaze.instance.playerPosy + 1) && x == BattleMaze.instance.playerPosx)
            {
                if (type == BattleMazeTileType.BMTT_Box)
                {
                    if (SanguoPlayer.instance.stamina < 5)
                    {
                        PopupLayer.instance.initWidget(LocalizationLoader.getNS(40325), new Callback(GoumaiTili));
                        return;
                    }

                    // Opening the chest turns the character toward the tile but does not move it there.
                    BattleMaze.instance.turnCharacterTo(x, y);

                    // The chest is used up on this side: the tile becomes normal before the box UI
                    // opens.
                    initNormalTile(x, y);
                    BattleMaze.instance.showBoxUI(true);
                }
                else if (type == BattleMazeTileType.BMTT_Start)
                {
                    Debug.Log("移动");
                    BattleMaze.instance.moveTo(x, y);
                }
                else if (type == BattleMazeTileType.BMTT_Normal)
                {
                    Debug.Log("移动");
                    BattleMaze.instance.moveTo(x, y);
                }
                else if (type == BattleMazeTileType.BMTT_Monster)
                {
                    // Monster and boss tiles record themselves as the fighting tile and turn the
                    // character before the stamina check. Both steps therefore happen even when
                    // the fight is refused.
                    BattleMaze.instance.fightingTile = this;

                    BattleMaze.instance.turnCharacterTo(x, y);

                    if (SanguoPlayer.instance.stamina < 5)
                    {
                        PopupLayer.instance.initWidget(LocalizationLoader.getNS(40325), new Callback(GoumaiTili));
                        return;
                    }

                    // Stops without sending a request when SanguoPlayer.isBattle rejects the
                    // chosen formation.
                    if (!SanguoPlayer.isBattle(BattleMaze.instance.formationPre.getFormationIndex()))
                    {
                        return;
                    }

                    // The chosen formation becomes the player's default and is saved for
                    // enterBattleReturn before the request goes out.
                    SanguoPlayer.instance.morenIndex = BattleMaze.instance.formationPre.getFormationIndex();

                    activeFormationIndex = SanguoPlayer.instance.morenIndex;

                    SanguoNetMaze net = new SanguoNetMaze();
                    net.enterBattle(BattleMaze.instance.mazeProviderID, false, SanguoPlayer.instance.morenIndex, new Callback<NetMessageModel>(enterBattleReturn));
                }
                else if (type == BattleMazeTileType.BMTT_Event)
                {
                    if (SanguoPlayer.instance.stamina < 5)
                    {
                        PopupLayer.instance.initWidget(LocalizationLoader.getNS(40325), new Callback(GoumaiTili));
                        return;
                    }

                    BattleMaze.instance.turnCharacterTo(x, y);
                     
                    SanguoNetMaze net = new SanguoNetMaze();
                    net.enterEvent(BattleMaze.instance.mazeProviderID, new Callback<NetMessageModel>(enterEventReturn));
                }
                else if (type == BattleMazeTileType.BMTT_Boss)
                {
                    BattleMaze.instance.fightingTile = this;

                    BattleMaze.instance.turnCharacterTo(x, y);

                    if (SanguoPlayer.instance.stamina < 5)
                    {
                        PopupLayer.instance.initWidget(LocalizationLoader.getNS(40325), new Callback(GoumaiTili));
                        return;
                    }

                    if (!SanguoPlayer.isBattle(BattleMaze.instance.formationPre.getFormationIndex()))
                     {
                        return;
                    }

                    SanguoPlayer.instance.morenIndex = BattleMaze.instance.formationPre.getFormationIndex();

                    activeFormationIndex = SanguoPlayer.instance.morenIndex;

                    SanguoNetMaze net = new SanguoNetMaze();
                    // Same request as for monsters, but with the boss flag set to true.
                    net.enterBattle(BattleMaze.instance.mazeProviderID, true, SanguoPlayer.instance.morenIndex, new Callback<NetMessageModel>(enterBattleReturn));
                }
            }
        }
    }

    /// <summary>
    /// Stamina top-up dialog opened from the low-stamina popup, shown on the maze's UI camera root.
    /// </summary>
    void GoumaiTili()
    {
        UIDialogManager.getInstance().ShowTiliAddUI(BattleMaze.instance.mCameraUIRoot);
    }
}

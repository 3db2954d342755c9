/*
 * Runs one battle scene as a MonoBehaviour reachable through the static instance. Start loads data
 * and either builds a maze or calls battleStart, which resets counters, builds terrain and both
 * teams through constructField, preloads effects, and then plays an opening cut scene or a UI
 * entry whose callback, prepareForBattle, lays out the fighters and spawns a stage wave. Deaths go
 * through characterDie into checkRoundFinished, which either moves to the next wave via
 * winAnimFinished or ends the fight with playWin or playLose; those send a result request whose
 * reply battleEndReturn parses before the result screen appears. Big skills suspend normal play
 * between enterBigSkill and exitBigSkill, keeping positions and time scales in fields that the
 * exit path restores. The mes and enemies lists, the static battleInfo and reward, and
 * baseTimeScale are shared by the setup, wave, big-skill and result code alike.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Expects a BattleComboManager on the same GameObject, because battleStart fetches it with
/// GetComponent and calls init on it without a null check.
/// </summary>
public class Field:MonoBehaviour
{
    public enum TargetSelectStrategy
    {
        TSS_NEAREST,
    }


    /// <summary>
    /// UI camera whose transform anchors the drop-down message that switchAutoFight shows when auto
    /// fight is refused.
    /// </summary>
    public Camera camera2D;


    /// <summary>
    /// Assigned in both Start and battleStart. prepareForBattle, characterDie, allowMoveBackward
    /// and bigSkillChangeSceneBack reach the field through this static rather than through this.
    /// </summary>
    public static Field instance;

    //战场信息
    public static BattleInfo battleInfo;
    /// <summary>
    /// Static reward. returnStartBattle fills it before the fight so that characterDie can split
    /// reward.gold into coins per kill. battleEndReturn then clears it and refills it only from a
    /// winning reply, and realPlayWin passes it to the win screen.
    /// </summary>
    public static SanguoReward reward;


    /// <summary>
    /// Hero template ids used by the debug battle types. constructLeftSideCharacters spawns one
    /// level-10 hero per entry and skips -1. Start passes the array to BattleInfo.createFUBENCESHI
    /// when no player is loaded.
    /// </summary>
    public int[] attackerSIDs;
    /// <summary>
    /// Auras added by createAura. getAuraForAttack searches them in insertion order, so when areas
    /// overlap the earliest aura containing the receiver wins.
    /// </summary>
    [HideInInspector]
    public ArrayList auraList = new ArrayList();
    /// <summary>
    /// Live auto-fight state. updateAutoFight pushes it into each hero's ai.auto, and
    /// constructLeftSideCharacters copies it into newly spawned heroes.
    /// </summary>
    public bool isAutoFightOn;
    /// <summary>
    /// Static, so the player's last toggle carries over to the next battle. battleStart copies it
    /// into isAutoFightOn, except in BT_竞技场 and BT_夺宝, which force auto on regardless.
    /// </summary>
    public static bool userSetAutoFight;
    /// <summary>
    /// Camera field of view for normal play. Cut scenes use 0.8 times this value and focusWarrior
    /// uses 1.3 times it. With 30, those give 24 and 39.
    /// </summary>
    public static float baseFieldOfView = 30f;

    /// <summary>
    /// Applies isAutoFightOn to the two button sprites, the auto label, the time speed and the
    /// heroes' AI. Auto mode sets the base time scale and Time.timeScale to 1.2, and manual mode
    /// sets both to 0.8, so an automatic fight runs 1.5 times as fast as a manual one. Because it
    /// writes Time.timeScale directly, calling it replaces whatever speed was in effect before.
    /// </summary>
    private void updateAutoFight()
    {
        if (isAutoFightOn)
        {
            autofightSprite.spriteName = "anjian0106";
            autofightSprite2.spriteName = "zhidongzhandouguan";
            uiRoot.autoLabel.SetActive(true);//显示“自动”两个字
            setBaseTimeScale(1.2f);
            Time.timeScale = getBaseTimeScale();
        }
        else
        {
            autofightSprite.spriteName = "anjian0105";
            autofightSprite2.spriteName = "zhidongzhandoukai";
            uiRoot.autoLabel.SetActive(false);
            setBaseTimeScale(0.8f);
            Time.timeScale = 0.8f;
        }

        // Only mes is updated, and null slots are skipped. Enemies keep the ai.auto value they
        // were created with.
        for (int i = 0; (i < this.mes.Count); i = (i + 1))
        {
            if ((this.mes[i] != null))
            {
                (this.mes[i]).ai.auto = this.isAutoFightOn;
            }
        }
    }

    public UISprite autofightSprite;//自动战斗的按钮
    public UISprite autofightSprite2;


    /// <summary>
    /// Handler for the auto button. In BT_竞技场 and BT_夺宝 it forces auto on instead of toggling.
    /// Elsewhere FieldLocalizationPart.allowAutoFight decides: a refusal shows localized key 50043
    /// in a drop-down on camera2D and returns before userSetAutoFight or the visuals change.
    /// </summary>
    public void switchAutoFight() {
        if ((Field.battleInfo.battleType == BattleInfo.BattleType.BT_竞技场 || Field.battleInfo.battleType == BattleInfo.BattleType.BT_夺宝)) {
            this.isAutoFightOn = true;
        }
        else {
            bool allow = FieldLocalizationPart.allowAutoFight();
            if (allow) {
                this.isAutoFightOn = !this.isAutoFightOn;
            }
            else {
                string[] str = new string[] { ((string)LocalizationLoader.manager[50043]) };
                UIDialogManager.getInstance().ShowXialaUI(str, this.camera2D.transform);
                return;
            }
        }
        // Stored statically so that the next battleStart restores this choice.
        Field.userSetAutoFight = this.isAutoFightOn;
        this.updateAutoFight();//更新自动战斗按钮的样子，以及更新ai
    }

    public void shake() {
        this.mycamera.shakeIt();
    }

    /// <summary>
    /// Moves the camera onto a character with a field of view of 1.3 times baseFieldOfView, passing
    /// true as the final focus flag. It does nothing in BT_世界BOSS, whose camera keeps the fixed
    /// placement from getCameraStandardPosition.
    /// </summary>
    public void focusWarrior(Character c, Vector3 pos, float moveTime, int priority)
    {
        if (Field.battleInfo.battleType != BattleInfo.BattleType.BT_世界BOSS)
        {
            this.mycamera.focusIt(c, pos, moveTime, priority, Field.baseFieldOfView * 1.3f, true);
        }
    }

    /// <summary>
    /// Same as focusWarrior, but keeps baseFieldOfView and passes false as the final focus flag.
    /// </summary>
    public void focusRange(Character c, Vector3 pos, float moveTime, int priority) {
        if (Field.battleInfo.battleType != BattleInfo.BattleType.BT_世界BOSS) {
            this.mycamera.focusIt(c, pos, moveTime, priority, Field.baseFieldOfView, false);
        }
    }

    /// <summary>
    /// Releases the camera's focus on c over one second. It is a no-op in BT_世界BOSS, like the other
    /// focus helpers.
    /// </summary>
    public void unfocus(Character c, float moveTime)
    {
        if (Field.battleInfo.battleType != BattleInfo.BattleType.BT_世界BOSS)
        {
                    this.mycamera.unfocus(c, 1f);
        }
    }

    /// <summary>
    /// Starts a focus only when the camera has none, so an existing focus is never replaced here.
    /// Returns whether a focus was started, and returns false in BT_世界BOSS without touching the
    /// camera.
    /// </summary>
    public bool tryFocusWarrior(Character c, Vector3 pos, float moveTime, int priority)
    {
        if (Field.battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS)
        {
        return false;
        }
        if (!this.mycamera.isInFocus()) {
            this.focusWarrior(c, pos, moveTime, priority);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Range counterpart of tryFocusWarrior, with the same free-camera check and BT_世界BOSS
    /// exclusion.
    /// </summary>
    public bool tryFocusRange(Character c, Vector3 pos, float moveTime, int priority)
    {
        if (Field.battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS)
        {
            return false;
        }
        if (!this.mycamera.isInFocus()) {
            this.focusRange(c, pos, moveTime, priority);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Target of the LeanTween call in delayedUnfocus. Only one pending character is stored. If
    /// delayedUnfocus runs twice before the first delay ends, the first callback releases the
    /// second character and clears the field, and the later callback then passes null to unfocus.
    /// </summary>
    private void delayedUnfocusInternal() {
        this.unfocus(this.delayedUnfocusCharacter, this.delayedUnfocusMoveTime);
        this.delayedUnfocusCharacter = null;
    }

    /// <summary>
    /// Schedules an unfocus after delay seconds through LeanTween, bound to this GameObject. The
    /// callback takes no arguments, so the character and move time travel through fields.
    /// </summary>
    public void delayedUnfocus(Character c, float moveTime, float delay) {
        if (Field.battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS) {
            return;
        }
        this.delayedUnfocusCharacter = c;
        this.delayedUnfocusMoveTime = moveTime;
        LeanTween.delayedCall(base.gameObject, delay, new System.Action(this.delayedUnfocusInternal));
    }

    /// <summary>
    /// Returns true as soon as any character on either side, living or dead, has world y above
    /// 0.0001, meaning it is off the ground. Returns false when both lists are empty.
    /// </summary>
    public bool isAnyCharacterOutOfScreen()
    {
        for (int i = 0; i < this.mes.Count; i++)
        {
            if (this.mes[i].transform.position.y > 0.0001f)
            {
                return true;
            }
        }
        for (int i = 0; i < this.enemies.Count; i++)
        {
            if (this.enemies[i].transform.position.y > 0.0001f)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the enemy with the largest world y, or null when enemies is empty. Heroes are not
    /// considered, and a tie keeps the earlier enemy because the comparison is strict.
    /// </summary>
    public Character getHighestCharacter()
    {
        float highestY = -9999f;
        Character result = null;
        for (int i = 0; i < this.enemies.Count; i++)
        {
            if (this.enemies[i].transform.position.y > highestY)
            {
                highestY = this.enemies[i].transform.position.y;
                result = this.enemies[i];
            }
        }
        return result;
    }

    /// <summary>
    /// Picks the opposing list from the character's side (SIDE_LEFT searches enemies, any other
    /// side searches mes) and searches it around the character's local x.
    /// </summary>
    public Character getCharacterInRange(Character character, Field.TargetSelectStrategy strategy, float range)
    {
        List<Character> mes;
        if (character.side == Character.Side.SIDE_LEFT)
        {
            mes = this.enemies;
        }
        else {
            mes = this.mes;
        }
        return this.getCharacterInRange(mes, character.transform.localPosition.x, strategy, range);
    }

    /// <summary>
    /// Linear search for the living character whose local x is nearest to x and strictly less than
    /// range away. Returns null when none qualifies. Example: with range 3 and x 0, living
    /// characters at 2.5 and -1 give the one at -1 (distance 1), and a character exactly 3 away is
    /// excluded. Ties keep the first in list order.
    /// </summary>
    public Character getCharacterInRange(List<Character> chars, float x, Field.TargetSelectStrategy strategy, float range)
    {
        float nearest = 999999f;
        int index = -1;
        for (int i = 0; i < chars.Count; i++) {
            if (!chars[i].isDead) {
                float distance = Mathf.Abs((chars[i].transform.localPosition.x - x));
                if (distance < range && distance < nearest) {
                    nearest = distance;
                    index = i;
                }
            }
        }
        if (index >= 0) {
            return chars[index];
        }
        return null;
    }

    /// <summary>
    /// Loads scene index 0 directly, with no result reporting or cleanup of the battle state.
    /// </summary>
    public void backToHome() {
        Application.LoadLevel(0);
    }

   /// <summary>
   /// True while a big skill runs, or while any living character on either side is above y 0.0001.
   /// hurtCharacter uses it so that combos only grow on airborne or big-skill hits. Null lists are
   /// tolerated.
   /// </summary>
   private bool hasAnyCharacterFloating()
    {
        if (this.isFieldInBigSkill()) {
            return true;
        }
        if ((this.mes != null)) {
            for (int i = 0; (i < this.mes.Count); i = (i + 1)) {
                if (!this.mes[i].isDead) {
                    if ((this.mes[i].transform.position.y > 0.0001f)) {
                        return true;
                    }
                }
            }
        }
        if ((this.enemies != null)) {
            for (int j = 0; (j < this.enemies.Count); j = (j + 1)) {
                if (!this.enemies[j].isDead) {
                    if ((this.enemies[j].transform.position.y > 0.0001f)) {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Running total of damage dealt. The world boss result requests and realPlayWin send or show
    /// its negation.
    /// </summary>
    public void addToEnemyDamage(int amount)
    {
        this.totalToEnemyDamage += amount;
    }

    /// <summary>
    /// Forwards the hit to comboManager only when hasAnyCharacterFloating is true. Ground hits
    /// outside a big skill do not add to the combo.
    /// </summary>
    public void hurtCharacter(Character lastHurtCharacter, int factor, int damage)
    {
        bool flag = this.hasAnyCharacterFloating();
        if (flag) {
            this.comboManager.increaseComboCount(lastHurtCharacter, factor, damage);
        }
    }

    /// <summary>
    /// Step bonus from comboCount: below 20 gives 1, 20 to 49 gives 1.1, 50 to 99 gives 1.2, 100 to
    /// 299 gives 1.3, and 300 or more gives 1.5. Example: 75 combos return 1.2. A negative count
    /// also returns 1.
    /// </summary>
    public float getComboCoef() {
        if (this.comboCount < 20) {
            return 1f;
        }
        if (this.comboCount < 50) {
            return 1.1f;
        }
        if (this.comboCount < 100) {
            return 1.2f;
        }
        if (this.comboCount < 300) {
            return 1.3f;
        }
        return 1.5f;
    }

    /// <summary>
    /// Per-frame timers driven by scaled Time.deltaTime, so pausing or changing the time scale
    /// slows them too. Battle time accrues only while allowTimeAcc is set. Once waitingForResult is
    /// set the big-skill timer stops, so a big skill running at that point is closed by playWin or
    /// playLose instead.
    /// </summary>
    private void Update()
        {
            if (this.allowTimeAcc) {
            this.timeInSecond += Time.deltaTime;
        }
        if (!TalkPanel.isShow) {
            // The round timer advances only while no TalkPanel is shown and beginCheckRoundFinish
            // is set, and it wraps to zero after checkRoundFinishedTime seconds.
            if (this.beginCheckRoundFinish) {
                this.checkRoundFinishedAcc += Time.deltaTime;
                if (this.checkRoundFinishedAcc > this.checkRoundFinishedTime) {
                    this.checkRoundFinishedAcc = 0f;
                    
                }
            }
        }
        if (this.waitingForResult) {
            return;
        }
        // Ends the big skill automatically once the exitTime given to enterBigSkill has passed.
        // exitBigSkill then restores the scene and both time scales.
        if (this.isInBigSkill) {
            this.bigSkillTimeAcc += Time.deltaTime;
            if (this.bigSkillTimeAcc > this.bigSkillTime) {
                this.exitBigSkill();
            }
        }
    }

    /// <summary>
    /// Standard camera placement: a fixed offset view in BT_世界BOSS, otherwise height 6 and depth
    /// -20 at x 0. prepareForBattle replaces x with the camera's unfocused center except in world
    /// boss battles.
    /// </summary>
    public Vector3 getCameraStandardPosition() {
        if (Field.battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS) {
            return new Vector3(-15f, 7.5f, -20f);
        }
        return new Vector3(0f, 6f, -20f);
    }


    /// <summary>
    /// Rotation paired with getCameraStandardPosition. startPlayBigSkillAnimation also uses it as
    /// the fallback pose for monster big skills that have no camera clip.
    /// </summary>
    public Quaternion getCameraStandardRotation() {
        if (Field.battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS) {
            return Quaternion.Euler(9f, 22f, 0f);
        }
        return Quaternion.Euler(12f, 0f, 0f);
    }

    /// <summary>
    /// Hosts speech bubbles. realMakeHelperAppear attaches the helper's greeting here.
    /// </summary>
    public BattleDialogPanel dialogPanel;

    /// <summary>
    /// Left-side fighters: heroes, the helper, and any wave monster whose template side is 1.
    /// battleStart and constructField each assign a fresh list. Entries are removed by
    /// clearDeadCharactersAnimFinished, removeCharacter and makeHelperDisappear.
    /// </summary>
    public List<Character> mes;
    /// <summary>
    /// Right-side fighters. constructRightSideCharacters fills it from battleInfo.rightList, and
    /// makeEnemiesForRound fills it from stage waves.
    /// </summary>
    public List<Character> enemies;
    public MyCamera mycamera;
    /// <summary>
    /// Parent of the instantiated terrain prefab. bigSkillChangeScene hides it during big skills,
    /// except for a right-side world boss caster, and bigSkillChangeSceneBack shows it again.
    /// </summary>
    public GameObject terrain;
    public BattleBGScreen screen;

    public bool isPausing;//是否暂停
    /// <summary>
    /// battleStart and constructField derive both gravities from floatHeight and the float times
    /// with g = -2h/t², the constant acceleration that covers height h in time t from rest.
    /// Example: floatHeight 3 and floatUpTime 0.5 give gravityUp -24.
    /// </summary>
    public float gravityUp;//上升加速度
    public float gravityDown;//下降加速度
    public float floatUpTime;
    public float floatDownTime;
    /// <summary>
    /// Inputs to the gravity formulas. A float time of zero produces an infinite or NaN gravity in
    /// float arithmetic.
    /// </summary>
    public float floatHeight;
    public float friction;

    /// <summary>
    /// Passed to Character.init for heroes, the helper and createFakeHero. monsterWithAI plays the
    /// same role for createEnemy.
    /// </summary>
    public bool playerWithAI;
    public bool monsterWithAI;
    /// <summary>
    /// Id of the most recently entered cut scene, set by enterCutScene. finishCutScene uses this
    /// field, not its own argument, to look up the trigger; it only checks the argument for
    /// negative values.
    /// </summary>
    private int cutscenesid = -1;

    //放各种效果的 例如：一个爆炸效果 包含一个闪光
    public Dictionary<string, GameObject> effectsDictionary = new Dictionary<string, GameObject>();
    public int indexCharacterInControl = 0;
    public Camera depthCamera;

    public GameObject enemyHP;
    /// <summary>
    /// Every projectile from either createFlyObj overload is added here. Entries leave only in
    /// bulk, through clearAllFlyObjs.
    /// </summary>
    private ArrayList flyObjList = new ArrayList();
    private bool isInCutScene = false;


    //大招时——————始
    private bool isInBigSkill;
    /// <summary>
    /// Duration in seconds of the current big skill. Update compares bigSkillTimeAcc against it.
    /// </summary>
    private float bigSkillTime;
    private float bigSkillTimeAcc;
    /// <summary>
    /// Caster of the running or most recent big skill. It is null until the first enterBigSkill and
    /// is not cleared afterwards.
    /// </summary>
    private Character bigSkillAttacker;
    private Skill bigSkill;
    /// <summary>
    /// Grounded positions saved by bigSkillChangeScene for the caster and its targets, which
    /// bigSkillChangeSceneBack restores.
    /// </summary>
    private Dictionary<Character, Vector3> posesBeforeBigSkill = new Dictionary<Character, Vector3>();
    /// <summary>
    /// Offsets for big-skill targets. The first target takes the zero entry, and each later target
    /// draws a distinct entry from the other four, which limits distinct offsets to five targets.
    /// </summary>
    private Vector3[] randomBigSkillTargetPos = new Vector3[]{new Vector3(0f, 0f, 0f), new Vector3((float) -4, 0f, (float) -2), new Vector3((float) -2, 0f, (float) 2), new Vector3((float) -5, 0f, 0f), new Vector3(3f, 0f, 0f)};
    //大招时——————终
    
    public bool willPlayWin;
    /// <summary>
    /// Set by playWin and playLose once a result is being reported. Both return early when it is
    /// already set (playWin only after its demo-battle exit), and Update stops the big-skill timer
    /// while it holds.
    /// </summary>
    public bool waitingForResult;
    public BattleUIRoot uiRoot;
    public BattlePlayerUI[] uis;
    /// <summary>
    /// Played by playDingSound only when SystemSetData.PlayerIsYinxiao is true.
    /// </summary>
    public AudioSource dingSource;

    /// <summary>
    /// Filled and shown by pauseInMenuClicked, and hidden by the resume, lose and win menu
    /// handlers.
    /// </summary>
    public BattlePausePanel pausePanel;

    public PopupLayer popupLayer;

    //延迟取消镜头锁定
    private Character delayedUnfocusCharacter = null;
    /// <summary>
    /// Default move time, overwritten by each delayedUnfocus call.
    /// </summary>
    private float delayedUnfocusMoveTime = 0.1f;
    //========
    private float checkRoundFinishedAcc = 0f;
    /// <summary>
    /// Period in seconds after which the round timer in Update wraps to zero.
    /// </summary>
    private float checkRoundFinishedTime = 2f;
    //====

    //大招部分
    private float speedBeforeEnterBigSkill = 1f;
    /// <summary>
    /// Time.timeScale and base time scale captured by enterBigSkill before it forces both to 1.
    /// exitBigSkill puts them back, so a big skill does not permanently change the auto or manual
    /// speed.
    /// </summary>
    private float baseSpeedBeforeEnterBigSkill = 1f;

    //结算时显示战斗数据
    public BattleCombo combo;
    /// <summary>
    /// Read by getComboCoef to pick the damage bonus step.
    /// </summary>
    public int comboCount;
    /// <summary>
    /// Reset by battleStart. playWin's full report, the pause panel and realPlayWin all report it.
    /// </summary>
    private int maxComboCount;
    /// <summary>
    /// Incremented once per bigSkillChangeScene and sent in playWin's full report. breakCount is
    /// reset and sent the same way.
    /// </summary>
    private int aoyiCount;
    private int breakCount;
    private int totalToEnemyDamage;
    /// <summary>
    /// Battle seconds accumulated by Update while allowTimeAcc holds. They are truncated to whole
    /// seconds for the result report and the pause panel.
    /// </summary>
    private float timeInSecond;

    //===========

    //特效开关
    public bool displayFX = true;

    /// <summary>
    /// Set by prepareForBattle, and cleared by battleStart, enterCutScene, playWin and playLose. It
    /// gates the round timer in Update.
    /// </summary>
    public bool beginCheckRoundFinish;

    //声音类数据Manager
    public BattleSoundManager soundManager;
    //==================

    public BattleComboManager comboManager;
    /// <summary>
    /// Cleared by enterCutScene, enterBigSkill and pauseInMenuClicked, and restored by
    /// exitCutScene, bigSkillFinished and resumeInMenuClicked, so those periods are left out of
    /// timeInSecond.
    /// </summary>
    private bool allowTimeAcc = true;//是否累计战斗时间

    /// <summary>
    /// Zero-based index of the current wave, -1 before the first. prepareForBattle calls
    /// makeEnemiesForRound(enemyRoundIndex + 1), so its first call spawns wave 0 and each later
    /// call moves on one wave.
    /// </summary>
    private int enemyRoundIndex = -1;

    //小伙伴相关
    private BattleHelper battleHelper;	//其他玩家的操控人物
    /// <summary>
    /// Helper countdown label created by realMakeHelperAppear and destroyed by playWin.
    /// </summary>
    private GameObject countdownLabelGo;
    /// <summary>
    /// X of the leftmost hero relative to the camera's local x, computed by makeHelperAppear.
    /// realMakeHelperAppear places the helper two units left of it.
    /// </summary>
    private float helperTargetX = 99999.9f;
    //================

    //NPC替代者
    public int backupStartIndex = 0;
    /// <summary>
    /// Fallback hero template ids for empty formation slots. The debug battle type indexes them by
    /// slot; other types search them in order from backupStartIndex.
    /// </summary>
    private int[] backupNPCSids = new int[]{10406, 10305, 10308, 10307};

    //结算星图对比
    private int beforeStar;
    /// <summary>
    /// Star values read from the stage record in the result reply for pveStageType 1 and 2.
    /// beforeStar holds the value fetched in playWin before reporting, and realPlayWin passes both
    /// to the win screen.
    /// </summary>
    private List<int> afterStar = new List<int>();
    //==========

    //拾取金币
    private int lootCount;

    private GameObject gg;
    private bool battleTutorialStep1Played;
    private bool battleTutorialSmallSkillIndicatorPlayed;
    private bool battleTutorialBigSkillIndicatorPlayed;
    /// <summary>
    /// Cleared by stopTutorial, which also resumes every character.
    /// </summary>
    public bool isPlayingTutorial;
	
	/// <summary>
	/// Starts the helper's entrance when battleInfo.helper is set. It freezes every character,
	/// finds the hero with the smallest world x, converts that x to camera-relative x, and
	/// schedules the spawn after 0.2 s and the resume after 1.3 s while the camera focus runs for
	/// 1.8 s. Example: heroes at x 3 and 5 with camera local x 1 give helperTargetX 2, so the
	/// helper later appears at x 0.
	/// </summary>
	public void makeHelperAppear()
	{

		if (battleInfo.helper != null)
		{
			this.pauseAllCharactersExcept(null);//暂停，因为有小助手出现的对话
			// Starts from a large sentinel so the first hero always lowers it. With no heroes the
			// sentinel remains and the helper ends up far to the right.
			helperTargetX = 99999f;
			for (int i = 0; i < mes.Count; i++)
			{
				if (helperTargetX > mes[i].transform.position.x)
				{
					helperTargetX = mes[i].transform.position.x;
				}
			}
			helperTargetX = helperTargetX - this.mycamera.transform.localPosition.x;
			LeanTween.delayedCall(0.2f, new System.Action(realMakeHelperAppear));
			LeanTween.delayedCall(0.1f + 1.1f, new System.Action(resumeAllCharacters));
			mycamera.focus.focus(0.1f + 1.7f, helperTargetX);


			BattleCardManager.instance.reposeNonFixCards();
		}
    }
	
	/// <summary>
	/// Spawns the helper. Call it only after makeHelperAppear has set helperTargetX. The helper is
	/// built from the shared character prefab and added to mes before the team sid list is built,
	/// so its own sid appears in that list. It then gets an HP bar, a BattleHelper controller, a
	/// countdown label anchored to it, a three-second greeting bubble, a two-second entrance
	/// effect, and one charge of its second skill with a matching card.
	/// </summary>
	public void realMakeHelperAppear()
	{

		HeroTemplate ht = (HeroTemplate)(HeroTemplate.manager[battleInfo.helper.sid]);

		string fileNameWithoutExtention = "3D/Character/BattlePrefab/characterPrefab";
		Object prefab = Resources.Load(fileNameWithoutExtention);
		GameObject instance = Instantiate(prefab) as GameObject;
		instance.transform.parent = transform;
		// Parked at local x -80 until init has run. The real position is assigned further down, as
		// with every character spawned from this prefab.
		instance.transform.localPosition = new Vector3(-80, 0, 0);
		instance.name = "helper";
		Character c = instance.GetComponent<Character>();
		c.volumeFactor = 1.0f;
		mes.Add(c);           
		List<int> MesSids = new List<int>();
		for (int i = 0; i < mes.Count; i++)
		{
			MesSids.Add(mes[i].sid);
		}

		// Uses the helper's own equipment list from battleInfo and passes true as the last flag,
		// where the ordinary heroes in constructLeftSideCharacters pass false.
		c.init(battleInfo.helper, battleInfo.helperEquipList, this.playerWithAI, MesSids, true);

		c.setSide(Character.Side.SIDE_LEFT);

		// 配置角色血条
		GameObject hpBarInstance = Instantiate(uiRoot.hpBarOnCharacterPrefab) as GameObject;
		BattleHPBarOnCharacter hpBar = hpBarInstance.GetComponent<BattleHPBarOnCharacter>();
		hpBar.init(c);

		battleHelper = c.gameObject.AddComponent<BattleHelper>();
		Object helperCountdownLabelPrefab = Resources.Load("UI/Prefab/battleHelperCountdown");
		countdownLabelGo = Instantiate(helperCountdownLabelPrefab) as GameObject;
		HelperCountdown helperCountdown = countdownLabelGo.GetComponent<HelperCountdown>();
		helperCountdown.anchor = battleHelper;
		helperCountdown.label = countdownLabelGo.GetComponent<UILabel>();
		countdownLabelGo.transform.parent = uiRoot.transform;
		countdownLabelGo.transform.localScale = Vector3.one;
		BattleDialogBubble bubble = dialogPanel.addDialog(c.emotion.gameObject, (string)LocalizationLoader.manager[50000]);
		bubble.show();
		LeanTween.delayedCall(bubble.gameObject, 3.0f, new System.Action(bubble.hide));

		// World position two units left of the camera-relative x from makeHelperAppear, on the
		// ground.
		c.transform.position = new Vector3(helperTargetX - 2, 0.0f, 0.0f);

		Object effectPrefab = Resources.Load("FX/othereffect1027");
		GameObject effect1027 = Instantiate(effectPrefab, c.transform.position, Quaternion.identity) as GameObject;
		Destroy(effect1027, 2.0f);

		// Limits skills[1] to one cast. createCacheBigSkillCard then creates its card.
		c.skills[1].canCastCount = 1;
		BattleCardGenerator.instance.createCacheBigSkillCard(c);


	}
	
	/// <summary>
	/// Removes the helper if one exists. It plays the exit effect, drops the helper from mes,
	/// destroys its HP bar and GameObject, removes its cards and clears battleHelper. It then
	/// re-runs checkRoundFinished, since the team has changed. The GetComponent calls after Destroy
	/// still work because Unity destroys objects only at the end of the frame.
	/// </summary>
	public void makeHelperDisappear()
	{
		if (battleHelper == null)
		{
			return;
		}

		Object effectPrefab = Resources.Load("FX/othereffect1028");
		GameObject effect1028 = Instantiate(effectPrefab, battleHelper.transform.position, Quaternion.identity) as GameObject;
		Destroy(effect1028, 2.0f);
		mes.Remove(battleHelper.GetComponent<Character>());
		battleHelper.GetComponent<Character>().destroyHPBar();
		Destroy(battleHelper.gameObject);
		BattleCardManager.instance.removeAllCardFor(battleHelper.GetComponent<Character>());
		battleHelper = null;
		checkRoundFinished();

	}



    /// <summary>
    /// Instantiates the terrain prefab from 3D/Environment/&lt;tname&gt;/&lt;tname&gt; under
    /// terrain. It installs up to eight lightmap pairs named LightmapFar-i and LightmapNear-i, then
    /// applies fog, ambient light and background music for the known terrain names. An unknown name
    /// still gets its prefab and lightmaps but keeps whatever fog, ambient light and music were set
    /// before.
    /// </summary>
    private void constructTerrain(string tname)
    {
        //加载地形prefab
        GameObject _prefab = Resources.Load("3D/Environment/" + tname + "/" + tname) as GameObject;
        //从prefab实例化
        GameObject _instance = Instantiate(_prefab) as GameObject;
        //设置父亲为地形根物体
        _instance.transform.parent = terrain.transform;
        //根据父亲物体设置当前物体的位置
        _instance.transform.localPosition = new Vector3(0, 0, 0);
        //根据父亲物体设置当前物体的缩放
        _instance.transform.localScale = new Vector3(1, 1, 1);
        //加载背景灯光贴图 创建一个灯光贴图的链表
        List<LightmapData> lightMapList = new List<LightmapData>();
        //加载一个近处灯光贴图和远处贴图
        for (int i = 0; i < 8; i++)
        {
            // Indexes 0 to 7 are tried independently, and a missing index is skipped rather than
            // ending the loop. The resulting array is therefore compacted: file index i is not
            // necessarily slot i of LightmapSettings.lightmaps.
            string farTexFileName = "LightmapFar-" + i;
            string nearTexFileName = "LightmapNear-" + i;
            Texture2D farTex = null;
            Texture2D nearTex = null;
            //chengqiang002 使用 chengqiang001 的灯光贴图
            if (tname == "chengqiang002")
            {
                farTex = Resources.Load("3D/Environment/chengqiang001/" + farTexFileName) as Texture2D;
                nearTex = Resources.Load("3D/Environment/chengqiang001/" + nearTexFileName) as Texture2D;
            }
            else
            {
                //远处贴图指向加载的3D/Environment路径下的远处贴图文件
                farTex = Resources.Load("3D/Environment/" + tname + "/" + farTexFileName) as Texture2D;
                //近处贴图指向加载3D/Environment路径下的近处贴图文件
                nearTex = Resources.Load("3D/Environment/" + tname + "/" + nearTexFileName) as Texture2D;
            }
            //近处or远处贴图不空
            if ((farTex != null) || (nearTex != null))
            {
                // A slot with only one of its two textures leaves the other field unset.
                LightmapData data = new LightmapData();
                //给灯光数据的远处贴图变量指向加载的远处贴图
                if (farTex != null)
                {
                    data.lightmapFar = farTex;
                }
                //给灯光数据的近处贴图变量指向加载的近处贴图
                if (nearTex != null)
                {
                    data.lightmapNear = nearTex;
                }
                //将加载的这个远近处对灯管数据放入数据链表
                lightMapList.Add(data);
            }
        }
        //灯光数据若不等于0
        if (lightMapList.Count > 0)
        {
            // LightmapSettings.lightmaps takes an array, so the list is copied into one. With no
            // textures found it is set to null, which removes the previous scene's lightmaps.
            LightmapData[] lightMaps = new LightmapData[lightMapList.Count];
            for (int i = 0; i < lightMapList.Count; i++)
            {
                lightMaps[i] = lightMapList[i];
            }
            LightmapSettings.lightmaps = lightMaps;
        }
        else
        {
            //没有灯光贴图则清空
            LightmapSettings.lightmaps = null;
        }

        //根据名字设置场景雾，灯光，设置音乐
        if (tname == "chengqiang001")
        {
            // RenderSettings are scene-wide, so these values stay until another terrain sets them.
            // Colors are written as hex bytes divided by 255, giving channels in the 0 to 1 range.
            RenderSettings.fog = true;
            RenderSettings.fogColor = new Color(((float)0xa5) / 255, ((float)0x35) / 255, ((float)0x26) / 255, 1);
            RenderSettings.fogMode = FogMode.Linear;
            // fogDensity is used only by Unity's exponential fog modes. With FogMode.Linear, the
            // start and end distances alone decide the fog.
            RenderSettings.fogDensity = 0.01f;
            RenderSettings.fogStartDistance = 30f;
            RenderSettings.fogEndDistance = 167.6f;
            RenderSettings.ambientLight = new Color(((float)0x6d) / 255, ((float)0x6d) / 255, ((float)0x6d) / 255, 1);
            this.soundManager.setBGM2();
        }

        // chengqiang002, cangbaoku001 and leitai001 select setBGM1. The other named terrains
        // select setBGM2.
        if (tname == "chengqiang002")
        {
            RenderSettings.fog = true;
            RenderSettings.fogColor = new Color(((float)0xa5) / 255, ((float)0x35) / 255, ((float)0x26) / 255, 1);
            RenderSettings.fogMode = FogMode.Linear;
            RenderSettings.fogDensity = 0.01f;
            RenderSettings.fogStartDistance = 30f;
            RenderSettings.fogEndDistance = 167.6f;
            RenderSettings.ambientLight = new Color(((float)0x6d) / 255, ((float)0x6d) / 255, ((float)0x6d) / 255, 1);
            this.soundManager.setBGM1();
        }

        if (tname == "senlin001")
        {
            RenderSettings.fog = true;
            RenderSettings.fogColor = new Color(((float)0x27) / 255, ((float)0x73) / 255, ((float)0x92) / 255, 1);
            RenderSettings.fogMode = FogMode.Linear;
            RenderSettings.fogDensity = 0.02f;
            RenderSettings.fogStartDistance = 39.9f;
            RenderSettings.fogEndDistance = 76.6f;
            RenderSettings.ambientLight = new Color(((float)0x6f) / 255, ((float)0x7e) / 255, ((float)0xc1) / 255, 1);
            this.soundManager.setBGM2();
        }

        if (tname == "zhaoze001")
        {
            RenderSettings.fog = true;
            RenderSettings.fogColor = new Color(((float)0x44) / 255, ((float)0x20) / 255, ((float)0x83) / 255, 1);
            RenderSettings.fogMode = FogMode.Linear;
            RenderSettings.fogDensity = 0.1f;
            RenderSettings.fogStartDistance = 50f;
            RenderSettings.fogEndDistance = 200f;
            RenderSettings.ambientLight = new Color(((float)0x58) / 255, ((float)0x6E) / 255, ((float)0x9A) / 255, 1);
            this.soundManager.setBGM2();
        }

        if (tname == "cunzhuang001")
        {
            RenderSettings.fog = true;
            RenderSettings.fogColor = new Color(((float)0x27) / 255, ((float)0x73) / 255, ((float)0x92) / 255, 1);
            RenderSettings.fogMode = FogMode.Linear;
            RenderSettings.fogDensity = 0.02f;
            RenderSettings.fogStartDistance = 40f;
            RenderSettings.fogEndDistance = 200f;
            RenderSettings.ambientLight = new Color(((float)0x58) / 255, ((float)0x6E) / 255, ((float)0x9A) / 255, 1);
            this.soundManager.setBGM2();
        }

        if (tname == "shamo001")
        {
            RenderSettings.fog = true;
            RenderSettings.fogColor = new Color(((float)0xff) / 255, ((float)0xbe) / 255, ((float)0x8d) / 255, 1);
            RenderSettings.fogMode = FogMode.Linear;
            RenderSettings.fogDensity = 0.45f;
            RenderSettings.fogStartDistance = 150.7f;
            RenderSettings.fogEndDistance = 180f;
            RenderSettings.ambientLight = new Color(((float)0xff) / 255, ((float)0xbe) / 255, ((float)0x8d) / 255, 1);
            this.soundManager.setBGM2();
        }

        if (tname == "kuangdong001")
        {
            RenderSettings.fog = true;
            RenderSettings.fogColor = new Color(((float)0x36) / 255, ((float)0x1) / 255, ((float)0x56) / 255, 1);
            RenderSettings.fogMode = FogMode.Linear;
            RenderSettings.fogDensity = 0.5f;
            RenderSettings.fogStartDistance = 23f;
            RenderSettings.fogEndDistance = 89f;
            RenderSettings.ambientLight = new Color(((float)0x3e) / 255, ((float)0x24) / 255, ((float)0x12) / 255, 1);
            this.soundManager.setBGM2();
        }

        if (tname == "rongyan001")
        {
            // rongyan001 turns fog off and sets only the ambient light, so the earlier fog
            // parameters stay as they were.
            RenderSettings.fog = false;

            RenderSettings.ambientLight = new Color(((float)0x3e) / 255, ((float)0x24) / 255, ((float)0x12) / 255, 1);
            this.soundManager.setBGM2();
        }

        if (tname == "cangbaoku001")
        {
            RenderSettings.fog = true;
            RenderSettings.fogColor = new Color(((float)0x28) / 255, ((float)0x00) / 255, ((float)0x31) / 255, 1);
            RenderSettings.fogMode = FogMode.Linear;
            RenderSettings.fogDensity = 1f;
            // A negative start distance means the linear fog factor is already below one at
            // distance zero, so the nearest geometry is partly fogged.
            RenderSettings.fogStartDistance = -2f;
            RenderSettings.fogEndDistance = 86f;
            RenderSettings.ambientLight = new Color(((float)0xff) / 255, ((float)0x8e) / 255, ((float)0x00) / 255, 1);
            this.soundManager.setBGM1();
        }

        if (tname == "leitai001")
        {
            RenderSettings.fog = true;
            RenderSettings.fogColor = new Color(((float)0x75) / 255, ((float)0xc9) / 255, ((float)0xbb) / 255, 1);
            RenderSettings.fogMode = FogMode.Linear;
            RenderSettings.fogDensity = 1f;
            RenderSettings.fogStartDistance = 60f;
            RenderSettings.fogEndDistance = 146.8f;
            RenderSettings.ambientLight = new Color(((float)0x46) / 255, ((float)0x4e) / 255, ((float)0x9f) / 255, 1);
            this.soundManager.setBGM1();
        }

        if (tname == "yulin001")
        {
            RenderSettings.fog = true;
            RenderSettings.fogColor = new Color(((float)0x41) / 255, ((float)0xc5) / 255, ((float)0x30) / 255, 1);
            RenderSettings.fogMode = FogMode.Linear;
            RenderSettings.fogDensity = 1f;
            RenderSettings.fogStartDistance = -15.9f;
            RenderSettings.fogEndDistance = 425f;
            RenderSettings.ambientLight = new Color(((float)0xee) / 255, ((float)0x88) / 255, ((float)0x41) / 255, 1);
            this.soundManager.setBGM2();
        }

        if (tname == "bingyuan001")
        {
            RenderSettings.fog = true;
            RenderSettings.fogColor = new Color(((float)0x62) / 255, ((float)0xc4) / 255, ((float)0xff) / 255, 1);
            RenderSettings.fogMode = FogMode.Linear;
            RenderSettings.fogDensity = 1f;
            RenderSettings.fogStartDistance = 39f;
            RenderSettings.fogEndDistance = 214.8f;
            RenderSettings.ambientLight = new Color(((float)0x11) / 255, ((float)0x4e) / 255, ((float)0xff) / 255, 1);
            this.soundManager.setBGM2();
        }
    }

    /// <summary>
    /// Builds the player's heroes. For the listed live battle types it reads the formation,
    /// collects the sids of all occupied member and hb slots as the team list, then spawns one
    /// character per non-empty member slot in slot order and binds its skills[1] cover to card slot
    /// posIdx. The two debug types spawn from attackerSIDs instead. BT_英雄预览 and unlisted types
    /// create no heroes.
    /// </summary>
    private void constructLeftSideCharacters()
    {
        if (battleInfo.battleType == BattleInfo.BattleType.BT_推图 || battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS || battleInfo.battleType == BattleInfo.BattleType.BT_竞技场 || battleInfo.battleType == BattleInfo.BattleType.BT_夺宝 ||
            battleInfo.battleType == BattleInfo.BattleType.BT_公会战 || battleInfo.battleType == BattleInfo.BattleType.BT_大乱斗 || battleInfo.battleType == BattleInfo.BattleType.BT_试炼 || battleInfo.battleType == BattleInfo.BattleType.BT_神秘入侵
            || battleInfo.battleType == BattleInfo.BattleType.BT_迷宫战斗)
        {
            //取队伍
            SanguoFormation formation = null;
            if (battleInfo.battleType == BattleInfo.BattleType.BT_竞技场)
            {
                // BT_竞技场 always reads formation 4; every other listed type reads
                // battleInfo.activeFormationIndex.
                formation = (SanguoFormation)SanguoPlayer.instance.formatioList[4];
            }
            else
            {
                formation = (SanguoFormation)SanguoPlayer.instance.formatioList[battleInfo.activeFormationIndex];
            }
            // Team list passed to each hero's init. It is built completely before the first hero
            // spawns, so even the first hero receives every sid.
            List<int> mateSids=new List<int>();
            for (int z=0;z< formation.memList.Count; z++)
            {
                long tempMemberId=formation.memList[z];
                if(tempMemberId >0)
                {
                    SanguoHero _sanguoHero = SanguoPlayer.instance.getHero(tempMemberId);
                    mateSids.Add(_sanguoHero.sid);
                }
            }
            for (int z = 0; z < formation.hbList.Count; z++)
            {
                long tempMemberId = formation.hbList[z];
                if (tempMemberId > 0)
                {
                    SanguoHero _sanguoHero = SanguoPlayer.instance.getHero(tempMemberId);
                    mateSids.Add(_sanguoHero.sid);
                }
            }

            //按阵型创建角色
            int posIdx = 0;
            // posIdx counts spawned heroes, not slots. A team whose first slot is empty therefore
            // binds its first hero to card slot 0.
            for (int i = 0; i < formation.memList.Count; i++)
            {
                long id = formation.memList[i];
                //格子为空则跳过
                if (id == -1)
                {
                    continue;
                }
                //拿到当前循环的队伍成员
                SanguoHero tempSH = SanguoPlayer.instance.getHero(id);
                //创建英雄模板根据英雄ID
                HeroTemplate tempTem = (HeroTemplate)HeroTemplate.manager[tempSH.sid];
                //定义角色prefab根据文件名
                string fileNameWithoutExtention = "3D/Character/BattlePrefab/characterPrefab";
                //读取prefab
                Object prefab = Resources.Load(fileNameWithoutExtention);
                //prefab转换成游戏物体
                GameObject instance = Instantiate(prefab) as GameObject;
                //将当前脚本所在的挂载物体设置为创建的英雄的父物体
                instance.transform.parent = gameObject.transform;
                //设置游戏物体在战场中的本地位置
                instance.transform.localPosition = new Vector3(-80, 0, 0);
              
                //character为战场中角色脚本实例
                Character c = instance.GetComponent<Character>();
                //声音大小=1
                c.volumeFactor = 1.0f;
                //战场角色列表添加这个实例
                mes.Add(c);
                c.init(tempSH, null, playerWithAI, mateSids, false);//初始化角色
                //设置角色为左边
                c.setSide(Character.Side.SIDE_LEFT);

                //命名战场中该角色的游戏物体
                instance.name = c.animationCallback.name;
                
                Debug.Log(instance.name + " " + c.getProperty(CharacterDataModel.PropertyType.PT_hp));

                // 配置角色血条
                GameObject hpBarInstance = Instantiate(uiRoot.hpBarOnCharacterPrefab) as GameObject;
                BattleHPBarOnCharacter hpBar = hpBarInstance.GetComponent<BattleHPBarOnCharacter>();
                hpBar.init(c);

                // battleStart runs updateAutoFight before constructField, before these heroes
                // exist, so this is where new heroes take the current auto setting.
                if (isAutoFightOn)
                {
                    c.ai.auto = true;
                }
                else
                {
                    c.ai.auto = false;
                }
                // Links the second skill's cooldown cover to card slot posIdx.
                // BattleCardManager.instance.slotList needs at least as many slots as there are
                // spawned heroes.
                c.skills[1].coverOnUI = BattleCardManager.instance.slotList[posIdx].coverCD;
                posIdx++;
            }
        }
        else if (battleInfo.battleType == BattleInfo.BattleType.BT_DEBUG_副本测试 || battleInfo.battleType == BattleInfo.BattleType.BT_DEBUG_英雄测试)
        {
            //按阵型创建角色
            int posIdx = 0;
            // Debug path. Each hero is a bare SanguoHero with only sid and level 10, no team list
            // is passed, a hat matching the template sid is attached, and the AI auto flag is not
            // set here.
            for (int i = 0; i < attackerSIDs.Length; i++)
            {
                if (attackerSIDs[i] == -1)
                {
                    continue;
                }
                Debug.Log(attackerSIDs[i]);

                HeroTemplate tempTem = (HeroTemplate)HeroTemplate.manager[attackerSIDs[i]];
                string fileNameWithoutExtention = "3D/Character/BattlePrefab/characterPrefab";
                Object prefab = Resources.Load(fileNameWithoutExtention);
                GameObject instance = Instantiate(prefab) as GameObject;
                instance.transform.parent = gameObject.transform;
                instance.transform.localPosition = new Vector3(-80, 0, 0);
                Character c = instance.GetComponent<Character>();
                c.volumeFactor = 1.0f;
                mes.Add(c);
                SanguoHero tempSH = new SanguoHero();
                tempSH.sid = attackerSIDs[i];
                tempSH.level = 10;
                c.init(tempSH, null, playerWithAI, null, false);
                
                c.setSide(Character.Side.SIDE_LEFT);

                // 配置角色血条
                GameObject hpBarInstance = Instantiate(uiRoot.hpBarOnCharacterPrefab) as GameObject;
                BattleHPBarOnCharacter hpBar = hpBarInstance.GetComponent<BattleHPBarOnCharacter>();
                hpBar.init(c);

                // A HatContainer is added to the model only when it lacks one, so repeated spawns
                // reuse the existing component.
                HatContainer tempHC = c.animationCallback.gameObject.GetComponent<HatContainer>();
                if (tempHC == null)
                {
                    tempHC = c.animationCallback.gameObject.AddComponent<HatContainer>();
                }
                tempHC.changeHat(tempTem.sid.ToString(), false, 0);

                instance.name = c.animationCallback.name;
                c.skills[1].coverOnUI = BattleCardManager.instance.slotList[posIdx].coverCD;
                posIdx++;
            }
            Debug.Log("mes count " + mes.Count);
        }
        else if (battleInfo.battleType == BattleInfo.BattleType.BT_英雄预览)
        {
            // 不会有英雄预览
        }
    }

   
    /// <summary>
    /// Builds opponents known before the fight. Nothing is built when no player is loaded, or for
    /// BT_推图, BT_英雄预览 and BT_DEBUG_副本测试, whose foes come from makeEnemiesForRound. BT_试炼 and
    /// BT_神秘入侵 spawn monsters from their saved blood, skipping entries at 0 or below. BT_世界BOSS
    /// does the same, then overrides hp and attacks. Any other type with a rightList spawns
    /// equipped heroes with their own team list.
    /// </summary>
    private void constructRightSideCharacters()
    {
        if (SanguoPlayer.instance != null)
        {
            if (battleInfo.battleType == BattleInfo.BattleType.BT_推图 || battleInfo.battleType == BattleInfo.BattleType.BT_英雄预览 || battleInfo.battleType == BattleInfo.BattleType.BT_DEBUG_副本测试)
            {
                
            }
            else if (battleInfo.rightList != null)
            {
                if (battleInfo.battleType == BattleInfo.BattleType.BT_试炼 || battleInfo.battleType == BattleInfo.BattleType.BT_神秘入侵)
                {
                    for (int i = 0; i < battleInfo.rightList.Count; i++)
                    {
                        SanguoHero tempSH = (SanguoHero)battleInfo.rightList[i];
                        if (tempSH.blood <= 0)
                        {
                            continue;
                        }
                        MonsterTemplate tempMtem = MonsterTemplate.getTemplate(tempSH.sid);
                        Character c = createEnemy(tempMtem, tempSH.blood);
                        if (c.isBoss)
                        {
                            this.uiRoot.bossHPPanel.init(tempMtem);
                        }
                        c.updateHPSprite();
                        enemies.Add(c);
                        c.setSide(Character.Side.SIDE_RIGHT);
                    }
                }
                else if (battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS)

                {
                    for (int i = 0; i < battleInfo.rightList.Count; i++)
                    {
                        SanguoHero tempSH = (SanguoHero)battleInfo.rightList[i];
                        if (tempSH.blood <= 0)
                        {
                            continue;
                        }
                        MonsterTemplate tempMtem = MonsterTemplate.getTemplate(tempSH.sid);
                        Character c = createEnemy(tempMtem, tempSH.blood);
                        // Max hp comes from battleInfo.bossHP while current hp stays at the saved
                        // blood, so the boss can start damaged. Example: bossHP 100000 and blood
                        // 40000 show a bar at 40%.
                        c.setProperty(CharacterDataModel.PropertyType.PT_hp, battleInfo.bossHP);

                        c.setProperty(CharacterDataModel.PropertyType.PT_curhp, tempSH.blood);
                        c.setProperty(CharacterDataModel.PropertyType.PT_patk, battleInfo.bossAttack);
                        c.setProperty(CharacterDataModel.PropertyType.PT_matk, battleInfo.bossAttack);
                        if (c.isBoss)
                        {

                            this.uiRoot.bossHPPanel.init(tempSH.blood, battleInfo.bossHP, tempSH.level);
                        }
                        c.updateHPSprite();
                        enemies.Add(c);
                        c.setSide(Character.Side.SIDE_RIGHT);
                    }
                }
                else
                {
                    // Opponent team list: every rightList sid plus each non-null
                    // rightXiaohuobanList sid. It is completed before any opponent spawns, so
                    // every init sees the whole list.
                    List<int> EneSids = new List<int>();
                    for (int i = 0; i < battleInfo.rightList.Count; i++)
                    {
                        SanguoHero tempSH = (SanguoHero)battleInfo.rightList[i];
                        EneSids.Add(tempSH.sid);
                    }

                    if (battleInfo.rightXiaohuobanList != null)
                    {
                        for (int i = 0; i < battleInfo.rightXiaohuobanList.Count; i++)
                        {
                            SanguoHero sanguoHero = battleInfo.rightXiaohuobanList[i];
                            if (sanguoHero != null)
                            {
                                EneSids.Add(sanguoHero.sid);
                            }
                        }
                    }

                    for (int i = 0; i < battleInfo.rightList.Count; i++)
                    {
                        SanguoHero tempSH = (SanguoHero)battleInfo.rightList[i];
                        HeroTemplate tempTem = HeroTemplate.getTemplate(tempSH.sid);
                        string fileNameWithoutExtention = "3D/Character/BattlePrefab/characterPrefab";
                        Object prefab = Resources.Load(fileNameWithoutExtention);
                        GameObject instance = Instantiate(prefab) as GameObject;
                        instance.transform.parent = gameObject.transform;
                        instance.transform.localPosition = new Vector3(-80, 0, 0);
                        instance.name = "pvpEnemy";
                        Character c = instance.GetComponent<Character>();
                        c.volumeFactor = 1.0f;
                        enemies.Add(c);
                        // rightEquipListList needs an entry at every rightList index, because it
                        // is read by the same index.
                        c.init(tempSH, (ArrayList)battleInfo.rightEquipListList[i], playerWithAI, EneSids, false);
                        c.setSide(Character.Side.SIDE_RIGHT);

                        // 配置角色血条
                        GameObject hpBarInstance = Instantiate(uiRoot.hpBarOnCharacterPrefab) as GameObject;
                        BattleHPBarOnCharacter hpBar = hpBarInstance.GetComponent<BattleHPBarOnCharacter>();
                        hpBar.init(c);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Destroys every character GameObject on both sides and empties both lists.
    /// </summary>
    public void clearField()
    {
        for (int i = 0; i < this.mes.Count; i++)
        {
            Destroy((mes[i]).gameObject);
        }
        for (int i = 0; i < this.enemies.Count; i++)
        {
            Destroy((this.enemies[i]).gameObject);
        }
        mes.Clear();
        enemies.Clear();
    }

    /// <summary>
    /// Picks the terrain, creates fresh character lists, recomputes gravity, builds both sides, and
    /// closes the enemy panel when no boss was created. A positive stageSID uses the stage's
    /// scenario, and otherwise a fixed terrain per battle type applies. BT_推图 without a stage gets
    /// terrain only for pveStageType 3 or 4.
    /// </summary>
    private void constructField()
    {
        if (battleInfo.stageSID > 0)
        {
            StageTemplate tempST = (StageTemplate)StageTemplate.manager[Field.battleInfo.stageSID];
            constructTerrain(tempST.scenarioSid);
        }
        else if (Field.battleInfo.battleType == BattleInfo.BattleType.BT_夺宝)
        {
            constructTerrain("leitai001");
        }
        else if (Field.battleInfo.battleType == BattleInfo.BattleType.BT_试炼 || Field.battleInfo.battleType == BattleInfo.BattleType.BT_神秘入侵)
        {
            constructTerrain("rongyan001");
        }
        else if (Field.battleInfo.battleType == BattleInfo.BattleType.BT_竞技场)
        {
            constructTerrain("leitai001");
        }
        else if (Field.battleInfo.battleType == BattleInfo.BattleType.BT_推图)
        {
            if ((Field.battleInfo.pveStageType == 3) || (Field.battleInfo.pveStageType == 4))
            {
                constructTerrain("cangbaoku001");
            }
        }
        else
        {
            constructTerrain("chengqiang001");
        }
        mes = new List<Character>();
        enemies = new List<Character>();

        //浮空跳跃的初始化
        this.gravityUp = -(2f * this.floatHeight) / (this.floatUpTime * this.floatUpTime);
        this.gravityDown = -(2f * this.floatHeight) / (this.floatDownTime * this.floatDownTime);
        // Gravity is computed before the characters are built, so every spawned character is
        // created with the current values.
        this.constructLeftSideCharacters();
        this.constructRightSideCharacters();
        bool flag = false;
        for (int i = 0; i < this.enemies.Count; i++)
        {
            if (this.enemies[i].isBoss)
            {
                flag = true;
            }
        }
        if (!flag)//没有Boss则关闭敌人面板
        {
            this.uiRoot.enemyPanel.onExit(false);
        }
    }

    /// <summary>
    /// Returns the first monster template in the given wave whose monstertype is 300, or null when
    /// there is none or stageSID is negative. Slots holding -1 are skipped. waveIndex must be
    /// within monstersInStage.
    /// </summary>
    public MonsterTemplate isWaveHasBoss(int waveIndex)
    {
        if (battleInfo.stageSID < 0)
        {
            return null;
        }

        StageTemplate tempST = (StageTemplate)StageTemplate.manager[battleInfo.stageSID];
        for (int i = 0; i < tempST.monstersInStage[waveIndex].Length; i++)
        {
            if (tempST.monstersInStage[waveIndex][i] == -1)
            {
                continue;
            }
            MonsterTemplate mt = (MonsterTemplate)MonsterTemplate.manager[tempST.monstersInStage[waveIndex][i]];
            if (mt.monstertype == 300)
            {
                return mt;
            }
        }

        return null;
    }

    /// <summary>
    /// Reply handler for the battle-start request. It reads and discards the result byte, reads the
    /// win flag, and on true caches the reward so characterDie can drop coins during the fight. The
    /// reads follow the message's field order and must stay in this sequence.
    /// </summary>
    public void returnStartBattle(NetMessageModel message)
    {
        byte res = message.ReadByte();
        //是否胜利
        bool win = message.ReadBool();
        if (win)
        {
            reward = message.ReadReward();
            //在战斗前提前把胜利后奖励的道具信息缓存供战斗界面显示
            Debug.Log("PVE奖励预览:");
            Debug.Log(reward.ToString());
        }
        else
        {
            Debug.Log("无奖励");
        }
    }

    /// <summary>
    /// Used only when Start finds no player loaded. A value of 1 builds the demonstration battle;
    /// any other value is passed with attackerSIDs to BattleInfo.createFUBENCESHI.
    /// </summary>
    public int fubenceshiSID = 4;

    /// <summary>
    /// Full battle setup, where the order matters. It resets time scale and result counters,
    /// re-initializes cut scenes and combos, decides auto fight, and sets the fast-forward label.
    /// constructField then builds everything, the camera snaps to standard, and effects for all
    /// characters and for wave 0 are preloaded. Characters are registered with the camera and cards
    /// are initialized. Finally the trigger-11 cut scene plays, or the right side is laid out and
    /// the UI entry runs with prepareForBattle as its callback.
    /// </summary>
    public void battleStart()
    {

        setBaseTimeScale(0.8f);
        Time.timeScale = 0.8f;
        this.maxComboCount = 0;
        this.breakCount = 0;
        this.aoyiCount = 0;
        this.timeInSecond = 0f;
        this.totalToEnemyDamage = 0;
        this.enemyRoundIndex = -1;
        beginCheckRoundFinish = false;
        willPlayWin = false;
        // Static counters on CharacterDataModel, zeroed so nothing carries over from the previous
        // battle.
        CharacterDataModel.nuqiLeft = 0;
        CharacterDataModel.nuqiRight = 0;

        this.isInCutScene = false;
        this.isInBigSkill = false;
        this.willPlayWin = false;
        this.waitingForResult = false;
        CutSceneManager.init();

        // comboManager is fetched again each battle and reset with init, so earlier combo state is
        // discarded.
        this.comboManager = base.GetComponent<BattleComboManager>();
        this.comboManager.init();
        // These two types hide the auto button and show the auto label, since auto is forced on.
        if (battleInfo.battleType == BattleInfo.BattleType.BT_竞技场 || battleInfo.battleType == BattleInfo.BattleType.BT_夺宝)
        {
            isAutoFightOn = true;
            uiRoot.autoLabel.SetActive(true);
            autofightSprite.gameObject.SetActive(false);
        }
        else
        {
            isAutoFightOn = userSetAutoFight;
        }
        updateAutoFight();
        if (battleInfo.battleType == BattleInfo.BattleType.BT_演示战斗)
        {
            uiRoot.ffLabel.text = LocalizationLoader.manager[50008];//跳过剧情
        }
        else
        {
            uiRoot.ffLabel.text = LocalizationLoader.manager[50007];//快进
        }

        this.mes = new List<Character>();
        this.enemies = new List<Character>();
        //浮空跳跃
        gravityUp = -(2 * floatHeight) / (floatUpTime * floatUpTime);
        gravityDown = -(2 * floatHeight) / (floatDownTime * floatDownTime);
        // instance is set before constructField because callees and later callbacks reach the
        // field through the static.
        instance = this;

        //地形，怪物，种类生成开始
        this.constructField();

        //剧情
        if ((Field.battleInfo.battleType == BattleInfo.BattleType.BT_推图) && (Field.battleInfo.stageSID == 102))
        {
            // For stage 102 of BT_推图, guide key 1010 is recorded through
            // SanguoNetFormations.setKeyValue and in the local guideDict. The dictionary check
            // makes this happen once.
            if (!SanguoPlayer.instance.guideDict.ContainsKey(1010))
            {
                Dictionary<int, int> push = new Dictionary<int, int>();
                push.Add(1010, 0);
                SanguoNetFormations nf = new SanguoNetFormations();
                nf.setKeyValue(push, null, false);
                SanguoPlayer.instance.guideDict.Add(1010, 0);
            }
        }

        //角色生成完毕，开始镜头移动
        this.mycamera.makeCameraStandard(0f);
        //预加载所有角色用到的特效
        this.preloadAllEffects();
        this.preloadAllEffectsForEnemyWave(0);
        this.initUI();
        // Registers every character created so far with the camera. createEnemy and createFakeHero
        // also register the characters they make.
        for (int i = 0; i < this.mes.Count; i++)
        {
            this.mycamera.needOnScreen.Add(this.mes[i]);
        }
        for (int j = 0; j < this.enemies.Count; j++)
        {
            this.mycamera.needOnScreen.Add(this.enemies[j]);
        }

        BattleCardManager.instance.init();

        //战斗开场的剧情
        int cutScene = this.hasCutSceneForState(11);//剧情表中有无state11
        if (cutScene >= 0)//有开场剧情则播放
        {
            CutSceneManager.playCutScene(cutScene, true);
        }
        else//没有开场剧情
        {
            // With no opening scene, the opponents built so far are placed now. prepareForBattle
            // lays out both sides again when the UI callback fires.
            List<KeyValuePair<Character, KeyValuePair<int, Vector3>>> defaultPositionsForCharList = this.getDefaultPositionsForCharList(Character.Side.SIDE_RIGHT);
            for (int index = 0; index < defaultPositionsForCharList.Count; index++)
            {
                defaultPositionsForCharList[index].Key.transform.position = defaultPositionsForCharList[index].Value.Value;
                defaultPositionsForCharList[index].Key.rowIndex = defaultPositionsForCharList[index].Value.Key;
            }

            StageTemplate tempST = null;
            if (battleInfo.stageSID >= 0)
            {
                tempST = (StageTemplate)StageTemplate.manager[battleInfo.stageSID];
            }

            // For BT_试炼, BT_世界BOSS and BT_神秘入侵, the boss shown on entry is taken from the spawned
            // enemies. Other types ask isWaveHasBoss about wave 0.
            if (battleInfo.battleType == BattleInfo.BattleType.BT_试炼 ||
                battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS ||
                battleInfo.battleType == BattleInfo.BattleType.BT_神秘入侵)
            {
                MonsterTemplate _mt = null;
                for (int i = 0; i < enemies.Count; i++)
                {
                    if (enemies[i].isBoss)
                    {
                        _mt = (MonsterTemplate)MonsterTemplate.manager[enemies[i].sid];
                        break;
                    }
                }
                if (tempST != null)
                {
                    // The labels show the current wave and the total number of waves, for example
                    // 1 and 3 for a three-wave stage. Without a stage template they show 1 and 1.
                    uiRoot.waveLabelOnScreen1.text = 1 + " " + tempST.monstersInStage.Length;
                    uiRoot.waveLabelOnScreen2.text = 1 + " " + tempST.monstersInStage.Length;
                }
                else
                {
                    uiRoot.waveLabelOnScreen1.text = 1 + " " + 1;
                    uiRoot.waveLabelOnScreen2.text = 1 + " " + 1;
                }
                this.uiRoot.firstEnterBattle(false, _mt, new Callback(prepareForBattle));
            }
            else
            {
                if (tempST != null)
                {
                    uiRoot.waveLabelOnScreen1.text = 1 + " " + tempST.monstersInStage.Length;
                    uiRoot.waveLabelOnScreen2.text = 1 + " " + tempST.monstersInStage.Length;
                }
                else
                {
                    uiRoot.waveLabelOnScreen1.text = 1 + " " + 1;
                    uiRoot.waveLabelOnScreen2.text = 1 + " " + 1;
                }
                uiRoot.firstEnterBattle(false, isWaveHasBoss(0), new Callback(prepareForBattle));
            }
        }
        Resources.UnloadUnusedAssets();
        this.uiRoot.winPanel.registerBeforeBattle();
    }

    /// <summary>
    /// Scene entry point. It loads localization and XML data, resets the tutorial step, and builds
    /// a test BattleInfo from fubenceshiSID when no player exists. BT_迷宫界面 constructs the maze view
    /// and opens it without fighting; every other type enters the battle UI and calls battleStart.
    /// </summary>
    void Start()
    {
        LocalizationLoader.load();
        float screenRatio = ((float)Screen.width / (float)Screen.height);
        instance = this;

        SanguoXmlLoader.loadAll(false);
        SanguoPlayer.SetLanguage();

        BattleTutorial.instance.lastStep = 0;

        //Test代码
        if (SanguoPlayer.instance == null)
        {
            if (this.fubenceshiSID == 1)
            {
                battleInfo = BattleInfo.createYANSHIZHANDOU();
            }
            else
            {
                battleInfo = BattleInfo.createFUBENCESHI(attackerSIDs, this.fubenceshiSID);
            }
        }

        if (battleInfo.battleType == BattleInfo.BattleType.BT_迷宫界面)
        {
            uiRoot.mengcengShang.gameObject.SetActive(false);
            uiRoot.mengcengXia.gameObject.SetActive(false);
            BattleMaze.instance.constructMaze(battleInfo.mazeProviderID, battleInfo.mazeSID, battleInfo.mazeDifficult, battleInfo.mazeBoxCount, battleInfo.mazeMonsterCount, battleInfo.mazeEventCount);
            uiRoot.screen.animation.Play("openStage");
            this.uiRoot.exitMazeBattle();
        }
        else
        {
            this.uiRoot.enterMazeBattle();
            this.battleStart();
        }
    }

    //拿到关卡表的cutscenesids项，找出触发条件为state的剧情
    int hasCutSceneForState(int state)
    {
        //没有关卡则关闭
        if (battleInfo.stageSID < 0)
        {
            return -1;
        }
        //总是播放剧情或没有玩家数据时不检查是否已播放
        if (!GuideManage.isAlwaysPlayCutScene && SanguoPlayer.instance != null)
        {
            //关卡表中包含关卡ID
            if (SanguoPlayer.instance.stageList.ContainsKey(battleInfo.stageSID))
            {
                // A stage whose hasPlayed flag is set never replays its cut scenes unless
                // GuideManage.isAlwaysPlayCutScene is on. Stages missing from stageList count as
                // unplayed.
                SanguoStage stage = SanguoPlayer.instance.stageList[battleInfo.stageSID];
                if (stage.hasPlayed)
                {
                    return -1;
                }
            }
        }
        // Returns the sid of the first listed cut scene whose trigger equals state, or -1.
        // Triggers combine a wave and a kind as wave*10+kind. 11 is asked for at battle start;
        // after wave index w, (w+1)*10+3 and then (w+2)*10+1 are asked for, and finishCutScene
        // branches on trigger % 10. Example: after wave index 0, triggers 13 and 21 are checked.
        StageTemplate tempST = (StageTemplate)StageTemplate.manager[battleInfo.stageSID];
        //关卡没有配置剧情则返回
        if (tempST.cutscenesids == null || tempST.cutscenesids == string.Empty || tempST.cutscenesids == "-1")
        {
            return -1;
        }
        //字符分割放入key集合数组
        string[] keys = tempST.cutscenesids.Split(new char[] { ',' });

        for (int i = 0; i < keys.Length; i++)
        {
            // Each comma-separated key must parse as an int and exist in CutSceneTemplate.manager.
            CutSceneTemplate tempC = (CutSceneTemplate)CutSceneTemplate.manager[int.Parse(keys[i])];
            if (tempC.trigger == state)
            {
                return tempC.sid;
            }
        }
        
        return -1; 
    }

    public void activeAllCharacters()
    {
        for (int i = 0; i < this.mes.Count; i++)
        {
            this.mes[i].gameObject.SetActive(true);
        }
        for (int i = 0; i < this.enemies.Count; i++)
        {
            this.enemies[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The string is a comma list read in pairs, and only the first item of each pair, the effect
    /// name, is loaded from FX/. Example: "a,1,b,2,c" loads a and b, and the odd trailing entry is
    /// ignored. A later load overwrites an entry with the same name, and a missing prefab is stored
    /// as null.
    /// </summary>
    private void preloadEffectForString(string s)
    {
        //分割拿到effect名称
        string[] strs = s.Split(new char[] { ',' });
        //按照名称加载prefab，储存在effectDictionary里面
        for (int i = 0; i < (strs.Length / 2); i++)
        {
            string effectName = strs[i * 2];
            GameObject effectPrefab = Resources.Load("FX/" + effectName) as GameObject;
            this.effectsDictionary[effectName] = effectPrefab;
        }
    }

    /// <summary>
    /// prefab1 can hold two comma lists separated by ';', and both are loaded. prefab2 and prefab3
    /// are single lists. All three fields must be non-null for Split to work.
    /// </summary>
    private void preloadAllEffectsForSkillEffect(int sid)
    {
        SkillEffectTemplate tempSET = (SkillEffectTemplate)SkillEffectTemplate.manager[sid];
        string[] strArray = tempSET.prefab1.Split(new char[] { ';' });
        this.preloadEffectForString(strArray[0]);
        if (strArray.Length > 1)
        {
            this.preloadEffectForString(strArray[1]);
        }
        this.preloadEffectForString(tempSET.prefab2);
        this.preloadEffectForString(tempSET.prefab3);
    }

    //对每个角色的技能都调用这个方法
    private void preloadAllEffectsForSkill(int sid)
    {
        SkillTemplate tempST = (SkillTemplate)SkillTemplate.manager[sid];
        for (int i = 0; i < tempST.effects.Length; i++)
        {
            this.preloadAllEffectsForSkillEffect(tempST.effects[i]);
        }
    }

    //遍历角色的所有技能，加载用到的特效
    private void preloadAllEffectsForCharacter(Character c)
    {
        for (int i = 0; i < c.skills.Count; i++)
        {
            this.preloadAllEffectsForSkill(c.skills[i].sid);
        }
    }

    /// <summary>
    /// Loads effects for every skill of every spawned character, plus two fixed buff effects.
    /// Monsters from stage waves are covered by preloadAllEffectsForEnemyWave.
    /// </summary>
    private void preloadAllEffects()
    {
        for (int i = 0; i < this.mes.Count; i++)
        {
            this.preloadAllEffectsForCharacter(this.mes[i]);
        }
        for (int i = 0; i < this.enemies.Count; i++)
        {
            this.preloadAllEffectsForCharacter(this.enemies[i]);
        }

        this.preloadEffectForString("buff1000");
        this.preloadEffectForString("buff1001");
    }

    /// <summary>
    /// Preloads the skill effects of every monster listed in one wave. Within this class it is
    /// called only from battleStart, for wave 0.
    /// </summary>
    private void preloadAllEffectsForEnemyWave(int wave)
    {
        if (Field.battleInfo.stageSID < 0)
        {
            return;
        }
        StageTemplate tempST = (StageTemplate)StageTemplate.manager[Field.battleInfo.stageSID];
        /*预加载*/
        for (int i = 0; i < tempST.monstersInStage[wave].Length; i++)
        {
            if (tempST.monstersInStage[wave][i] == -1)
            {
                continue;
            }
            MonsterTemplate mt = (MonsterTemplate)MonsterTemplate.manager[tempST.monstersInStage[wave][i]];
            for (int j = 0; j < mt.skillsids.Length; j++)
            {
                this.preloadAllEffectsForSkill(mt.skillsids[j]);
            }
        }
    }

    /// <summary>
    /// Resolves a cut-scene actor key to a GameObject. Keys a to e stand for formation slots 0 to
    /// 4: a hero is matched first by id, then by a character named after the letter. A key
    /// containing fx names the cut-scene effect cut_scene_&lt;key&gt;. Any other key is parsed as a
    /// sid and searched in enemies first. BT_DEBUG_副本测试 maps a to d straight to mes indexes, and
    /// BT_演示战斗 does not read the formation.
    /// </summary>
    public GameObject getCSCharacterBySID(string sid)
    {
        SanguoFormation tempSFormation = null;
        if (battleInfo.battleType == BattleInfo.BattleType.BT_DEBUG_副本测试)
        {
            if (sid == "a")
            {
                if (mes.Count >= 1)
                {
                    return mes[0].gameObject;
                }
                return null;
            }
            else if (sid == "b")
            {
                if (mes.Count >= 2)
                {
                    return mes[1].gameObject;
                }
                return null;
            }
            else if (sid == "c")
            {
                if (mes.Count >= 3)
                {
                    return mes[2].gameObject;
                }
                return null;
            }
            else if (sid == "d")
            {
                if (mes.Count >= 4)
                {
                    return mes[3].gameObject;
                }
                return null;
            }
        }
        else if (battleInfo.battleType == BattleInfo.BattleType.BT_竞技场)
        {
            tempSFormation = (SanguoFormation)SanguoPlayer.instance.formatioList[4];
        }
        else
        {
            if (battleInfo.battleType == BattleInfo.BattleType.BT_演示战斗)
            {
                if (sid.Contains("fx"))
                {
                    for (int i = 0; i < CutSceneManager.cutSceneFXList.Count; i++)
                    {
                        if (CutSceneManager.cutSceneFXList[i].name == "cut_scene_" + sid)
                        {
                            return (CutSceneManager.cutSceneFXList[i]);
                        }
                    }
                    return null;
                }
                else
                {
                    int mSid = int.Parse(sid);

                    for (int i = 0; i < enemies.Count; i++)
                    {
                        if (mSid == enemies[i].sid)
                        {
                            return enemies[i].gameObject;
                        }
                    }
                    for (int i = 0; i < mes.Count; i++)
                    {
                        if (mSid == mes[i].sid)
                        {
                            return mes[i].gameObject;
                        }
                    }
                    return null;
                }
            }
            tempSFormation = (SanguoFormation)SanguoPlayer.instance.formatioList[battleInfo.activeFormationIndex];
        }
        if (sid == "a")
        {
            // A positive id in the slot is matched against Character.id. An empty slot, or a hero
            // not on the field, falls back to matching by name.
            long tempSFormationID = tempSFormation.memList[0];
            if (tempSFormationID > 0)
            {
                for (int i = 0; i < mes.Count; i++)
                {
                    if (mes[i].id == tempSFormationID)
                    {
                        return mes[i].gameObject;
                    }
                }
            }
            //队伍里没有，则按名字找
            for (int i = 0; i < mes.Count; i++)
            {
                if (mes[i].name == "a")
                {
                    return mes[i].gameObject;
                }
            }
            Debug.Log("队伍中人物a 不存在");
            return null;
        }
        else if (sid == "b")
        {
            long tempSFormationID = tempSFormation.memList[1];
            if (tempSFormationID > 0)
            {
                for (int i = 0; i < mes.Count; i++)
                {
                    if (mes[i].id == tempSFormationID)
                    {
                        return mes[i].gameObject;
                    }
                }
            }
            for (int i = 0; i < mes.Count; i++)
            {
                if (mes[i].name == "b")
                {
                    return mes[i].gameObject;
                }
            }
            Debug.Log("队伍中人物b 不存在");
            return null;
        }
        else if (sid == "c")
        {
            long tempSFormationID = tempSFormation.memList[2];
            if (tempSFormationID > 0)
            {
                for (int i = 0; i < mes.Count; i++)
                {
                    if (mes[i].id == tempSFormationID)
                    {
                        return mes[i].gameObject;
                    }
                }
            }
            for (int i = 0; i < mes.Count; i++)
            {
                if (mes[i].name == "c")
                {
                    return mes[i].gameObject;
                }
            }

            Debug.Log("队伍中人物c 不存在");
            return null;
        }
        else if (sid == "d")
        {
            long tempSFormationID = tempSFormation.memList[3];
            if (tempSFormationID > 0)
            {
                for (int i = 0; i < mes.Count; i++)
                {
                    if (mes[i].id == tempSFormationID)
                    {
                        return mes[i].gameObject;
                    }
                }
            }
            for (int i = 0; i < mes.Count; i++)
            {
                if (mes[i].name == "d")
                {
                    return mes[i].gameObject;
                }
            }

            Debug.Log("队伍中人物d 不存在");
            return null;
        }
        else if (sid == "e")
        {
            long tempSFormationID = tempSFormation.memList[4];
            if (tempSFormationID >0)
            {
                for (int i = 0; i < mes.Count; i++)
                {
                    if (mes[i].id == tempSFormationID)
                    {
                        return mes[i].gameObject;
                    }
                }
            }

            for (int i = 0; i < mes.Count; i++)
            {
                if (mes[i].name == "e")
                {
                    return mes[i].gameObject;
                }
            }
            Debug.Log("队伍中人物e 不存在");
            return null;
        }
        else if (sid.Contains("fx"))
        {
            for (int i = 0; i < CutSceneManager.cutSceneFXList.Count; i++)
            {
                if (CutSceneManager.cutSceneFXList[i].name == "cut_scene_" + sid)
                {
                    return (CutSceneManager.cutSceneFXList[i]);
                }
            }
            return null;
        }
        else
        {
            //按sid找怪物或队友
            int mSid = int.Parse(sid);

            // Enemies are searched before heroes, so a sid present on both sides resolves to the
            // enemy. A key that is not numeric makes int.Parse throw.
            for (int i = 0; i < enemies.Count; i++)
            {
                if (mSid == enemies[i].sid)
                {
                    return enemies[i].gameObject;
                }
            }
            for (int i = 0; i < mes.Count; i++)
            {
                if (mSid == mes[i].sid)
                {
                    return mes[i].gameObject;
                }
            }
            return null;
        }
    }

    private void playMengban(float delay)
    {

    }
	

    /// <summary>
    /// Callback run when the entry UI or a cut scene hands control back. It restores the time
    /// scale, enables round checks, shows the heroes and lays out both sides. Except in BT_竞技场,
    /// BT_夺宝, BT_试炼 and BT_神秘入侵, whose foes already exist, it spawns the next stage wave and lays
    /// out the right side again. It then resets the camera and resumes the helper and cards.
    /// Control is unlocked at the start and unlocked again only if no tutorial took the
    /// initial-card checkpoint.
    /// </summary>
    public void prepareForBattle()
    {
        Time.timeScale = baseTimeScale;
        Debug.Log("<color=yellow>prepare for battle</color>");
        this.beginCheckRoundFinish = true;
        BattleCardManager.instance.lockControl(false);
        for (int i = 0; i < instance.mes.Count; i++)
        {
            instance.mes[i].gameObject.SetActive(true);
        }
        // Layout is computed from the current lists, so in wave battles the right side is laid out
        // twice: once for survivors and again after makeEnemiesForRound adds the new monsters.
        List<KeyValuePair<Character, KeyValuePair<int, Vector3>>> defaultPositionsForCharList = getDefaultPositionsForCharList(Character.Side.SIDE_LEFT);
        for (int i = 0; i < defaultPositionsForCharList.Count; i++)
        {
            defaultPositionsForCharList[i].Key.transform.position = defaultPositionsForCharList[i].Value.Value;
            defaultPositionsForCharList[i].Key.rowIndex = defaultPositionsForCharList[i].Value.Key;
        }
        List<KeyValuePair<Character, KeyValuePair<int, Vector3>>> list2 = getDefaultPositionsForCharList(Character.Side.SIDE_RIGHT);
        for (int i = 0; i < list2.Count; i++)
        {
            list2[i].Key.transform.position = list2[i].Value.Value;
            list2[i].Key.rowIndex = list2[i].Value.Key;
        }
        //战场列表
        if (battleInfo.battleType == BattleInfo.BattleType.BT_竞技场 || battleInfo.battleType == BattleInfo.BattleType.BT_夺宝 || (battleInfo.battleType == BattleInfo.BattleType.BT_试炼) || (battleInfo.battleType == BattleInfo.BattleType.BT_神秘入侵))
        {

        }
        else
        {
            // Each call moves enemyRoundIndex on by one, so the first call spawns wave 0.
            makeEnemiesForRound(enemyRoundIndex + 1);
            List<KeyValuePair<Character, KeyValuePair<int, Vector3>>> defaultPositionsForCharList2 = this.getDefaultPositionsForCharList(Character.Side.SIDE_RIGHT);
            for (int i = 0; i < defaultPositionsForCharList2.Count; i++)
            {
                defaultPositionsForCharList2[i].Key.transform.position = defaultPositionsForCharList2[i].Value.Value;
                defaultPositionsForCharList2[i].Key.rowIndex = defaultPositionsForCharList2[i].Value.Key;
            }
        }

        // 设定镜头位置
        Vector3 vpos = getCameraStandardPosition();
        if (battleInfo.battleType != BattleInfo.BattleType.BT_世界BOSS)
        {
            // Outside world boss battles, x comes from the camera's unfocused center and the
            // height and depth come from the standard position.
            vpos.x = mycamera.getCameraCenterXWithoutFocus();
        }
        mycamera.transform.position = vpos;
        Camera.main.fieldOfView = baseFieldOfView;
        //小伙伴进入战斗画面
        if (battleHelper != null)
        {
            battleHelper.resume();
        }
        BattleCardManager.instance.resume();

        bool isTutorialProcessed = BattleTutorial.instance.checkAndExecuteTutorial(BattleTutorialCheckPoint.BTCP_INITIAL_CARD_ENTERED);
        if (!isTutorialProcessed)//没有触发教学则解锁操作
        {
            BattleCardManager.instance.lockControl(false);
        }
    }

    /// <summary>
    /// Runs when a cut scene ends. Negative ids stop early, and -3000 triggers playWin when no win
    /// is pending. Otherwise the recorded scene's trigger decides what follows. A trigger ending in
    /// 1 starts the next wave's entry screen, or the player-name widget in BT_演示战斗. A trigger
    /// ending in 3 plays the win when its wave part has reached the stage's wave count.
    /// </summary>
    public void finishCutScene(int _cutscenesid)
    {
        Debug.Log("剧情播放结束 " + _cutscenesid);
        this.exitCutScene();
        if (_cutscenesid < 0)
        {
            if ((_cutscenesid == -3000) && !this.willPlayWin)
            {
                this.playWin();
            }
            return;
        }
        CutSceneTemplate template = (CutSceneTemplate)CutSceneTemplate.manager[this.cutscenesid];
        if ((template.trigger % 10) == 1)
        {
            if (Field.battleInfo.battleType == BattleInfo.BattleType.BT_演示战斗) 
            {
                CreatePlayerNamePrefab.instance.initWidget();
            }
            else
            {
                // Same next-wave path as in winAnimFinished. The labels show enemyRoundIndex + 2
                // because the index is zero-based and still points at the finished wave. Example:
                // after wave index 0 of 3 they read 2 and 3.
                uiRoot.closeScreen(false, isWaveHasBoss(enemyRoundIndex + 1), new Callback(prepareForBattle), enemyRoundIndex + 1);
                uiRoot.waveLabelOnScreen1.text = (enemyRoundIndex + 2) + " " + ((StageTemplate)StageTemplate.manager[Field.battleInfo.stageSID]).monstersInStage.Length;
                uiRoot.waveLabelOnScreen2.text = (enemyRoundIndex + 2) + " " + ((StageTemplate)StageTemplate.manager[Field.battleInfo.stageSID]).monstersInStage.Length;
            }
        }
        else if ((template.trigger % 10) == 3)
        {
            StageTemplate template2 = (StageTemplate)StageTemplate.manager[Field.battleInfo.stageSID];
            // Integer division extracts the wave part. Example: trigger 33 gives 3, which for a
            // three-wave stage is the last wave, so the win plays.
            if ((template.trigger / 10) >= template2.monstersInStage.Length)
            {
                this.playWin();
            }
        }
    }


    /// <summary>
    /// Freezes battle flow for a cut scene. It stops round checks and time counting, records the id
    /// for finishCutScene, and zooms to 0.8 of the base view. It also clears every character's AI
    /// command queue so that no queued action runs during the scene. Each character needs an AI
    /// component for the GetComponent call.
    /// </summary>
    public void enterCutScene(int _cutscenesid)
    {
        this.beginCheckRoundFinish = false;
        this.allowTimeAcc = false;
        this.isInCutScene = true;
        this.cutscenesid = _cutscenesid;
        //剧情对话时把镜头拉近
        Camera.main.fieldOfView = baseFieldOfView * 0.8f;
        this.uiRoot.enterCutScene();
        for (int i = 0; i < this.mes.Count; i++)
        {
            this.mes[i].GetComponent<AI>().removeAllCommands();
        }
        for (int i = 0; i < this.enemies.Count; i++)
        {
            this.enemies[i].GetComponent<AI>().removeAllCommands();
        }
    }

    /// <summary>
    /// Undoes the camera and time flags from enterCutScene and resets facing: heroes turn to 0
    /// degrees and enemies to 180 degrees about y. beginCheckRoundFinish stays off until
    /// prepareForBattle sets it again.
    /// </summary>
    public void exitCutScene()
    {
        allowTimeAcc = true;
        isInCutScene = false;
        Camera.main.fieldOfView = Field.baseFieldOfView;
        mycamera.endCutScene();
        for (int i = 0; i < mes.Count; i++)
        {
            mes[i].transform.localRotation = Quaternion.AngleAxis(0.0f, Vector3.up);
        }
        for (int i = 0; i < enemies.Count; i++)
        {
            enemies[i].transform.localRotation = Quaternion.AngleAxis(180.0f, Vector3.up);
        }
        uiRoot.exitCutScene();
    }


    public bool isFieldInCutScenes()
    {
        return isInCutScene;
    }

    public bool isFieldInBigSkill()
    {
        return isInBigSkill;
    }

    public Character getBigSkillAttacker()
    {
        return bigSkillAttacker;
    }

    /// <summary>
    /// Sets enemyRoundIndex to roundIndex and, when the stage has that wave, spawns each listed
    /// monster whose sid is not already in enemies. Side-1 monsters go to mes and the rest to
    /// enemies. Returns false past the last wave. A sid listed twice in one wave spawns once, and a
    /// survivor with the same sid blocks a new copy. Requires a stageSID present in
    /// StageTemplate.manager.
    /// </summary>
    private bool makeEnemiesForRound(int roundIndex)
    {
        enemyRoundIndex = roundIndex;
        StageTemplate st = (StageTemplate)StageTemplate.manager[battleInfo.stageSID];
        if (enemyRoundIndex >= st.monstersInStage.Length)
        {
            return false;
        }
		// Shows a one-based wave number. Example: roundIndex 1 of a three-wave stage reads WAVE: 2
		// / 3.
		uiRoot.waveLabel.text = "WAVE: " + (roundIndex+1) + " / " + st.monstersInStage.Length;
        for (int i = 0; i < st.monstersInStage[roundIndex].Length; i++)
        {
            bool b = false;
            if (st.monstersInStage[roundIndex][i] < 0)
            {
                continue;
            }
            MonsterTemplate mt = (MonsterTemplate)MonsterTemplate.manager[st.monstersInStage[roundIndex][i]];
            for (int j = 0; j < enemies.Count; j++)
            {
                if (enemies[j].sid == mt.sid)
                {
                    b = true;
                    break;
                }
            }
            if (!b)
            {
                Character c = createEnemy(mt, -1);
                if (mt.side == 1)
                {
                    mes.Add(c);
                }
                else
                {
                    enemies.Add(c);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Spawns a level-1 hero from a template and registers it with the camera. It does not add the
    /// hero to mes or enemies, set its side or give it an HP bar; the caller must do that.
    /// </summary>
    public Character createFakeHero(HeroTemplate ht, int curhp)
    {
        string fileNameWithoutExtention = "3D/Character/BattlePrefab/characterPrefab";
        Object prefab = Resources.Load(fileNameWithoutExtention);
        GameObject instance = Instantiate(prefab) as GameObject;
        Character c = instance.GetComponent<Character>();
        instance.transform.parent = gameObject.transform;
        instance.transform.localPosition = new Vector3(-80, 0, 0);
        c.volumeFactor = 1.0f;

        SanguoHero tempSH = new SanguoHero();
        tempSH.sid = ht.sid;
        tempSH.level = 1;

        c.init(tempSH, null, playerWithAI, null, false);

        this.mycamera.needOnScreen.Add(c);
        instance.name = c.animationCallback.name;
        return c;
    }

    /// <summary>
    /// Spawns a monster from the shared prefab and inits it from the template with hpPercent and
    /// monsterWithAI. For a boss it sets the boss avatar, falling back to a default sprite when the
    /// template sprite is empty, null or -1. It attaches an HP bar and registers the monster with
    /// the camera. Callers add it to a list and set its side.
    /// </summary>
    public Character createEnemy(MonsterTemplate et, int hpPercent)
    {
        string fileNameWithoutExtention = "3D/Character/BattlePrefab/characterPrefab";
        Object prefab = Resources.Load(fileNameWithoutExtention);
        GameObject instance = Instantiate(prefab) as GameObject;
        //预设部署在FIELD下 它的位置用到的是FIELD的位置
        instance.transform.parent = gameObject.transform;
        instance.transform.localPosition = new Vector3(-80, 0, 0);
        Character c = instance.GetComponent<Character>();
        c.volumeFactor = 1.0f;

        c.init(et, hpPercent, monsterWithAI);

        if (c.isBoss)
        {
            uiRoot.bossAvatar.atlas = DataFileDownloader.loadUIIcon("AvatarIcon");
            if (et.sprite != string.Empty && et.sprite  != null && et.sprite != "-1")
            {
                
                uiRoot.bossAvatar.spriteName = et.sprite;
            }
            else
            {
                uiRoot.bossAvatar.spriteName = "shitouren6";
            }
        }
        // 配置角色血条
        GameObject hpBarInstance = Instantiate(uiRoot.hpBarOnCharacterPrefab) as GameObject;
        BattleHPBarOnCharacter hpBar = hpBarInstance.GetComponent<BattleHPBarOnCharacter>();
        hpBar.init(c);

        this.mycamera.needOnScreen.Add(c);
        instance.name = c.animationCallback.name;

        return c;
    }


    //宝箱开场
    public void makeChest(Character c)
    {
        // The chest is pulled to z -3 and given a target x offset by -0.8 to 0.8 in steps of 0.4.
        // Random.Range with ints excludes the upper bound, so the roll is 0 to 4. Example: a roll
        // of 4 gives +0.8.
        Object prefab = Resources.Load("3D/Objs/chest");
        GameObject chestInstance = Instantiate(prefab) as GameObject;
        chestInstance.transform.parent = transform;
        chestInstance.transform.position = c.transform.position;
        chestInstance.transform.localScale = new Vector3(1, 1, 1);
        BattleChest bc = chestInstance.GetComponent<BattleChest>();
        chestInstance.transform.position = new Vector3(c.transform.position.x, c.transform.position.y, -3);
        int rand = Random.Range(0, 5) - 2;
        bc.init(c.transform.position.x + rand * 0.4f);

    }
    //宝箱结尾
    public void makeEnergy(Character c, int num, int amount)
    {
        // Spawns num energy pickups at the hurt bone, passing i * 0.05 as the third argument. For
        // num 3 that is 0, 0.05 and 0.1.
        for (int i = 0; i < num; i++)
        {
            BattleEnergyManager.instance.make(c.hurtBone.transform.position, amount, i * 0.05f);
        }
    }
    //金币开场
    public void makeCoin(Character c, int amount)
    {
        // Plays the coin effect at the character and adds amount to the UI gold counter.
        GameObject effect1010 = Instantiate(Resources.Load("FX/othereffect1010")) as GameObject;
        effect1010.transform.parent = transform;
        effect1010.transform.position = c.transform.position;
        effect1010.transform.localScale = new Vector3(1, 1, 1);
        uiRoot.addGold(amount);
    }
    //金币结尾

	public void characterDie(Character c)
	{
		// Death handler. A right-side death may drop coins and a chest. For a boss it hides the
		// boss HP panel. It then removes the character's cards, releases the camera focus,
		// destroys the HP bar, and checks whether the round is over. While a big skill runs that
		// check is left to bigSkillFinished.
		if (c.side == Character.Side.SIDE_RIGHT)
		{
            //黄金
			if (reward != null && reward.gold != 0)
			{
				// Coins per kill are reward.gold divided by the number of monster slots across all
				// waves, in integer division, with -1 slots counted too. Example: 1000 gold over
				// waves of 3, 3 and 4 slots gives 100 per kill. Without a positive stageSID no
				// coins drop.
				int cttWaves = 0;
				if (battleInfo.stageSID > 0)
				{
					StageTemplate tempST = (StageTemplate)StageTemplate.manager[battleInfo.stageSID];
					for (int i = 0; i < tempST.monstersInStage.Length; i++)
					{
						cttWaves = cttWaves + tempST.monstersInStage[i].Length;
					}
				}
				if (cttWaves > 0)
				{
                    //黄金
					makeCoin(c, reward.gold/cttWaves);
				}

			}
            //宝箱
			if (battleInfo.chestCount > 0)
			{
				makeChest(c);
				// Each right-side death drops one chest while battleInfo.chestCount is positive,
				// so the earliest kills take all the chests.
				battleInfo.chestCount = battleInfo.chestCount -1;
			}
		}

		if (c.isBoss)
		{
			this.uiRoot.bossHPPanel.gameObject.SetActive(false);
		}


		BattleCardManager.instance.removeAllCardFor(c);

		this.mycamera.unfocus(c, 0.200f);
		c.destroyHPBar();

		if (this.isInBigSkill)
		{
			return;
		}
		instance.checkRoundFinished();
	}

    public Vector3 findPossiblePosToMove(Character c, bool moveleft, float wantMoveDistance)
    {
        return Vector3.zero;
    }


    /// <summary>
    /// Computes start positions for one side without moving anyone. Characters sorted by
    /// BattleCharacterAttackRangeComparator are placed at x equal to plus or minus their normal
    /// attack range (minus for SIDE_LEFT), in row 0 at z 0 or row 1 at z 2. The first goes to row 0
    /// and the second to row 1. Each later one joins the row whose last occupant's back edge is
    /// further forward, and is pushed back when it would overlap that edge. Right-side world boss
    /// characters are fixed at (2, 0, 0).
    /// </summary>
    public List<KeyValuePair<Character, KeyValuePair<int, Vector3>>> getDefaultPositionsForCharList(Character.Side side)
    {
        List<KeyValuePair<Character, KeyValuePair<int, Vector3>>> positions = new List<KeyValuePair<Character, KeyValuePair<int, Vector3>>>();
        List<Character> mes;
        float direction = 1f;
        if (side == Character.Side.SIDE_LEFT)
        {
            direction = -1f;
            mes = new List<Character>(this.mes);
            mes.Sort(new BattleCharacterAttackRangeComparator<Character>());
        }
        else
        {
            direction = 1f;
            mes = new List<Character>(this.enemies);
            mes.Sort(new BattleCharacterAttackRangeComparator<Character>());
        }
        Character lastInRow0 = null;
        Character lastInRow1 = null;
        float row0X = -9999f;
        float row1X = -9999f;
        for (int i = 0; i < mes.Count; i++)
        {
            KeyValuePair<int, Vector3> kvp = new KeyValuePair<int, Vector3>(-1, Vector3.zero);
            Character current = mes[i];
            Vector3 pos0 = new Vector3(direction * current.getNormalAttackRangeInMeter(), 0f, 0f);
            Vector3 pos1 = new Vector3(direction * current.getNormalAttackRangeInMeter(), 0f, 2f);
            if (lastInRow0 == null)
            {
                kvp = new KeyValuePair<int, Vector3>(0, pos0);
                lastInRow0 = current;
                row0X = pos0.x;
            }
            else
            {
                if (lastInRow1 == null)
                {
                    kvp = new KeyValuePair<int, Vector3>(1, pos1);
                    lastInRow1 = current;
                    row1X = pos1.x;
                }
                else
                {
                    if (side == Character.Side.SIDE_LEFT)
                    {
                        // > 代表取更靠前的位置
                        // < 代表取更靠后的位置
                        float edge = row0X - ((Character.baseVolume * lastInRow0.volumeFactor) / 2f);
                        int row = 0; // 更后面
                        // Left side, with width meaning baseVolume * volumeFactor. The chosen row
                        // is the one whose back edge, x minus half width, is larger, and a tie
                        // keeps row 0. If the newcomer's front edge does not lie strictly behind
                        // that edge, it is pushed to edge minus half its own width. Example with
                        // width 1: last occupants at -1 on both rows and a newcomer of range 1.5
                        // give edges -1.5 and front -1.0, so it lands at -2 in row 0.
                        if (edge < (row1X - ((Character.baseVolume * lastInRow1.volumeFactor) / 2f)))
                        {
                            edge = row1X - ((Character.baseVolume * lastInRow1.volumeFactor) / 2f);
                            row = 1; // 更前面
                        }
                        if ((pos0.x + ((Character.baseVolume * current.volumeFactor) / 2f)) < edge)
                        {
                            if (row == 0)
                            {
                                kvp = new KeyValuePair<int, Vector3>(0, pos0);
                                lastInRow0 = current;
                                row0X = pos0.x;
                            }
                            else
                            {
                                kvp = new KeyValuePair<int, Vector3>(1, pos1);
                                lastInRow1 = current;
                                row1X = pos1.x;
                            }
                        }
                        else
                        {
                            // 把人往后靠自身体积一半的距离
                            float pushedX = edge - ((Character.baseVolume * current.volumeFactor) / 2f);
                            if (row == 0)
                            {
                                kvp = new KeyValuePair<int, Vector3>(0, new Vector3(pushedX, pos0.y, pos0.z));
                                lastInRow0 = current;
                                row0X = pushedX;
                            }
                            else
                            {
                                kvp = new KeyValuePair<int, Vector3>(1, new Vector3(pushedX, pos1.y, pos1.z));
                                lastInRow1 = current;
                                row1X = pushedX;
                            }
                        }
                    }
                    else
                    {
                        float edge = row0X + ((Character.baseVolume * lastInRow0.volumeFactor) / 2f);
                        int row = 0;
                        if (edge > (row1X + ((Character.baseVolume * lastInRow1.volumeFactor) / 2f)))
                        {
                            edge = row1X + ((Character.baseVolume * lastInRow1.volumeFactor) / 2f);
                            row = 1;
                        }
                        if ((pos0.x - ((Character.baseVolume * current.volumeFactor) / 2f)) > edge)
                        {
                            if (row == 0)
                            {
                                kvp = new KeyValuePair<int, Vector3>(0, pos0);
                                lastInRow0 = current;
                                row0X = pos0.x;
                            }
                            else
                            {
                                kvp = new KeyValuePair<int, Vector3>(1, pos1);
                                lastInRow1 = current;
                                row1X = pos1.x;
                            }
                        }
                        else
                        {
                            float pushedX = edge + ((Character.baseVolume * current.volumeFactor) / 2f);
                            if (row == 0)
                            {
                                kvp = new KeyValuePair<int, Vector3>(0, new Vector3(pushedX, pos0.y, pos0.z));
                                lastInRow0 = current;
                                row0X = pushedX;
                            }
                            else
                            {
                                kvp = new KeyValuePair<int, Vector3>(1, new Vector3(pushedX, pos1.y, pos1.z));
                                lastInRow1 = current;
                                row1X = pushedX;
                            }
                        }
                    }
                }
            }

            // 世界BOSS关卡中右侧角色永远在一个位置
            if (battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS && current.side == Character.Side.SIDE_RIGHT)
            {
                kvp = new KeyValuePair<int, Vector3>(0, new Vector3(2f, 0f, 0f));
            }

            KeyValuePair<Character, KeyValuePair<int, Vector3>> item = new KeyValuePair<Character, KeyValuePair<int, Vector3>>(current, kvp);
            positions.Add(item);
        }
        return positions;
    }

    private void initUI()
    {
    }

    /// <summary>
    /// True when c lies strictly inside the axis-aligned ellipse around go with radii rx and ry,
    /// using world x and y only. Example: rx 2, ry 1 and offset (1, 0.5) give 0.25 + 0.25 = 0.5,
    /// which is inside. A zero radius produces an infinite or NaN term, so the test is then false.
    /// </summary>
    public bool isObjectInRange(GameObject go, GameObject c, float rx, float ry)
    {
        Vector2 vector = new Vector2(c.transform.position.x, c.transform.position.y);
        Vector2 vector2 = new Vector2(go.transform.position.x, go.transform.position.y);
        Vector2 distance = vector - vector2;

        return ((distance.x * distance.x) / (rx * rx)) + ((distance.y * distance.y) / (ry * ry)) < 1.0f;
    }

    /// <summary>
    /// Signed range test. distance is c's x minus go's x or, with considerY, the 2D distance
    /// carrying the sign of that x difference. doubleSide compares magnitudes only. Otherwise a
    /// range of zero or more accepts 0 &lt;= distance &lt; range, and a negative range accepts
    /// range &lt; distance &lt; 0. Example: range -3 with c two units left of go gives distance -2,
    /// which is accepted.
    /// </summary>
    public bool isObjectInRange(GameObject go, GameObject c, float range, bool considerY, bool doubleSide)
    {
        float distance = 999999f;
        if (considerY)
        {
            Vector2 precise = new Vector2(c.transform.position.x, c.transform.position.y);
            Vector2 mine = new Vector2(go.transform.position.x, go.transform.position.y);
            distance = (precise - mine).magnitude;
            if (precise.x < mine.x)
            {
                distance = -distance;
            }
        }
        else
        {
            distance = c.gameObject.transform.position.x - go.transform.position.x;
        }
        if (doubleSide)
        {
            return Mathf.Abs(distance) < Mathf.Abs(range);
        }
        if (range >= 0f)
        {
            return (((distance >= 0f) && (distance < range)));
        }
        else
        {
            return (((distance < 0f) && (distance > range)));
        }
    }

    /// <summary>
    /// Professions 1 and 4 may always advance. Any other character may advance only if it is not
    /// the frontmost of its side and trails that front by more than two units. The front is the
    /// largest x on the left side and the smallest x on the right, and dead characters count when
    /// finding it. Example: a left hero at -5 with the front at -2.5 may move, but at -3 it may
    /// not.
    /// </summary>
    public bool allowMoveForward(Character c)
    {
        if (c.getProfession() == 1 || c.getProfession() == 4)
        {
            return true;
        }
        if (c.side == Character.Side.SIDE_LEFT)
        {
            //找到最靠前的队友
            Character front = null;
            float maxX = -9999f;
            for (int i = 0; i < mes.Count; i++)
            {
                if (mes[i].transform.position.x > maxX)
                {
                    maxX = mes[i].transform.position.x;
                    front = mes[i];
                }
            }
            if (front != null)
            {
                if (c == front)
                {
                    return false;
                }
                if (front.transform.position.x - c.transform.position.x > 2f)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
        Character enemyFront = null;
        float minX = 9999f;
        for (int i = 0; i < enemies.Count; i++)
        {
            if (enemies[i].transform.position.x < minX)
            {
                minX = enemies[i].transform.position.x;
                enemyFront = enemies[i];
            }
        }
        if (enemyFront != null)
        {
            if (c == enemyFront)
            {
                return false;
            }
            if (c.transform.position.x - enemyFront.transform.position.x > 2f)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Refuses movement once the character is more than 50 units from the camera's current center
    /// x, in either direction.
    /// </summary>
    public bool allowMoveBackward(Character c)
    {
        float x = c.transform.position.x;
        if (Mathf.Abs(x - instance.mycamera.getCurrentCenterX()) > 50f)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Spawns the aura's effect at c, attaches an Aura configured from the template, and registers
    /// it in auraList. Life is duration times factor. Max HP is c's matk times (coefvalue * level +
    /// hp), truncated to int, then multiplied by factor. Example: matk 50, coefvalue 2, level 3, hp
    /// 4 and factor 2 give 50 * 10 = 500, then 1000.
    /// </summary>
    public void createAura(int aurasid, int level, Character c, int factor)
    {
        AuraTemplate tempAT = (AuraTemplate)AuraTemplate.manager[aurasid];
        GameObject prefab = Resources.Load("FX/" + tempAT.addeffect) as GameObject;
        GameObject auraInstance = Instantiate(prefab) as GameObject;
        auraInstance.transform.parent = transform;
        auraInstance.transform.position = c.transform.position;
        auraInstance.transform.localScale = new Vector3(1, 1, 1);
        auraInstance.transform.rotation = transform.rotation;
        Character.scalePS(auraInstance, 1f);
        Aura aura = auraInstance.AddComponent<Aura>();
        aura.lifeInTime = tempAT.duration * factor;
        aura.maxHP = (int)(c.getProperty(CharacterDataModel.PropertyType.PT_matk) * (tempAT.coefvalue * level + tempAT.hp)) * factor;
        Debug.Log(aura.maxHP + " " + tempAT.hp + " " + tempAT.coefvalue + " " + level + " " + factor);
        aura.area = tempAT.area;
        aura.targetCharacterSide = c.side;
        aura.provider = c;
        aura.born();
        auraList.Add(aura);
    }

    /// <summary>
    /// With displayFX off, returns an empty GameObject parented to the field instead of the prefab
    /// instance. Callers still receive an object they can position and attach scripts to.
    /// </summary>
    public GameObject createBomb(GameObject prefab)
    {
        //特效关闭时返回空物体
        if (!displayFX)
        {
            return new GameObject() { transform = { parent = transform } };
        }
        GameObject instance = Instantiate(prefab) as GameObject;
        instance.transform.parent = transform;
        return instance;
    }

    /// <summary>
    /// Places the object at worldPos, attaches an Explosion carrying the attacker, effect template,
    /// skill level and factor, and starts it against centerCharacter. sesid must exist in
    /// SkillEffectTemplate.manager.
    /// </summary>
    public GameObject createBomb(GameObject prefab, Vector3 worldPos, Character attacker, int skillLevel, int sesid, SkillEffectTemplate.SkillBeattackedBehaviourType behaviourType, Character centerCharacter, int factor)
    {
        GameObject instance = createBomb(prefab);
        instance.transform.position = worldPos;
        Explosion c = instance.AddComponent<Explosion>();
        c.attacker = attacker;
        c.seet = (SkillEffectTemplate)SkillEffectTemplate.manager[sesid];
        c.skillLevel = skillLevel;
        c.skillFactor = factor;
        c.beginExecute(centerCharacter, behaviourType, null);
        return instance;
    }

    /// <summary>
    /// posIndex selects where the explosion spawns: -1 is the character's root, 0 its hurt bone, 1
    /// its launch point, and 2 the root projected to y 0. Index 3 and any other value return null,
    /// so callers must handle a null result.
    /// </summary>
    public GameObject createBomb(GameObject prefab, Character cc, Character attacker, int skillLevel, int sesid, SkillEffectTemplate.SkillBeattackedBehaviourType behaviourType, int posIndex, int factor)
    {
        if (posIndex == -1)
        {
            return createBomb(prefab, cc.gameObject.transform.position, attacker, skillLevel, sesid, behaviourType, cc, factor);
        }
        else if (posIndex == 0)
        {
            return createBomb(prefab, cc.hurtBone.gameObject.transform.position, attacker, skillLevel, sesid, behaviourType, cc, factor);
        }
        else if (posIndex == 1)
        {
            return createBomb(prefab, cc.launchObj.gameObject.transform.position, attacker, skillLevel, sesid, behaviourType, cc, factor);
        }
        else if (posIndex == 2)
        {
            return createBomb(prefab, new Vector3(cc.gameObject.transform.position.x, 0, cc.gameObject.transform.position.z), attacker, skillLevel, sesid, behaviourType, cc, factor);
        }
        else if (posIndex == 3)
        {
            Debug.Log("爆炸没有3");
            return null;

        }

        return null;
    }

    /// <summary>
    /// Looks for another living character in the same z lane as c (within 0.01) near x. With a
    /// positive epsilon it returns true for one ahead of x by less than epsilon; for example,
    /// epsilon 1 finds a character at x + 0.6. With a negative epsilon it looks behind x within
    /// epsilon; for example, epsilon -1 finds one at x - 0.6. An epsilon of 0 finds nothing.
    /// </summary>
    public bool hasCharacterInX(Character c, float x, float epsilon)
    {
        for (int i = 0; i < mes.Count; i++)
        {
            if (c == mes[i])
            {
                continue;
            }
            if (mes[i].isDead)
            {
                continue;
            }
            if (Mathf.Abs(c.transform.position.z - mes[i].transform.position.z) < 0.01f)
            {
                if (epsilon > 0.0f)
                {
                    if (mes[i].transform.position.x > x)
                    {
                        if ((mes[i].transform.position.x - x) < epsilon)
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    if (mes[i].transform.position.x < x)
                    {
                        if ((mes[i].transform.position.x - x) > epsilon)
                        {
                            return true;
                        }
                    }
                }
            }
        }

        for (int i = 0; i < enemies.Count; i++)
        {
            if (c == enemies[i])
            {
                continue;
            }

            if (enemies[i].isDead)
            {
                continue;
            }
            if (Mathf.Abs(c.transform.position.z - enemies[i].transform.position.z) < 0.01f)
            {
                if (epsilon > 0.0f)
                {
                    if (enemies[i].transform.position.x > x)
                    {
                        if ((enemies[i].transform.position.x - x) < epsilon)
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    if (enemies[i].transform.position.x < x)
                    {
                        if ((enemies[i].transform.position.x - x) > epsilon)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Spawns a projectile at the attacker's launch point that follows receiver, using
    /// CurvyFlyObject when isCurvy is set. floatWhenHit is set only for SBBT_受击_浮空_非首次. The hit is
    /// handled by an Explosion on the same object, configured like createBomb's. init runs only
    /// after every field, explosion included, has been assigned, and the object is tracked in
    /// flyObjList.
    /// </summary>
    public GameObject createFlyObj(GameObject prefab, Character attacker, Character receiver, float moveSpeed, int skillLevel, int sesid, SkillEffectTemplate.SkillBeattackedBehaviourType behaviourType, int factor, bool isCurvy)
    {
        GameObject instance = Instantiate(prefab, attacker.launchObj.transform.position, Quaternion.identity) as GameObject;
        instance.transform.parent = transform;
        instance.transform.position = attacker.launchObj.transform.position;
        FlyObject c = null;
        if (isCurvy)
        {
            c = instance.AddComponent<CurvyFlyObject>();
        }
        else
        {
            c = instance.AddComponent<FlyObject>();
        }
        c.attacker = attacker;
        c.skillEffectTemplateSID = sesid;
        c.receiver = receiver;
        c.horizonMoveSpeed = moveSpeed;
        c.behaviourType = behaviourType;
        c.follow = true;
        if (behaviourType == SkillEffectTemplate.SkillBeattackedBehaviourType.SBBT_受击_浮空_非首次)
        {
            c.floatWhenHit = true;
        }
        else
        {
            c.floatWhenHit = false;
        }
        Explosion _explosion = instance.AddComponent<Explosion>();
        _explosion.attacker = attacker;
        _explosion.seet = (SkillEffectTemplate)SkillEffectTemplate.manager[sesid];
        _explosion.skillLevel = skillLevel;
        _explosion.skillFactor = factor;
        c.explosion = _explosion;
        c.init();
        flyObjList.Add(instance);

        return instance;
    }

    /// <summary>
    /// Variant that does not follow a target: it has no receiver and travels along dir. It is
    /// instantiated at the launch point and then moved to startPos.
    /// </summary>
    public GameObject createFlyObj(GameObject prefab, Vector3 startPos, Vector3 dir, float moveSpeed, float maxDistance, Character attacker, int skillLevel, int sesid, SkillEffectTemplate.SkillBeattackedBehaviourType behaviourType, int factor, bool isCurvy)
    {
        GameObject instance = Instantiate(prefab, attacker.launchObj.transform.position, Quaternion.identity) as GameObject;
        instance.transform.parent = transform;
        instance.transform.position = startPos;
        FlyObject c = null;
        if (isCurvy)
        {
            c = instance.AddComponent<CurvyFlyObject>();
        }
        else
        {
            c = instance.AddComponent<FlyObject>();
        }
        c.attacker = attacker;
        c.skillEffectTemplateSID = sesid;
        c.receiver = null;
        c.horizonMoveSpeed = moveSpeed;
        c.moveDir = dir;
        c.behaviourType = behaviourType;
        c.follow = false;
        if (behaviourType == SkillEffectTemplate.SkillBeattackedBehaviourType.SBBT_受击_浮空_非首次)
        {
            c.floatWhenHit = true;
        }
        else
        {
            c.floatWhenHit = false;
        }
        Explosion _explosion = instance.AddComponent<Explosion>();
        _explosion.attacker = attacker;
        _explosion.seet = (SkillEffectTemplate)SkillEffectTemplate.manager[sesid];
        _explosion.skillLevel = skillLevel;
        _explosion.skillFactor = factor;
        c.explosion = _explosion;
        c.init();
        this.flyObjList.Add(instance);
        return instance;
    }

    /// <summary>
    /// Finds c's skill with this sid and signals the AI according to the template's priorityLevel:
    /// 50 requests the small skill with factor, and 10 requests the big skill with 1. Other levels
    /// and unknown sids do nothing.
    /// </summary>
    public void castCharacterSkillBySid(Character c, int skillSID, int factor)
    {
        for (int i = 0; i < c.skills.Count; i++)
        {
            if (c.skills[i].sid == skillSID)
            {
                //得到指定的技能实例
                SkillTemplate st = (SkillTemplate)SkillTemplate.manager[skillSID];
                //优先级为50的小技能
                if (st.priorityLevel == 50)
                {
                    c.ai.sendSignal(AI.AISignal.AIS_WantCastSmallSkill, factor);
                }
                //优先级为10的大招技能
                else if (st.priorityLevel == 10)
                {
                    c.ai.sendSignal(AI.AISignal.AIS_WantCastBigSkill, 1);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Button mapping for the hero at index. Values 1 and 2 both request a normal attack, 3 the
    /// small skill and 4 the big skill. Other values and indexes at or past mes.Count do nothing,
    /// and index must not be negative.
    /// </summary>
    public void castCharacterSkill(int index, int skillIndex)
    {
        if (index >= mes.Count)
        {
            return;
        }
        switch (skillIndex)
        {
            case 1: mes[index].ai.sendSignal(AI.AISignal.AIS_WantCastNormalAttack, 1); break;
            case 2: mes[index].ai.sendSignal(AI.AISignal.AIS_WantCastNormalAttack, 1); break;
            case 3: mes[index].ai.sendSignal(AI.AISignal.AIS_WantCastSmallSkill, 1); break;
            case 4: mes[index].ai.sendSignal(AI.AISignal.AIS_WantCastBigSkill, 1); break;

        }
    }

    public void moveStop()
    {

    }

    private void exit()
    {
        Application.LoadLevel(0);
    }

    /// <summary>
    /// Changes animation speed for heroes only; enemies are not affected.
    /// </summary>
    private void setCharacterAnimTimeScale(float _scale)
    {
        for (int i = 0; i < mes.Count; i++)
        {
            mes[i].changeAnimTimeScale(_scale);
        }
    }

    //游戏暂停时的控制
    public void pause()
    {
        isPausing = true;
        // Zero times the base scale is simply 0. resume restores the base scale, not whatever
        // speed was in effect before the pause.
        Time.timeScale = 0 * getBaseTimeScale();
    }

    public void resume()
    {
        isPausing = false;
        Time.timeScale = 1 * getBaseTimeScale();
    }

    //检查本回合是否结束
    public void checkRoundFinished()
    {
        // Must not run during a cut scene; in that case it logs and returns. It first checks for
        // defeat, calling playLose when every hero is dead, and an empty mes counts as all dead.
        // It then checks for victory when every enemy is dead, and an empty enemies list counts
        // too. Both checks can pass in the same call.
        if (this.isInCutScene)
        {
            Debug.Log("shoud not happen : " + this.cutscenesid);
            return;
        }
        bool allDead = true;
        for (int i = 0; i < mes.Count; i++)
        {
            if (!(mes[i].isDead))
            {
                allDead = false;
                break;
            }
        }
        if (allDead)
        {
            for (int i = 0; i < mes.Count; i++)
            {
                if (!(mes[i].isDead))
                {
                    allDead = false;
                    break;
                }
            }

            //如果都死了就输了
            if (allDead)
            {
                playLose();
            }
        }
        //战斗中如果敌人全死
        allDead = true;
        for (int i = 0; i < enemies.Count; i++)
        {
            if (!(enemies[i].isDead))
            {
                allDead = false;
                break;
            }
        }
        // On victory the helper and cards pause, the camera releases slowly and hero AI queues are
        // cleared. BT_推图 plays the victory pose only after its last wave. Earlier waves,
        // stage-less BT_推图 and the debug stage skip the pose, and the round-1 tutorial may take
        // over before that. Every other battle type plays the pose.
        if (allDead)
        {
            //小伙伴收到胜利信号
            if (battleHelper != null)
            {
                battleHelper.pause();
            }
            BattleCardManager.instance.pause();
            mycamera.unfocusSlow();

            //玩家的队伍，先停止动作，下落动画，最后再做战斗胜利
            for (int i = 0; i < mes.Count; i++)
            {
                //AI暂停
                mes[i].ai.removeAllCommands();
                //角色浮空则下落
                if (mes[i].transform.localPosition.y > 0.0001)
                {
                    // Airborne heroes fall instead of going idle. Dead heroes on the ground are
                    // left in their current state.
                    mes[i].stateMachine.changeStatusTo(BattleStateMachine.Status.状态_浮空_下落);
                }
                else if (!mes[i].isDead)
                {
                    //状态机转向闲置状态
                    mes[i].stateMachine.changeStatusTo(BattleStateMachine.Status.状态_闲置);
                }
            }
            // willPlayWin keeps a second win sequence from starting when this runs again, for
            // example after a later death or from bigSkillFinished.
            if (!willPlayWin)
            {
                if (battleInfo.battleType == BattleInfo.BattleType.BT_推图)//消灭所有怪物以后进行判断
                {
                    if (battleInfo.stageSID > 0)//选中了具体关卡
                    {
                        StageTemplate tempST = (StageTemplate)StageTemplate.manager[battleInfo.stageSID];
                        if (enemyRoundIndex + 1 >= tempST.monstersInStage.Length)
                        {
                            playWinAnim(true);
                        }
                        else //进入/退出新手指引
                        {
							bool isTutorialProcessed = BattleTutorial.instance.checkAndExecuteTutorial(BattleTutorialCheckPoint.BTCP_ROUND_1_FINISHED);
                            if (!isTutorialProcessed)//执行新手战斗指引
                            {
                                playWinAnim(false);
                            }
                        }
                    }
                    else
                    {
                        playWinAnim(false);
                    }
                }
                else if (battleInfo.battleType == BattleInfo.BattleType.BT_DEBUG_副本测试)
                {
                    bool isTutorialProcessed = BattleTutorial.instance.checkAndExecuteTutorial(BattleTutorialCheckPoint.BTCP_ROUND_1_FINISHED);

                    if (!isTutorialProcessed)
                    {
                        playWinAnim(false);
                    }
                }
                else
                {
                    playWinAnim(true);
                }
            }
        }
    }

    /// <summary>
    /// Locks card control once every enemy is marked dead. An empty enemies list also locks it.
    /// </summary>
    public void checkAllEnemiesDeadOrWillDie()
    {

        bool flag = true;
        for (int i = 0; i < this.enemies.Count; i++)
        {
            if (!this.enemies[i].isDead)
            {
                flag = false;
                break;
            }
        }

        if (flag)
        {
            //全部的手牌都停下
            BattleCardManager.instance.lockControl(true);
        }

    }

    //是否播放胜利动作
    public void playWinAnim(bool playVictoryAnim)
    {
        // Waits two seconds, then either plays the victory pose, which adds three more seconds, or
        // goes straight to winAnimFinished.
        if (playVictoryAnim)
        {
            LeanTween.delayedCall(gameObject, 2.0f, new System.Action(playVictoryAnimFunc));
        }
        else
        {
            LeanTween.delayedCall(gameObject, 2.0f, new System.Action(winAnimFinished));
        }
    }

    /// <summary>
    /// Only living heroes play the victory animation. winAnimFinished follows three seconds later.
    /// </summary>
    private void playVictoryAnimFunc()
    {
        for (int i = 0; i < mes.Count; i++)
        {
            if (!mes[i].isDead)
            {
                mes[i].forceGoAnim("victory", null, 0, 1.0f);
            }
        }
		LeanTween.delayedCall(gameObject, 0.200f + 2.800f, new System.Action(winAnimFinished));
    }

    /// <summary>
    /// Decides what follows a cleared round. The listed single-fight types go to playWin.
    /// Otherwise, unless a win is already pending, a stage battle removes dead characters and plays
    /// the cut scene for trigger (wave+1)*10+3 if one exists. Failing that, the last wave wins, or
    /// the (wave+2)*10+1 cut scene plays, or the next wave's entry screen runs with
    /// prepareForBattle. Stage-less battles win. Cut scene sids must be positive here.
    /// </summary>
    private void winAnimFinished()
    {
        if (Field.battleInfo.battleType == BattleInfo.BattleType.BT_演示战斗 || Field.battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS ||
            Field.battleInfo.battleType == BattleInfo.BattleType.BT_英雄预览 ||
            battleInfo.battleType == BattleInfo.BattleType.BT_DEBUG_英雄测试 ||
            Field.battleInfo.battleType == BattleInfo.BattleType.BT_竞技场 ||
            Field.battleInfo.battleType == BattleInfo.BattleType.BT_公会战 ||
            Field.battleInfo.battleType == BattleInfo.BattleType.BT_夺宝 ||
            Field.battleInfo.battleType == BattleInfo.BattleType.BT_大乱斗 || 
            Field.battleInfo.battleType == BattleInfo.BattleType.BT_试炼 ||
            Field.battleInfo.battleType == BattleInfo.BattleType.BT_神秘入侵 ||
            Field.battleInfo.battleType == BattleInfo.BattleType.BT_迷宫战斗)
        {
            playWin();
        }
        else
        {
            if (willPlayWin)
            {
                return;
            }
            if (battleInfo.stageSID > 0)
            {
                playClearDeadCharactersAnim();
                //和剧情表的trigger匹配
                int tempC = hasCutSceneForState((enemyRoundIndex + 1) * 10 + 3);
                if (tempC > 0)
                {
                    CutSceneManager.playCutScene(tempC, false);
                }
                else
                {
                    StageTemplate tempST = (StageTemplate)StageTemplate.manager[battleInfo.stageSID];
                    if (enemyRoundIndex + 1 >= tempST.monstersInStage.Length)
                    {
                        playWin();
                    }
                    else
                    {
                        int cutsceneSID = hasCutSceneForState((enemyRoundIndex + 2) * 10 + 1);
                        if (cutsceneSID > 0)
                        {
                            CutSceneManager.playCutScene(cutsceneSID, false);
                        }
                        else
                        {
                            uiRoot.closeScreen(false, isWaveHasBoss(enemyRoundIndex + 1), new Callback(prepareForBattle), enemyRoundIndex + 1);
                            uiRoot.waveLabelOnScreen1.text = (enemyRoundIndex + 2) + " " + ((StageTemplate)StageTemplate.manager[Field.battleInfo.stageSID]).monstersInStage.Length;
                            uiRoot.waveLabelOnScreen2.text = (enemyRoundIndex + 2) + " " + ((StageTemplate)StageTemplate.manager[Field.battleInfo.stageSID]).monstersInStage.Length;
                        }
                    }
                }
            }
            else
            {
                playWin();
            }
        }
    }

    /// <summary>
    /// Destroys every tracked projectile and empties the list.
    /// </summary>
    public void clearAllFlyObjs()
    {
        for (int i = 0; i < this.flyObjList.Count; i++)
        {
            Destroy((GameObject)this.flyObjList[i]);
        }
        this.flyObjList.Clear();
    }

    public void clearAllFXOnCharacters()
    {
        for (int i = 0; i < this.mes.Count; i++)
        {
            this.mes[i].removeFX(null, -1f);
        }
        for (int i = 0; i < this.enemies.Count; i++)
        {
            this.enemies[i].removeFX(null, -1f);
        }
    }

    private void playClearDeadCharactersAnim()
    {
        this.clearDeadCharactersAnimFinished();
    }

    /// <summary>
    /// Removes dead characters from both lists, from the camera's needOnScreen and from the scene.
    /// The index steps back after each RemoveAt so that the element shifted into slot i is still
    /// checked; otherwise the second of two adjacent dead characters would be skipped.
    /// </summary>
    private void clearDeadCharactersAnimFinished()
    {
        for (int i = 0; i < mes.Count; i++)
        {
            if (mes[i].isDead)
            {
                mycamera.needOnScreen.Remove(mes[i]);
                Destroy((mes[i]).gameObject);
                mes.RemoveAt(i);
                i--;
            }
        }
        for (int i = 0; i < enemies.Count; i++)
        {
            if (enemies[i].isDead)
            {
                mycamera.needOnScreen.Remove(enemies[i]);
                Destroy((enemies[i]).gameObject);
                enemies.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// Idles every hero with an empty AI queue, then destroys every enemy GameObject, removes it
    /// from the camera's needOnScreen and empties the list.
    /// </summary>
    private void clearEnemies()
    {
        for (int i = 0; i < mes.Count; i++)
        {
            mes[i].ai.removeAllCommands();

            mes[i].stateMachine.changeStatusTo(BattleStateMachine.Status.状态_闲置);
        }
        for (int j = 0; j < enemies.Count; j++)
        {
            mycamera.needOnScreen.Remove(enemies[j]);
            Destroy((enemies[j]).gameObject);
        }
		enemies.Clear(); // 进入结算画面之前把怪清掉
    }

    /// <summary>
    /// Removes c from whichever list holds it, checking enemies first, together with its camera
    /// registration, HP bar and GameObject. A character in neither list is ignored. Returning right
    /// after Remove keeps the loop from continuing over the changed list.
    /// </summary>
    public void removeCharacter(Character c)
    {
        for (int i = 0; i < enemies.Count; i++)
        {
            if (enemies[i] == c)
            {
                mycamera.needOnScreen.Remove(enemies[i]);
                enemies[i].destroyHPBar();
                Destroy((enemies[i]).gameObject);
                enemies.Remove(enemies[i]);
                return;
            }
        }
        for (int i = 0; i < mes.Count; i++)
        {
            if (mes[i] == c)
            {
                mycamera.needOnScreen.Remove(mes[i]);
                mes[i].destroyHPBar();
                Destroy((mes[i]).gameObject);
                mes.Remove(mes[i]);
                return;
            }
        }
    }

    //按队伍位置取英雄sid，没有则取替补NPC
    public int getSidInFormation(string aa)
    {
        // Resolves a formation key a to e to a hero sid for cut scenes, substituting a backup NPC
        // sid for an empty slot; key e always uses a backup. The debug type maps a to d to mes
        // indexes or fixed backups. BT_演示战斗 returns -1, and BT_竞技场 reads formation 4. A backup is
        // the first candidate from backupStartIndex that is not already in the formation, and -1
        // means none was free.
        SanguoFormation tempSFormation = null;
        if (battleInfo.battleType == BattleInfo.BattleType.BT_DEBUG_副本测试)
        {
            if (aa == "a")
            {
                if (this.mes.Count >= 1)
                {
                    return this.mes[0].sid;
                }
                else
                {
                    return backupNPCSids[0];
                }
            }
            else if (aa == "b")
            {
                if (this.mes.Count >= 2)
                {
                    return this.mes[1].sid;
                }
                else
                {
                    return backupNPCSids[1];
                }
            }
            else if (aa == "c")
            {
                if (this.mes.Count >= 3)
                {
                    return this.mes[2].sid;
                }
                else
                {
                    return backupNPCSids[2];
                }
            }
            else if (aa == "d")
            {
                if (this.mes.Count >= 4)
                {
                    return this.mes[3].sid;
                }
                else
                {
                    return backupNPCSids[3];
                }
            }
        }
        else if (battleInfo.battleType == BattleInfo.BattleType.BT_竞技场)
        {
            tempSFormation = (SanguoFormation)SanguoPlayer.instance.formatioList[4];
        }
        else
        {
            if (battleInfo.battleType == BattleInfo.BattleType.BT_演示战斗)
            {
                return -1;
            }
            tempSFormation = (SanguoFormation)SanguoPlayer.instance.formatioList[battleInfo.activeFormationIndex];
        }

        bool _useBackupHero = false;

        if (aa == "a")
        {
            long tempSFormationID=tempSFormation.memList[0];
            if(tempSFormationID>0)
            {
                SanguoHero tempHero = SanguoPlayer.instance.getHero(tempSFormationID);
                return tempHero.sid;
            }
            else
            {
                _useBackupHero = true;
            }
        }
        else if (aa == "b")
        {
            long tempSFormationID = tempSFormation.memList[1];
            if(tempSFormationID>0)
            {
                SanguoHero tempHero = SanguoPlayer.instance.getHero(tempSFormationID);
                return tempHero.sid;
            }
            else
            {
                _useBackupHero = true;
            }
        }
        else if (aa == "c")
        {
            long tempSFormationID = tempSFormation.memList[2];
            if (tempSFormationID > 0)
            {
                SanguoHero tempHero = SanguoPlayer.instance.getHero(tempSFormationID);
                return tempHero.sid;
            }
            else
            {
                _useBackupHero = true;
            }
        }
        else if (aa == "d")
        {
            long tempSFormationID = tempSFormation.memList[3];
            if (tempSFormationID > 0)
            {
                SanguoHero tempHero = SanguoPlayer.instance.getHero(tempSFormationID);
                return tempHero.sid;
            }
            else
            {
                _useBackupHero = true;
            }
        }
        else if (aa == "e")
        {
            //e 总是使用替补
            _useBackupHero = true;
        }


        //该位置没有英雄则取替补NPC
        if (_useBackupHero == true)
        {
            //从上次的位置开始遍历替补，取第一个不在队伍里的NPC
            for (int backupFormationIndex = backupStartIndex; backupFormationIndex < backupNPCSids.Length; backupFormationIndex++)
            {
                // The start index moves past each inspected candidate and wraps with modulo, so
                // consecutive calls hand out different backups. Example: with four backups,
                // inspecting index 3 sets the start to 0. The loop itself ends at the array's last
                // entry.
                backupStartIndex = backupFormationIndex + 1;
                backupStartIndex = backupStartIndex % (backupNPCSids.Length);
                int _backupNPCSid = backupNPCSids[backupFormationIndex];
                bool _has = false;
                //遍历队伍找是不是存在替补用的NPCid
                for (int i = 0; i < tempSFormation.memList.Count; i++)
                {
                    long tempSFormationID = tempSFormation.memList[i];
                    if (tempSFormationID > 0)
                    {
                        SanguoHero tempSHero = SanguoPlayer.instance.getHero(tempSFormationID);
                        if (_backupNPCSid == tempSHero.sid)
                        {
                            //备用角色已经在队伍里出现
                            _has = true;
                            break;
                        }
                    }
                }
                if (_has == false)
                {
                    return _backupNPCSid;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Ends the battle as a win. It destroys the helper countdown, stops round checks, clears the
    /// cards and sets both time scales to 1. For BT_推图 with pveStageType 1 or 2 it records the
    /// pre-fight stars, while BT_演示战斗 loads the home scene and stops there. Otherwise, unless a
    /// result is pending, it closes any big skill, sets waitingForResult and willPlayWin, and sends
    /// the result request for the battle type. With no player loaded it calls battleEndReturn with
    /// null instead.
    /// </summary>
    public void playWin()
    {
        if (this.countdownLabelGo != null)
        {
            Destroy(this.countdownLabelGo);
        }
        this.beginCheckRoundFinish = false;
        BattleCardManager.instance.clear();
        this.baseTimeScale = 1.0f;
        Time.timeScale = 1f;
        this.beforeStar = 0;
        if (battleInfo.battleType == BattleInfo.BattleType.BT_推图)
        {
            if ((Field.battleInfo.pveStageType == 1) || (Field.battleInfo.pveStageType == 2))
            {
                this.beforeStar = SanguoPlayer.instance.getStageStar(Field.battleInfo.stageSID);
            }
        }
        else if (Field.battleInfo.battleType == BattleInfo.BattleType.BT_演示战斗)
        {
            LoadSceneData.loadSceneName = "sanguohome";
            LoadScene.setNoteTypeAndStageID(NoteType.Type_all, -1);
            Application.LoadLevel("LoadScene");
            return;
        }

        if (this.waitingForResult)
        {
            return;
        }

        if (this.isInBigSkill)
        {
            this.bigSkillFinished();
        }
        this.uiRoot.enterCutScene();
        this.waitingForResult = true;
        this.willPlayWin = true;

        if (SanguoPlayer.instance != null)
        {
            // BT_推图 and BT_试炼 share this branch. pveStageType 3 and 4 report through
            // battleEndActive, 6 through battleEndShilian, and 1 and 2 send the full report built
            // below.
            if ((battleInfo.battleType == BattleInfo.BattleType.BT_推图) || (battleInfo.battleType == BattleInfo.BattleType.BT_试炼))
            {
                StageTemplate stageTemp = StageTemplate.getTemplate(battleInfo.stageSID);
                if ((battleInfo.pveStageType != 1) && (battleInfo.pveStageType != 2))
                {
                    if ((battleInfo.pveStageType == 3) || (battleInfo.pveStageType == 4))
                    {
                        SanguoNetStage net = new SanguoNetStage();
                        net.battleEndActive(battleInfo.pveStageType, true, new Callback<NetMessageModel>(battleEndReturn));
                    }
                    else if (battleInfo.pveStageType == 6)
                    {
                        SanguoNetStage net = new SanguoNetStage();
                        net.battleEndShilian(true, null, new Callback<NetMessageModel>(battleEndReturn));
                    }
                }
                else
                {
                    Debug.Log("战斗胜利 " + battleInfo.pveStageType);
                    // One HP entry per occupied formation slot, in slot order. The entry is -1 for
                    // a hero that is dead or not on the field, otherwise the remaining HP ratio in
                    // hundredths of a percent. Example: a hero at 37.5% HP sends 3750.
                    List<int> hpList = new List<int>();
                    SanguoFormation sf = (SanguoFormation)SanguoPlayer.instance.formatioList[battleInfo.activeFormationIndex];
                    for (int i = 0; i < sf.memList.Count; i++)
                    {
                        long memId = sf.memList[i];
                        if (memId > 0)
                        {
                            Character c = null;
                            for (int j = 0; j < mes.Count; j++)
                            {
                                if (mes[j].id == memId)
                                {
                                    c = mes[j];
                                    break;
                                }
                            }
                            if (c == null)
                            {
                                hpList.Add(-1);
                            }
                            else
                            {
                                if (c.isDead)
                                {
                                    hpList.Add(-1);
                                }
                                else
                                {
                                    float hpPro = c.getHPRatio();
                                    hpList.Add((int)(hpPro * 10000));
                                }
                            }
                        }
                    }
                    SanguoNetStage net = new SanguoNetStage();
                    int maxComboCountM = this.maxComboCount;
                    int secs = (int)this.timeInSecond;
                    int pvpThisTurnAoyiCount = this.aoyiCount;
                    net.battleEnd(battleInfo.pveStageType, true, maxComboCountM, secs, hpList, pvpThisTurnAoyiCount, this.breakCount, new Callback<NetMessageModel>(battleEndReturn));
                }
            }
            else if (battleInfo.battleType == BattleInfo.BattleType.BT_竞技场)
            {
                SanguoNetStage ss = new SanguoNetStage();
                ss.battleEndPVPAreba(2, true, new Callback<NetMessageModel>(battleEndReturn));
            }
            else if (battleInfo.battleType == BattleInfo.BattleType.BT_夺宝)
            {
                SanguoNetStage ss = new SanguoNetStage();
                ss.battleEndPVPQiangduo(5, true, new Callback<NetMessageModel>(battleEndReturn));
            }
            else if (battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS)
            {
                SanguoNetStage ss = new SanguoNetStage();
                // World boss results send the negated damage total.
                ss.battleEndWorldBoss(true, -(this.totalToEnemyDamage), new Callback<NetMessageModel>(battleEndReturn));
            }
            else if (battleInfo.battleType == BattleInfo.BattleType.BT_神秘入侵)
            {
                SanguoNetStage net = new SanguoNetStage();
                net.battleEndShenmiruqin(true, null, new Callback<NetMessageModel>(battleEndReturn));
            }
            else if (battleInfo.battleType == BattleInfo.BattleType.BT_迷宫战斗)
            {
                SanguoNetStage net = new SanguoNetStage();
                net.battleEndMaze(true, new Callback<NetMessageModel>(battleEndReturn));
            }
        }
        else
        {
            this.battleEndReturn(null);
        }
    }

    /// <summary>
    /// Ends the battle as a loss and is ignored when a result is already pending. It repeats
    /// playWin's setup with willPlayWin false, then sends the loss report for the battle type. The
    /// BT_神秘入侵, BT_试炼 and pveStageType 6 reports include per-enemy states.
    /// </summary>
    private void playLose()
    {
        if (this.waitingForResult)
        {
            return;
        }
        this.beginCheckRoundFinish = false;
        BattleCardManager.instance.clear();

        this.baseTimeScale = 1.0f;
        Time.timeScale = 1f;

        this.uiRoot.enterCutScene();
        this.waitingForResult = true;
        this.willPlayWin = false;
        if (this.isInBigSkill)
        {
            this.bigSkillFinished();
        }
        if (SanguoPlayer.instance != null)
        {
            if ((battleInfo.battleType == BattleInfo.BattleType.BT_推图) || (battleInfo.battleType == BattleInfo.BattleType.BT_试炼) || (battleInfo.battleType == BattleInfo.BattleType.BT_神秘入侵))
            {
                if (battleInfo.battleType == BattleInfo.BattleType.BT_神秘入侵)
                {
                    // Two entries per enemy still on the field: its sid, then its current HP
                    // truncated to int.
                    SanguoNetStage ss = new SanguoNetStage();
                    List<int> ddList = new List<int>();
                    for (int i = 0; i < this.enemies.Count; i++)
                    {
                        ddList.Add(this.enemies[i].sid);
                        ddList.Add((int)this.enemies[i].getProperty(CharacterDataModel.PropertyType.PT_curhp));
                    }
                    ss.battleEndShenmiruqin(false, ddList, new Callback<NetMessageModel>(battleEndReturn));
                }
                else if (battleInfo.battleType == BattleInfo.BattleType.BT_试炼)
                {
                    SanguoNetStage ss = new SanguoNetStage();
                    List<int> ddList = new List<int>();

                    // One pair per original opponent in rightList order. An opponent on the field
                    // sends its sid and remaining HP in hundredths of a percent, and one missing
                    // from the field sends its sid and 0. Example: curhp 2500 of hp 10000 gives
                    // 2500. A sid that matches several enemies adds a pair for each match.
                    for (int i = 0; i < battleInfo.rightList.Count; i++)
                    {
                        SanguoHero s = (SanguoHero)battleInfo.rightList[i];
                        int sidC = s.sid;
                        bool exit = false;
                        for (int j = 0; j < this.enemies.Count; j++)
                        {
                            if (sidC == this.enemies[j].sid)
                            {
                                ddList.Add(this.enemies[j].sid);
                                int percent = (int)((this.enemies[j].getProperty(CharacterDataModel.PropertyType.PT_curhp) / this.enemies[j].getProperty(CharacterDataModel.PropertyType.PT_hp)) * 10000);
                                ddList.Add(percent);
                                exit = true;
                            }
                        }
                        if (!exit)
                        {
                            ddList.Add(sidC);
                            ddList.Add(0);
                        }
                    }

                    ss.battleEndShilian(false, ddList, new Callback<NetMessageModel>(battleEndReturn));
                }
                else
                {
                    if ((battleInfo.pveStageType == 1) || (battleInfo.pveStageType == 2))
                    {
                        StageTemplate stageTemp = StageTemplate.getTemplate(battleInfo.stageSID);
                        SanguoNetStage ss = new SanguoNetStage();
                        StageTemplate temp = StageTemplate.getTemplate(battleInfo.stageSID);
                        if (temp != null)
                        {
                            ReYun.Game_Quest(temp.nameInMap, QuestStatus.reyun_fail, "关卡推图");
                        }
                        List<int> hpList = new List<int>();
                        SanguoFormation sf = (SanguoFormation)SanguoPlayer.instance.formatioList[battleInfo.activeFormationIndex];
                        // Unlike the win report, every formation slot is included. An empty slot
                        // or absent hero sends -1, and a dead hero still in mes sends its 0 ratio.
                        for (int i = 0; i < sf.memList.Count; i++)
                        {
                            long memId = sf.memList[i];
                            SanguoHero currSH = SanguoPlayer.instance.getHero(memId);
                            bool existSS = false;
                            for (int j = 0; j < mes.Count; j++)
                            {
                                if (memId == mes[j].id)
                                {
                                    existSS = true;
                                    float hp = mes[j].getProperty(CharacterDataModel.PropertyType.PT_curhp) / mes[j].getProperty(CharacterDataModel.PropertyType.PT_hp);
                                    hpList.Add((int)(hp * 10000));
                                    break;
                                }
                            }
                            if (!existSS)
                            {
                                hpList.Add(-1);
                            }
                        }
                        // The loss report sends zero for combo, time, big-skill and break counts.
                        ss.battleEnd(battleInfo.pveStageType, false, 0, 0, hpList, 0, 0, new Callback<NetMessageModel>(battleEndReturn));
                    }
                    else if ((battleInfo.pveStageType == 3) || (battleInfo.pveStageType == 4))
                    {
                        StageTemplate stageTemp = StageTemplate.getTemplate(battleInfo.stageSID);
                        SanguoNetStage ss = new SanguoNetStage();
                        ss.battleEndActive(battleInfo.pveStageType, false, new Callback<NetMessageModel>(battleEndReturn));
                    }
                    else if (battleInfo.pveStageType == 6)
                    {
                        StageTemplate stageTemp = StageTemplate.getTemplate(battleInfo.stageSID);
                        SanguoNetStage ss = new SanguoNetStage();
                        List<int> ddList = new List<int>();
                        for (int i = 0; i < this.enemies.Count; i++)
                        {
                            ddList.Add(this.enemies[i].sid);
                            ddList.Add((int)this.enemies[i].getProperty(CharacterDataModel.PropertyType.PT_curhp));
                        }
                        ss.battleEndDrill(battleInfo.pveStageType, false, ddList, new Callback<NetMessageModel>(battleEndReturn));
                    }
                }
            }
            else
            {
                // These checks are separate if statements, but at most one can match because the
                // battle type is a single value.
                if (battleInfo.battleType == BattleInfo.BattleType.BT_竞技场)
                {
                    SanguoNetStage ss = new SanguoNetStage();
                    ss.battleEndPVPAreba(2, false, new Callback<NetMessageModel>(battleEndReturn));

                }
                if (battleInfo.battleType == BattleInfo.BattleType.BT_夺宝)
                {
                    SanguoNetStage ss = new SanguoNetStage();
                    ss.battleEndPVPQiangduo(5, false, new Callback<NetMessageModel>(battleEndReturn));

                }
                if (battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS)
                {
                    Debug.Log("world boss lose");
                    SanguoNetStage ss = new SanguoNetStage();
                    ss.battleEndWorldBoss(false, -(this.totalToEnemyDamage), new Callback<NetMessageModel>(battleEndReturn));

                }
                if (battleInfo.battleType == BattleInfo.BattleType.BT_迷宫战斗)
                {
                    SanguoNetStage ss = new SanguoNetStage();
                    ss.battleEndMaze(false, new Callback<NetMessageModel>(battleEndReturn));
                }
            }

        }
        else
        {
            this.battleEndReturn(null);
        }

    }

    /// <summary>
    /// Parses the result reply for the battle type, then shows the outcome. reward is cleared first
    /// and refilled only from a winning reply. A null message skips parsing. When willPlayWin is
    /// set, a loot count of 3 or more marks the first-loot guide, and reward heroes of quality 3 or
    /// higher are shown before realPlayWin; otherwise the loss screen runs.
    /// </summary>
    private void battleEndReturn(NetMessageModel message)
    {
        this.combo.hide();
        reward = null;
        List<int> lvAllHero = new List<int>();
        List<int> allHeros = new List<int>();
        this.lootCount = 0;
        if (message == null)
        {
            Debug.Log("???????????????????");
        }
        else if (battleInfo.battleType == BattleInfo.BattleType.BT_推图 || (battleInfo.battleType == BattleInfo.BattleType.BT_试炼))
        {
            if ((battleInfo.pveStageType == 1) || (battleInfo.pveStageType == 2))
            {
                int resp = message.ReadByte();
                bool win = message.ReadBool();
                if (win)
                {
                    reward = message.ReadReward();
                    Debug.Log(reward.ToString());
                }
                if (reward != null)
                {
                    if (reward.heroSIDs != null)
                    {
                        for (int j = 0; j < reward.heroSIDs.Length; j++)
                        {
                            allHeros.Add(reward.heroSIDs[j]);
                            HeroTemplate ht = (HeroTemplate)HeroTemplate.manager[reward.heroSIDs[j]];

                            if (ht.quality >= 3)
                            {
                                lvAllHero.Add(reward.heroSIDs[j]);
                            }
                        }
                    }
                }

                // The stage record follows the optional reward and is read whether the fight was
                // won or not. Its stars refill afterStar and update the player's stage.
                SanguoStage stage = message.ReadStage();
                int amount = stage.stars.Length;
                afterStar.Clear();
                for (int i = 0; i < amount; i++)
                {
                    afterStar.Add(stage.stars[i]);
                }
                SanguoPlayer.instance.updateStage(stage, false);
            }
            else if ((battleInfo.pveStageType == 3) || (battleInfo.pveStageType == 4))
            {
                int resp = message.ReadByte();
                bool win = message.ReadBool();
                if (win)
                {
                    reward = message.ReadReward();
                }
            }
            else if (battleInfo.pveStageType == 6)
            {
                // pveStageType 6 replies have no win flag; the reward comes straight after the
                // result byte.
                int resp = message.ReadByte();
                reward = message.ReadReward();

            }

        }
        else if (battleInfo.battleType == BattleInfo.BattleType.BT_竞技场)
        {
            int resp = message.ReadByte();
            bool win = message.ReadBool();
            if (win)
            {
                reward = message.ReadReward();
            }
        }
        else if (battleInfo.battleType == BattleInfo.BattleType.BT_夺宝)
        {
            int resp = message.ReadByte();
            // BT_夺宝 replies carry an integer count instead of a reward.
            this.lootCount = message.ReadInt();
            Debug.Log("是否抢夺成功 " + this.lootCount);
        }
        else if (battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS)
        {
            int resp = message.ReadByte();
        }
        else if (battleInfo.battleType == BattleInfo.BattleType.BT_神秘入侵)
        {
            int resp = message.ReadByte();
            bool win = message.ReadBool();
            if (win)
            {
                reward = message.ReadReward();
            }
        }
        else if (battleInfo.battleType == BattleInfo.BattleType.BT_迷宫战斗)
        {
            int resp = message.ReadByte();
            bool win = message.ReadBool();
            if (win)
            {
                reward = message.ReadReward();

                // When the reward has diamonds, the item array grows by one entry and 3 is
                // appended at its end.
                if (reward.diamond > 0)
                {
                    int[] newNums = new int[reward.itemSIDs.Length + 1];
                    for (int i = 0; i < reward.itemSIDs.Length; i++)
                    {
                        newNums[i] = reward.itemSIDs[i];
                    }
                    newNums[reward.itemSIDs.Length] = 3;
                    reward.itemSIDs = newNums;
                }
            }
        }

        if (this.willPlayWin)
        {
            if (lootCount >= 3)
            {
                GuideManage.getInstance.setFirstLoot();
            }
            if (lvAllHero.Count > 0)
            {
                // The lower panel slides to y -450 over 0.5 seconds, and realPlayWin waits for the
                // hero display's callback.
                LeanTween.moveLocal(this.uiRoot.downPanel.gameObject, new Vector3(0, -450, 0), 0.5f);
                this.uiRoot.showGetHero(lvAllHero, new Callback(this.realPlayWin));
            }
            else
            {
                this.realPlayWin();
            }
        }
        else
        {
            this.uiRoot.playLose();
        }
    }

    /// <summary>
    /// Passes the star comparison, the reward, the negated damage total, the max combo and the loot
    /// count to the win screen.
    /// </summary>
    private void realPlayWin()
    {
        StageTemplate stageTemp = StageTemplate.getTemplate(battleInfo.stageSID);
        if (stageTemp != null)
        {
            ReYun.Game_Quest(stageTemp.nameInMap, QuestStatus.reyun_done, "关卡推图");
        }
        this.uiRoot.playWin(this.beforeStar, this.afterStar, reward, -(this.totalToEnemyDamage), this.maxComboCount, this.lootCount);
    }

    /// <summary>
    /// Maps a world position onto a 1280 by 720 canvas centered on the origin. Example: the screen
    /// center maps to (0, 0) and the top-right corner to (640, 360).
    /// </summary>
    public void createDamageLabel(Vector3 position, string txt, Character.Side side, ShowBloodType sbt)
    {
        Vector3 tempV = Camera.main.WorldToScreenPoint(position);
        Vector3 newV = new Vector3(tempV.x / Camera.main.pixelWidth * 1280.0f - 640, tempV.y / Camera.main.pixelHeight * 720.0f - 360, 0);
        BloodLabelManage.instance.initWidget(sbt, txt, newV, side);
    }

	public void enterGather(Character c)
	{
	}

	private void exitGather()
	{
	}

    /// <summary>
    /// Requires a big skill to have started at least once, since bigSkillAttacker is null before
    /// that.
    /// </summary>
    public Character.Side getBigSkillAttackerSide()
    {
        return bigSkillAttacker.side;
    }

    /// <summary>
    /// Starts a big skill. It saves both time scales and forces them to 1, pauses the helper and
    /// battle time, and cancels pressed cards. It stops horizontal motion of the caster and every
    /// target, sets them idle and drops them to y 0, then records the skill and its duration. A
    /// right-side world boss switches the scene and starts the animation at once; other casters
    /// begin with the camera's avatar animation.
    /// </summary>
    public void enterBigSkill(Character c, Skill skill, float exitTime)
    {
		this.speedBeforeEnterBigSkill = Time.timeScale;

		this.baseSpeedBeforeEnterBigSkill = getBaseTimeScale();
		this.setBaseTimeScale(1f);
		Time.timeScale = 1;

		if (this.battleHelper != null)
		{
			this.battleHelper.pause();
		}
		
		this.allowTimeAcc = false;
		BattleCardManager.instance.cancelAllPressedCard();

		this.bigSkillAttacker = c;
		if (this.bigSkillAttacker.isMovingHorizontally)
		{
			this.bigSkillAttacker.isMovingHorizontally = false;
			this.bigSkillAttacker.horizontallyMoveSpeed = 0;
		}
		//把状态转回站立
		c.stateMachine.changeStatusTo(BattleStateMachine.Status.状态_闲置);
		c.stateMachine.moveSpeedUpWhenCastSkill = 0;
		c.stateMachine.moveSpeedForwardWhenCastSkill = 0;
		c.transform.position = new Vector3(c.transform.position.x, 0.0f, c.transform.position.z);//y轴重置
		for (int i = 0; i < skill.targetsForBigSkill.Count; i++)
		{
			Character t = (Character)skill.targetsForBigSkill[i];
			if (t.isMovingHorizontally)
			{
				t.isMovingHorizontally = false;
				t.horizontallyMoveSpeed = 0;
			}

			t.stateMachine.changeStatusTo(BattleStateMachine.Status.状态_闲置);
			t.stateMachine.moveSpeedUpWhenCastSkill = 0;
			t.stateMachine.moveSpeedForwardWhenCastSkill = 0;
			t.transform.position = new Vector3(t.transform.position.x, 0.0f, t.transform.position.z);
		}
		// While set, characterDie skips its round check and hasAnyCharacterFloating reports true.
		// bigSkillFinished clears it.
		isInBigSkill = true;
		bigSkillTime = exitTime;
		bigSkillTimeAcc = 0;
		this.bigSkill = skill;
		uiRoot.playBigSkill(bigSkillAttacker.sid);
		if (bigSkillAttacker.side == Character.Side.SIDE_RIGHT && battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS)
		{
			bigSkillChangeScene();
			startPlayBigSkillAnimation();
		}
		else
		{
			mycamera.addAvatarAnim(bigSkillAttacker);
		}

    }

    /// <summary>
    /// Plays the caster's cast animation and effects, then the camera clip &lt;sid&gt;_cameraAnim.
    /// A clip not yet on the camera rig is loaded from Resources, added and played; monsters use
    /// their template's bigskillcamera name. Without a clip the rig takes a standard pose: heroes
    /// get a fixed pose, and monsters get getCameraStandardPosition and rotation, which differ in
    /// world boss fights.
    /// </summary>
    public void startPlayBigSkillAnimation()
    {
        bigSkillAttacker.playCastAnimAndFXForBigSkill();
        string skillName = bigSkillAttacker.sid + "_cameraAnim";
        if (mycamera.cameraBigSkillRoot.animation[skillName] == null)
        {
            if (bigSkillAttacker.getIsMonster())
            {
                MonsterTemplate mt = (MonsterTemplate)MonsterTemplate.manager[bigSkillAttacker.sid];
                AnimationClip ob = Resources.Load("3D/Character/Anim/" + mt.bigskillcamera + "_cameraAnim") as AnimationClip;
                if (ob == null)
                {
                    Debug.Log("大招无镜头动画");
                    mycamera.cameraBigSkillRoot.transform.position = getCameraStandardPosition();
                    mycamera.cameraBigSkillRoot.transform.rotation = getCameraStandardRotation();
                }
                else
                {
                    mycamera.cameraBigSkillRoot.animation.AddClip(ob, ob.name);
                    mycamera.cameraBigSkillRoot.animation.Play(ob.name);
                }
            }
            else
            {
                AnimationClip ob = Resources.Load("3D/Character/Anim/" + skillName) as AnimationClip;
                if (ob == null)
                {
                    Debug.Log("大招无镜头动画");
                    mycamera.cameraBigSkillRoot.transform.position = new Vector3(0f, 6f, -20f);
                    mycamera.cameraBigSkillRoot.transform.rotation = Quaternion.Euler(12f, 0f, 0f);
                }
                else
                {
                    mycamera.cameraBigSkillRoot.animation.AddClip(ob, ob.name);
                    mycamera.cameraBigSkillRoot.animation.Play(ob.name);
                }
            }
            return;
        }
        else
        {
            mycamera.cameraBigSkillRoot.animation.Play(skillName);
        }
    }

    /// <summary>
    /// Isolates the big skill. It counts it in aoyiCount, switches the camera, saves the caster's
    /// grounded position and moves it to the origin. Each target's position is saved, the target is
    /// placed bigskilltargetdistance along x from the caster, shifted by its offset when there are
    /// several targets, and set idle unless dying. Everyone else and their HP bars are hidden, and
    /// the terrain too unless the caster is a right-side world boss. A negative distance leaves
    /// targets where they stand.
    /// </summary>
    public void bigSkillChangeScene()
    {
        aoyiCount++;
        mycamera.enterBigSkill(bigSkillAttacker);
        SkillTemplate tempST = (SkillTemplate)SkillTemplate.manager[bigSkill.sid];
        ArrayList targets = bigSkill.targetsForBigSkill;
        int index = 0;
        // Counts every target, including the caster when it is listed.
        bool hasMoreThanOneOpponent = targets.Count > 1;
        Vector3[] _tempv3s = new Vector3[targets.Count];
        ArrayList aatt = new ArrayList();
        for (int zz = 1; zz < randomBigSkillTargetPos.Length; zz++)
        {
            aatt.Add(randomBigSkillTargetPos[zz]);
        }
        //第一个目标放在固定位置，其余目标随机取不重复的偏移
        for (int ii = 0; ii < targets.Count; ii++)
        {

            if (ii == 0)
            {
                _tempv3s[ii] = randomBigSkillTargetPos[ii];
            }
            else
            {
                // Random.Range with ints excludes the upper bound, so randi is always a valid
                // index, and removing the drawn entry keeps the offsets distinct.
                int randi = UnityEngine.Random.Range(0, aatt.Count);
                _tempv3s[ii] = (Vector3)aatt[randi];
                aatt.RemoveAt(randi);
            }
        }

        // A caster that is its own target takes offset slot 0, so the other targets start at 1.
        // The enemy loop restarts this count: hero targets subtract their slot's offset and enemy
        // targets add it. Example: a left caster at the origin, distance 5 and offset (-4, 0, -2)
        // put an enemy target at (1, 0, -2).
        if (targets.Contains(bigSkillAttacker))
        {
            index = 1;
        }


        posesBeforeBigSkill[bigSkillAttacker] = new Vector3(bigSkillAttacker.transform.position.x, 0, bigSkillAttacker.transform.position.z);
        bigSkillAttacker.transform.position = new Vector3(0, 0, 0);
        for (int i = 0; i < mes.Count; i++)
        {
			if (mes[i] == bigSkillAttacker || targets.Contains(mes[i]))
            {
                if (mes[i] != bigSkillAttacker)
                {
                    posesBeforeBigSkill[mes[i]] = new Vector3(mes[i].transform.position.x, 0, mes[i].transform.position.z);
                    if (tempST.bigskilltargetdistance >= 0)
                    {
                        if (bigSkillAttacker.side == Character.Side.SIDE_LEFT)
                        {
                            if (hasMoreThanOneOpponent)
                            {
                                if (mes[i].side == Character.Side.SIDE_LEFT)
                                {
                                    mes[i].transform.position = bigSkillAttacker.transform.position + new Vector3(tempST.bigskilltargetdistance, 0, 0) - _tempv3s[index];
                                }
                                else
                                {
                                    mes[i].transform.position = bigSkillAttacker.transform.position + new Vector3(tempST.bigskilltargetdistance, 0, 0) - _tempv3s[index];
                                }
                            }
                            else
                            {
                                if (mes[i].side == Character.Side.SIDE_LEFT)
                                {
                                    mes[i].transform.position = bigSkillAttacker.transform.position + new Vector3(tempST.bigskilltargetdistance, 0, 0);
                                }
                                else
                                {
                                    mes[i].transform.position = bigSkillAttacker.transform.position + new Vector3(tempST.bigskilltargetdistance, 0, 0);
                                }
                            }
                        }
                        else
                        {
                            if (hasMoreThanOneOpponent)
                            {
                                if (mes[i].side == Character.Side.SIDE_LEFT)
                                {
                                    mes[i].transform.position = bigSkillAttacker.transform.position + new Vector3(-tempST.bigskilltargetdistance, 0, 0) - _tempv3s[index];

                                }
                                else
                                {
                                    mes[i].transform.position = bigSkillAttacker.transform.position + new Vector3(tempST.bigskilltargetdistance, 0, 0) - _tempv3s[index];

                                }
                            }
                            else
                            {
                                if (mes[i].side == Character.Side.SIDE_LEFT)
                                {
                                    mes[i].transform.position = bigSkillAttacker.transform.position + new Vector3(-tempST.bigskilltargetdistance, 0, 0);
                                }
                                else
                                {
                                    mes[i].transform.position = bigSkillAttacker.transform.position + new Vector3(tempST.bigskilltargetdistance, 0, 0);
                                }
                            }
                        }
                        index++;
                    }

                    if (mes[i].isDead || mes[i].stateMachine.getStatus() == BattleStateMachine.Status.状态_死亡中)
                    {
                        continue;
                    }
                    else
                    {
						mes[i].stateMachine.changeStatusTo(BattleStateMachine.Status.状态_闲置);
                    }

                }

            }
            else
            {
                //隐藏组
                mes[i].gameObject.SetActive(false);
                mes[i].showHPBar(false);
            }
        }
        index = 0;
        if (targets.Contains(bigSkillAttacker))
        {
            index = 1;
        }
        for (int i = 0; i < enemies.Count; i++)
        {
            if (enemies[i] == bigSkillAttacker || targets.Contains(enemies[i]))
            {
                if (enemies[i] != bigSkillAttacker)
                {
                    posesBeforeBigSkill[enemies[i]] = new Vector3(enemies[i].transform.position.x, 0, enemies[i].transform.position.z);
                    if (tempST.bigskilltargetdistance >= 0)
                    {
                        if (bigSkillAttacker.side == Character.Side.SIDE_LEFT)
                        {
                            if (hasMoreThanOneOpponent)
                            {
                                enemies[i].transform.position = bigSkillAttacker.transform.position + new Vector3(tempST.bigskilltargetdistance, 0, 0) + _tempv3s[index];

                            }
                            else
                            {
                                enemies[i].transform.position = bigSkillAttacker.transform.position + new Vector3(tempST.bigskilltargetdistance, 0, 0);

                            }
                        }
                        else
                        {
                            if (hasMoreThanOneOpponent)
                            {
                                enemies[i].transform.position = bigSkillAttacker.transform.position + new Vector3(-tempST.bigskilltargetdistance, 0, 0) + _tempv3s[index];
                            }
                            else
                            {
                                enemies[i].transform.position = bigSkillAttacker.transform.position + new Vector3(-tempST.bigskilltargetdistance, 0, 0);
                            }
                        }
                        index++;
                    }

                    if (enemies[i].isDead || enemies[i].stateMachine.getStatus() == BattleStateMachine.Status.状态_死亡中)
                    {
                        continue;
                    }
                    else
                    {
                        enemies[i].stateMachine.changeStatusTo(BattleStateMachine.Status.状态_闲置);
                    }
                }
            }
            else
            {
                enemies[i].gameObject.SetActive(false);
                enemies[i].showHPBar(false);
            }
        }
        // The terrain stays visible only for a right-side world boss caster.
        // bigSkillChangeSceneBack reactivates it in every case.
        if (!(battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS && bigSkillAttacker.side == Character.Side.SIDE_RIGHT))
        {
            terrain.SetActive(false);
        }
    }

    /// <summary>
    /// Timer-driven end of a big skill. bigSkillFinished restores the scene, then both time scales
    /// return to their values from before enterBigSkill, the camera drops its focus at once and the
    /// helper resumes. playWin and playLose call bigSkillFinished directly, so their time scale of
    /// 1 is kept.
    /// </summary>
    public void exitBigSkill()//让时间和背景换回来
    {
        bigSkillFinished();
        
		Time.timeScale = speedBeforeEnterBigSkill;
		//恢复基础时间缩放
		setBaseTimeScale(baseSpeedBeforeEnterBigSkill);
        mycamera.forceUnfocusImmediate();
        if (battleHelper != null)
        {
            battleHelper.resume();
        }
    }

    /// <summary>
    /// Reverses bigSkillChangeScene. It repositions the cards, sets Time.timeScale to the base
    /// scale, turns fog on, and ends the UI and camera big-skill modes. Every character is
    /// reactivated. Living characters show their HP bar unless a cut scene runs, and those with a
    /// saved position return to it and go idle.
    /// </summary>
    public void bigSkillChangeSceneBack()
    {
        BattleCardManager.instance.reposeNonFixCards();
        Time.timeScale = 1 * getBaseTimeScale();
        UnityEngine.RenderSettings.fog = true;
        this.uiRoot.stopBigSkill();
        this.mycamera.exitBigSkill();

        //遍历玩家队伍中的角色，还原位置
        for (int i = 0; i < mes.Count; i++)
        {
            mes[i].gameObject.SetActive(true);
            if (!mes[i].isDead)
            {
                if (!this.isFieldInCutScenes())
                {
                    mes[i].showHPBar(true);
                }
                if (posesBeforeBigSkill.ContainsKey(mes[i]))
                {
                    mes[i].transform.position = posesBeforeBigSkill[mes[i]];
                    mes[i].stateMachine.changeStatusTo(BattleStateMachine.Status.状态_闲置);
                }

            }
        }
        for (int i = 0; i < enemies.Count; i++)
        {
            enemies[i].gameObject.SetActive(true);
            if (!enemies[i].isDead)
            {
                if (!this.isFieldInCutScenes())
                {
                    enemies[i].showHPBar(true);
                }
                if (posesBeforeBigSkill.ContainsKey(enemies[i]))
                {
			            enemies[i].transform.position = posesBeforeBigSkill[enemies[i]];
                    enemies[i].stateMachine.changeStatusTo(BattleStateMachine.Status.状态_闲置);
                }
            }
        }

        instance.terrain.SetActive(true);

    }

    /// <summary>
    /// Shared exit used by exitBigSkill, playWin and playLose. It resumes time counting, restores
    /// the scene, clears isInBigSkill, tells the caster its skill finished, removes the caster's
    /// hurt effect, and then runs the round check that characterDie skipped while the skill ran.
    /// </summary>
    public void bigSkillFinished()
    {
        this.allowTimeAcc = true;
        this.bigSkillChangeSceneBack();
        this.isInBigSkill = false;
        this.bigSkillAttacker.skillFinish(true);
        this.bigSkillAttacker.removeFX("hurt", -1f);
        this.checkRoundFinished();
    }

    /// <summary>
    /// Returns the first aura in auraList whose area contains receiver, or null when none does.
    /// </summary>
    public Aura getAuraForAttack(Character attacker, Character receiver)
    {
        if (auraList.Count > 0)
        {
            for (int i = 0; i < auraList.Count; i++)
            {
                Aura tempA = (Aura)auraList[i];
                if (tempA.isCharacterInArea(receiver))
                {
                    return tempA;
                }
            }
            return null;
        }
        else
        {
            return null;
        }
    }

    //全部解锁
    public void stopTutorial()
    {
        this.resumeAllCharacters();
        this.isPlayingTutorial = false;
    }


    /// <summary>
    /// Pauses every character on both sides except c. Passing null pauses all of them, as
    /// makeHelperAppear and the menu handlers do.
    /// </summary>
    public void pauseAllCharactersExcept(Character c)
    {
        for (int i = 0; i < this.mes.Count; i++)
        {
            if (this.mes[i] == c)
            {
                continue;
            }
            this.mes[i].pause();
        }
        for (int i = 0; i < this.enemies.Count; i++)
        {
            if (this.enemies[i] == c)
            {
                continue;
            }
            this.enemies[i].pause();
        }
    }

    public void resumeAllCharacters()
    {
        for (int i = 0; i < this.mes.Count; i++)
        {
            this.mes[i].resume();
        }
        for (int i = 0; i < this.enemies.Count; i++)
        {
            this.enemies[i].resume();
        }
    }

    public void playDingSound()
    {
        if (SystemSetData.PlayerIsYinxiao)
        {
            dingSource.Play();
        }
    }

    /// <summary>
    /// Returns the card position of the hero that owns skill as its skills[1], or -1 when none
    /// does. With a player loaded, positions count formation slots not equal to -1, in the active
    /// formation. Example: slots [id1, -1, id2] put id2's skill at position 1. Without a player it
    /// is the mes index whose sid matches the skill's provider.
    /// </summary>
    public int canSkillCollapse(Skill skill)
    {
        if (SanguoPlayer.instance != null)
        {
            SanguoFormation sanguoFormation = (SanguoFormation)SanguoPlayer.instance.formatioList[battleInfo.activeFormationIndex];
            int pos = 0;
            for (int i = 0; i < sanguoFormation.memList.Count; i++)
            {
                long memId = sanguoFormation.memList[i];
                if (memId == -1)
                {
                    continue;
                }
                for (int j = 0; j < mes.Count; j++)
                {
                    if (mes[j].id == memId && skill == mes[j].skills[1])
                    {
                        return pos;
                    }
                }
                pos++;
            }
        }
        else
        {
            for (int i = 0; i < mes.Count; i++)
            {
                if (mes[i].sid == skill.provider.sid && mes[i].skills[1] == skill)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Counts living members of mes that are not monsters, so side-1 monsters and dead heroes are
    /// excluded.
    /// </summary>
    public int getCharacterControlableCount()
    {
        int number = 0;
        for (int i = 0; i < mes.Count; i++)
        {
            if (!mes[i].getIsMonster() && !mes[i].isDead)
            {
                number++;
            }
        }
        return number;
    }

    /// <summary>
    /// A living non-monster counts as controllable unless it is one of the NPCs that the cut scene
    /// manager added.
    /// </summary>
    public bool isCharacterControlable(Character c)
    {
        if (!c.getIsMonster() && !c.isDead)
        {
            List<GameObject> gos = CutSceneManager.getAddedNPCList();
            for (int i = 0; i < gos.Count; i++)
            {
                if (c.gameObject == gos[i])
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    public void showHPBars(bool b)
    {
        for (int i = 0; i < mes.Count; i++)
        {
            mes[i].showHPBar(b);
        }
        for (int i = 0; i < enemies.Count; i++)
        {
            enemies[i].showHPBar(b);
        }
    }

    /// <summary>
    /// Target Time.timeScale for normal play. It starts at 0.7, becomes 0.8 in battleStart, then
    /// 1.2 or 0.8 from updateAutoFight, and 1 during big skills and results. pause and resume
    /// multiply it by 0 and 1.
    /// </summary>
    private float baseTimeScale = 0.7f;
    public float getBaseTimeScale()
    {
        return baseTimeScale;
    }

    public void setBaseTimeScale(float s)
    {
        baseTimeScale = s;
    }

    /// <summary>
    /// Opens the pause menu unless a battle tutorial is running. It stops time counting and scaled
    /// time, then fills the panel with a localized name, wave and total for the battle type. BT_推图
    /// with pveStageType 1 or 2 shows the stage name and the one-based current wave, and the other
    /// listed types show wave 1 of 1. Unlisted types show an empty name with wave -1 of 0.
    /// </summary>
    public void pauseInMenuClicked()
    {
        if (BattleTutorial.instance.isInBattleTutorial())
        {
            return;
        }
        allowTimeAcc = false;
        pause();
        string name = string.Empty;
        int wave = -1;
        int total = 0;
        if (battleInfo.battleType == BattleInfo.BattleType.BT_推图)
        {
            if (battleInfo.pveStageType == 1 || battleInfo.pveStageType == 2)
            {
                StageTemplate st = (StageTemplate)StageTemplate.manager[battleInfo.stageSID];
                // The stage template's name field holds a localization key as text, so it must
                // parse as an int.
                int l = int.Parse(st.name);
                name = LocalizationLoader.manager[l];
                wave = enemyRoundIndex + 1;
                total = st.monstersInStage.Length;
            }
            else if (battleInfo.pveStageType == 3)
            {
                //Elite
                wave = 1;
                total = 1;
                name = LocalizationLoader.manager[1900];
            }
            else if (battleInfo.pveStageType == 4)
            {
                //event
                wave = 1;
                total = 1;
                name = LocalizationLoader.manager[1920];
            }
        }
        if (battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS)
        {
            //boss
            wave = 1;
            total = 1;
            name = LocalizationLoader.manager[50001];
        }
        if (battleInfo.battleType == BattleInfo.BattleType.BT_竞技场)
        {
            //arena
            wave = 1;
            total = 1;
            name = LocalizationLoader.manager[2099];
        }
        if (battleInfo.battleType == BattleInfo.BattleType.BT_夺宝)
        {
            //qiangduo
            wave = 1;
            total = 1;
            name = LocalizationLoader.manager[50002];
        }
        if (battleInfo.battleType == BattleInfo.BattleType.BT_公会战)
        {
            //union war
            wave = 1;
            total = 1;
            name = LocalizationLoader.manager[50003];
        }
        if (battleInfo.battleType == BattleInfo.BattleType.BT_大乱斗)
        {
            //daluandou
            wave = 1;
            total = 1;
            name = LocalizationLoader.manager[50004];
        }
        if (battleInfo.battleType == BattleInfo.BattleType.BT_试炼)
        {
            //shilian
            wave = 1;
            total = 1;
            name = LocalizationLoader.manager[50005];
        }
        if (battleInfo.battleType == BattleInfo.BattleType.BT_神秘入侵)
        {
            //shenmiruqin
            wave = 1;
            total = 1;
            name = LocalizationLoader.manager[50006];
        }
        pausePanel.show(name, wave, total, maxComboCount, (int)this.timeInSecond);
    }

    public void resumeInMenuClicked()
    {
        this.allowTimeAcc = true;
        this.resume();
        this.pausePanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Surrender from the menu. It hides the panel, resumes scaled time, freezes every character
    /// and reports a loss. winInMenuClicked follows the same steps but reports a win.
    /// </summary>
    public void loseInMenuClicked()
    {
        this.pausePanel.gameObject.SetActive(false);
        this.resume();
        this.pauseAllCharactersExcept(null);
        this.playLose();
    }

    public void winInMenuClicked()
    {
        this.pausePanel.gameObject.SetActive(false);
        this.resume();
        this.pauseAllCharactersExcept(null);

        playWin();

    }


    /// <summary>
    /// Affects only createBomb calls made after the toggle. Explosions already spawned keep their
    /// visuals.
    /// </summary>
    public void fxInMenuClicked()
    {
        displayFX = !displayFX;
    }
}

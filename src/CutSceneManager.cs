/*
 * Plays scripted cut scenes built from data templates. playCutScene saves the time scale and
 * enters the scene, and after a UI screen transition realPlayCutScene places each template
 * character (creating NPCs where needed), sets the camera and starts playNext at index 0. playNext
 * reads the template's semicolon-separated series and turns each entry into an animation object
 * through createActionFromTemplate; the animation's finish callback calls playNext again, so the
 * chain drives itself. Once the series is used up, prepareToEnterBattle restores the camera and
 * removes temporary NPCs, then sets a flag so that playNext calls finishCutScene. All state is
 * static and shared, and init resets it.
 */
using UnityEngine;
using System.Collections.Generic;


public class CutSceneManager : MonoBehaviour
{
    public const float characterFallSpeed = 45;             //坠落速度
    public const float characterAngularSpeed = 400;         //角色转向速度
    public const float cameraLinearSpeed = 20;              //镜头移动速度
    public const float cameraAngularSpeed = 170;            //镜头转向速度
    public const float timeBetween2Actions = 0;             //line之间固定时间
    public static int readSpeed = 8;//字/每秒
    public static float dialogMinTime = 0.8f;

    public static List<GameObject> cutSceneFXList = new List<GameObject>(); //剧情中生成的特效list
    /// <summary>
    /// Index of the next series entry to read. It is incremented before that entry plays, reset to
    /// 0 after the characters are placed, and pushed far past the end when preparing for battle.
    /// </summary>
    private static int playingIndex = 0;    //当前正在播放文件中的第几个Action
    private static int cutSceneSID = -1;    //剧情动画模版的SID

    /// <summary>
    /// Unlike cutSceneSID, this is not cleared on battle entry, so finishCutScene can still report
    /// which scene ended.
    /// </summary>
    private static int currentCutSceneSID = -1; //当前剧情是哪个剧情

    private static bool cutscenefinishInternal = false;  //带入战斗之前，通知播放器要强制退出剧情播放器

    public static GameObject cameraFollowTarget = null; //相机当前跟随目标

    /// <summary>
    /// landFinished and castSkillFinished search this list for the animation waiting on a given
    /// character; nothing in this class adds to it.
    /// </summary>
    public static List<CutSceneAnimation> currentAnimationList = new List<CutSceneAnimation>();       //当前j剧情动画播放列表

    /// <summary>
    /// createNPC fills this list, and prepareToEnterBattle removes these characters from the field
    /// before the battle starts.
    /// </summary>
    private static List<GameObject> addedNPCList = new List<GameObject>();      //剧情中新增加的副本临时NPC
    public static List<GameObject> getAddedNPCList() { return addedNPCList; }

    /// <summary>
    /// Set true only by playCutScene and set false by battle preparation or the victory scene;
    /// ffCutScene does nothing while it is false.
    /// </summary>
    private static bool cutSceneCanFF = false;
    /// <summary>
    /// Time.timeScale captured when the scene starts; playCutScene then forces the scale to 1 so
    /// that animations play at normal speed.
    /// </summary>
    private static float speedBefore = 1;
    /// <summary>
    /// Instance wrapper that lets a callback bound to this component advance the static chain.
    /// </summary>
    public void defaultCSACallback()
    {
        playNext();
    }

    /// <summary>
    /// Resets every static field to its idle value, except the pause, fast-forward and saved-speed
    /// fields, which playCutScene sets on each start.
    /// </summary>
    public static void init()
    {
        currentCutSceneSID = -1;
        cutSceneFXList.Clear();
        playingIndex = 0;
        cutSceneSID = -1;
        cameraFollowTarget = null;
        currentAnimationList.Clear();
        cutscenefinishInternal = false;
        addedNPCList.Clear();
    }

    /// <summary>
    /// Runs when the series is used up. It makes later playNext calls take the finish branch, puts
    /// the camera back without animation, removes NPCs added during the scene and reactivates all
    /// characters.
    /// </summary>
    private static void prepareToEnterBattle()
    {
        playingIndex = 9999999;
        cutSceneSID = -1;
        cutSceneCanFF = false;

        // Checked at the start of playNext, so the playNext call below ends the scene instead of
        // reading the series again.
        cutscenefinishInternal = true;

        Field.instance.mycamera.endCutScene();
        Field.instance.mycamera.makeCameraStandard(0); //镜头回顾（无动画）

        // The count is read once, and element 0 is removed on each pass, so every NPC is removed
        // from the field exactly once.
        for (int i = addedNPCList.Count, j = 0; j < i; j++)
        {
            Field.instance.removeCharacter(addedNPCList[0].GetComponent<Character>());
            addedNPCList.RemoveAt(0);
        }
        addedNPCList.Clear();

        Field.instance.activeAllCharacters();

        playNext();//通知这个播放器播放完毕
    }

    /// <summary>
    /// Advances the cut scene by one series entry. Example: series "3;5,6;7" gives three steps:
    /// action 3, then actions 5 and 6 together inside a CSASpawn, then action 7. Each step's finish
    /// callback calls back in here.
    /// </summary>
    public static void playNext()
    {
        // While paused, the call returns without advancing, so the chain stalls; only playCutScene
        // clears the flag.
        if(isPaused)
        {
            return;
        }
        CutSceneTemplate tmpl = CutSceneTemplate.getTemplate(cutSceneSID);
        if (cutscenefinishInternal)
        {
            finishCutScene();
            return;
        }

        string[] array = tmpl.series.Split(';');

        if (playingIndex >= array.Length)
        {
            //完成这一批动画的播放
            prepareToEnterBattle();
        }
        else
        {
            string one = array[playingIndex];
            playingIndex++;

            CutSceneAnimation anim = null;
            // A comma marks a group of action ids that start together as one parallel step.
            if (one.Contains(","))
            {
                anim = new CSASpawn();
                anim._finishCallback = new Callback(playNext);
                string[] smallArray = one.Split(',');
                for (int i = 0; i < smallArray.Length; i++)
                {
                    // Each id must parse as an integer and exist in the action manager; otherwise
                    // Parse or the lookup fails.
                    CutSceneActionTemplate oneTemplate = (CutSceneActionTemplate)CutSceneActionTemplate.manager[int.Parse(smallArray[i])];
                    CutSceneAnimation tmpAnim = createActionFromTemplate(oneTemplate);
                    ((CSASpawn)anim).addAnim(tmpAnim);
                }
            }
            else
            {
                CutSceneActionTemplate oneTemplate = (CutSceneActionTemplate)CutSceneActionTemplate.manager[int.Parse(one)];
                anim = createActionFromTemplate(oneTemplate);
                anim._finishCallback = new Callback(playNext);
            }
            // Playing can complete later and call playNext through _finishCallback, so this method
            // does not loop.
            anim.play();
        }
    }

    /// <summary>
    /// Spawns a temporary combatant. A monster goes into mes when its template side is 1 and into
    /// enemies otherwise; a hero always goes into mes. Every NPC is recorded in addedNPCList so
    /// that it is removed before battle, and its HP bar is hidden.
    /// </summary>
    public static GameObject createNPC(int sid, bool isMonster)
    {

        GameObject tmp = null;
        if (isMonster)
        {
            MonsterTemplate t = MonsterTemplate.getTemplate(sid);
            tmp = Field.instance.createEnemy(t, -1).gameObject;
            if (t.side == 1)
            {
                Field.instance.mes.Add(tmp.GetComponent<Character>());
            }
            else
            {
                Field.instance.enemies.Add(tmp.GetComponent<Character>());
            }
        }
        else
        {
            HeroTemplate t = HeroTemplate.getTemplate(sid);
            tmp = Field.instance.createFakeHero(t, -1).gameObject; //npc也是英雄
            Field.instance.mes.Add(tmp.GetComponent<Character>()); //英雄都算猛男一边
        }
        addedNPCList.Add(tmp);

        Character c = tmp.GetComponent<Character>();
        c.showHPBar(false);

        return tmp;
    }

    public static void mesVictoryFinished()
    {
        Field.instance.finishCutScene(-3000);
    }

    /// <summary>
    /// Plays the victory scene under the special id -3000. With fast set, living allies are set to
    /// idle and the scene finishes at once. Otherwise the scene finishes on a fixed 2-second timer
    /// that runs separately from the animations.
    /// </summary>
    public static void playMesVictory(bool fast)
    {
        cutSceneCanFF = false;
        //特殊： 播放猛男胜利的剧情动画 sid = -3000
        Field.instance.enterCutScene(-3000);


        //所有我方角色播放胜利动画
        if (fast)
        {
            for (int i = 0; i < Field.instance.mes.Count; i++)
            {
                Character mmm = Field.instance.mes[i];
                if (mmm.isDead) continue;
                mmm.stateMachine.changeStatusTo(BattleStateMachine.Status.状态_闲置);
            }
            mesVictoryFinished();
            return;
        }

        // The finish is tied to this timer and not to the animations, which is why the spawn below
        // has no finish callback.
        LeanTween.delayedCall(2, mesVictoryFinished);

        CSASpawn anim = new CSASpawn();
        for (int i = 0; i < Field.instance.mes.Count; i++)
        {
            Character mmm = Field.instance.mes[i];
            if (mmm.isDead) continue;

            CSAMakeCharacterToIdle ci = new CSAMakeCharacterToIdle();
            ci.target = mmm.gameObject;

            CSADelay delay1 = new CSADelay();
            if (fast)
            {
                delay1.delayTime = UnityEngine.Random.Range(0f, 0.3f);
            }
            else
            {
                // For example, a random value of 0.5 gives a 1.15-second wait, so victory poses
                // start between 1.0 and 1.3 seconds.
                delay1.delayTime = 1.0f + UnityEngine.Random.value * 0.3f;
            }


            CSACharacterAnimation vic = new CSACharacterAnimation();
            vic.target = mmm.gameObject;
            vic.finishImmediate = true;
            vic.animName = "victory";


            CSADelay delay2 = new CSADelay();
            if (fast)
            {
                delay2.delayTime = UnityEngine.Random.Range(0f, 0.3f);
            }
            else
            {
                // The hold in the victory pose lasts between 2.0 and 2.6 seconds before the
                // character returns to idle.
                delay2.delayTime = 2.0f + UnityEngine.Random.Range(0f, 0.6f);
            }

            CSACharacterAnimation idle = new CSACharacterAnimation();
            idle.target = mmm.gameObject;
            idle.animName = "idle01";
            idle.finishImmediate = true;

            // Per character: force idle, wait, play victory, wait, play idle. The spawn runs all
            // these sequences in parallel.
            CSASequence seq = new CSASequence();
            seq.addAnim(ci);
            seq.addAnim(delay1);
            seq.addAnim(vic);
            seq.addAnim(delay2);
            seq.addAnim(idle);

            anim.addAnim(seq);
        }
        anim._finishCallback = null;
        anim.play();
    }

    public static void moveAllCharactersToPositionInTemplateFinished()
    {
        playingIndex = 0;
        playNext();
    }

    /// <summary>
    /// Hides all allies, then places each template character. Element i of the comma-separated sids
    /// pairs with element i of the semicolon-separated positions, so sids "12,34" with positions
    /// "1,0,2;-1,0,2" puts character 12 at (1,0,2). Both lists must have matching lengths.
    /// </summary>
    private static void moveAllCharactersToPositionInTemplate()
    {
        Field.instance.backupStartIndex = 0; //对话中出现的特效，备份时使用序号0

        for (int i = 0; i < Field.instance.mes.Count; i++)
        {
            Field.instance.mes[i].gameObject.SetActive(false);
        }

        CutSceneTemplate tmpl = (CutSceneTemplate)CutSceneTemplate.manager[cutSceneSID];

        string[] sids = tmpl.sids.Split(',');
        string[] posArray = tmpl.positions.Split(';');
        for (int i = 0; i < sids.Length; i++)
        {
            string[] thisPos = posArray[i].Split(',');
            GameObject chara = Field.instance.getCSCharacterBySID(sids[i]);

            // The id is not yet on the field. A positive formation id makes it a hero NPC;
            // otherwise the template id itself is parsed as a monster id.
            if (chara == null)
            {
                //播妖生成npc
                int newSID = Field.instance.getSidInFormation(sids[i]); //英雄替身用的字符串id
                if (newSID > 0)
                {
                    chara = createNPC(newSID, false);
                    // The object takes the template's id string as its name, not the numeric hero
                    // id.
                    chara.gameObject.name = sids[i]; //名字改为新的id, 但保留文件中原来的id
                }
                else
                {
                    newSID = int.Parse(sids[i]);
                    chara = createNPC(newSID, true);
                }
            }
            else
            {
                chara.gameObject.SetActive(true);
            }
            chara.transform.position = new Vector3(float.Parse(thisPos[0]), float.Parse(thisPos[1]), float.Parse(thisPos[2]));
        }
        // Placement is synchronous, so playback of the series starts right away at index 0.
        moveAllCharactersToPositionInTemplateFinished();
    }

    /// <summary>
    /// Runs as the completion callback of the screen transition started in playCutScene.
    /// </summary>
    private static void realPlayCutScene()
    {
        //帮所有猛男对象放到对应的位置
        Field.instance.showHPBars(false);

        // Placing the characters already starts the first action, before the camera lines below
        // run.
        moveAllCharactersToPositionInTemplate();

        CutSceneTemplate tmpl = CutSceneTemplate.getTemplate(cutSceneSID);
        // The camera starts from the standard battle pose, shifted along x by the template's
        // camerapose.
        Field.instance.mycamera.transform.position = Field.instance.getCameraStandardPosition() + new Vector3(tmpl.camerapose,0,0);
        Field.instance.mycamera.transform.rotation = Field.instance.getCameraStandardRotation();
        
        //面对对方摄像机镜头视野大小设置为标准值
        Camera.main.fieldOfView = Field.baseFieldOfView;
    }

    /// <summary>
    /// Entry point for a scene. beforeFirstBattle picks the first-entry transition over the normal
    /// screen close; both call realPlayCutScene when done.
    /// </summary>
    public static void playCutScene(int sid, bool beforeFirstBattle)
    {
        // Clears any pause left by an earlier fast-forward in PVE, which would otherwise block
        // playNext.
        isPaused = false;

        speedBefore = Time.timeScale;
        Time.timeScale = 1;
        cutscenefinishInternal = false;
        cutSceneCanFF = true;
        currentCutSceneSID = sid;
        Field.instance.enterCutScene(sid);
        Field.instance.clearAllFlyObjs();
        Field.instance.clearAllFXOnCharacters();


        cutSceneSID = sid;
        if (beforeFirstBattle)
        {
            Field.instance.uiRoot.firstEnterBattle(true, null, realPlayCutScene);
        }
        else
        {
            Field.instance.uiRoot.closeScreen(true, null, realPlayCutScene);
        }
    }

    /// <summary>
    /// Restores the speed saved at start as the field's base scale, hides dialogs, shows HP bars
    /// again and reports the ended scene id to the field.
    /// </summary>
    public static void finishCutScene()
    {
        Field.instance.setBaseTimeScale(speedBefore);
        Time.timeScale = speedBefore;
        Field.instance.dialogPanel.hideAllDialogs();

        // The time scale ends at the base scale, which was just set to speedBefore.
        Time.timeScale = Field.instance.getBaseTimeScale();

        Field.instance.showHPBars(true); //剧情结束时，hpbar重新启用
        Field.instance.finishCutScene(currentCutSceneSID);
    }

    /// <summary>
    /// Skips the scene only while skipping is allowed. In PVE it pauses the chain and hides
    /// dialogs. In other battles it hides the skip button and speeds up time instead, with base
    /// scale 2 and current scale 5, and the scene keeps playing.
    /// </summary>
    public static void ffCutScene()
    {
        if (!cutSceneCanFF)
        {
            return;
        }

        if (Field.battleInfo.battleType == BattleTypeConstant.BATTLE_TYPE_PVE)
        {
            pause();
            
            Field.instance.dialogPanel.gameObject.SetActive(false);
            CreatePlayerNamePrefab.instance.initWidget();
        }
        else
        {
            Field.instance.uiRoot.ffButton.SetActive(false);
            Field.instance.setBaseTimeScale(2);
            Time.timeScale = 5;
        }

        return;
    }

    /// <summary>
    /// Maps one action template to an animation tree. The meaning of param1 to param5 depends on
    /// the type, and numeric fields are parsed with int.Parse or float.Parse, which fail on bad
    /// text. A type that matches no branch returns null.
    /// </summary>
    private static CutSceneAnimation createActionFromTemplate(CutSceneActionTemplate tmpl)
    {
        // The four talk types share one sequence: a camera move, then an optional turn to face,
        // then the dialog and/or a performed animation.
        if (tmpl.type == CutSceneActionType.CSAT_说话_人 || tmpl.type == CutSceneActionType.CSAT_说话_我方
           || tmpl.type == CutSceneActionType.CSAT_说话_特写 || tmpl.type == CutSceneActionType.CSAT_说话_敌方)
        {
            GameObject chara = Field.instance.getCSCharacterBySID(tmpl.param1);
            CSASequence seq = new CSASequence();
            seq._finishCallback = new Callback(playNext);

            if (tmpl.type == CutSceneActionType.CSAT_说话_我方)
            {
                CSACameraPoseToPosOnField anim = new CSACameraPoseToPosOnField();
                Character c = chara.GetComponent<Character>();
                anim.posOnField = new Vector3(float.Parse(tmpl.param5), 0, 0);
                // For the CSAT_说话_我方 type, a speaker on the 猛男 side puts the camera on the right
                // (leftside false); the CSAT_说话_敌方 branch below does the opposite.
                if (c.side == BattleSide.SIDE_猛男)
                {
                    anim.leftside = false;
                }
                else
                {
                    anim.leftside = true;
                }
                seq.addAnim(anim);
            }
            else if (tmpl.type == CutSceneActionType.CSAT_说话_敌方)
            {
                CSACameraPoseToPosOnField anim = new CSACameraPoseToPosOnField();
                anim.posOnField = new Vector3(float.Parse(tmpl.param5), 0, 0);
                Character c = chara.GetComponent<Character>();
                if (c.side == BattleSide.SIDE_猛男)
                {
                    anim.leftside = true;
                }
                else
                {
                    anim.leftside = false;
                }
                seq.addAnim(anim);
            }
            else if (tmpl.type == CutSceneActionType.CSAT_说话_特写)
            {
                CSACameraPoseToCharacterFeature anim = new CSACameraPoseToCharacterFeature();
                anim.character = chara;
                seq.addAnim(anim);
            }
            else
            {
                CSACameraPoseToCharacter anim = new CSACameraPoseToCharacter();
                anim.character = chara;
                seq.addAnim(anim);
            }

            // An empty param2, or "-1", means the speaker does not turn; otherwise param2 is the
            // id of the character to face.
            if (tmpl.param2 != null && tmpl.param2 != string.Empty && tmpl.param2 != "-1")
            {
                GameObject target = Field.instance.getCSCharacterBySID(tmpl.param2);
                CSAFaceToObject anim = new CSAFaceToObject();
                anim.target = chara.gameObject;
                anim.faceTo = target.gameObject;
                seq.addAnim(anim);
            }

            CSADialog diag = null;

            //气泡对话
            if (tmpl.param3 != null && tmpl.param3 != string.Empty && tmpl.param3 != "-1")
            {
                diag = new CSADialog();
                diag.target = chara.gameObject;
                diag.content = tmpl.param3;
            }

            //表演动作
            if (tmpl.param4 != string.Empty)
            {
                CSACharacterAnimation anim = new CSACharacterAnimation();
                anim.target = chara.gameObject;
                anim.animName = tmpl.param4;
                CSASpawn spawn = new CSASpawn();

                spawn.addAnim(anim);
                if (diag != null) spawn.addAnim(diag);
                seq.addAnim(spawn);
            }
            else if (diag != null)
            {
                seq.addAnim(diag);
            }
            return seq;
        }
        else if (tmpl.type == CutSceneActionType.CSAT_说话_环境)
        {
            //环境对话
            CSADialog diag = new CSADialog();
            // Environment dialog has no speaker: param1 is an "x,y" screen position and param2 is
            // the text.
            diag.content = tmpl.param2;

            string[] tmpArray = tmpl.param1.Split(',');
            diag.position2D = new Vector2(float.Parse(tmpArray[0]), float.Parse(tmpArray[1]));
            return diag;
        }
        else if (tmpl.type == CutSceneActionType.CSAT_摄像机_跟随)
        {
            // The follower is set while the action is built, but following only begins after the
            // camera has posed on the character.
            GameObject chara = Field.instance.getCSCharacterBySID(tmpl.param1);
            Field.instance.mycamera.setFollower(chara.GetComponent<Character>());


            CSACameraPoseToCharacter cameraPose = new CSACameraPoseToCharacter();
            cameraPose.character = chara;

            CSACallback cb = new CSACallback();
            cb.callback = new Callback(Field.instance.mycamera.beginFollow);

            CSASequence seq = new CSASequence();
            seq._finishCallback = new Callback(playNext);
            seq.addAnim(cameraPose);
            seq.addAnim(cb);
            return seq;
        }
        else if (tmpl.type == CutSceneActionType.CSAT_摄像机_取消跟随)
        {
            CSACameraUnfollow anim = new CSACameraUnfollow();
            anim._finishCallback = new Callback(playNext);
            return anim;
        }
        else if (tmpl.type == CutSceneActionType.CSAT_特效动作)
        {
            // param1 is the target, param2 the effect name, param3 a position index, param4 a
            // duration and param5 an animation name. An empty name becomes null, and an empty
            // index or duration leaves the default.
            GameObject chara = Field.instance.getCSCharacterBySID(tmpl.param1);
            CSAFX anim = new CSAFX();
            anim.target = chara.gameObject;
            anim._finishCallback = new Callback(playNext);

            if (tmpl.param2 != null && tmpl.param2 != string.Empty)
            {
                anim.fxName = tmpl.param2;
            }
            else
            {
                anim.fxName = null;
            }

            if (tmpl.param3 != null && tmpl.param3 != string.Empty)
            {
                anim.posIndex = int.Parse(tmpl.param3);
            }

            if (tmpl.param4 != null && tmpl.param4 != string.Empty)
            {
                anim.duration = float.Parse(tmpl.param4);
            }

            if (tmpl.param5 != null && tmpl.param5 != string.Empty)
            {
                anim.animName = tmpl.param5;
            }
            else
            {
                anim.animName = null;
            }

            return anim;
        }
        else if (tmpl.type == CutSceneActionType.CSAT_生成特效)
        {
            CSACreateFX anim = new CSACreateFX();
            anim._finishCallback = new Callback(playNext);
            anim.fxName = tmpl.param1;
            // param3 suffixed to "cut_scene_" forms the effect's id.
            anim.id = "cut_scene_" + tmpl.param3;
            string[] tmpArray = tmpl.param2.Split(',');
            // param2 is either an "x,y,z" position or "characterId,index"; for example, "5,2" puts
            // the effect at character 5's position.
            if (tmpArray != null && tmpArray.Length == 3)
            {
                anim.pos = new Vector3(float.Parse(tmpArray[0]), float.Parse(tmpArray[1]), float.Parse(tmpArray[2]));
            }
            else
            {
                GameObject chara = Field.instance.getCSCharacterBySID(tmpArray[0]);
                int posIndex = int.Parse(tmpArray[1]);
                anim.pos = chara.transform.position;
            }


            return anim;
        }
        else if (tmpl.type == CutSceneActionType.CSAT_销毁特效)
        {
            CSADestroyFX anim = new CSADestroyFX();
            anim.id = tmpl.param1;
            return anim;
        }
        else if (tmpl.type == CutSceneActionType.CSAT_移动)
        {
            // Turns the character toward param2's "x,y,z" first, then moves while playing run,
            // then returns to idle. An empty param3, or "-1", uses the character's baseRunSpeed.
            GameObject chara = Field.instance.getCSCharacterBySID(tmpl.param1);
            CSAMoveTo anim = new CSAMoveTo();
            anim.target = chara.gameObject;

            string[] tmpArray = tmpl.param2.Split(',');
            anim.to = new Vector3(float.Parse(tmpArray[0]), float.Parse(tmpArray[1]), float.Parse(tmpArray[2]));

            if (tmpl.param3 != null && tmpl.param3 != string.Empty && tmpl.param3 != "-1")
            {
                anim.speed = float.Parse(tmpl.param3);
            }
            else
            {
                anim.speed = chara.GetComponent<Character>().baseRunSpeed;
            }

            CSACharacterAnimation run = new CSACharacterAnimation();
            run.target = chara.gameObject;
            run.animName = "run";

            CSACharacterAnimation idle = new CSACharacterAnimation();
            idle.target = chara.gameObject;
            idle.animName = "idle01";
            idle.finishImmediate = true; //状态会因为循环节目不断更新

            CSASpawn spawn = new CSASpawn();
            spawn.addAnim(anim);
            spawn.addAnim(run);

            CSATargetMoveToRotate rotate = new CSATargetMoveToRotate();
            rotate.target = chara.gameObject;
            rotate.posOnField = anim.to;

            CSASequence seq = new CSASequence();
            seq.addAnim(rotate);
            seq.addAnim(spawn);
            seq.addAnim(idle);
            seq._finishCallback = new Callback(playNext);
            return seq;
        }
        else if (tmpl.type == CutSceneActionType.CSAT_移动_空中落下)
        {
            GameObject chara = Field.instance.getCSCharacterBySID(tmpl.param1);
            CSAFallFromAir anim = new CSAFallFromAir();
            anim.target = chara.gameObject;
            anim._finishCallback = new Callback(playNext);

            string[] tmpArray = tmpl.param2.Split(',');
            anim.to = new Vector3(float.Parse(tmpArray[0]), float.Parse(tmpArray[1]), float.Parse(tmpArray[2]));

            // Without a param3 speed, the fall keeps the CSAFallFromAir default.
            if (tmpl.param3 != null && tmpl.param3 != string.Empty && tmpl.param3 != "-1")
            {
                anim.speed = float.Parse(tmpl.param3);
            }
            return anim;
        }
        else if (tmpl.type == CutSceneActionType.CSAT_移动_镜头跟随)
        {
            // Chains three steps: follow the character with the camera, move it as in the plain
            // move action, then stop following.
            CSASequence sequence = new CSASequence();
            sequence._finishCallback = new Callback(playNext);

            GameObject chara = Field.instance.getCSCharacterBySID(tmpl.param1);
            Field.instance.mycamera.setFollower(chara.GetComponent<Character>());

            CSACameraPoseToCharacter cameraPose = new CSACameraPoseToCharacter();
            cameraPose.character = chara;

            CSACallback cb = new CSACallback();
            cb.callback = new Callback(Field.instance.mycamera.beginFollow);

            CSASequence seq = new CSASequence();
            seq._finishCallback = new Callback(playNext);
            seq.addAnim(cameraPose);
            seq.addAnim(cb);
            sequence.addAnim(seq);

            //====================================================================

            GameObject chara2 = Field.instance.getCSCharacterBySID(tmpl.param1);
            CSAMoveTo anim = new CSAMoveTo();
            anim.target = chara2.gameObject;

            string[] tmpArray = tmpl.param2.Split(',');
            anim.to = new Vector3(float.Parse(tmpArray[0]), float.Parse(tmpArray[1]), float.Parse(tmpArray[2]));

            if (tmpl.param3 != null && tmpl.param3 != string.Empty && tmpl.param3 != "-1")
            {
                anim.speed = float.Parse(tmpl.param3);
            }
            else
            {
                anim.speed = chara2.GetComponent<Character>().baseRunSpeed;
            }

            CSACharacterAnimation run = new CSACharacterAnimation();
            run.target = chara2.gameObject;
            run.animName = "run";

            CSACharacterAnimation idle = new CSACharacterAnimation();
            idle.target = chara2.gameObject;
            idle.animName = "idle01";
            idle.finishImmediate = true; //状态会因为循环节目不断更新

            CSASpawn spawn = new CSASpawn();
            spawn.addAnim(anim);
            spawn.addAnim(run);

            CSATargetMoveToRotate rotate = new CSATargetMoveToRotate();
            rotate.target = chara2.gameObject;
            rotate.posOnField = anim.to;

            CSASequence seq2 = new CSASequence();
            seq2.addAnim(rotate);
            seq2.addAnim(spawn);
            seq2.addAnim(idle);
            seq2._finishCallback = new Callback(playNext);

            sequence.addAnim(seq2);
            //====================================================================

            CSACameraUnfollow cameraUnfollow = new CSACameraUnfollow();
            cameraUnfollow._finishCallback = new Callback(playNext);
            sequence.addAnim(cameraUnfollow);
            return sequence;
        }
        else if (tmpl.type == CutSceneActionType.CSAT_释放技能)
        {
            GameObject chara = Field.instance.getCSCharacterBySID(tmpl.param1);
            CSACastSkill anim = new CSACastSkill();
            anim.target = chara;
            // param2 is the skill index; castSkillFinished is the matching completion hook.
            anim.skillIndex = int.Parse(tmpl.param2);
            return anim;
        }
        else if (tmpl.type == CutSceneActionType.CSAT_生成NPC)
        {
            // The NPC is created and positioned as soon as this entry is built in playNext, not
            // when the returned animation plays; spawned NPCs are always monsters.
            GameObject chara = createNPC(int.Parse(tmpl.param1),true);
            string[] tmpArray = tmpl.param2.Split(',');
            chara.transform.position = new Vector3(float.Parse(tmpArray[0]), float.Parse(tmpArray[1]), float.Parse(tmpArray[2]));
            CSACreateNPC anim = new CSACreateNPC();
            return anim;
        }
        else if (tmpl.type == CutSceneActionType.CSAT_销毁NPC)
        {
            GameObject chara = Field.instance.getCSCharacterBySID(tmpl.param1);
            CSADestroyNPC anim = new CSADestroyNPC();
            anim.target = chara;
            return anim;
        }
        return null;
    }

    /// <summary>
    /// Set by pause and cleared only by playCutScene.
    /// </summary>
    private static bool isPaused = false;
    public static void pause()
    {
        isPaused = true;
    }

    /// <summary>
    /// Completes the first listed CSAMakeCharacterToIdle that targets obj; other animation types
    /// are ignored.
    /// </summary>
    public static void landFinished(GameObject obj)
    {
        for (int i = 0; i < currentAnimationList.Count; i++)
        {
            CSAMakeCharacterToIdle anim = currentAnimationList[i] as CSAMakeCharacterToIdle;
            if (anim != null && anim.target == obj)
            {
                anim.finishCallback();
                break;
            }
        }
    }

    /// <summary>
    /// Each entry is checked as a CSACastSkill and then as a CSAMakeCharacterToIdle, and the search
    /// stops at the first one that targets obj.
    /// </summary>
    public static void castSkillFinished(GameObject obj)
    {
        for (int i = 0; i < currentAnimationList.Count; i++)
        {
            CSACastSkill anim = currentAnimationList[i] as CSACastSkill;
            if (anim != null && anim.target == obj)
            {
                anim.finishCallback();
                break;
            }

            CSAMakeCharacterToIdle anim2 = currentAnimationList[i] as CSAMakeCharacterToIdle;
            if (anim2 != null && anim2.target == obj)
            {
                anim2.finishCallback();
                break;
            }
        }
    }
}

/*
 * Runs one battle combatant: it builds the model, AI, data model and skill list, casts skills,
 * reacts to hits, and spawns and tracks effect prefabs. Either init overload loads and clones the
 * model, adds the AI and skills, then finishes in commonInit, which finds bones, timers and audio
 * sources. castSkill checks the skill's priority against the current BattleStateMachine status,
 * then either starts a timed windup or plays the cast animation at once. Public hooks such as
 * skillRelease, skillFinish, hurtFinished and landAfterFalldown move that flow on when called.
 * beattacked turns a SkillEffectTemplate hit into damage, interruption, float, knockback or
 * attachment, and the hurt animation. State is shared with the BattleStateMachine (status,
 * moveFollower, attaches, cast move speeds) and with Field.instance (labels, camera, aura, FX
 * prefab cache).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Character : MonoBehaviour
{
    /// <summary>
    /// Facing used by runTurn: D_RIGHT pairs with a 0 degree Y rotation of this root transform,
    /// D_LEFT with 180 degrees.
    /// </summary>
    public enum Direction
    {
        D_LEFT,
        D_RIGHT
    };

    /// <summary>
    /// Team of the combatant. setSide mirrors the model on X for SIDE_RIGHT. Only SIDE_RIGHT hits
    /// are added to the field's enemy damage and hurtCharacter reports. Camera focus on ranged
    /// casts and skill bubbles are only used for SIDE_LEFT.
    /// </summary>
    public enum Side
    {
        SIDE_LEFT,
        SIDE_RIGHT
    };

    [HideInInspector]
    public Direction direction;

    [HideInInspector]
    public GameObject launchObj;

    /// <summary>
    /// Set once by die and never cleared here. skillRelease, skillFinish's signalling,
    /// landAfterFalldown and dettachFrom check it.
    /// </summary>
    public bool isDead;
    [HideInInspector]
    public float fallVelocity;

    [HideInInspector]
    public Side side;

    [HideInInspector]
    public Skill currentSkill;

    [HideInInspector]
    public SkillEffectTemplate currentSkillEffectTemplate;

    [HideInInspector]
    public bool isFloatPaused;

    /// <summary>
    /// CharacterDataModel from the same GameObject, fetched in init. Most getters, and OnDestroy,
    /// use it, so init must have run first.
    /// </summary>
    CharacterDataModel dataModel;

    [HideInInspector]
    public GameObject rootBone;

    [HideInInspector]
    public GameObject hurtBone;

    [HideInInspector]
    public GameObject weaponBone;

    [HideInInspector]
    public GameObject headBone;

    [HideInInspector]
    public float runSpeed;

    [HideInInspector]
    public GameObject indicatorPivot;

    [HideInInspector]
    public BattleEmoiconBubble emotion;

    [HideInInspector]
    public AI ai;

    GameObject shadowObj;

    /// <summary>
    /// Component added to the cloned model. It plays clips, sets clip speeds and holds the
    /// transform whose X scale setSide mirrors.
    /// </summary>
    public AnimationCallbackOnCharacter animationCallback;

    [HideInInspector]
    public BattleStateMachine stateMachine;

    /// <summary>
    /// Template sid from the MonsterTemplate or the hero, used for HeroTemplate lookup and error
    /// logs.
    /// </summary>
    public int sid;

    /// <summary>
    /// Reset to 1 at the start of every template hit. changeAnimTimeScale sets it. continueByHurt
    /// and continueBySkillWait apply it to the hurt and cast clips.
    /// </summary>
    public float animTimeScale = 1.0f;

    /// <summary>
    /// Starts as -9999 and commonInit sets it back to -9999.
    /// </summary>
    public int rowIndex = -9999;

    /// <summary>
    /// Size multiplier from the monster template scale (default 1). It drives model scale
    /// (volumeFactor times 200), width, scaled attack range, FX scale and label height. For
    /// example, 1.5 gives a model scale of 300 and labels 3.45 above the feet.
    /// </summary>
    public float volumeFactor = 1.0f;
    /// <summary>
    /// Shared by every character. Width and attack ranges are multiplied by it.
    /// </summary>
    public static float baseVolume = 1.0f;

    /// <summary>
    /// Only the hero init sets this; monsters keep -1.
    /// </summary>
    public long id = -1;

    /// <summary>
    /// Clip names shared by every character. Changing one affects all instances.
    /// </summary>
    public static string moveAnimationName = "run";
    public static string idleAnimationName = "idle01";
    public static string dieAnimationName = "die01";
    public static string runAnimationName = "run";
    public static string hurtAnimationName = "hit";

    /// <summary>
    /// Optional UI sprites, each null-checked before use. updateHPSprite writes the HP fill and
    /// updateBigSkillSprite writes the nuqi fill.
    /// </summary>
    public UISprite hpSprite;
    public UISprite smallSkillSprite1;
    public UISprite smallSkillSprite2;
    public UISprite bigSkillSprite;

    public UISprite deadIndicator;

    /// <summary>
    /// World-space HP bar handed in by setHPBar. It is destroyed with the character in OnDestroy.
    /// </summary>
    private BattleHPBarOnCharacter hpBarOnCharacter;

    public static string floatAnimationName1 = "floating01";
    public static string floatAnimationName2 = "floating02";
    public static string fallAnimationName = "falldown";
    public static string getupAnimationName = "getup";
    public static string vertigoAnimationName = "vertigo";

    /// <summary>
    /// First AudioSource on the GameObject, assigned in commonInit.
    /// </summary>
    AudioSource voiceSource;

    /// <summary>
    /// Second AudioSource. Cast voices go here, and castSkill stops it when a normal attack is cut
    /// short by another skill.
    /// </summary>
    public AudioSource soundSkillSource;

    /// <summary>
    /// Third AudioSource. It plays both hit voices and run steps, so a step replaces a hit sound
    /// that is still playing.
    /// </summary>
    public AudioSource soundHurtSource;

    /// <summary>
    /// Voice clips are copies made with Instantiate from the Resources assets in commonInit; the
    /// lines after this one check for null before instantiating.
    /// </summary>
    AudioClip voiceNormalAttackClip;

    AudioClip voiceSmallSkillClip;

    AudioClip voiceBigSkillClip;

    AudioClip voiceDieClip;

    AudioClip runStepClip;

    /// <summary>
    /// HurtTimer on the child "hurtTimer". castSkill cancels it whenever a cast starts.
    /// </summary>
    HurtTimer hurtTimer;

    public HurtTimer floatPauseTimer;

    /// <summary>
    /// HurtTimer on the child "skillPrepareTimer". castSkill starts it for the windup length, pause
    /// and resume hold it, and forceCancelPreparingSkill cancels it.
    /// </summary>
    public HurtTimer skillPrepareTimer;

    bool isTrailOn;

    /// <summary>
    /// Knockback state set by hurtBack. The speed is negative for SIDE_LEFT and positive for
    /// SIDE_RIGHT, scaled by float resist.
    /// </summary>
    public bool isMovingHorizontally;

    public float horizontallyMoveSpeed;

    /// <summary>
    /// Colour flash helper. Hits flash it and windups call warn on it for the prepare time.
    /// </summary>
    PureColorController pureColorController;

    public Vector3 moveTarget;

    /// <summary>
    /// Shrinking warning FX shown during a timed windup. It is also in playingSkillFXList, is
    /// destroyed in skillPrepareFinished, and its tween is paused and resumed with the character.
    /// </summary>
    public GameObject warningObj;

    /// <summary>
    /// Number of skillRelease calls since the current cast or follow-up began, passed to every
    /// execute call so multi-hit effects can tell hits apart.
    /// </summary>
    public int skillReleaseCount;

    int hurtIndex;

    /// <summary>
    /// Set on the attacker by beattacked when a priority 50 first float hit lifts this target and
    /// the effect has a next effect. moveCharacterAfterFirstHitOfSmallSkill dashes to it and clears
    /// it.
    /// </summary>
    public Character targetOfFirstHitOfSmallSkill;

    /// <summary>
    /// Where the caster stood before dashing to a follow-up target.
    /// backToPosAfterSecondHitOfSmallSkill returns there at ground height.
    /// </summary>
    Vector3 posBeforeMoveAfterFirstHitOfSmallSkill;

    /// <summary>
    /// Prepare and cast FX, the timed warning and createFXForCike clones. removeFX with "prepare",
    /// "cast" or null destroys them all.
    /// </summary>
    ArrayList playingSkillFXList = new ArrayList();

    ArrayList playingBuffFXList = new ArrayList();

    /// <summary>
    /// Hurt FX keyed by prefab name, so repeated hits restart one instance instead of stacking new
    /// ones. removeFX("hurt") empties it.
    /// </summary>
    Dictionary<string, GameObject> playingHurtFXDict = new Dictionary<string, GameObject>();

    /// <summary>
    /// Nothing in this class adds to it. removeFX("bomb"), which skillFinish calls with a 1.5
    /// second delay, destroys its contents.
    /// </summary>
    public ArrayList playingBombFXList = new ArrayList();

    /// <summary>
    /// Order matters: index 0 is treated as the normal attack (castSkill,
    /// getNormalAttackRangeInMeter) and index 2 as the big skill (playCastAnimAndFXForBigSkill,
    /// skillRelease). Priority 3 skills become buffs and are never added, which shifts later
    /// entries down.
    /// </summary>
    public List<Skill> skills = new List<Skill>();

    public static float smallSkillRunFactor = 4f;

    /// <summary>
    /// Extra clips loaded per model by name in both init overloads. A name with no clip is skipped.
    /// </summary>
    private static string[] battleAnimNames = { "battleattack01", "battleattack02", "battleattack03", "battleattack04", "battlecriticalattack01" };

    public void setHPBar(BattleHPBarOnCharacter bar)
    {
        hpBarOnCharacter = bar;
    }

    /// <summary>
    /// Toggles the bar's GameObject; does nothing when no bar was set.
    /// </summary>
    public void showHPBar(bool b)
    {
        if (hpBarOnCharacter != null)
        {
            hpBarOnCharacter.gameObject.SetActive(b);
        }
    }

    public void destroyHPBar()
    {
        if (hpBarOnCharacter != null)
        {
            Destroy(hpBarOnCharacter.gameObject);
        }
    }

    public void updateSmallSkillSprite()
    {

    }

    /// <summary>
    /// Fill is nuqi divided by 150: for example, nuqi 75 gives 0.5 and nuqi 150 a full bar.
    /// </summary>
    public void updateBigSkillSprite()
    {
        if (bigSkillSprite != null)
        {
            float f1 = dataModel.getValue(CharacterDataModel.PropertyType.PT_nuqi) / 150.0f;
            bigSkillSprite.fillAmount = f1;
        }

    }

    /// <summary>
    /// Both HP displays get the same ratio from the data model. Bosses also pass the absolute
    /// current HP to the boss panel.
    /// </summary>
    public void updateHPSprite()
    {
        if (hpSprite != null)
        {
            hpSprite.fillAmount = dataModel.getHPRatio();
        }

        if (hpBarOnCharacter != null)
        {
            hpBarOnCharacter.hp.fillAmount = dataModel.getHPRatio();
        }

        if (isBoss)
        {
            Field.instance.uiRoot.bossHPPanel.applyDamage(getProperty(CharacterDataModel.PropertyType.PT_curhp));
        }
    }

    public float getHPRatio()
    {
        return dataModel.getHPRatio();
    }

    public float getEXPRatio()
    {
        return dataModel.getHPRatio();
    }

    /// <summary>
    /// Buffs are removed and the HP bar destroyed together with the character.
    /// </summary>
    void OnDestroy()
    {
        dataModel.removeAllBuffs();
        destroyHPBar();
    }

    /// <summary>
    /// Invoked by name from the two AnimationEvents that initAnimations adds to the run clip. It
    /// plays nothing when the sound setting is off or no step clip loaded.
    /// </summary>
    public void playRunStepSound()
    {
        if (SystemSetData.PlayerIsYinxiao)
        {
            if (runStepClip == null)
            {
                return;
            }
            soundHurtSource.clip = runStepClip;
            soundHurtSource.Play();
        }
    }

    /// <summary>
    /// Sets run clip speed to runFactor, adds step-sound events 0.17 and 0.5 seconds into the run
    /// clip when that clip exists, and sets the hurt clip to normal speed. Needs animationCallback
    /// to be set already, so init assigns it before commonInit.
    /// </summary>
    void initAnimations()
    {
        animationCallback.setAnimSpeed(runAnimationName, runFactor);
        AnimationEvent stepEvent1 = new AnimationEvent();
        stepEvent1.functionName = "playRunStepSound";
        stepEvent1.time = (float)17 / 100;
        AnimationEvent stepEvent2 = new AnimationEvent();
        stepEvent2.functionName = "playRunStepSound";
        stepEvent2.time = (float)50 / 100;
        if (animationCallback.animation[runAnimationName] != null)
        {
            animationCallback.animation[runAnimationName].clip.AddEvent(stepEvent1);
            animationCallback.animation[runAnimationName].clip.AddEvent(stepEvent2);
        }

        animationCallback.setAnimSpeed(hurtAnimationName, 1.0f);

        // Uses whatever baseRunSpeed holds at this point. The monster init recomputes runSpeed
        // after setting baseRunSpeed from the template.
        runSpeed = baseRunSpeed * runFactor;
    }

    /// <summary>
    /// A change of side first calls runTurn, so facing flips with the team; then the model's X
    /// scale is forced positive for SIDE_LEFT and negative for SIDE_RIGHT. For example, a model X
    /// scale of 300 becomes -300 on the right. Using the absolute value makes repeated calls give
    /// the same result.
    /// </summary>
    public void setSide(Side newSide)
    {
        if (newSide != side)
        {
            runTurn();
        }
        side = newSide;
        if (side == Side.SIDE_LEFT)
        {
            animationCallback.transform.localScale = new Vector3(Mathf.Abs(animationCallback.transform.localScale.x), animationCallback.transform.localScale.y, animationCallback.transform.localScale.z);
        }
        else
        {
            animationCallback.transform.localScale = new Vector3(-Mathf.Abs(animationCallback.transform.localScale.x), animationCallback.transform.localScale.y, animationCallback.transform.localScale.z);
        }
    }

    /// <summary>
    /// Loads a shadow prefab, parents it at the model's origin and gives its ShadowContainer this
    /// root transform. The reference is kept so removeShadow can destroy it.
    /// </summary>
    public void addShadow()
    {
        UnityEngine.Object original = Resources.Load("3D/Objs/shadowprefab");
        GameObject clone = Instantiate(original) as GameObject;
        clone.transform.parent = animationCallback.transform;
        clone.transform.localPosition = new Vector3(0, 0, 0);
        clone.GetComponent<ShadowContainer>().root = transform;
        shadowObj = clone;
    }

    public void removeShadow()
    {
        Destroy(shadowObj);
    }

    /// <summary>
    /// Shared tail of both init overloads. It needs animationCallback, the child objects
    /// "hurtTimer", "floatPauseTimer", "skillPrepareTimer", "pivot" and "bubble", and at least
    /// three AudioSources on this GameObject. Each bone lookup falls back to the model root when
    /// the rig lacks that bone.
    /// </summary>
    void commonInit(string heroname)
    {
        currentSkillEffectTemplate = null;
        stateMachine = GetComponent<BattleStateMachine>();
        stateMachine.character = this;
        initAnimations();
        // The status is set to idle before any cast or hit can run, so the status checks in
        // castSkill and beattacked start from a known state.
        stateMachine.changeStatusTo(BattleStateMachine.Status.状态_闲置);

        if (Extensions.Search(animationCallback.gameObject.transform, "Bip001") != null)
        {
            rootBone = Extensions.Search(animationCallback.gameObject.transform, "Bip001").gameObject;
        }
        else
        {
            rootBone = animationCallback.gameObject;
        }
        if (Extensions.Search(animationCallback.gameObject.transform, "Bip001 R Hand") != null)
        {
            launchObj = Extensions.Search(animationCallback.gameObject.transform, "Bip001 R Hand").gameObject;
        }
        else
        {
            launchObj = animationCallback.gameObject;
        }

        // For this model name the launch point, and so weaponBone, becomes the head bone instead
        // of the hand.
        if (heroname == "long")
        {
            launchObj = Extensions.Search(animationCallback.gameObject.transform, "Bip001 Head").gameObject;
        }

        if (Extensions.Search(animationCallback.gameObject.transform, "Bip001 Spine") != null)
        {
            hurtBone = Extensions.Search(animationCallback.gameObject.transform, "Bip001 Spine").gameObject;
        }
        else
        {
            hurtBone = animationCallback.gameObject;
        }

        if (Extensions.Search(animationCallback.gameObject.transform, "Bip001 Head") != null)
        {
            headBone = Extensions.Search(animationCallback.gameObject.transform, "Bip001 Head").gameObject;
        }
        else
        {
            headBone = animationCallback.gameObject;
        }


        weaponBone = launchObj;

        // Replaces the 150 scale that init gives the clone. For example, volumeFactor 1.2 gives
        // 240. setSide's mirror is applied afterwards and keeps this magnitude.
        animationCallback.gameObject.transform.localScale = new Vector3(volumeFactor, volumeFactor, volumeFactor) * 200;

        hurtTimer = gameObject.transform.Find("hurtTimer").gameObject.GetComponent<HurtTimer>();
        floatPauseTimer = gameObject.transform.Find("floatPauseTimer").gameObject.GetComponent<HurtTimer>();
        skillPrepareTimer = gameObject.transform.Find("skillPrepareTimer").gameObject.GetComponent<HurtTimer>();

        indicatorPivot = gameObject.transform.Find("pivot").gameObject;
        emotion = gameObject.transform.Find("bubble").gameObject.GetComponent<BattleEmoiconBubble>();

        constructMaterial(heroname);

        addShadow();

        // Sources are taken by position: index 0 voice, 1 skill sounds, 2 hurt and step sounds.
        // The order of the AudioSources on the GameObject therefore matters.
        AudioSource[] sources = GetComponents<AudioSource>();
        voiceSource = sources[0];
        soundSkillSource = sources[1];
        soundHurtSource = sources[2];

        AudioClip clip1 = Resources.Load("Sound/SoundEffect/attackman1") as AudioClip;
        voiceNormalAttackClip = Instantiate(clip1) as AudioClip;

        AudioClip clip3 = Resources.Load("Sound/SoundEffect/attackman3") as AudioClip;
        if (clip3 != null)
        {
            voiceBigSkillClip = Instantiate(clip3) as AudioClip;
        }

        AudioClip clip4 = Resources.Load("Sound/SoundEffect/dieman1") as AudioClip;
        if (clip4 != null)
        {
            voiceDieClip = Instantiate(clip4) as AudioClip;
        }

        AudioClip clip5 = Resources.Load("Sound/SoundEffect/step1") as AudioClip;
        if (clip5 != null)
        {
            runStepClip = Instantiate(clip5) as AudioClip;
        }

        rowIndex = -9999;
    }

    public bool getIsMonster()
    {
        return dataModel.getIsMonster();
    }

    public bool getIsHelper()
    {
        return dataModel.getIsHelper();
    }

    /// <summary>
    /// True only for monsters whose template monstertype is 300; the hero init leaves it false.
    /// updateHPSprite forwards HP to the boss panel when it is set.
    /// </summary>
    public bool isBoss;

    /// <summary>
    /// Builds a monster or NPC from its template. With withAI the AI is AIWorldBoss in world-boss
    /// battles and AIMelee otherwise, both running automatically; without it the character gets
    /// AIStill. Then follow the data model, an HP override, the model clone, battle clips, an
    /// optional hat, skills and commonInit, and last the side and run speed from the template.
    /// </summary>
    public void init(MonsterTemplate mt, int hpPercent, bool withAI)
    {
        if (withAI)
        {
            if (Field.battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS)
            {
                ai = gameObject.AddComponent<AIWorldBoss>();
            }
            else
            {
                ai = gameObject.AddComponent<AIMelee>();
            }
            ai.sid = mt.aisid;
            ai.auto = true;
        }
        else
        {
            ai = gameObject.AddComponent<AIStill>();
        }

        sid = mt.sid;
        isBoss = mt.monstertype == 300;
        string heroName = mt.asset1;
        volumeFactor = mt.scale;

        stateMachine = GetComponent<BattleStateMachine>();
        stateMachine.character = this;

        pureColorController = GetComponent<PureColorController>();


        dataModel = GetComponent<CharacterDataModel>() as CharacterDataModel;
        dataModel.init(this, mt);

        // A negative hpPercent keeps the data model's starting HP. Otherwise current HP becomes
        // max HP times hpPercent / 10000; for example, 2500 with 8000 max HP gives 2000.
        if (hpPercent >= 0)
        {
            float hpMax = dataModel.getValue(CharacterDataModel.PropertyType.PT_hp);
            dataModel.setProperty(CharacterDataModel.PropertyType.PT_curhp, hpMax * ((float)hpPercent / 10000.0f));
        }

        // When the model cannot be loaded an error is logged and a fixed fallback model from
        // Resources is used, so a monster still appears.
        UnityEngine.GameObject channelObject = DataFileDownloader.loadCharacter(heroName);
        if (channelObject == null)
        {
            Debug.LogError(heroName + " not found");
            channelObject = Resources.Load("3D/Character/HomePrefab/machao/machao@skin") as UnityEngine.GameObject;
        }
        GameObject clone = Instantiate(channelObject) as GameObject;
        clone.transform.parent = gameObject.transform;
        clone.transform.localPosition = new Vector3(0, 0, 0);

        // The model is turned 90 degrees about Y and given scale 150. commonInit later replaces
        // the scale with volumeFactor times 200.
        clone.transform.localRotation = Quaternion.Euler(0, 90, 0);
        clone.transform.localScale = new Vector3(150, 150, 150);
        clone.AddComponent<AnimationCallbackOnCharacter>();
        animationCallback = clone.GetComponent<AnimationCallbackOnCharacter>();
        animationCallback.active = true;
        animationCallback.character = this;

        for (int i = 0; i < battleAnimNames.Length; i++)
        {
            string battleAnimationName = battleAnimNames[i];
            AnimationClip clip = DataFileDownloader.loadCharacterAnimation(heroName, battleAnimationName);
            if (clip != null)
            {
                clone.animation.AddClip(clip, battleAnimationName);
            }
        }

        // Only in 推图 battles: bigskillcamera is parsed as an int hat sid (int.Parse throws on
        // non-numeric text), and a positive value puts that hat on the model, adding a
        // HatContainer if needed.
        if (Field.battleInfo.battleType == BattleInfo.BattleType.BT_推图)
        {
            int hatSid = int.Parse(mt.bigskillcamera);
            if (hatSid > 0)
            {
                HatContainer container = animationCallback.gameObject.GetComponent<HatContainer>();
                if(container == null)
                {
                    container = animationCallback.gameObject.AddComponent<HatContainer>();
                }
                container.changeHat(hatSid.ToString(),false,0);
            }
        }

        // Skills are built in template order at the monster level. Priority 3 entries come back
        // null, are applied as buffs and are left out of the list.
        for (int index = 0; index < mt.skillsids.Length; index++)
        {
            Skill skill = constructSkill(mt.skillsids[index], mt.level);
            if (skill != null)
            {
                skills.Add(skill);
            }
        }

        commonInit(heroName);
        // Side 1 means SIDE_LEFT and any other value SIDE_RIGHT. This must follow commonInit so
        // the mirror acts on the final model scale.
        if (mt.side == 1)
        {
            setSide(Side.SIDE_LEFT);
        }
        else
        {
            setSide(Side.SIDE_RIGHT);
        }
        // Set after commonInit because initAnimations computed runSpeed with the previous
        // baseRunSpeed. For example, movespeed 3 and runFactor 1 give a runSpeed of 3.
        baseRunSpeed = mt.movespeed;
        runSpeed = runFactor * baseRunSpeed;
    }

    /// <summary>
    /// Builds a player hero. Helpers get AIMelee with a fixed AI sid and automatic control; other
    /// heroes with AI use the template's AI sid with auto off. This overload does not call setSide
    /// or set baseRunSpeed, so side stays at its current value and runSpeed comes from
    /// initAnimations.
    /// </summary>
    public void init(SanguoHero hero, ArrayList equipList, bool withAI, List<int> formationAndHelperSidList,bool isHelper)
    {
        pureColorController = GetComponent<PureColorController>();
        sid = hero.sid;
        id = hero.id;
        HeroTemplate ht = HeroTemplate.getTemplate(sid);
        string heroname = ht.uiAssetPath;
        if (withAI)
        {
            ai = gameObject.AddComponent<AIMelee>();
            if (isHelper)
            {
                ai.sid = 1302;
                ai.auto = true;
            }
            else
            {
                ai.sid = ht.aisid;
                ai.auto = false;
            }
        }
        else
        {
            ai = gameObject.AddComponent<AIStill>();
        }

        dataModel = GetComponent<CharacterDataModel>() as CharacterDataModel;
        // The formation and helper sid list goes to the data model together with the equipment;
        // this class does not read it.
        dataModel.init(this, hero, equipList, isHelper, formationAndHelperSidList);

        // No fallback model here, unlike the monster init.
        UnityEngine.GameObject channelObject = DataFileDownloader.loadCharacter(heroname);

        GameObject clone = Instantiate(channelObject) as GameObject;
        clone.transform.parent = gameObject.transform;
        clone.transform.localPosition = new Vector3(0, 0, 0);

        clone.transform.localRotation = Quaternion.Euler(0, 90, 0);
        clone.transform.localScale = new Vector3(150, 150, 150);
        clone.AddComponent<AnimationCallbackOnCharacter>();
        animationCallback = clone.GetComponent<AnimationCallbackOnCharacter>();
        animationCallback.active = true;
        animationCallback.character = this;

        for (int i = 0; i < battleAnimNames.Length; i++)
        {
            string battleAnimationName = battleAnimNames[i];

            AnimationClip clip = DataFileDownloader.loadCharacterAnimation(heroname, battleAnimationName);
            if (clip != null)
            {
                clone.animation.AddClip(clip, battleAnimationName);

            }
        }

        // The three template skill slots are built in order, and -1 marks an empty slot. The level
        // comes from hero.skillLevels, or 0 when the hero has no entry for that sid. Slot order
        // decides the index rules on skills.
        if (ht.skillsid1 != -1)
        {
            Skill skill = null;
            if (hero.skillLevels.ContainsKey(ht.skillsid1))
            {
                skill = constructSkill(ht.skillsid1, hero.skillLevels[ht.skillsid1]);
            }
            else
            {
                skill = constructSkill(ht.skillsid1, 0);
            }
            if (skill != null)
            {
                skills.Add(skill);
            }
        }

        if (ht.skillsid2 != -1)
        {
            Skill skill = null;
            if (hero.skillLevels.ContainsKey(ht.skillsid2))
            {
                skill = constructSkill(ht.skillsid2, hero.skillLevels[ht.skillsid2]);
            }
            else
            {
                skill = constructSkill(ht.skillsid2, 0);
            }
            if (skill != null)
            {
                skills.Add(skill);
            }
            // For helpers the second slot's skill gets maxCD set to -1.
            if (isHelper && skill != null)
            {
                skill.maxCD = -1 ;
            }
        }

        if (ht.skillsid3 != -1)
        {
            Skill skill = null;
            if (hero.skillLevels.ContainsKey(ht.skillsid3))
            {
                skill = constructSkill(ht.skillsid3, hero.skillLevels[ht.skillsid3]);
            }
            else
            {
                skill = constructSkill(ht.skillsid3, 0);
            }
            if (skill != null)
            {
                skills.Add(skill);
            }
        }

        // Hats are looked for only when the hero has an equip list. A passed-in equipList of
        // SanguoEquip objects is used first; otherwise hero.equipList holds ids that are resolved
        // through SanguoPlayer. Each equip whose template position is 4 is passed to changeHat.
        if (hero.equipList != null)
        {
            if (equipList != null)
            {
                for (int ii = 0; ii < equipList.Count; ++ii)
                {
                    SanguoEquip equip = (SanguoEquip)equipList[ii];
                    if (equip != null)
                    {
                        EquipTemplate et = EquipTemplate.getTemplate(equip.sid);
                        if (et.position == 4)
                        {
                            HatContainer container = animationCallback.gameObject.GetComponent<HatContainer>();
                            if(container == null)
                            {
                                container = animationCallback.gameObject.AddComponent<HatContainer>();
                            }
                            container.changeHat(et.sid.ToString(), false, 0);
                        }
                    }
                }
            }
            else
            {
                 for (int ii = 0; ii < hero.equipList.Count; ++ii)
                 {
                     long id = (long)hero.equipList[ii];
                     SanguoEquip equip = SanguoPlayer.instance.getEquip(id);
                     if (equip != null)
                     {
                         EquipTemplate et = EquipTemplate.getTemplate(equip.sid);
                         if (et.position == 4)
                         {
                             HatContainer container = animationCallback.gameObject.GetComponent<HatContainer>();
                             if(container == null)
                             {
                                 container = animationCallback.gameObject.AddComponent<HatContainer>();
                             }
                             container.changeHat(et.sid.ToString(), false, 0);
                         }
                     }
                 }
            }
        }

        commonInit(heroname);
    }

    /// <summary>
    /// Builds one skill. Priority 3 skills apply their effects' buffs to this character and return
    /// null. Priorities 100, 50 and 10 instantiate the skill prefab, take the first effect
    /// animation that is not "-1" as the cast animation, set sid, provider and level, init the
    /// cooldown and parent the object under this character.
    /// </summary>
    Skill constructSkill(int sid, int level)
    {
        SkillTemplate st = (SkillTemplate)(SkillTemplate.manager[sid]);

        if (st.priorityLevel == 3)
        {
            for (int i = 0; i < st.effects.Length; i++)
            {
                SkillEffectTemplate stet = (SkillEffectTemplate)(SkillEffectTemplate.manager[st.effects[i]]);
                // Buff ids are comma-separated and only positive ones are added. For example,
                // "-1,7" skips -1 and adds buff 7 at the skill level with factor 1.
                string[] ss = stet.buffs.Split(new char[] { ',' });
                for (int j = 0; j < ss.Length; j++)
                {
                    int buffid = int.Parse(ss[j]);
                    if (buffid > 0)
                    {
                        addBuff(this, buffid, level, 1);
                    }
                }
            }
            return null;
        }
        UnityEngine.Object original = Resources.Load("3D/Skill/skill");
        GameObject clone = null;

        Skill skill = null;
        if (st.priorityLevel == 100)
        {
            clone = Instantiate(original) as GameObject;
            skill = clone.GetComponent<Skill>();
            for (int i = 0; i < st.effects.Length; i++)
            {
                int ref1 = st.effects[i];
                SkillEffectTemplate stet = (SkillEffectTemplate)(SkillEffectTemplate.manager[ref1]);
                if (stet.amimation != "-1")
                {
                    skill.castAnimationName = stet.amimation;
                    break;
                }
            }
        }
        else if (st.priorityLevel == 50)
        {
            clone = Instantiate(original) as GameObject;
            skill = clone.GetComponent<Skill>();
            skill = clone.GetComponent<Skill>();
            for (int i = 0; i < st.effects.Length; i++)
            {
                int ref1 = st.effects[i];
                SkillEffectTemplate stet = (SkillEffectTemplate)(SkillEffectTemplate.manager[ref1]);
                if (stet.amimation != "-1")
                {
                    skill.castAnimationName = stet.amimation;
                    break;
                }
            }
        }
        else if (st.priorityLevel == 10)
        {
            clone = Instantiate(original) as GameObject;
            skill = clone.GetComponent<Skill>();
            for (int i = 0; i < st.effects.Length; i++)
            {
                int ref1 = st.effects[i];
                SkillEffectTemplate stet = (SkillEffectTemplate)(SkillEffectTemplate.manager[ref1]);
                if (stet.amimation != "-1")
                {
                    skill.castAnimationName = stet.amimation;
                    break;
                }
            }
        }

        skill.sid = sid;
        skill.provider = this;
        skill.level = level;
        skill.initCD();
        clone.name = "skill" + sid;
        clone.transform.parent = gameObject.transform;

        return clone.GetComponent<Skill>();
    }

    void constructMaterial(string heroName)
    {
    }

    void Update()
    {

    }

    /// <summary>
    /// Speed multiplier that runLeft and runRight store while running and apply to the run clip.
    /// setRunSpeedFactorBackTo1 resets it.
    /// </summary>
    public float getRunSpeedFactor()
    {
        return runSpeedFactor;
    }

    public void setRunSpeedFactorBackTo1()
    {
        runSpeedFactor = 1;
    }

    private float runSpeedFactor = 1;

    /// <summary>
    /// runFactor scales both the run clip speed and runSpeed; baseRunSpeed is the template move
    /// speed (1 until the monster init sets it).
    /// </summary>
    public float runFactor = 1f;
    public float baseRunSpeed = 1;

    /// <summary>
    /// Does nothing when the state machine forbids running. Otherwise it turns to face left if
    /// needed. While already running it stores speedScale and sets run clip speed to runFactor
    /// times that factor (for example, 1 times 2 gives 2). From idle it only switches to running,
    /// so that call's speedScale applies from the next call.
    /// </summary>
    public void runLeft(float speedScale)
    {
        if (!stateMachine.canRun())
        {
            return;
        }
        if (direction == Direction.D_LEFT)
        {

        }
        else
        {
            runTurn();
        }

        if (stateMachine.getStatus() == BattleStateMachine.Status.状态_跑)
        {
            runSpeedFactor = speedScale;
            animationCallback.setAnimSpeed("run", runFactor * getRunSpeedFactor());
        }

        if (stateMachine.getStatus() != BattleStateMachine.Status.状态_闲置)
        {
            return;
        }

        if (stateMachine.getStatus() != BattleStateMachine.Status.状态_跑)
        {
            stateMachine.changeStatusTo(BattleStateMachine.Status.状态_跑);
        }
    }

    /// <summary>
    /// Mirror of runLeft for facing right, with the same gate, speed update and idle-only start.
    /// </summary>
    public void runRight(float speedScale)
    {
        if (!stateMachine.canRun())
        {
            return;
        }
        if (direction == Direction.D_RIGHT)
        {

        }
        else
        {

            runTurn();
        }

        if (stateMachine.getStatus() == BattleStateMachine.Status.状态_跑)
        {
            runSpeedFactor = speedScale;
            animationCallback.setAnimSpeed("run", runFactor * getRunSpeedFactor());
        }

        if (stateMachine.getStatus() != BattleStateMachine.Status.状态_闲置)
        {
            return;
        }

        if (stateMachine.getStatus() != BattleStateMachine.Status.状态_跑)
        {
            stateMachine.changeStatusTo(BattleStateMachine.Status.状态_跑);
        }
    }

    /// <summary>
    /// A turn blocked by canTurn leaves direction unchanged. setSide and castSkill call this, so
    /// their facing change can also be skipped.
    /// </summary>
    public void runTurn()
    {
        if (!stateMachine.canTurn())
        {
            return;
        }
        if (direction == Direction.D_LEFT)
        {
            direction = Direction.D_RIGHT;
            transform.localRotation = Quaternion.AngleAxis(0, Vector3.up);
        }
        else
        {
            direction = Direction.D_LEFT;
            transform.localRotation = Quaternion.AngleAxis(180, Vector3.up);
        }
    }

    /// <summary>
    /// Returns to idle only when running is allowed; otherwise the current status stays.
    /// </summary>
    public void stopRun()
    {
        if (!stateMachine.canRun())
        {
            return;
        }
        stateMachine.changeStatusTo(BattleStateMachine.Status.状态_闲置);
    }

    /// <summary>
    /// Goes to a static CharacterDataModel method keyed by the left flag, not to this character's
    /// own data model.
    /// </summary>
    public void increaseNuqi(int amount, bool left)
    {
        CharacterDataModel.increaseNuqi(amount, left);
    }

    /// <summary>
    /// True as soon as any effect of the indexed skill selects at least one target; the other
    /// effects are not checked after that.
    /// </summary>
    public bool hasTargetInRange(int skillIndex)
    {
        int sid = skills[skillIndex].sid;
        SkillTemplate st = (SkillTemplate)(SkillTemplate.manager[sid]);

        for (int i = 0; i < st.effects.Length; i++)
        {
            int ref1 = st.effects[i];
            SkillEffectTemplate stet = (SkillEffectTemplate)(SkillEffectTemplate.manager[ref1]);
            ArrayList ret = stet.selectTarget(this, false, false);
            if (ret.Count > 0)
            {
                return true;
            }
        }
        //no target
        return false;
    }

    /// <summary>
    /// Joins the targets of every effect in effect order, so a character picked by two effects
    /// appears twice. Callers use element 0 as the main target.
    /// </summary>
    public ArrayList getPotentialTarget(SkillTemplate st)
    {
        ArrayList target = new ArrayList();
        for (int i = 0; i < st.effects.Length; i++)
        {
            int ref1 = st.effects[i];
            SkillEffectTemplate stet = (SkillEffectTemplate)(SkillEffectTemplate.manager[ref1]);
            target.AddRange(stet.selectTarget(this, false, true));
        }
        return target;
    }

    public ArrayList getPotentialTarget(int skillIndex)
    {
        int sid = skills[skillIndex].sid;
        SkillTemplate st = (SkillTemplate)(SkillTemplate.manager[sid]);
        return getPotentialTarget(st);
    }

    /// <summary>
    /// Silent when the sound setting is off. A found clip stops the source and replaces its clip.
    /// "-1" is the no-sound marker and is not logged as missing.
    /// </summary>
    public void playSound(AudioSource source, string soundName)
    {
        if (!SystemSetData.PlayerIsYinxiao)
        {
            return;
        }
        AudioClip clip = DataFileDownloader.loadSound(soundName);
        if (clip != null)
        {
            source.Stop();
            source.clip = clip;
            source.Play();
        }
        else
        {
            if (soundName != "-1")
            {
                Debug.Log("<color=red>" + name + " cannot find audio clip " + soundName + "</color>");
            }
        }
    }

    /// <summary>
    /// Scheduled by castSkill at half the prepare time. It only triggers the tutorial check point
    /// and ignores the result.
    /// </summary>
    void skillPrepareHalf()
    {
        bool result = BattleTutorial.instance.checkAndExecuteTutorial(BattleTutorialCheckPoint.BTCP_MONSTER_BIG_SKILL_PREPARE_HALF);
    }

    /// <summary>
    /// End of a timed windup: the warning object is destroyed, and if a skill is still current,
    /// each effect's prepare FX and voice play before the cast animation starts.
    /// </summary>
    public void skillPrepareFinished()
    {
        if (warningObj != null)
        {
            Destroy(warningObj);
            warningObj = null;
        }
        if (currentSkill == null)
        {
            return;
        }
        SkillTemplate st = (SkillTemplate)(SkillTemplate.manager[currentSkill.sid]);
        for (int i = 0; i < st.effects.Length; i++)
        {
            int ref1 = st.effects[i];
            SkillEffectTemplate stet = (SkillEffectTemplate)(SkillEffectTemplate.manager[ref1]);
            playFX("prepare", stet);
            playSound(soundSkillSource, stet.skillVoice);
        }
        forceGoAnim(currentSkill.castAnimationName, null);
    }

    void castSkillEffect(SkillEffectTemplate skillEffectTemplate)
    {

    }

    /// <summary>
    /// Tries to cast skills[skillIndex]; returns false when refused, with or without an AI signal.
    /// skillFactor is stored first, even when the cast is refused. Priority 100 needs idle or
    /// running and a target for every effect. Priority 50 is also allowed while hit (状态_受击1) or
    /// jumping back; from a windup or 收手 it is only allowed when the current skill is the normal
    /// attack. Priority 10 outside idle or running likewise needs the normal attack to be current.
    /// </summary>
    public bool castSkill(int skillIndex, bool isCritical, int factor)
    {
        skillFactor = factor;
        if (!skills[skillIndex].isReady())
        {
            ai.sendSignal(AI.AISignal.AIS_CastSkillFailNoTarget);
            return false;
        }
        int sid = skills[skillIndex].sid;
        SkillTemplate st = (SkillTemplate)(SkillTemplate.manager[sid]);

        if (st.priorityLevel == 100)
        {
            if (stateMachine.getStatus() != BattleStateMachine.Status.状态_闲置
                && stateMachine.getStatus() != BattleStateMachine.Status.状态_跑)
            {
                ai.sendSignal(AI.AISignal.AIS_CastSkillFailStateNotAllowed);
                return false;
            }
            //make sure have target
            for (int i = 0; i < st.effects.Length; i++)
            {
                int ref1 = st.effects[i];
                SkillEffectTemplate stet = (SkillEffectTemplate)(SkillEffectTemplate.manager[ref1]);
                ArrayList ret = stet.selectTarget(this);
                if (ret.Count <= 0)
                {
                    ai.sendSignal(AI.AISignal.AIS_CastSkillFailNoTarget);
                    return false;
                }
            }
        }
        else if (st.priorityLevel == 50)
        {
            if (stateMachine.getStatus() == BattleStateMachine.Status.状态_闲置 || stateMachine.getStatus() == BattleStateMachine.Status.状态_跑)
            {


            }
            else if (stateMachine.getStatus() == BattleStateMachine.Status.状态_起手_普攻 || stateMachine.getStatus() == BattleStateMachine.Status.状态_起手_小招
                || stateMachine.getStatus() == BattleStateMachine.Status.状态_起手_大招 || stateMachine.getStatus() == BattleStateMachine.Status.状态_收手)
            {
                if (currentSkill == skills[0])
                {

                }
                else
                {
                    return false;
                }
            }
            else if (stateMachine.getStatus() == BattleStateMachine.Status.状态_受击1 || stateMachine.getStatus() == BattleStateMachine.Status.状态_浮空_小招收手跳回)
            {

            }
            else
            {
                ai.sendSignal(AI.AISignal.AIS_CastSkillFailStateNotAllowed);
                return false;
            }
        }
        else if (st.priorityLevel == 10)
        {
            if (stateMachine.getStatus() != BattleStateMachine.Status.状态_闲置
                && stateMachine.getStatus() != BattleStateMachine.Status.状态_跑)
            {
                if (currentSkill != skills[0])
                {
                    return false;
                }
            }
        }

        // A normal attack that another skill cuts off is finished first, so its FX, followers and
        // AI signal are cleaned up before the new skill takes over.
        if (currentSkill == skills[0] && skillIndex != 0)
        {
            soundSkillSource.Stop();
            skillFinish();
        }
        hurtTimer.cancel();
        skillReleaseCount = 0;

        currentSkill = skills[skillIndex];
        currentSkill.beginExecute(this);

        bool targetIsFloat = false;

        // Left-side ranged or 招子 casts ask the field for a short camera focus; only when it
        // succeeds is an unfocus scheduled, with a longer hold for 招子.
        if (side == Side.SIDE_LEFT)
        {
            if (st.isYuanchengWuli() || st.isYuanchengFashu())
            {
                bool result = Field.instance.tryFocusRange(this, transform.position, 0.2f, 100);
                if (result)
                {
                    Field.instance.delayedUnfocus(this, 0.1f, 0.6f);
                }
            }
            else if (st.isZhaozi())
            {
                bool result = Field.instance.tryFocusRange(this, transform.position, 0.2f, 100);
                if (result)
                {
                    Field.instance.delayedUnfocus(this, 0.1f, 1);
                }
            }
        }

        // Non-monster left-side small skills show a bubble with the localized skill name and add 6
        // times factor nuqi to the left pool (factor 2 adds 12). Right-side small skills add the
        // same to the right pool. Left-side monsters get neither.
        if (!getIsMonster() && side == Side.SIDE_LEFT && st.priorityLevel == 50)
        {
            BattleSkillBubble bb = Field.instance.dialogPanel.addSkillBubble(emotion.gameObject, LocalizationLoader.manager[int.Parse(st.name)]);
            bb.show();
            if (side == Side.SIDE_LEFT)
            {
                increaseNuqi(6 * factor, true);
            }
        }
        else if (side == Side.SIDE_RIGHT && st.priorityLevel == 50)
        {
            increaseNuqi(6 * factor, false);
        }

        // Left-side casters end facing D_RIGHT and right-side casters D_LEFT, unless runTurn's
        // state check blocks the turn.
        if (side == Side.SIDE_LEFT)
        {
            if (direction == Direction.D_LEFT)
            {
                runTurn();
            }
        }
        else
        {
            if (direction == Direction.D_RIGHT)
            {
                runTurn();
            }
        }

        // A small skill whose first target is already floating, falling or stuck, and which has a
        // next effect, skips its opening and goes straight to the follow-up.
        if (st.priorityLevel == 50)
        {
            ArrayList target = getPotentialTarget(st);
            if (target.Count > 0)
            {
                Character target1 = (Character)(target[0]);
                if (target1.stateMachine.getStatus() == BattleStateMachine.Status.状态_受击_浮空 ||
                    target1.stateMachine.getStatus() == BattleStateMachine.Status.状态_浮空_下落 ||
                    target1.stateMachine.getStatus() == BattleStateMachine.Status.状态_被小招_粘住)
                {
                    if (st.hasNextEffect())
                    {
                        targetIsFloat = true;
                    }
                }
            }
        }
        else if (st.priorityLevel == 10)
        {
            // Big skills fail here when no targets are found. Otherwise the field enters big-skill
            // mode and the method returns before any windup or cast animation is started here.
            currentSkill.calTargets(this);
            if (currentSkill.targetsForBigSkill.Count <= 0)
            {
                ai.sendSignal(AI.AISignal.AIS_CastSkillFailNoTarget);
                return false;
            }
            Field.instance.enterBigSkill(this, currentSkill, st.bigskilltime);
        }

        if (targetIsFloat)
        {
            stateMachine.changeStatusTo(BattleStateMachine.Status.状态_起手_小招);
            currentSkill.execute(skillFactor, this, SkillEffectTemplate.SkillBeattackedBehaviourType.SBBT_受击_浮空_非首次, 0);
            moveCharacterAfterFirstHitOfSmallSkill();
        }
        else
        {
            if (st.priorityLevel == 10)
            {
                return true;
            }
            else if (st.priorityLevel == 50)
            {
                stateMachine.changeStatusTo(BattleStateMachine.Status.状态_起手_小招);
            }
            else
            {
                stateMachine.changeStatusTo(BattleStateMachine.Status.状态_起手_普攻);
            }

            // With a prepare time, a warning FX shrinks to zero over that time, a half-way
            // tutorial call and the prepare timer are started, the body flashes a warning, and any
            // cycle animation loops. Right-side casts also warn the card manager. Without it, cast
            // animations and voices start at once.
            if (st.preparetime > 0)
            {
                if (side == Side.SIDE_RIGHT)
                {
                    BattleCardManager.instance.warningSmallSkill(2);
                }
                UnityEngine.GameObject index = Resources.Load("FX/buff1001") as UnityEngine.GameObject;
                GameObject objTemp = Instantiate(index) as GameObject;
                playingSkillFXList.Add(objTemp);
                objTemp.transform.parent = Field.instance.transform;
                if (rootBone != null)
                {
                    objTemp.transform.position = rootBone.transform.position;
                }
                else
                {
                    objTemp.transform.position = transform.position;
                }
                objTemp.transform.localScale = new Vector3(1, 1, 1);
                LeanTween.delayedCall(gameObject, st.preparetime / 2f, skillPrepareHalf);
                LeanTween.scale(objTemp, new Vector3(0, 0, 0), st.preparetime);
                skillPrepareTimer.start(st.preparetime);
                pureColorController.warn(st.preparetime);
                warningObj = objTemp;

                for (int i = 0; i < st.effects.Length; i++)
                {
                    int ref1 = st.effects[i];
                    SkillEffectTemplate stet = (SkillEffectTemplate)(SkillEffectTemplate.manager[ref1]);
                    if (stet.cycleAmimation != "-1")
                    {
                        if (animationCallback.animation[stet.cycleAmimation] != null)
                        {
                            animationCallback.animation.CrossFade(stet.cycleAmimation, 0.1f);
                        }
                    }
                }

            }
            else
            {
                for (int i = 0; i < st.effects.Length; i++)
                {
                    int ref1 = st.effects[i];
                    SkillEffectTemplate stet = (SkillEffectTemplate)(SkillEffectTemplate.manager[ref1]);
                    if (stet.amimation != "-1")
                    {
                        playCastSkillAnim(stet, stet.amimation);
                    }
                    playSound(soundSkillSource, stet.skillVoice);
                }

                // Left-side small skills without a prepare time also put the field into gather
                // mode.
                if (st.priorityLevel == 50 && side == Side.SIDE_LEFT)
                {
                    Field.instance.enterGather(this);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Plays prepare FX and the cast clip, then reads attackermove as "up,forward". Both values are
    /// stored only when either is positive; for example, "2,-1" stores 2 and -1, while "0,-1"
    /// stores 0 and 0.
    /// </summary>
    void playCastSkillAnim(SkillEffectTemplate skillEffectTemplate, string animname)
    {
        playFX("prepare", skillEffectTemplate);
        forceGoAnim(animname, null);
        string[] ss = skillEffectTemplate.attackermove.Split(new char[] { ',' });
        float up = float.Parse(ss[0]);
        float forward = float.Parse(ss[1]);
        if (up > 0 || forward > 0)
        {
            stateMachine.moveSpeedUpWhenCastSkill = up;
            stateMachine.moveSpeedForwardWhenCastSkill = forward;
        }
        else
        {
            stateMachine.moveSpeedUpWhenCastSkill = 0;
            stateMachine.moveSpeedForwardWhenCastSkill = 0;
    
        }
    }

    /// <summary>
    /// Assumes skills[2] is the big skill. It switches to the big-skill windup status, plays that
    /// skill's cast clip and each effect's prepare FX and voice.
    /// </summary>
    public void playCastAnimAndFXForBigSkill()
    {
        SkillTemplate st = (SkillTemplate)(SkillTemplate.manager[skills[2].sid]);
        stateMachine.changeStatusTo(BattleStateMachine.Status.状态_起手_大招);
        forceGoAnim(skills[2].castAnimationName,null);
        for (int i = 0; i < st.effects.Length; i++)
        {
            int ref1 = st.effects[i];
            SkillEffectTemplate stet = (SkillEffectTemplate)(SkillEffectTemplate.manager[ref1]);

            playFX("prepare", stet);
            playSound(soundSkillSource, stet.skillVoice);
        }
    }

    /// <summary>
    /// For each target of each effect of the current skill, spawns the effect's prefab1 on this
    /// root and tweens it over 0.5 seconds to one unit in front of the target (+1 X for left-side
    /// targets, -1 for right). The clones go into playingSkillFXList.
    /// </summary>
    public void createFXForCike()
    {
        if (currentSkill != null)
        {
            SkillTemplate st = (SkillTemplate)(SkillTemplate.manager[currentSkill.sid]);
            for (int i = 0; i < st.effects.Length; i++)
            {
                int ref1 = st.effects[i];
                SkillEffectTemplate stet = (SkillEffectTemplate)(SkillEffectTemplate.manager[ref1]);
                ArrayList target = stet.selectTarget(this);
                for (int k = 0; k < target.Count; k++)
                {
                    Character target1 = (Character)(target[k]);
                    Vector3 pos = target1.transform.position;
                    if (target1.side == Side.SIDE_LEFT)
                    {
                        pos.x += 1;
                    }
                    else
                    {
                        pos.x -= 1;
                    }
                    GameObject clone = playPSPrefab(stet.prefab1, -1, false);
                    LeanTween.moveLocal(clone, pos, 0.5f);
                    playingSkillFXList.Add(clone);
                }
            }
        }
    }

    /// <summary>
    /// Each call plays the cast FX of every effect and executes one release with the running
    /// release count, then increments the count. Without currentSkill, the follow-up template runs
    /// instead. When that template belongs to a skill and this character has more than two skills,
    /// the big-skill flag and skills[2]'s targets are passed along.
    /// </summary>
    public void skillRelease(SkillEffectTemplate.SkillBeattackedBehaviourType behaviourType)
    {
        if (isDead)
        {
            return;
        }
        if (currentSkill != null)
        {
            SkillTemplate st = (SkillTemplate)(SkillTemplate.manager[currentSkill.sid]);

            for (int i = 0; i < st.effects.Length; i++)
            {
                int ref1 = st.effects[i];
                SkillEffectTemplate stet = (SkillEffectTemplate)(SkillEffectTemplate.manager[ref1]);
                playFX("cast", stet);
            }

            currentSkill.execute(skillFactor, this, behaviourType, skillReleaseCount);
        }
        else if (currentSkillEffectTemplate != null)
        {
            playFX("cast", currentSkillEffectTemplate);
            SkillTemplate st = null;
            if (currentSkillEffectTemplate.skillref != -1)
            {
                st = (SkillTemplate)(SkillTemplate.manager[currentSkillEffectTemplate.skillref]);
            }
            if (st == null)
            {
                currentSkillEffectTemplate.execute(skillFactor, this, 0, behaviourType, skillReleaseCount, false, null);
            }
            else
            {
                if (skills.Count > 2)
                {
                    currentSkillEffectTemplate.execute(skillFactor, this, 0, behaviourType, skillReleaseCount, st.priorityLevel == 10, skills[2].targetsForBigSkill);
                }
                else
                {
                    currentSkillEffectTemplate.execute(skillFactor, this, 0, behaviourType, skillReleaseCount, false, null);
                }
            }
        }
        skillReleaseCount++;
    }

    /// <summary>
    /// Returns to idle unless the field is in big-skill mode.
    /// </summary>
    public void auraFinished()
    {
        if (Field.instance.isFieldInBigSkill())
        {
            return;
        }

        stateMachine.changeStatusTo(BattleStateMachine.Status.状态_闲置);
    }

    /// <summary>
    /// Cleanup runs even for dead characters: prepare and cast FX go at once, bomb FX after 1.5
    /// seconds, cast movement is zeroed and followers are detached. A living character then sends
    /// the finish signal for the current skill's priority and goes idle. Without a current skill
    /// the force flag picks the big or small signal, and a floating or falling status is left
    /// alone. currentSkill itself is not cleared here.
    /// </summary>
    public void skillFinish(bool force = false)
    {
        removeFX("prepare");
        removeFX("bomb", 1.5f);
        stateMachine.moveSpeedUpWhenCastSkill = 0;
        stateMachine.moveSpeedForwardWhenCastSkill = 0;
        clearAllAttachedToThis();
        if (isDead)
        {
            return;
        }
        if (currentSkill != null)
        {
            SkillTemplate st = (SkillTemplate)(SkillTemplate.manager[currentSkill.sid]);

            if (st.priorityLevel == 10)
            {
                ai.sendSignal(AI.AISignal.AIS_BigSkillFinished);
                // A finished big skill also clears the hurt FX it left on each of its targets.
                for (int i = 0; i < currentSkill.targetsForBigSkill.Count; i++)
                {
                    Character character1 = (Character)(currentSkill.targetsForBigSkill[i]);
                    character1.removeFX("hurt");
                }
       
                stateMachine.changeStatusTo(BattleStateMachine.Status.状态_闲置);
            }
            else if (st.priorityLevel == 50)
            {
                ai.sendSignal(AI.AISignal.AIS_SmallSkillFinished);
                stateMachine.changeStatusTo(BattleStateMachine.Status.状态_闲置);
                if (getIsMonster())
                {
                    bool result = BattleTutorial.instance.checkAndExecuteTutorial(BattleTutorialCheckPoint.BTCP_MONSTER_BIG_SKILL_FINISHED);
                }
            }
            else if (st.priorityLevel == 100)
            {
                ai.sendSignal(AI.AISignal.AIS_NormalAttackFinished);
                stateMachine.changeStatusTo(BattleStateMachine.Status.状态_闲置);
            }
        }
        else
        {
            if (force)
            {
                ai.sendSignal(AI.AISignal.AIS_BigSkillFinished);
            }
            else
            {
                ai.sendSignal(AI.AISignal.AIS_SmallSkillFinished);
            }

            if (stateMachine.getStatus() == BattleStateMachine.Status.状态_受击_浮空 ||
                stateMachine.getStatus() == BattleStateMachine.Status.状态_浮空_下落)
            {

            }
            else
            {
                stateMachine.changeStatusTo(BattleStateMachine.Status.状态_闲置);
            }
        }

        // Dead characters return before this, so the cut-scene manager hears only of finishes by
        // living characters.
        CutSceneManager.castSkillFinished(gameObject);
    }

    /// <summary>
    /// Does nothing when knockback is not allowed. Otherwise followers are released and horizontal
    /// movement starts at force times (1 - float resist), away from the enemy side. For example,
    /// force 4 and resist 0.25 give -3 for a left-side character.
    /// </summary>
    void hurtBack(float force)
    {
        if (!stateMachine.canBack())
        {
            return;
        }
        clearAllAttachedToThis();
        isMovingHorizontally = true;
        if (side == Side.SIDE_LEFT)
        {
            horizontallyMoveSpeed = -force * (1.0f - dataModel.getFloatResist());
        }
        else
        {
            horizontallyMoveSpeed = force * (1.0f - dataModel.getFloatResist());
        }
    }

    /// <summary>
    /// Right-side characters in world-boss battles skip the hurt clip and finish the hurt at once.
    /// Otherwise, if hurt animations are allowed, an airborne or stuck character alternates between
    /// the two float clips (or plays the plain hit clip when float animation is resisted), and a
    /// grounded one plays the hit clip.
    /// </summary>
    void hurtAnim(bool isBigSkill)
    {
        if (Field.battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS && side == Side.SIDE_RIGHT)
        {
            hurtFinished();
            return;
        }
        if (!stateMachine.canPlayHurt())
        {
            return;
        }
        clearAllAttachedToThis();
        if (stateMachine.getStatus() == BattleStateMachine.Status.状态_受击_浮空 ||
            stateMachine.getStatus() == BattleStateMachine.Status.状态_浮空_下落 ||
            stateMachine.getStatus() == BattleStateMachine.Status.状态_被小招_粘住)
        {
            if (dataModel.isFloatAnimResisted())
            {
                forceGoAnim(hurtAnimationName, null);
            }
            else
            {
                if (animationCallback.currentAnimName == floatAnimationName1)
                {
                    forceGoAnim(floatAnimationName2, null, 0.033f, 0);
                }
                else
                {
                    forceGoAnim(floatAnimationName1, null, 0.033f, 0);
                }
            }
        }
        else
        {
            forceGoAnim(hurtAnimationName, null);
        }
    }

    /// <summary>
    /// The dead indicator is shown on every call, but the rest runs only once: windup FX are
    /// cancelled, followers released, AI commands and buffs cleared, and the field checked for a
    /// finished side. An airborne character (y above 0.01) first falls and reaches 状态_死亡中 and
    /// characterDie in landAfterFalldown; a grounded one does so now.
    /// </summary>
    public void die()
    {
        if (deadIndicator != null)
        {
            deadIndicator.gameObject.SetActive(true);
        }
        if (!isDead)
        {
            forceCancelPreparingSkill();
            clearAllAttachedToThis();
            ai.removeAllCommands();
            isDead = true;
            dataModel.removeAllBuffs();
            Field.instance.checkAllEnemiesDeadOrWillDie();
            if (transform.position.y > 0.01f)
            {
                stateMachine.changeStatusTo(BattleStateMachine.Status.状态_浮空_下落);
            }
            else
            {
                stateMachine.changeStatusTo(BattleStateMachine.Status.状态_死亡中);
                Field.instance.characterDie(this);
            }
        }
    }

    /// <summary>
    /// Flash strength is 1 minus float resist, so a character with resist 0.4 flashes at 0.6. Kezhi
    /// hits also get a label above the head.
    /// </summary>
    void playBeattackedFlash(bool isKezhi)
    {
        pureColorController.flash(0.08f, 1.0f - (float)(dataModel.getFloatResist()), isKezhi);
        if (isKezhi)
        {
            Field.instance.createDamageLabel(transform.position + new Vector3(0, 2.3f, 0) * volumeFactor, string.Empty, side, ShowBloodType.SBT_Kezhi);
        }
    }

    /// <summary>
    /// Applies an already computed amount. If the field finds an aura between attacker and target,
    /// the aura takes the hit, an ignore-damage label appears and true is returned with HP
    /// untouched. Otherwise heals pass +damage and harm passes -damage to the data model; for
    /// example, damage 120 harmful calls beattacked(-120) and shows "-120", while a heal shows
    /// "+120". Only the aura case returns true.
    /// </summary>
    bool applyDamage(Character attacker, int damage, bool isPositive, out bool willdie, bool isCritical, bool isMiss)
    {
        willdie = false;
        Aura aura = Field.instance.getAuraForAttack(attacker, this);
        if (aura != null)
        {
            aura.active(damage);
            aura.shake(0.05f);
            pureColorController.flash(0.08f, 1.0f, false);
            Field.instance.createDamageLabel(transform.position + new Vector3(0, 2.3f, 0) * volumeFactor, string.Empty, side, ShowBloodType.SBT_Ignore_Damage);
            return true;
        }

        if (isPositive)
        {
            willdie = dataModel.beattacked(damage);
        }
        else
        {
            willdie = dataModel.beattacked(-damage);
            // What the enemy side takes is the fight's damage (win panel, world boss).
            if (side == Side.SIDE_RIGHT)
            {
                Field.instance.addToEnemyDamage(-damage);
            }
        }

        // A miss shows only the dodge label at the hurt bone; no number is shown for it.
        if (isMiss)
        {
            ShowBloodType sbt = ShowBloodType.SBT_Shanbi;
            Field.instance.createDamageLabel(hurtBone.transform.position, string.Empty, side, sbt);
        }
        else
        {
            ShowBloodType sbt = ShowBloodType.SBT_Sub;
            string str =null;
            if (isPositive)
            {
                str = "+" + damage.ToString();
                if (isCritical)
                {
                    sbt = ShowBloodType.SBT_AddCrit;
                }
                else
                {
                    sbt = ShowBloodType.SBT_Add;
                }
            }
            else
            {
                str = "" + (-damage).ToString();
                if (isCritical)
                {
                    sbt = ShowBloodType.SBT_SubCrit;
                    Field.instance.shake();
                }
                else
                {
                    sbt = ShowBloodType.SBT_Sub;
                }
            }
            // Heal numbers appear at the feet and damage numbers 2.3 times volumeFactor above
            // them. Critical damage also shakes the field.
            if (isPositive)
            {
                Field.instance.createDamageLabel(transform.position, str, side, sbt);
            }
            else
            {
                Field.instance.createDamageLabel(transform.position + new Vector3(0, 2.3f, 0) * volumeFactor, str, side, sbt);
            }
            
        }

        return false;
    }

    /// <summary>
    /// Computes damage from the template, lets an aura absorb it (returning true), and otherwise
    /// always passes -damage to the data model. Labels appear only when calDamage reports a hit,
    /// with the sign taken from the template's isPositive.
    /// </summary>
    bool applyDamage(Character attacker, int skillLevel, SkillEffectTemplate skillEffectTemplate, out bool willdie, bool isExplosion, int hurtIndex, int factor)
    {
        willdie = false;
        bool isBeattacked;
        bool isCritical;
        bool isPositive;
        bool isMiss;
        int damage = skillEffectTemplate.calDamage(attacker, this, skillLevel, isExplosion, hurtIndex, out isBeattacked, factor, out isCritical,out isPositive, out isMiss);
        Aura aura = Field.instance.getAuraForAttack(attacker, this);
        if (aura != null)
        {
            aura.active(damage);
            aura.shake(0.05f);
            pureColorController.flash(0.08f, 1.0f, false);
            return true;
        }
        willdie = dataModel.beattacked(-damage);

        if (isBeattacked)
        {
            if (isMiss)
            {
                ShowBloodType sbt = ShowBloodType.SBT_Shanbi;
                Field.instance.createDamageLabel(hurtBone.transform.position, string.Empty, side, sbt);
            }
            else
            {
                bool isAdd = skillEffectTemplate.isPositive == 1;
                ShowBloodType sbt = ShowBloodType.SBT_Sub;
                string str = null;
                if (isAdd)
                {
                    str = "+" + damage.ToString();
                    if (isCritical)
                    {
                        sbt = ShowBloodType.SBT_AddCrit;
                    }
                    else
                    {
                        sbt = ShowBloodType.SBT_Add;
                    }
                }
                else
                {
                    str = "" + ( - damage).ToString();
                    if (isCritical)
                    {
                        sbt = ShowBloodType.SBT_SubCrit;
                        Field.instance.shake();
                    }
                    else
                    {
                        sbt = ShowBloodType.SBT_Sub;
                    }
                }
                if (isAdd)
                {
                    Field.instance.createDamageLabel(hurtBone.transform.position, str, side, sbt);
                }
                else
                {
                    Field.instance.createDamageLabel(transform.position + new Vector3(0, 2.3f, 0) * volumeFactor, str, side, sbt);
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Applies a fixed amount, refreshes the HP displays, also after an aura absorbed the hit, and
    /// kills the character when the data model reports lethal HP.
    /// </summary>
    public void beattacked(Character attacker, bool isPositive, int damage, bool isCritical, bool isMiss)
    {
        bool willdie = false;
        applyDamage(attacker, damage, isPositive, out willdie, isCritical, isMiss);
        updateHPSprite();
        if (willdie)
        {
            die();
        }
    }

    /// <summary>
    /// Main reaction to one skill-effect hit. Order: compute damage, apply it or stop on aura
    /// absorption, flash, FX, shake and hit voices, decide interruption, then die, abort the
    /// caster's windup, or keep casting. After that come detaching, float, knockback or attachment
    /// by the force strings, and last the hurt animation for harmful effects.
    /// </summary>
    public void beattacked(Character attacker, int skillLevel, SkillEffectTemplate skillEffectTemplate, SkillEffectTemplate.SkillBeattackedBehaviourType behaviourType, bool isExplosion, int hurtIndex, int factor)
    {
        SkillTemplate st = (SkillTemplate)(SkillTemplate.manager[skillEffectTemplate.skillref]);
        animTimeScale = 1;
      
        bool willdie = false;
        bool isAdd = skillEffectTemplate.isPositive == 1;
        bool isBeattacked;
        bool isCritical;
        bool isKezhi;
        bool isMiss;
        int damage = skillEffectTemplate.calDamage(attacker, this, skillLevel, isExplosion, hurtIndex, out isBeattacked, factor, out isCritical,out isKezhi,out isMiss);
        // When calDamage reports no hit, nothing further happens: no damage, FX or state change.
        if (!isBeattacked)
        {
            return;
        }
        bool result = applyDamage(attacker, damage, isAdd, out willdie, isCritical, isMiss);
        if (result)
        {
            //keep invisible.
            return;
        }

        // Only right-side characters report the hit with its factor and damage to the field.
        if (side == Side.SIDE_RIGHT)
        {
            Field.instance.hurtCharacter(this, factor, damage);
        }

        if (skillEffectTemplate.isPositive == 0)
        {
            playBeattackedFlash(isKezhi);
        }

        updateHPSprite();
        playFX("hurt", skillEffectTemplate);

        if (skillEffectTemplate.isshake == 1)
        {
            Field.instance.shake();
        }

        // Every effect of the attacking skill plays its hit voice on the same source, and each one
        // stops the one before, so the last clip that loads is the one heard.
        for (int j = 0; j < st.effects.Length; j++)
        {
            SkillEffectTemplate stet = (SkillEffectTemplate)(SkillEffectTemplate.manager[st.effects[j]]);
            playSound(soundHurtSource, stet.hitVoice);
        }

        // Interruption applies to harmful effects only. A big skill (priority 10) always
        // interrupts. A small skill interrupts a normal-attack windup, and a small-skill windup
        // only when the attacker's breakWhenSkillPriorityIsEqual agrees. A normal attack can only
        // interrupt a normal-attack windup, again through that check.
        bool interupted = false;
        if (skillEffectTemplate.isPositive == 1)
        {
        }
        else
        {
            if (st.priorityLevel == 10)
            {
                interupted = true;
            }

            if (st.priorityLevel == 50)
            {
                if (stateMachine.getStatus() == BattleStateMachine.Status.状态_起手_普攻)
                {
                    interupted = true;
                }
                else if(stateMachine.getStatus() == BattleStateMachine.Status.状态_起手_小招)
                {
                    interupted = attacker.dataModel.breakWhenSkillPriorityIsEqual(this);
                }
                else
                {
                    interupted = false;
                }
            }

            if (st.priorityLevel == 100)
            {
                if (stateMachine.getStatus() == BattleStateMachine.Status.状态_起手_普攻)
                {
                    interupted = attacker.dataModel.breakWhenSkillPriorityIsEqual(this);
                }
                else
                {
                    interupted = false;
                }
            }
        }

        if (skillEffectTemplate.isPositive == 1)
        {
            interupted = false;
        }

        //跳回不能中断
        if(stateMachine.getStatus() == BattleStateMachine.Status.状态_浮空_小招收手跳回)
        {
            interupted = false;
        }
        // The break label appears only when a small skill interrupts a small skill that is current
        // or whose follow-up template is running.
        if(interupted)
        {
            bool isBreakCounting = false;
            if(currentSkill != null)
            {
                SkillTemplate currentSt = (SkillTemplate)(SkillTemplate.manager[currentSkill.sid]);
                if (st.priorityLevel == 50 && currentSt.priorityLevel == 50)
                {
                    isBreakCounting = true;
                }
            }
            else if(currentSkillEffectTemplate != null)
            {
                SkillTemplate currentSt = (SkillTemplate)(SkillTemplate.manager[currentSkillEffectTemplate.skillref]);
                if (st.priorityLevel == 50 && currentSt.priorityLevel == 50)
                {
                    isBreakCounting = true;
                }
            }
            if (isBreakCounting)
            {
                Field.instance.createDamageLabel(transform.position + new Vector3(0, 2.3f, 0) * volumeFactor, string.Empty, side, ShowBloodType.SBT_Break);
            }
        }

        // A lethal hit ends here. An interrupted windup is finished and the reaction continues. A
        // hit that does not interrupt a windup or jump-back returns, so the caster keeps casting
        // with only damage, flash and hurt FX.
        if (willdie)
        {
            die();
            return;
        }
        else if (interupted)
        {
            if (stateMachine.getStatus() == BattleStateMachine.Status.状态_起手_小招 ||
                stateMachine.getStatus() == BattleStateMachine.Status.状态_起手_大招 ||
                stateMachine.getStatus() == BattleStateMachine.Status.状态_起手_普攻)
            {
                skillFinish();
            }
        }
        else
        {
            if (skillEffectTemplate.isPositive == 1)
            {

            }
            else
            {
                if (stateMachine.getStatus() == BattleStateMachine.Status.状态_起手_小招 ||
                    stateMachine.getStatus() == BattleStateMachine.Status.状态_起手_大招 ||
                    stateMachine.getStatus() == BattleStateMachine.Status.状态_浮空_小招收手跳回 ||
                    stateMachine.getStatus() == BattleStateMachine.Status.状态_起手_普攻)
                {
                    return;
                }
            }
        }

        if (skillEffectTemplate.isPositive == 0)
        {
            clearAllAttachedToThis();
        }

        // recfollow effects: the first float hit reads receiverforce2 as "up,forward". With up
        // above 0 it lifts the target and marks it as the attacker's follow-up target when a
        // priority 50 effect has a next effect; otherwise a grounded target gets the hit status.
        // Later hits attach the target to the attacker when floating is allowed.
        if (skillEffectTemplate.recfollow == 1)
        {
            if (behaviourType == SkillEffectTemplate.SkillBeattackedBehaviourType.SBBT_受击_浮空_首次)
            {
                string[] ss = skillEffectTemplate.receiverforce2.Split(new char[] { ',' });
                float up = float.Parse(ss[0]);
                float forward = float.Parse(ss[1]);

                if (up > 0)
                {
                    floatCharacter(up);
                    if (st.priorityLevel == 50 && skillEffectTemplate.next != -1)
                    {
                        attacker.targetOfFirstHitOfSmallSkill = this;
                    }
                }
                else
                {
                    if (stateMachine.getStatus() == BattleStateMachine.Status.状态_受击_浮空 ||
                        stateMachine.getStatus() == BattleStateMachine.Status.状态_浮空_下落 ||
                        stateMachine.getStatus() == BattleStateMachine.Status.状态_被小招_粘住)
                    {

                    }
                    else
                    {
                        stateMachine.changeStatusTo(BattleStateMachine.Status.状态_受击1);
                    }

                }
                if (forward > 0)
                {
                    hurtBack(forward);
                }
            }
            else
            {
                if (stateMachine.canFloat())
                {
                    attachTo(attacker.gameObject, skillEffectTemplate);
                }
            }
        }
        else
        {
            // Otherwise the force string is chosen by hit type: first float hit uses
            // receiverforce2, later float hits receiverforce1, anything else receiverforce3. For
            // example, "3,0.5" floats with 3 and knocks back 0.5. With no lift, an airborne target
            // (y above 0.00001) starts falling and a grounded one is put in the hit status for
            // harmful effects; a stuck target is left as it is.
            string[] ss;
            if (behaviourType == SkillEffectTemplate.SkillBeattackedBehaviourType.SBBT_受击_浮空_首次)
            {
                ss = skillEffectTemplate.receiverforce2.Split(new char[] { ',' });
            }
            else if (behaviourType == SkillEffectTemplate.SkillBeattackedBehaviourType.SBBT_受击_浮空_非首次)
            {
                ss = skillEffectTemplate.receiverforce1.Split(new char[] { ',' });
            }
            else
            {
                ss = skillEffectTemplate.receiverforce3.Split(new char[] { ',' });
            }
            float up = float.Parse(ss[0]);
            float forward = float.Parse(ss[1]);


            if (up > 0)
            {
                floatCharacter(up);
            }
            else
            {
                if (stateMachine.getStatus() == BattleStateMachine.Status.状态_被小招_粘住)
                {

                }
                else
                {
                    if (transform.position.y > 0.00001f)
                    {
                        stateMachine.changeStatusTo(BattleStateMachine.Status.状态_浮空_下落);
                    }
                    else if (skillEffectTemplate.isPositive == 0)
                    {
                        stateMachine.changeStatusTo(BattleStateMachine.Status.状态_受击1);
                    }
                }
            }
            if (forward > 0)
            {
                hurtBack(forward);
            }
        }

        if (skillEffectTemplate.isPositive == 1)
        {

        }
        else
        {
            hurtAnim(st.priorityLevel == 10);
        }
    }

    /// <summary>
    /// Removing "prepare" and "cast" empties the same skill FX list, including the warning object,
    /// and the prepare timer is cancelled so the windup end is not reached.
    /// </summary>
    public void forceCancelPreparingSkill()
    {
        removeFX("prepare");
        removeFX("cast");
        skillPrepareTimer.cancel();
    }

    /// <summary>
    /// The clip starts at startTime seconds with the given time scale, through the animation
    /// callback.
    /// </summary>
    public void forceGoAnim(string nme, string nextAnim, float startTime = 0, float timeScale = 1f)
    {
        nextAnim = null;
        animationCallback.play(nme, startTime, timeScale);
    }

    /// <summary>
    /// Groups: "prepare" and "cast" share playingSkillFXList, "hurt" is the keyed dictionary,
    /// "bomb" the bomb list, and null clears all three. A negative delay destroys at once;
    /// otherwise Destroy is timed. Any other string removes nothing.
    /// </summary>
    public void removeFX(string occu, float delay = -1)
    {
        if ((occu == "prepare") || (occu == "cast") || (occu == null))
        {
            for (int i = 0; i < playingSkillFXList.Count; ++i)
            {
                GameObject clone1 = (GameObject)playingSkillFXList[i];

                if (delay < 0)
                {
                    Destroy(clone1);
                }
                else
                {
                    Destroy(clone1, delay);
                }
                playingSkillFXList[i] = null;
            }
            playingSkillFXList.Clear();

        }

        if ((occu == "hurt") || (occu == null))
        {
            foreach (KeyValuePair<string, GameObject> kvp in playingHurtFXDict)
            {
                GameObject clone2 = kvp.Value;
                if (delay < 0)
                {
                    Destroy(clone2);
                }
                else
                {
                    Destroy(clone2, delay);
                }
            }
            playingHurtFXDict.Clear();
        }

        if ((occu == "bomb") || (occu == null))
        {
            for (int i = 0; i < playingBombFXList.Count; ++i)
            {
                GameObject clone1 = (GameObject)playingBombFXList[i];

                if (delay < 0)
                {
                    Destroy(clone1);
                }
                else
                {
                    Destroy(clone1, delay);
                }
                playingBombFXList[i] = null;
            }
            playingBombFXList.Clear();
    
        }
    }

    /// <summary>
    /// Picks the prefab string for the phase: prefab1 for prepare (split by ';', with the second
    /// variant used for criticals when present), prefab2 for cast and prefab3 for hurt. "-1" means
    /// no FX. The string holds name,bindex pairs, so "a,0,b,1" puts a on the hurt bone and b on the
    /// weapon bone; an unpaired last entry is ignored.
    /// </summary>
    private void playFX(string occu, SkillEffectTemplate sET, bool isCritical = false)
    {
        string psStr = null;
        if (occu == "prepare")
        {
            string[] sss = sET.prefab1.Split(new char[] { ';' });
            if (isCritical)
            {
                if (sss.Length > 1)
                {
                    psStr = sss[1];
                }
                else
                {
                    psStr = sss[0];
                }
            }
            else
            {
                psStr = sss[0];
            }
        }
        else if (occu == "cast")
        {
            psStr = sET.prefab2;
        }
        else if (occu == "hurt")
        {
            psStr = sET.prefab3;
        }

        if (psStr == "-1")
        {
            return;
        }
        string[] ss = psStr.Split(new char[] { ',' });

        for (int i = 0; i < (ss.Length / 2); i++)
        {

            string s1 = ss[i * 2];
            string s2 = ss[i * 2 + 1];
            int bIndex = int.Parse(s2);//0 means body, 1 means weapon

            GameObject clone = null;
            // A hurt prefab already playing under that name is toggled off and on to restart it
            // instead of spawning another copy.
            if (occu == "hurt")
            {
                if (playingHurtFXDict.ContainsKey(s1))
                {
                    clone = playingHurtFXDict[s1];
                    clone.SetActive(false);
                    clone.SetActive(true);
                    continue;
                }
                else
                {
                    clone = playPSPrefab(s1, bIndex, sET.isZoom == 1);
                    clone.SetActive(false);
                    clone.SetActive(true);
                    playingHurtFXDict[s1] = clone;
                    continue;
                }
            }
            else
            {
                clone = playPSPrefab(s1, bIndex, sET.isZoom == 1);
                clone.SetActive(false);
                clone.SetActive(true);
                // Effects with targettype 5 send their FX after 0.3 seconds to 1.2 units in front
                // of the first target, and the object is destroyed after 2.6 seconds.
                if (sET.targettype == 5)
                {
                    ArrayList al = sET.selectTarget(this);
                    if (al.Count > 0)
                    {
                        Character target1 = (Character)(al[0]);
                        Vector3 targetPos = target1.transform.position;
                        if (target1.side == Side.SIDE_LEFT)
                        {
                            targetPos.x += 1.2f;
                         }
                        else
                        {
                            targetPos.x -= 1.2f;
                        }
                        LeanTween.move(clone, targetPos, 0.3f).setDelay(0.3f);
                        Destroy(clone,2.6f);
                    }
                }
                if (occu == "prepare" || occu == "cast")
                {
                    playingSkillFXList.Add(clone);
                }
            }
        }
    }

    /// <summary>
    /// Scales the root's particle start size, each child's particle start size (or its transform
    /// scale if it has no particle system), and each grandchild's particle start size. Deeper
    /// levels are left as they are. For example, factor 2 doubles a child particle start size of
    /// 0.3 to 0.6.
    /// </summary>
    public static void scalePS(GameObject clone, float factor)
    {
        if (clone.particleSystem != null)
        {
            clone.particleSystem.startSize *= factor;
        }
        foreach (Transform child1 in clone.transform)
        {
            if (child1.gameObject.particleSystem != null)
            {
                child1.gameObject.particleSystem.startSize *= factor;
            }
            else
            {
                child1.localScale *= factor;
            }
            foreach (Transform child2 in child1.transform)
            {
                if (child2.gameObject.particleSystem != null)
                {
                    child2.gameObject.particleSystem.startSize *= factor;
                }
            }
        }
    }

    public void scalePSByVolumeFactor(GameObject clone)
    {
        scalePS(clone, volumeFactor);
    }

    /// <summary>
    /// A short FX on the hurt bone, scaled by volume and destroyed after half a second.
    /// </summary>
    public void playDingFX()
    {
        GameObject clone = playPSPrefab("buff1000", 0, true);
        Destroy(clone, 0.5f);
    }

    /// <summary>
    /// The clone is not put in any tracked list, so the caller must destroy it.
    /// </summary>
    public GameObject playCutSceneFX(string s, int posIndex)
    {
        return playPSPrefab(s, posIndex, true);
    }

    public GameObject playBuffFX(string s, int posIndex)
    {
        return playPSPrefab(s, posIndex, true);
    }

    /// <summary>
    /// Pauses particle systems through the whole hierarchy, at any depth.
    /// </summary>
    public static void pauseFX(GameObject fx)
    {
        if (fx.particleSystem != null)
        {
            fx.particleSystem.Pause();
        }
        foreach (Transform child1 in fx.transform)
        {
            pauseFX(child1.gameObject);
        }
    }

    public static void resumeFX(GameObject fx)
    {
        if (fx.particleSystem != null)
        {
            fx.particleSystem.Play();
        }
        foreach (Transform child1 in fx.transform)
        {
            resumeFX(child1.gameObject);
        }
    }

    /// <summary>
    /// Maps the position index to a parent and placement: -1 this root, 0 the hurt bone, 1 the
    /// weapon bone (both at scale 0.005), 2 the field at this position (mirrored on X for right
    /// side), 3 1.5 units in front by side, 4 2.4 units above, 6 the head bone turned like
    /// launchObj. Other values return null.
    /// </summary>
    private GameObject playPSPrefab(string s1, int bIndex, bool scaleByVolume)
    {
        GameObject clone = null;
        if (bIndex == -1)
        {
            clone = playPSPrefab(s1, gameObject.transform, new Vector3(0, 0, 0), gameObject.transform.rotation, new Vector3(1, 1, 1), scaleByVolume);
        }
        else if (bIndex == 0)
        {
            clone = playPSPrefab(s1, hurtBone.transform, new Vector3(0, 0, 0), hurtBone.transform.rotation, new Vector3(0.005f, 0.005f, 0.005f), scaleByVolume);
        }
        else if (bIndex == 1)
        {
            clone = playPSPrefab(s1, weaponBone.transform, new Vector3(0, 0, 0), weaponBone.transform.rotation, new Vector3(0.005f, 0.005f, 0.005f), scaleByVolume);
        }
        else if (bIndex == 2)
        {
            clone = playPSPrefab(s1, Field.instance.transform, transform.position, Quaternion.identity, new Vector3(1, 1, 1), scaleByVolume);
            // For right-side characters this replaces the volume-scaled local scale with (-1, 1,
            // 1).
            if (side == Side.SIDE_RIGHT)
            {
                clone.transform.localScale = new Vector3(-1, 1, 1);
            }
        }
        else if (bIndex == 3)
        {
            if (side == Side.SIDE_LEFT)
            {
                clone = playPSPrefab(s1, this.transform, new Vector3(1.5f, 0, 0), Quaternion.identity, new Vector3(1, 1, 1), scaleByVolume);
            }
            else
            {
                clone = playPSPrefab(s1, this.transform, new Vector3(-1.5f, 0, 0), Quaternion.identity, new Vector3(1, 1, 1), scaleByVolume);
            }
        }
        else if (bIndex == 4)
        {
            clone = playPSPrefab(s1, this.transform, new Vector3(0, 2.4f, 0), Quaternion.identity, new Vector3(1, 1, 1), scaleByVolume);
        }
        else if (bIndex == 6)
        {
            clone = playPSPrefab(s1, headBone.transform, new Vector3(0, 0, 0), launchObj.transform.rotation, new Vector3(1, 1, 1), scaleByVolume);
        }
        return clone;
    }

    /// <summary>
    /// Prefabs are cached in the field's shared dictionary and loaded from Resources FX on a miss.
    /// The clone is first parented to this object at unit scale so particle sizes can be scaled. It
    /// is then moved to the target parent with the given local position, world rotation and local
    /// scale, multiplied by volumeFactor when scaling. For example, bIndex 0 with volumeFactor 2
    /// ends at scale 0.01.
    /// </summary>
    private GameObject playPSPrefab(string psname, Transform parent, Vector3 localPosition, Quaternion rotation, Vector3 localScale, bool scaleByVolume)
    {
        GameObject pref = null;
        Field.instance.effectsDictionary.TryGetValue(psname, out pref);
        if(pref == null)
        {
            pref = Resources.Load("FX/" + psname) as GameObject;
            Field.instance.effectsDictionary[psname] = pref;
        }
        GameObject clone = Instantiate(pref) as GameObject;
        clone.transform.parent = gameObject.transform;
        clone.transform.localScale = new Vector3(1, 1, 1);
        if (scaleByVolume)
        {
            scalePSByVolumeFactor(clone);
        }
        clone.transform.parent = parent;
        clone.transform.localPosition = localPosition;
        clone.transform.rotation = rotation;
        if (scaleByVolume)
        {
            clone.transform.localScale = localScale * volumeFactor;
        }
        else
        {
            clone.transform.localScale = localScale;
        }


        return clone;
    }

    /// <summary>
    /// Does nothing when floating is not allowed. Otherwise followers are released, windup FX
    /// cancelled, and the speed set to force times (1 - resist), clamped between 0 and force. A
    /// speed below 0.0001 shows the ignore-float label, but the float status is still set.
    /// </summary>
    void floatCharacter(float force)
    {
        if (!stateMachine.canFloat())
        {
            return;
        }
        clearAllAttachedToThis();
        forceCancelPreparingSkill();
        fallVelocity = force * (1.0f - (float)(dataModel.getFloatResist()));
        if (fallVelocity > force)
        {
            fallVelocity = force;
        }
        if (fallVelocity < 0)
        {
            fallVelocity = 0;
        }
        if (fallVelocity < 0.0001f)
        {
            Field.instance.createDamageLabel(transform.position + new Vector3(0, 2.3f, 0) * volumeFactor, string.Empty, side, ShowBloodType.SBT_Ignore_Float);
        }
        // Each full floatResistStep of height removes floatResistRatio of the lift, down to 0. For
        // example, force 10, resist 0.3 and height 7 give step 1, factor 0.8 and speed 5.6; from
        // height 25 up the factor is 0.
        int step = (int)(transform.position.y / floatResistStep);
        float stepFactor = 1 - step * floatResistRatio;
        if (stepFactor < 0)
        {
            stepFactor = 0;
        }
        fallVelocity *= stepFactor;

        stateMachine.changeStatusTo(BattleStateMachine.Status.状态_受击_浮空);
    }

    /// <summary>
    /// Factor from the last castSkill call, passed to every skill and follow-up execute.
    /// </summary>
    private int skillFactor = 1;

    void continueFloat()
    {
        isFloatPaused = false;
    }

    public void pauseByHurt()
    {
    }

    /// <summary>
    /// The hurt clip gets the speed in animTimeScale again.
    /// </summary>
    public void continueByHurt()
    {
        animationCallback.setAnimSpeed(hurtAnimationName, animTimeScale);
    }

    public bool allowWakeAI()
    {
        return dataModel.allowWakeAI();
    }

    /// <summary>
    /// Hurt FX fade out after 0.5 seconds. Only the plain hit status returns to idle; floating,
    /// falling and casting statuses are left alone.
    /// </summary>
    public void hurtFinished()
    {
        removeFX("hurt", 0.5f);
        if (stateMachine.getStatus() == BattleStateMachine.Status.状态_受击1)
        {
            stateMachine.changeStatusTo(BattleStateMachine.Status.状态_闲置);
        }
    }

    /// <summary>
    /// The current cast clip gets the speed in animTimeScale again.
    /// </summary>
    public void continueBySkillWait()
    {
        if(currentSkill != null)
        {
            animationCallback.setAnimSpeed(currentSkill.castAnimationName, 1.0f * animTimeScale);
        }
    }

    /// <summary>
    /// The buff is created with the attacker's data model as source and executed at once.
    /// </summary>
    public void addBuff(Character attacker, int sid, int level, int factor)
    {
        Buff buff = dataModel.addBuff(attacker.dataModel, sid, level, factor);
        buff.execute();
    }

    public void getupFinished()
    {
        stateMachine.changeStatusTo(BattleStateMachine.Status.状态_闲置);
    }

    /// <summary>
    /// Stores the scale and applies it to every clip state on the model.
    /// </summary>
    public void changeAnimTimeScale(float _scale)
    {
        animTimeScale = _scale;
        foreach (AnimationState state in animationCallback.animation)
        {
            state.speed = _scale;
        }
    }

    /// <summary>
    /// Landing zeroes fall speed. A character that died in the air only now goes to 状态_死亡中 and is
    /// reported to the field, pairing with die's airborne branch; a living one plays the get-up
    /// clip.
    /// </summary>
    public void landAfterFalldown()
    {
        CutSceneManager.landFinished(gameObject);
        fallVelocity = 0;
        if (isDead)
        {
            stateMachine.changeStatusTo(BattleStateMachine.Status.状态_死亡中);
            Field.instance.characterDie(this);
        }
        else
        {
            fallVelocity = 0;
            forceGoAnim(getupAnimationName, null);
        }
    }

    /// <summary>
    /// Runs the follow-up of a small skill: the first effect with next 0 or higher hands over to
    /// that next effect, with currentSkill set to null so skillRelease uses the template. With
    /// nextmovetype 1 the caster dashes to the marked target, or to the first target the next
    /// effect selects, and finishes if none exists; other move types play in place. Without any
    /// next effect the skill finishes.
    /// </summary>
    public void moveCharacterAfterFirstHitOfSmallSkill()
    {
        skillReleaseCount = 0;
        posBeforeMoveAfterFirstHitOfSmallSkill = transform.position;
        bool found = false;
        SkillTemplate st = (SkillTemplate)(SkillTemplate.manager[currentSkill.sid]);
        for (int i = 0; i < st.effects.Length; i++)
        {
            int ref1 = st.effects[i];
            SkillEffectTemplate stet = (SkillEffectTemplate)(SkillEffectTemplate.manager[ref1]);
            int next = stet.next;
            if (next >= 0)
            {
                found = true;
                stateMachine.changeStatusTo(BattleStateMachine.Status.状态_起手_小招);
                SkillEffectTemplate stet1 = (SkillEffectTemplate)(SkillEffectTemplate.manager[next]);
                if (stet.nextmovetype == 1)
                {
                    if (targetOfFirstHitOfSmallSkill != null)
                    {
                        posBeforeMoveAfterFirstHitOfSmallSkill = transform.position;
                        currentSkill = null;
                        currentSkillEffectTemplate = stet1;
                        moveCharacterAfterFirstHitOfSmallSkill(targetOfFirstHitOfSmallSkill);
                        playCastSkillAnim(currentSkillEffectTemplate, currentSkillEffectTemplate.amimation);
                        playSound(soundSkillSource, stet1.skillVoice);
                        targetOfFirstHitOfSmallSkill = null;
                    }
                    else
                    {
                        ArrayList al = stet1.selectTarget(this, false, true);
                        if (al.Count > 0)
                        {
                            posBeforeMoveAfterFirstHitOfSmallSkill = transform.position;
                            currentSkill = null;
                            currentSkillEffectTemplate = stet1;
                            Character target1 = (Character)(al[0]);
                            moveCharacterAfterFirstHitOfSmallSkill(target1);
                            playCastSkillAnim(currentSkillEffectTemplate, currentSkillEffectTemplate.amimation);
                            playSound(soundSkillSource, stet1.skillVoice);
                        }
                        else
                        {
                            skillFinish();
                        }
                    }
                }
                else
                {
                    currentSkill = null;
                    currentSkillEffectTemplate = stet1;
                    playCastSkillAnim(currentSkillEffectTemplate, currentSkillEffectTemplate.amimation);
                    playSound(soundSkillSource, stet1.skillVoice);
                }
                break;
            }
        }
        if (!found)
        {
            skillFinish();
        }
    }

    /// <summary>
    /// Pauses every other character, then tweens over 0.1 seconds to the target's height, this
    /// character's depth, and one third of the normal attack range short of the target on X; a
    /// field callback after 0.1 seconds resumes the others. For example, target X 10 and range 3
    /// put a left-side caster at 9. The camera follows only when the target is above height 2.
    /// </summary>
    void moveCharacterAfterFirstHitOfSmallSkill(Character target)
    {
        Field.instance.pauseAllCharactersExcept(this);
        float x = target.transform.position.y;
        float z = transform.position.z;
        float position = target.transform.position.x;
        float gap = getNormalAttackRangeInMeter() / 3f;
        if (side == Side.SIDE_LEFT)
        {
            position -= gap;
        }
        else
        {
            position += gap;
        }
        LeanTween.move(gameObject, new Vector3(position,x,z), 0.1f);
        LeanTween.delayedCall(Field.instance.gameObject, 0.1f, Field.instance.resumeAllCharacters);

        if (target.transform.position.y > 2)
        {
            Field.instance.focusWarrior(this, new Vector3(position, x, z), 0.1f, 100);
        }
    }

    /// <summary>
    /// Ignored when already following obj. Otherwise this character joins the attacker's attaches,
    /// follows it, and keeps half of the attacker's range for this effect in front of it together
    /// with the current height gap; for example, range 2 gives X offset +1 for a left-side target.
    /// A non-Character obj keeps the full current offset. Fall speed is zeroed while stuck.
    /// </summary>
    void attachTo(GameObject obj, SkillEffectTemplate seft)
    {
        if (stateMachine.moveFollower == obj)
        {
            return;
        }
        Character charObj = obj.GetComponent<Character>();
        if (charObj != null)
        {
            charObj.stateMachine.attaches.Add(this);
        }
        stateMachine.moveFollower = obj;
        if (charObj != null)
        {

            charObj.stateMachine.attaches.Add(this);
            float odef = charObj.transform.position.x;
            float ndef = charObj.getAttackRangeInMeter(seft) * 0.5f;
            Vector3 d = stateMachine.moveFollower.transform.position - transform.position;
            if (side == Side.SIDE_LEFT)
            {
                stateMachine.moveRelativePos = new Vector3(ndef, d.y, 0);
            }
            else
            {
                stateMachine.moveRelativePos = new Vector3(-ndef, d.y, 0);
            }
        }
        else
        {
            Vector3 d = stateMachine.moveFollower.transform.position - transform.position;
            stateMachine.moveRelativePos = new Vector3(d.x, d.y, 0);
        }
        stateMachine.changeStatusTo(BattleStateMachine.Status.状态_被小招_粘住);
        fallVelocity = 0;
    }

    /// <summary>
    /// Stops following. A living character goes back to the floating hit status; a dead one keeps
    /// its status.
    /// </summary>
    void dettachFrom(GameObject obj)
    {

        stateMachine.moveFollower = null;
        if (!isDead)
        {
            stateMachine.changeStatusTo(BattleStateMachine.Status.状态_受击_浮空);
        }
    }

    /// <summary>
    /// Detaches every follower and then empties the list, so no follower keeps moving with this
    /// character after a hit, float, death or jump-back.
    /// </summary>
    void clearAllAttachedToThis()
    {
        for (int index = 0; index < stateMachine.attaches.Count; index++)
        {
            Character follower = stateMachine.attaches[index];
            follower.dettachFrom(gameObject);
        }
        stateMachine.attaches.Clear();
    }

    /// <summary>
    /// Followers are released and the caster tweens back over 0.2 seconds. skillFinish runs first
    /// and then the jump-back status is set, so the finish's idle does not replace it. A tutorial
    /// step on one stage sid drives the camera itself; otherwise the camera unfocuses from this
    /// character.
    /// </summary>
    void jumpBack(Vector3 pos)
    {
        clearAllAttachedToThis();
        LeanTween.move(gameObject, pos, 0.2f);
        skillFinish();
        stateMachine.changeStatusTo(BattleStateMachine.Status.状态_浮空_小招收手跳回);
        bool result = BattleTutorial.instance.checkAndExecuteTutorial(BattleTutorialCheckPoint.BTCP_SMALL_SKILL_MOVE_BACK);
        if (result && Field.battleInfo.stageSID == 102)
        {
            if (result && Field.battleInfo.stageSID == 102 && BattleTutorial.instance.lastStep == 12)
            {
                Field.instance.mycamera.unfocusSlow();
            }
            else
            {
                Field.instance.mycamera.setInFocus(false);
            }
        }
        else
        {
            Field.instance.unfocus(this, 0.2f);
        }
    }

    /// <summary>
    /// The saved position is moved to ground height before jumping back, so the caster lands rather
    /// than returning mid-air.
    /// </summary>
    public void backToPosAfterSecondHitOfSmallSkill()
    {
        posBeforeMoveAfterFirstHitOfSmallSkill.y = 0;
        jumpBack(posBeforeMoveAfterFirstHitOfSmallSkill);
    }

    /// <summary>
    /// Range of the first effect of skills[0]. An empty skill list is logged. 0 is returned only
    /// when that skill has no effects.
    /// </summary>
    public float getNormalAttackRangeInMeter()
    {
        if (skills.Count <= 0)
        {
            Debug.LogError("没有普攻 " + sid);
        }
        SkillTemplate st = (SkillTemplate)(SkillTemplate.manager[skills[0].sid]);
        for (int i = 0; i < st.effects.Length; i++)
        {
            int ref1 = st.effects[i];
            SkillEffectTemplate stet = (SkillEffectTemplate)(SkillEffectTemplate.manager[ref1]);
            return getAttackRangeInMeter(stet);
        }

        if (skills.Count <= 0)
        {
            Debug.LogError("普攻没有法术 " + sid);
        }
        return 0.0f;
    }

    /// <summary>
    /// With israngechange 1 the range grows with body size: attackrange 3, baseVolume 1 and
    /// volumeFactor 1.5 give 4.5, otherwise 3.
    /// </summary>
    public float getAttackRangeInMeter(SkillEffectTemplate tmpl)
    {
        if (tmpl.israngechange == 1)
        {
            return baseVolume * tmpl.attackrange * volumeFactor;
        }
        else
        {
            return baseVolume * tmpl.attackrange;
        }
    }

    /// <summary>
    /// Open interval one body width wide around this X; for example, X 5 and width 1 accept values
    /// strictly between 4.5 and 5.5.
    /// </summary>
    public bool isXInCharacter(float x)
    {
        float f = getWidthInMeter();
        return x > transform.position.x - f / 2 && x < transform.position.x + f / 2;
    }
    /// <summary>
    /// Tests whether the span between xa and xb, in either order, overlaps the body's X extent,
    /// endpoints included. For example, body 4.5..5.5 and span 6..5.5 overlap. With considerY, h
    /// must also lie strictly within two body widths of this Y.
    /// </summary>
    public bool isCharacterInZone(float xa, float xb, bool considerY, float h)
    {
        bool res = false;
        float f = getWidthInMeter();
        float left = transform.position.x - f / 2;
        float right = transform.position.x + f / 2;
        if (xa < xb)
        {
            if (xb < left)
            {
                res = false;
            }
            else if (xa > right)
            {
                res = false;
            }
            else
            {
                res = true;
            }
        }
        else
        {
            if (xa < left)
            {
                res = false;
            }
            else if (xb > right)
            {
                res = false;
            }
            else
            {
                res = true;
            }
        }
        if (considerY)
        {
            if (res)
            {
                if (h > transform.position.y - f * 2 && h < transform.position.y + f * 2)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        else
        {
            return res;
        }
    }

    /// <summary>
    /// Body width is baseVolume times volumeFactor, also used by isXInCharacter and
    /// isCharacterInZone.
    /// </summary>
    public float getWidthInMeter()
    {
        return baseVolume * volumeFactor;
    }

    public int getProfession()
    {
        return dataModel.getProfession();
    }

    public SanguoHero getSanguoHero()
    {
        return dataModel.getSanguoHero();
    }

    public float getDangerRangeInMeter()
    {
        return getNormalAttackRangeInMeter();
    }

    public float getProperty(CharacterDataModel.PropertyType pt)
    {
        return dataModel.getValue(pt);
    }

    public void setProperty(CharacterDataModel.PropertyType pt, float v)
    {
        dataModel.setProperty(pt, v);
    }

    public int getKind()
    {
        return dataModel.getKind();
    }

    public int getMonsterPriority()
    {
        return dataModel.getMonsterPriority();
    }

    /// <summary>
    /// Measures the X distance to the first potential target of the normal attack, so at least one
    /// target must exist; closer than the normal attack range counts as danger.
    /// </summary>
    public bool isInDanger()
    {
        ArrayList al = getPotentialTarget(0);
        float dis = Mathf.Abs(transform.position.x - ((Character)al[0]).transform.position.x);
        if (dis < getDangerRangeInMeter())
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool hasFloatResistBuff()
    {
        return !dataModel.allowFloat();
    }

    /// <summary>
    /// Animation speed saved by pause and restored by resume.
    /// </summary>
    private bool isPaused = false;
    private float speedBeforePause = 1;
    [HideInInspector]
    public float summetPauseTime = -1;

    /// <summary>
    /// Freezes this character: saves the current clip speed, sets it to 0, flags the state machine,
    /// and pauses the prepare timer and the warning tween.
    /// </summary>
    public void pause()
    {
        isPaused = true;
        speedBeforePause = animationCallback.getCurrentAnimSpeed();
        animationCallback.setAnimSpeed(0);
        stateMachine.isPausing = true;
        skillPrepareTimer.pause();
        if(warningObj != null)
        {
            LeanTween.pause(warningObj);
        }
    }

    /// <summary>
    /// Acts only after a pause, restoring the saved clip speed, the state machine flag, the timer
    /// and the warning tween.
    /// </summary>
    public void resume()
    {
        if (isPaused)
        {
            isPaused = false;
            animationCallback.setAnimSpeed(speedBeforePause);
            stateMachine.isPausing = false;
            skillPrepareTimer.resume();
            if (warningObj != null)
            {
                LeanTween.resume(warningObj);
            }
        }
    }

    /// <summary>
    /// Height per step and lift fraction lost per step used by floatCharacter; five steps (height
    /// 25) remove all lift.
    /// </summary>
    private int floatResistStep = 5;
    private float floatResistRatio = 0.2f;
}

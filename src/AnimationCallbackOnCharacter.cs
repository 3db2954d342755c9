/*
 * Sits on a character's animated model: it plays clips for the Character and relays animation
 * events back to it. Update polls the watched clip, and once it stops playing it sends the message
 * "<clip name>finished" to this object. That message reaches handlers such as
 * battleattack01finished or die01finished, which end skills, move the character or change its
 * battle state. A vertigo flag makes play swap idle requests for the vertigo clip while the
 * character is stunned.
 */
using UnityEngine;

public class AnimationCallbackOnCharacter : MonoBehaviour
{
    public Character character;

    private bool isPausingDazhao = false;
    private float pauseDazhaoTime = 1f;
    private float pauseDazhaoAcc = 0f;

    /// <summary>
    /// Null means no clip is being watched; a non-null value is cleared once that clip stops.
    /// </summary>
    public string currentAnimName = null;

  
    void Awake()
    {
        // Starting at the idle name makes Update watch idle from the first frame.
        currentAnimName = Character.idleAnimationName;
        thisAnimation = GetComponent<Animation>();
    }

    Animation thisAnimation;

    void Update()
    {
        if (currentAnimName != null && thisAnimation.IsPlaying(currentAnimName) == false)
        {
            //动画已经播放完成了，发消息
            string messageName = currentAnimName + "finished";
            // Cleared before sending so each clip reports once; a handler that calls play sets a
            // new name, and that clip is watched next.
            currentAnimName = null;
           
            // DontRequireReceiver lets clips with no matching handler end without an error.
            SendMessage(messageName, SendMessageOptions.DontRequireReceiver);
        }
    }

   

    void playRunStepSound()
    {
        character.playRunStepSound();
    }

    public void playSlash(int index)
    {
    }
    //小技能第一击
    private void battleattack01finished()
    {
        skillFinish();
    }

    //小技能第二击
    private void battleattack02finished()
    {
        character.moveCharacterAfterFirstHitOfSmallSkill();
    }

    //小技能第三击
    private void battleattack03finished()
    {
        // The third hit ends the skill here only for monsters, and only while the field is not in
        // a big skill.
        if (character.getIsMonster() && !Field.instance.isFieldInBigSkill())
        {
            skillFinish();
        }
    }

    //小技能第四击
    private void battleattack04finished()
    {
        character.backToPosAfterSecondHitOfSmallSkill();
        skillFinish();
    }

    //大招第一击动作播放完成
    private void battlecriticalattack01finished()
    {
        skillFinish();
    }

    private void skillFinish()
    {
        character.skillFinish(false);
    }


    public void play(string animName, float startTime, float speed)
    {
        // While the swap is on, an idle request plays vertigo instead, and vertigo becomes the
        // watched clip.
        if (replaceIdleByVertigo && animName == Character.idleAnimationName)
        {
            animName =  Character.vertigoAnimationName;
        }
        // A missing clip is only logged; currentAnimName keeps the earlier clip.
        if (thisAnimation[animName] != null)
        {
            thisAnimation.Play(animName);
            // Start time and speed are set after Play so they apply to the state that was just
            // started.
            thisAnimation[animName].time = startTime;
            thisAnimation[animName].speed = speed;
            // AlwaysAnimate keeps the clip advancing when the model is off-screen, so it still
            // ends and reports.
            thisAnimation.cullingType = AnimationCullingType.AlwaysAnimate;

            currentAnimName = animName;
        }
        else
        {
            Debug.Log("<color=red>role " + name + " doesnt have anim : " + animName + "</color>");
        }
    }

    public void setAnimSpeed(string animName, float speed)
    {
        if (thisAnimation[animName] == null)
        {
            Debug.Log("人物" + name + "缺少动画" + animName);
        }
        else
        {
            thisAnimation[animName].speed = speed;
        }
    }

    public void setAnimSpeed(float speed)
    {
        if (currentAnimName != null)
        {
            animation[currentAnimName].speed = speed;
        }
    }

    public float getCurrentAnimSpeed()
    {
        if (currentAnimName != null)
        {
            return thisAnimation[currentAnimName].speed;
        }

        // With no watched clip the speed is reported as 1.
        return 1f;
    }


    void falldownfinished()
    {
        character.landAfterFalldown();
    }

    public void pauseAnim(float t)
    {
        // Freezes the current clip at speed 0; after t seconds continueAnim sets whatever clip is
        // current then to speed 1, not to its earlier speed.
        LeanTween.delayedCall(t, continueAnim);
        thisAnimation[currentAnimName].speed = 0f;
    }

    private void continueAnim()
    {
        thisAnimation[currentAnimName].speed = 1f;
    }

    void skillHurt()
    {
        character.skillRelease(SkillEffectTemplate.SkillBeattackedBehaviourType.SBBT_受击_浮空_非首次);
    }

    void skillHurtFloat()
    {
        character.skillRelease(SkillEffectTemplate.SkillBeattackedBehaviourType.SBBT_受击_浮空_首次);
    }

    void skillHurt3()
    {
        character.skillRelease(SkillEffectTemplate.SkillBeattackedBehaviourType.SBBT_受击_3);
    }

    void pauseByHurt()
    {
        character.pauseByHurt();
    }

    //受击动画完成回调
    void hitfinished()
    {
        character.hurtFinished();
    }

    void getupfinished()
    {
        character.getupFinished();
    }


    void setGlobalTimeScale(float scale)
    {
        Time.timeScale = scale * Field.instance.getBaseTimeScale();
    }
 
    void jumpback()
    {
        character.backToPosAfterSecondHitOfSmallSkill();
    }

    private void die01finished()
    {
        // Sinks the model 3 × volumeFactor units below its current position over 1 second, then
        // switches the state machine to death.
        LeanTween.move(character.gameObject, transform.position- new Vector3(0, 3f * character.volumeFactor, 0), 1f);
        character.stateMachine.changeStatusTo(BattleStateMachine.Status.状态_死亡);
    }

    bool replaceIdleByVertigo = false;
    public void beginReplaceIdleByVertigo()
    {
        Debug.Log("beginReplaceIdleByVertigo");
        replaceIdleByVertigo = true;

        //正在播放休闲动作，那么换成眩晕动作播放
        if (currentAnimName == Character.idleAnimationName && animation[Character.vertigoAnimationName] != null)
        {
            thisAnimation.Play(Character.vertigoAnimationName);
            currentAnimName = Character.vertigoAnimationName;
        }
    }

    public void endReplaceIdleByVertigo()
    {
        Debug.Log("endReplaceIdleByVertigo");
        replaceIdleByVertigo = false;

        // Idle is restored only if vertigo is the watched clip; any other clip keeps playing.
        if (currentAnimName == Character.vertigoAnimationName)
        {
            thisAnimation.Play(Character.idleAnimationName);
            currentAnimName = Character.idleAnimationName;
        }
    }
}

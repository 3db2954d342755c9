/*
 * Applies one timed effect from a BuffTemplate entry to a character and undoes it when it ends.
 * init must run first: it reads the template, scales the duration, spawns the loop and trigger
 * effect objects, and leaves the buff inactive. execute then switches the buff on and applies a
 * stun or a property change. It also fires the periodic effect once. While the buff is active,
 * Update counts elapsed time, repeats the periodic effect every interval and ends the buff at its
 * duration. internalDie reverses exactly the amounts that execute stored, destroys the effect
 * objects and then destroys the buff's own object.
 */
using UnityEngine;

public class Buff : MonoBehaviour
{
    /// <summary>
    /// This is the key into BuffTemplate.manager that every method uses to look up the template
    /// again.
    /// </summary>
    public int sid;
    int level;
    float life;

    bool hasInterval;
    float intervalAcc;
    float interval;
    float duration;
    bool isActive;
    /// <summary>
    /// The multiplier applied to periodic damage, to property changes and, for effect types 300 and
    /// 400, to the duration.
    /// </summary>
    int factor;

    protected CharacterDataModel provider;
    protected CharacterDataModel caster;

    GameObject loopFXGO;
    GameObject activeFXGO;

    /// <summary>
    /// These hold the exact amounts that execute added. internalDie subtracts these stored values
    /// instead of recomputing them, so the property returns to where it was even if patk or matk
    /// changed in between.
    /// </summary>
    int valueChangedFor3001;
    int valueChangedFor3002;

    void Start()
    {

    }

    void Update()
    {
        if (isActive)
        {
            life += Time.deltaTime;
            // The comparison is strict, so the buff ends on the first frame after the duration has
            // passed. A negative template duration was already turned into 999999 seconds by init.
            if (life > duration)
            {
                internalDie();
                provider.removeBuff(this);
            }

            if (hasInterval)
            {
                intervalAcc += Time.deltaTime;
                if (intervalAcc > interval)
                {
                    // Subtracting the interval keeps the overshoot, so ticks stay on schedule even
                    // when frame times vary. An interval of 0 passes the check in init, so the
                    // tick then fires on every frame with a positive deltaTime.
                    intervalAcc -= interval;
                    activeBuff();
                }
            }
        }
    }

    public void pause()
    {
        if (loopFXGO != null)
        {
            Character.pauseFX(loopFXGO);
        }

        if (activeFXGO != null)
        {
            Character.pauseFX(activeFXGO);
        }
    }

    public void resume()
    {
        if (loopFXGO != null)
        {
            Character.resumeFX(loopFXGO);
        }

        if (activeFXGO != null)
        {
            Character.resumeFX(activeFXGO);
        }
    }

    void activeBuff()
    {
        if (provider == null || provider.character == null)
            return;

        if (activeFXGO != null)
        {
            activeFXGO.SetActive(true);
            // The trigger effect is shown for one second per tick. internalDie uses the same
            // one-second delay when it destroys this object.
            LeanTween.delayedCall(gameObject, 1.0f, activeBuffFinish);
        }

        BuffTemplate bt = (BuffTemplate)BuffTemplate.manager[sid];

        if (bt.effectType == 200)
        {
            //灼烧
            int lossLife = (int)((bt.value + bt.coefvalue * level + bt.coefcoefvalue * level * level) * caster.character.getProperty(CharacterDataModel.PropertyType.PT_matk)) * factor;
            // The (int) cast truncates before factor multiplies the result. With value 10,
            // coefvalue 2, coefcoefvalue 0, level 3 and caster matk 50, the result is (int)(16*50)
            // = 800, which factor 2 makes 1600. Effect 200 passes true and hits even a dead
            // target. Effect 201 passes false and is skipped once the target is dead.
            provider.character.beattacked(caster.character, true, lossLife, false, false);
        }
        else if (bt.effectType == 201)
        {
            //流血
            int lossLife = (int)((bt.value + bt.coefvalue * level + bt.coefcoefvalue * level * level) * caster.character.getProperty(CharacterDataModel.PropertyType.PT_matk)) * factor;
            if (!provider.character.isDead)
            {
                provider.character.beattacked(caster.character, false, lossLife, false, false);
            }
        }
    }

    void activeBuffFinish()
    {
        if (activeFXGO != null)
        {
            activeFXGO.SetActive(false);
        }
    }

    public virtual void execute()
    {
        isActive = true;

        if (loopFXGO != null)
        {
            loopFXGO.SetActive(true);
        }


        BuffTemplate bt = (BuffTemplate)BuffTemplate.manager[sid];

        // A stun is applied only to a character that is neither dying nor dead, but the break
        // label is shown in either case.
        if (bt.effectType == 100)
        {
            //眩暈
            if (provider.character.stateMachine.getStatus()
                != BattleStateMachine.Status.状态_死亡中
                &&
                provider.character.stateMachine.getStatus()
                != BattleStateMachine.Status.状态_死亡)
            {
                provider.character.skillFinish(false);
                provider.character.animationCallback.beginReplaceIdleByVertigo();
                BattleCardManager.instance.lockSlotForCharacter(provider.character, true);
            }
            Field.instance.createDamageLabel(provider.character.transform.position + new Vector3(0.0f, 2.3f, 0.0f) * provider.character.volumeFactor, string.Empty, provider.character.side, ShowBloodType.SBT_Break);
        }
        else if (bt.effectType == 300)
        {
            //屬性減益
            valueChangedFor3001 = (int)((bt.value + bt.coefvalue * level + bt.coefcoefvalue * level * level) * factor);

            // valueChangedFor3001 already holds the template sum times factor. Only type 27
            // overwrites it with amounts derived from current attack. With a sum of 1000, factor 1
            // and patk 250, ratio27 is 0.1 and patk rises by 25.
            if (bt.propertytype == 27)
            {
                // For type 27 the sum is in ten-thousandths and is scaled by current patk and
                // matk; the int cast runs after that scaling.
                float ratio27 = ((bt.value + bt.coefvalue * level + bt.coefcoefvalue * level * level) / 10000.0f) * factor;
                valueChangedFor3001 = (int)(ratio27 * provider.getValue(CharacterDataModel.PropertyType.PT_patk));
                valueChangedFor3002 = (int)(ratio27 * provider.getValue(CharacterDataModel.PropertyType.PT_matk));

                provider.setProperty(CharacterDataModel.PropertyType.PT_patk, provider.getValue(CharacterDataModel.PropertyType.PT_patk) + valueChangedFor3001);
                provider.setProperty(CharacterDataModel.PropertyType.PT_matk, provider.getValue(CharacterDataModel.PropertyType.PT_matk) + valueChangedFor3002);
            }
            else if (bt.propertytype == 6 || bt.propertytype == 7 || bt.propertytype == 8
                   || bt.propertytype == 9 || bt.propertytype == 10 || bt.propertytype == 13
                   || bt.propertytype == 14 || bt.propertytype == 15 || bt.propertytype == 16
                   || bt.propertytype == 21 || bt.propertytype == 22 || bt.propertytype == 23
                   || bt.propertytype == 24 || bt.propertytype == 25 || bt.propertytype == 28
                   || bt.propertytype == 29 || bt.propertytype == 30 || bt.propertytype == 31
                   || bt.propertytype == 32 || bt.propertytype == 33 || bt.propertytype == 34
                   || bt.propertytype == 35 || bt.propertytype == 36)
            {
                // These property types are kept in ten-thousandths like the sum above, so it is
                // added as it is: 500 with factor 2 adds 1000.
                
                CharacterDataModel.PropertyType ptype = (CharacterDataModel.PropertyType)bt.propertytype;
                provider.setProperty(ptype, provider.getValue(ptype) + valueChangedFor3001);
            }
            else
            {
                CharacterDataModel.PropertyType ptype = (CharacterDataModel.PropertyType)bt.propertytype;
                provider.setProperty(ptype, provider.getValue(ptype) + valueChangedFor3001);
            }
        }
        // Periodic effects tick once right away, before the first interval has elapsed.
        activeBuff();
    }

    public virtual void die()
    {
        internalDie();
    }

    void internalDie()
    {
        // Unity's overloaded equality makes this true for an already destroyed component, so a
        // second call through Update or die does nothing.
        if (this == null || gameObject == null)
            return;

        isActive = false;
        life = 0.0f;

        BuffTemplate bt = (BuffTemplate)BuffTemplate.manager[sid];

        if (bt.effectType == 100)
        {
            // The stun is undone only for a living character.
            if (provider.character != null && !provider.character.isDead)
            {
                provider.character.animationCallback.endReplaceIdleByVertigo();
                BattleCardManager.instance.lockSlotForCharacter(provider.character, false);
            }
        }
        else if (bt.effectType == 300)
        {
            if (bt.propertytype == 27)
            {
                provider.setProperty(CharacterDataModel.PropertyType.PT_patk, provider.getValue(CharacterDataModel.PropertyType.PT_patk) - valueChangedFor3001);
                provider.setProperty(CharacterDataModel.PropertyType.PT_matk, provider.getValue(CharacterDataModel.PropertyType.PT_matk) - valueChangedFor3002);
            }
            else
            {
                CharacterDataModel.PropertyType ptype = (CharacterDataModel.PropertyType)bt.propertytype;
                provider.setProperty(ptype, provider.getValue(ptype) - valueChangedFor3001);
            }
        }

        if (loopFXGO != null)
            Destroy(loopFXGO);
        if (activeFXGO != null)
            Destroy(activeFXGO, 1.0f);

        Destroy(gameObject);
    }

    public void init(CharacterDataModel c1, CharacterDataModel c2, int _sid, int _level, int _factor)
    {
        sid = _sid;
        level = _level;
        caster = c1;
        provider = c2;
        factor = _factor;

        BuffTemplate bt = (BuffTemplate)BuffTemplate.manager[sid];
        duration = bt.duration;

        // For example, a 5-second template duration with factor 2 lasts 10 seconds. The
        // multiplication happens before the negative check below.
        if (bt.effectType == 300 || bt.effectType == 400)
        {
            //增減益Buff受因子影響
            duration *= factor;
        }

        //loopFX
        if (bt.addeffect == null || bt.addeffect == string.Empty || bt.addeffect == "-1")
        {


        }
        else
        {
            // The text is expected as a path and a bone index separated by a comma. Missing the
            // comma throws IndexOutOfRangeException, and a non-numeric index makes int.Parse throw
            // FormatException.
            string[] pathAndBoneName = bt.addeffect.Split(new char[] { ',' });
            loopFXGO = provider.character.playBuffFX(pathAndBoneName[0], int.Parse(pathAndBoneName[1]));
        }
        //activeFX
        if (bt.triggereffect == null || bt.triggereffect == string.Empty || bt.triggereffect == "-1")
        {


        }
        else
        {
            string[] pathAndBoneName = bt.triggereffect.Split(new char[] { ',' });
            activeFXGO = provider.character.playBuffFX(pathAndBoneName[0], int.Parse(pathAndBoneName[1]));

            // The trigger effect starts hidden. activeBuff shows it on each tick.
            activeFXGO.SetActive(false);
        }

        if (duration < 0.0f)
        {
            duration = 999999.0f;
        }

        life = 0.0f;

        if (bt.interval >= 0.0f)
        {
            hasInterval = true;
            interval = bt.interval;
            intervalAcc = 0.0f;
        }
        else
        {
            hasInterval = false;
        }

        // The buff does nothing in Update until execute sets this flag.
        isActive = false;
    }
}

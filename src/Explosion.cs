/*
 * Applies a skill effect's damage and buffs, repeated at intervals. attacker, seet, skillLevel and
 * skillFactor must be set before beginExecute, which stores the center and behaviour and either
 * executes at once or lets Update wait out damagedelay. Each execute increments hurtCount, hits
 * targets and restarts the interval wait; Update executes again after each damageinterval until
 * hurtCount reaches damagecount, then invokes the finish callback. Example: damagecount 3 with
 * interval 0.5 hits at about 0, 0.5 and 1.0 s, and calls back at about 1.5 s.
 */
using UnityEngine;
using System.Collections.Generic;

public class Explosion : MonoBehaviour
{
    [HideInInspector]
    public Character attacker;
    [HideInInspector]
    public SkillEffectTemplate seet;
    [HideInInspector]
    public int skillLevel;
    [HideInInspector]
    public int skillFactor;

    float delayAcc = 0;
    bool isDelaying = false;

    bool isWaitingNextHurt = false;
    float waitingNextHurtAcc = 0;

    int hurtCount = 0;

    Character centerCharacter = null;   //这个默认为对方 走到谁身上就以谁为中心   也可以是自己 原地爆炸
    SkillEffectTemplate.SkillBeattackedBehaviourType behaviourType;

    Callback explosionFinishedCallback = null;
    void Update()
    {
        if (isDelaying)
        {
            delayAcc += Time.deltaTime;
            if (delayAcc > seet.damagedelay)
            {
                execute();
                isDelaying = false;
                delayAcc = 0;
            }
        }

        if (isWaitingNextHurt)
        {
            waitingNextHurtAcc += Time.deltaTime;
            if(waitingNextHurtAcc > seet.damageinterval)
            {
                if(hurtCount < seet.damagecount)
                {
                    execute();
                    waitingNextHurtAcc = 0;
                }
                else
                {
                    isWaitingNextHurt = false;
                    if (explosionFinishedCallback != null)
                    {
                        explosionFinishedCallback();
                    }
                }
            }
        }
    }

    public void beginExecute(Character cc,SkillEffectTemplate.SkillBeattackedBehaviourType bt,Callback _finish = null)
    {
        explosionFinishedCallback = _finish;
        centerCharacter = cc;
        behaviourType = bt;
        // Delays at or below this tiny threshold count as zero, so execute runs in this same call.
        if (seet.damagedelay > 0.000001f)
        {
            isDelaying = true;
            delayAcc = 0;
        }
        else
        {
            execute();
        }
    }

    void addBuffs(Character c,Character attacker)
    {
        // bombBuffs holds comma-separated buff ids; ids of zero or below are skipped.
        string[] array = seet.bombBuffs.Split(',');
        for (int i = 0; i < array.Length; i++)
        {
            int bid = int.Parse(array[i]);
            if (bid <= 0) continue;
            c.addBuff(attacker, bid, skillLevel,skillFactor);
        }
    }

    void execute()
    {
        hurtCount++;
        //暂时只处理施法的时候，跟随方式为位置 方向可以不必假如到模版里面去，我能从攻击者身上取到屎
        List<Character> cs = null;

        //判定目标是敌方还是攻击者(自己)
        if (seet.target == SkillTargetType.SkillTargetType_敌人)
        {
            if (attacker.side == BattleSide.SIDE_猛男)
            {
                cs = Field.instance.enemies;
            }
            else
            {
                cs = Field.instance.mes;
            }
        }
        else
        {
            if (attacker.side == BattleSide.SIDE_猛男)
            {
                cs = Field.instance.mes;
            }
            else
            {
                cs = Field.instance.enemies;
            }
        }

        // When both ranges are negative, only the center character is hit; when both are below
        // -1.5, beattacked receives false instead of true.
        if (seet.bombrangex < 0.0 && seet.bombrangey < 0.0)
        {
            //爆炸的范围判定没有波及到任何敌人
            if (centerCharacter == null)
            {
                Debug.LogError("ERROR !!!! no center character for explosion !!!");
            }
            else
            {
                if(seet.bombrangex < -1.5f && seet.bombrangey < -1.5f)
                {
                    //既不计算本体伤害1 也不计算本体伤害2 
                    centerCharacter.beattacked(attacker, skillLevel, seet, behaviourType, false, hurtCount-1, skillFactor);
                }
                else
                {
                    centerCharacter.beattacked(attacker, skillLevel, seet, behaviourType, true, hurtCount-1, skillFactor);
                }
                addBuffs(centerCharacter,attacker);
            }
        }
        else
        {
            for (int i = 0; i < cs.Count; i++)
            {
                Character aCharacter = cs[i];
                //条件1 - 只要xy范围有一个在表格中的值范围内，我就认为击中了
                bool isInRange = Field.instance.isObjectInRange(gameObject, cs[i].gameObject, seet.bombrangex, seet.bombrangey);
                if (isInRange)
                {
                    addBuffs(aCharacter,attacker);
                    aCharacter.beattacked(attacker, skillLevel, seet, behaviourType, true, hurtCount-1, skillFactor);
                }
            }
        }

        isWaitingNextHurt = true;
        waitingNextHurtAcc = 0;
    }
}

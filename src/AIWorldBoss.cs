/*
 * Decides, each time the AI wakes, whether a world boss casts skill 0 or skill 1. Nothing happens
 * unless at least one of them is ready and a roll passes the template's ready_attack chance. When
 * both are ready, an auto-battle or right-side character rolls again against small_skill to choose
 * skill 1 over skill 0. A manual left-side character always takes skill 0. When only skill 1 is
 * ready, it is cast only for auto or right-side characters whose second roll passes.
 */
using UnityEngine;

public class AIWorldBoss : AI
{

    protected override void wakeAI()
    {
        // The template is found by this AI's sid; ready_attack and small_skill are read as chances
        // out of 10000.
        AITemplate t = (AITemplate)AITemplate.manager[sid];
      
        float ran = UnityEngine.Random.Range(0f, 1f);

        if (isSkillReady(0) || isSkillReady(1))
        { 
            // Example: ready_attack 2500 gives 0.25, so a roll under 0.25 allows a cast and
            // anything else skips this wake.
            if(ran < t.ready_attack/10000f)
            {

                if(isSkillReady(0))
                {
                    //大招可释放
                    if (isSkillReady(1))
                    {
                        //小招也可释放
                        //两种都可以释放的情况下
                        if (auto || character.side == Character.Side.SIDE_RIGHT)
                        {
                            //自动战斗或者是右侧角色
                            float r = UnityEngine.Random.Range(0f, 1f);
                            // Example: small_skill 7000 gives 0.7, so about 70% of these picks
                            // cast skill 1 and the rest cast skill 0.
                            if (r < t.small_skill / 10000f)
                            {
                                castSkillWithoutMove(1);
                            }
                            else
                            {
                                castSkillWithoutMove(0);
                            }
                        }
                        else
                        {
                            //手动战斗的左侧角色
                            castSkillWithoutMove(0);
                        }
                    }
                    else
                    {
                        castSkillWithoutMove(0);
                    }
                }
                else if (isSkillReady(1))
                {
                    if (auto || character.side == Character.Side.SIDE_RIGHT)
                    {
                        //自动战斗或者是右侧角色
                        float r = UnityEngine.Random.Range(0f, 1f);
                        // A failed roll here casts nothing, because skill 0 is not ready.
                        if (r < t.small_skill / 10000f)
                        {
                            castSkillWithoutMove(1);
                        }
                    }
                }
            }
        }
    }
}

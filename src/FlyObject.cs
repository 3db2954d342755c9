/*
 * Moves a projectile every frame and sets off its explosion on contact. update steps it along
 * moveDir at horizonMoveSpeed, re-aiming at the receiver's hurt bone when follow is set.
 * internalUpdate then clamps its height, turns it to face the step and tests for a hit. A
 * following projectile tests only its receiver; once it hits, it sets waitingForDead so later
 * frames do nothing until the explosion callback destroys it. A plain projectile tests every
 * character on the target side and is destroyed once it passes the template's maximum distance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FlyObject : MonoBehaviour
{
    [HideInInspector]
    public float horizonMoveSpeed;
    [HideInInspector]
    public Vector3 moveDir;
    [HideInInspector]
    public bool floatWhenHit;

    [HideInInspector]
    public bool follow;
    public Character receiver;
	
	[HideInInspector]
    public int skillEffectTemplateSID;
    [HideInInspector]
    public SkillEffectTemplate.SkillBeattackedBehaviourType behaviourType;
    [HideInInspector]
    public Character attacker;
    [HideInInspector]
    public Explosion explosion;
    /// <summary>
    /// Total distance flown, summed from each frame's step in adjustMovement and compared with
    /// projectileMaxDistance.
    /// </summary>
    protected float flyDist = 0;
    /// <summary>
    /// Set once a following projectile hits, so update stops moving it while the explosion plays.
    /// </summary>
    protected bool waitingForDead = false;

    public virtual void init()
    {
    }
    /// <summary>
    /// Given to the explosion, so the projectile is destroyed only when the explosion reports it
    /// has finished.
    /// </summary>
    protected void explosionFinishCallback()
    {
        UnityEngine.Object.Destroy(gameObject);
    }
    protected virtual void adjustFinalPositionAndRotation(Vector3 oldPos)
    {
        // Keeps the projectile at a height of at least 0.9.
        if (transform.position.y < 0.9f)
        {
            transform.position = new Vector3(transform.position.x, 0.9f, transform.position.z);
        }
        // Turns the model's +x axis onto this frame's direction of travel. For example, a step
        // along +z rotates it 90 degrees about y.
        transform.rotation = Quaternion.FromToRotation(Vector3.right, (transform.position - oldPos).normalized);
    }


    protected virtual void internalUpdate(Vector3 oldPos)
    {
        adjustFinalPositionAndRotation(oldPos);
        if (follow)//这里通过follow这个值来判断是否是跟踪子弹
        {
            SkillEffectTemplate seet = SkillEffectTemplate.manager[skillEffectTemplateSID] as SkillEffectTemplate;
            bool inRange = Field.instance.isObjectInRange(this.gameObject, receiver.hurtBone.gameObject, seet.colliderrange, true, true);
            if (inRange)
            {
                waitingForDead = true;
                explosion.beginExecute(receiver, behaviourType,new Callback(this.explosionFinishCallback));

                //爆炸粒子特效
                if (explosion.seet.bombprefab != "-1")
                {
                    // bombprefab is a resource name under FX/ and a placement code, separated by a
                    // comma. Code -1 places the effect at the receiver's root, 0 at hurtBone, 1 at
                    // launchObj, and 2 at the receiver's x/z with y set to 0. Code 3 only logs a
                    // message.
                    string[] pool = explosion.seet.bombprefab.Split(',');
                    GameObject Gm = Resources.Load("FX/" + pool[0]) as GameObject;
                    int num = int.Parse(pool[1]);

                    GameObject pi = Field.instance.createBomb(Gm);
                    if (num == -1)             //地面
                    {
                        pi.transform.position = receiver.transform.position;
                    }
                    else if (num == 0)			//脚下
                    {
                        pi.transform.position = receiver.hurtBone.transform.position;

                    }
                    else if (num == 1)			//头顶
                    {

                        pi.transform.position = receiver.launchObj.transform.position;
                    }

                    else if (num == 2)
                    {

                        pi.transform.position = new Vector3(receiver.gameObject.transform.position.x, 0, receiver.gameObject.transform.position.z);
                    }

                    else if (num == 3)
                    {
                        UnityEngine.Debug.Log("爆炸没有3");
                    }
                    // The effect object is destroyed after 5 seconds, however long it plays.
                    UnityEngine.Object.Destroy(pi, 5f);
                }
            }
        }
        else//这里是普通子弹
        {

            SkillEffectTemplate seet = SkillEffectTemplate.manager[skillEffectTemplateSID] as SkillEffectTemplate;
            // Unity carries out Destroy later in the frame, so the hit test below still runs on
            // this frame.
            if(flyDist > seet.projectileMaxDistance)
            {
                UnityEngine.Object.Destroy(gameObject);
            }

            List<Character> list = null;
            // A target value of 1 picks the list opposite the attacker: enemies for a SIDE_LEFT
            // attacker, mes otherwise. Any other value picks the attacker's own list.
            if (seet.target == 1)//敌方
            {
                if (attacker.side == Character.Side.SIDE_LEFT)
                {
                    list = Field.instance.enemies;
                }
                else
                {
                    list = Field.instance.mes;
                }
            }
            else//我方
            {
                if (attacker.side == Character.Side.SIDE_LEFT)
                {
                    list = Field.instance.mes;
                }
                else
                {
                    list = Field.instance.enemies;
                }
            }
            // Only the first character found in range is hit, and then the loop stops.
            for (int i = 0; i < list.Count; ++i)
            {
                bool inRange = Field.instance.isObjectInRange(this.gameObject, list[i].gameObject, seet.colliderrange, true, true);
                if (inRange)
                {
                    explosion.beginExecute(list[i], behaviourType, new Callback(this.explosionFinishCallback));
                    break;
                }
            }

        }
        
    }
    protected virtual Vector3 adjustMovement()
    {
        if (follow)
        {
            // A following projectile re-aims every frame at the receiver's current hurt bone, so
            // it curves onto a moving target.
            moveDir = (receiver.hurtBone.transform.position - transform.position).normalized;
        }

        // Scaled by frame time. For example, at speed 10 and a 0.02 s frame the step is 0.2 units.
        Vector3 delta = moveDir * horizonMoveSpeed * Time.deltaTime;
        flyDist += delta.magnitude;
        return transform.position + delta;
    }
    protected void update()
    {
        if (waitingForDead)
        {
            return;
        }

        if (follow)//这里通过follow这个值来判断是否是跟踪子弹 
        {

            if (receiver == null)
            {
                UnityEngine.Object.Destroy(gameObject);
                return;//由于下一帧，才销毁，这样受击人死了之后不会报错。
            }
        }
        

        // The old position is kept so internalUpdate can face the projectile along this frame's
        // movement.
        Vector3 oldPos = transform.position;
        Vector3 newpos = adjustMovement();
        transform.position = newpos;
        internalUpdate(oldPos);

    }
	// Update is called once per frame
	void Update () 
    {
        update();
	}
}

/*
 * Per-character battle state machine. It holds the current Status and answers whether a hurt,
 * float, run, turn or attack may interrupt it. Each frame it moves the character for that state,
 * applies knock-back friction and clamps the character inside the field. changeStatusTo is the
 * single way into a new state: it records the state and runs entry actions such as locking skill
 * slots and forcing animations. The falling state hands control back through Character and Field,
 * for example characterDie for a monster that lands dead. Start fills character, which every other
 * member uses.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleStateMachine : MonoBehaviour
{
    [HideInInspector]
    public Character character;

    /// <summary>
    /// When true, Update returns at once: no state movement, friction or bounds for that frame.
    /// </summary>
    public bool isPausing = false;

    /// <summary>
    /// Object that a character in 状态_被小招_粘住 follows; moveRelativePos is the offset kept from it.
    /// </summary>
    public GameObject moveFollower;

    [HideInInspector]
    public Vector3 moveRelativePos;
    [HideInInspector]
    public float moveSpeedUpWhenCastSkill;  // 起手时的升空速度
    public float moveSpeedForwardWhenCastSkill; // 起手时的前移速度

    public List<Character> attaches = new List<Character>();    // 跟随攻击的角色

    /// <summary>
    /// changeStatusTo appends every new status here in order.
    /// </summary>
    public List<Status> statusHistory = new List<Status>();

    public enum Status
    {
        状态_闲置,
        状态_跑,
        状态_起手_普攻,
        状态_起手_小招,
        状态_起手_大招,
        状态_收手,
        状态_受击1,
        状态_受击_浮空,
        状态_浮空_下落,
        状态_浮空_小招收手跳回,
        状态_被小招_粘住,
        状态_倒地,
        状态_起身,
        状态_死亡中,
        状态_死亡
    }

    Status status = Status.状态_闲置;

    /// <summary>
    /// Right-side characters in a 世界BOSS battle never float. Other characters refuse when they
    /// carry a float-resist buff, and an SBT_Ignore_Float label then appears above them at a height
    /// of 2.3 scaled by volumeFactor. Otherwise floating is allowed from the idle, run, hit, float,
    /// fall, lying, getting-up, recovery and stuck states. It is not allowed during any wind-up,
    /// the small-skill jump back or death.
    /// </summary>
    public bool canFloat()
    {
        if (character.side == Character.Side.SIDE_RIGHT && Field.battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS)
        {
            return false;
        }
        else
        {
            if (character.hasFloatResistBuff())
            {
                Field.instance.createDamageLabel(transform.position + new Vector3(0, 2.3f, 0) * character.volumeFactor, string.Empty, character.side, ShowBloodType.SBT_Ignore_Float);
                return false;
            }
        }

        if (status == Status.状态_闲置 ||
               status == Status.状态_跑 ||
               status == Status.状态_受击1 ||
               status == Status.状态_受击_浮空 ||
               status == Status.状态_浮空_下落 ||
               status == Status.状态_倒地 ||
               status == Status.状态_起身 ||
               status == Status.状态_收手 ||
               status == Status.状态_被小招_粘住
        )
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Knock-back uses the same rule as floating, including the resist label.
    /// </summary>
    public bool canBack()
    {
        return canFloat();
    }

    /// <summary>
    /// Same state set as canFloat but without the float-resist check, so hits still play on
    /// resistant characters.
    /// </summary>
    public bool canPlayHurt()
    {
        if (character.side == Character.Side.SIDE_RIGHT && Field.battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS)
        {
            return false;
        }

        if (status == Status.状态_闲置 ||
               status == Status.状态_跑 ||
               status == Status.状态_受击1 ||
               status == Status.状态_受击_浮空 ||
               status == Status.状态_浮空_下落 ||
               status == Status.状态_倒地 ||
               status == Status.状态_起身 ||
               status == Status.状态_收手 ||
               status == Status.状态_被小招_粘住
        )
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Running is allowed only from idle or while already running, and never for the right side in
    /// a 世界BOSS battle.
    /// </summary>
    public bool canRun()
    {
        if (character.side == Character.Side.SIDE_RIGHT && Field.battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS)
        {
            return false;
        }

        if (status == Status.状态_闲置 || status == Status.状态_跑)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Idle and running always accept an attack. With force set, recovery and every wind-up state
    /// can also be interrupted. Hit, float, lying and death states never can. There is no 世界BOSS
    /// side check here.
    /// </summary>
    public bool canAttack(bool force)
    {
        if (status == Status.状态_闲置)
        {
            return true;
        }

        if (status == Status.状态_跑)
        {
            return true;
        }

        if (force)
        {
            if (status == Status.状态_收手)
            {
                return true;
            }
            else if (status == Status.状态_起手_普攻)
            {
                return true;
            }
            else if (status == Status.状态_起手_小招)
            {
                return true;
            }
            else if (status == Status.状态_起手_大招)
            {
                return true;
            }
        }

        return false;
    }

    public bool canTurn()
    {
        if (character.side == Character.Side.SIDE_RIGHT && Field.battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS)
        {
            return false;
        }

        return true;
    }

    public Status getStatus()
    {
        return status;
    }

    // Use this for initialization
    void Start()
    {
        // Fills character from the same GameObject; the other members use it without a null check.
        character = gameObject.GetComponent<Character>();
    }

    // Update is called once per frame
    void Update()
    {
        if (isPausing) return;

        switch (status)
        {
            case Status.状态_起手_普攻:
            case Status.状态_起手_小招:
            case Status.状态_起手_大招:
            case Status.状态_收手:
                {
                    // Wind-up and recovery states drift the character forward and up by the cast
                    // speeds per second, and the right side moves toward negative x. For example,
                    // forward speed 2 at dt 0.1 moves a left-side character 0.2 right and a
                    // right-side character 0.2 left.
                    Vector3 newP = transform.localPosition + new Vector3(moveSpeedForwardWhenCastSkill * Time.deltaTime, moveSpeedUpWhenCastSkill * Time.deltaTime, 0);
                    if (character.side == Character.Side.SIDE_RIGHT)
                    {
                        newP = transform.localPosition + new Vector3(-moveSpeedForwardWhenCastSkill * Time.deltaTime, moveSpeedUpWhenCastSkill * Time.deltaTime, 0);
                    }
                    transform.localPosition = newP;
                }
                break;
            case Status.状态_跑:
                {
                    // Distance per frame is runSpeed times deltaTime times the run speed factor.
                    // DIRECTION_BACK subtracts it from x, and any other direction adds it.
                    float distance = character.runSpeed * Time.deltaTime * character.getRunSpeedFactor();
                    float tx = 0;
                    if (character.direction == Direction.DIRECTION_BACK)
                    {
                        tx = transform.localPosition.x - distance;
                    }
                    else
                    {
                        tx = transform.localPosition.x + distance;
                    }

                    transform.localPosition = new Vector3(tx, transform.localPosition.y, transform.localPosition.z);
                }
                break;
            case Status.状态_被小招_粘住:
                // Keeps the same world x and y offset from moveFollower while keeping its own z.
                // Once the follower is gone, the character drops into 状态_受击_浮空.
                if (moveFollower != null)
                {
                    Vector3 newPos = moveFollower.transform.position - moveRelativePos;
                    transform.position = new Vector3(newPos.x, newPos.y, transform.position.z);
                }
                else
                {
                    changeStatusTo(BattleStateMachine.Status.状态_受击_浮空);
                }
                break;
            case Status.状态_受击_浮空:
                // While the float pause holds, position and fall velocity stay frozen for this
                // state.
                if (character.isFloatPaused) break;
                {
                    // gravityUp, scaled by animation speed, is added to fallVelocity each frame.
                    // As soon as the velocity reaches 0 or below, the state turns to 状态_浮空_下落 and
                    // that frame's height change is dropped.
                    character.fallVelocity += Field.instance.gravityUp * Time.deltaTime * character.animTimeScale;
                    float newY = transform.localPosition.y + character.fallVelocity * Time.deltaTime * character.animTimeScale;
                    if (character.fallVelocity <= 0)
                    {
                        changeStatusTo(BattleStateMachine.Status.状态_浮空_下落);
                    }
                    else
                    {
                        transform.localPosition = new Vector3(transform.localPosition.x, newY, transform.localPosition.z);
                    }

                    if (character.side == Character.Side.SIDE_RIGHT)
                    {
                        // A right-side character lifted above 3 triggers the small-skill warning
                        // on the card manager every frame it stays there.
                        if (transform.localPosition.y > 3f)
                        {
                            BattleCardManager.instance.warningSmallSkill(1);
                        }
                    }
                }
                break;
            case Status.状态_浮空_小招收手跳回:
                // This state moves nothing itself. It only waits until y is under 0.01, then snaps
                // to the ground and returns to idle.
                if (transform.localPosition.y < 0.01f)
                {
                    transform.localPosition = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);
                    changeStatusTo(BattleStateMachine.Status.状态_闲置);
                }
                break;
            case Status.状态_浮空_下落:
                if (character.isFloatPaused) break;
                {
                    character.fallVelocity += Field.instance.gravityDown * Time.deltaTime * character.animTimeScale;
                    float newY = transform.localPosition.y + character.fallVelocity * Time.deltaTime * character.animTimeScale;
                    // The landing threshold is 0.1, and on landing the character is snapped to y
                    // 0. A monster then starts dying and reports to Field when isDead is set;
                    // otherwise it finishes getting up at once. Other characters go to 状态_倒地.
                    if (newY <= 0.1f)
                    {
                        transform.localPosition = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);
                        if (character.getIsMonster())
                        {
                            if (character.isDead)
                            {
                                changeStatusTo(BattleStateMachine.Status.状态_死亡中);
                                Field.instance.characterDie(character);
                            }
                            else
                            {
                                character.getupFinished();
                            }
                        }
                        else
                        {
                            changeStatusTo(BattleStateMachine.Status.状态_倒地);
                        }
                    }
                    else
                    {
                        transform.localPosition = new Vector3(transform.localPosition.x, newY, transform.localPosition.z);
                    }
                }
                break;
        }

        if (character.isMovingHorizontally)
        {
            // Knock-back speed decays toward zero by friction per second, except while floating,
            // falling or stuck, where it keeps its value. For example, speed -3 with friction 10,
            // dt 0.1 and time scale 1 becomes -2. When a step crosses zero the speed is clamped to
            // 0 and the movement ends.
            if (status != Status.状态_受击_浮空 && status != Status.状态_浮空_下落 && status != Status.状态_被小招_粘住)
            {
                if (character.horizontallyMoveSpeed < 0)
                {
                    character.horizontallyMoveSpeed += Field.instance.friction * Time.deltaTime * character.animTimeScale;

                    if (character.horizontallyMoveSpeed >= 0)
                    {
                        character.isMovingHorizontally = false;
                        character.horizontallyMoveSpeed = 0;
                    }
                }
                else if (character.horizontallyMoveSpeed > 0)
                {
                    character.horizontallyMoveSpeed -= Field.instance.friction * Time.deltaTime * character.animTimeScale;

                    if (character.horizontallyMoveSpeed <= 0)
                    {
                        character.isMovingHorizontally = false;
                        character.horizontallyMoveSpeed = 0;
                    }
                }
            }
        }

        // Runs after the friction step, so a character stopped this frame does not move, while one
        // in the air moves at full speed.
        if (character.isMovingHorizontally)
        {
            float newX = transform.localPosition.x + character.horizontallyMoveSpeed * Time.deltaTime * character.animTimeScale;
            transform.localPosition = new Vector3(newX, transform.localPosition.y, transform.localPosition.z);
        }

        // 最大最小边界限制
        if (Field.instance.isFieldInCutScenes())
        {
            // 过场中解除边界限制
        }
        else if (character.side == Character.Side.SIDE_RIGHT)
        {
            // No limits apply during cutscenes or to this side in 世界BOSS. Otherwise the right
            // limit is 12 in 竞技场 and 25 elsewhere, and the left limit is pulled in by the normal
            // attack range. For example, with range 2 in 竞技场, x stays between -10 and 12.
            if (Field.battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS)
            {
                // 世界BOSS解除边界限制
            }
            else if (Field.battleInfo.battleType == BattleInfo.BattleType.BT_竞技场)
            {
                if (transform.position.x > 12f)
                {
                    transform.position = new Vector3(12f, transform.position.y, transform.position.z);
                }
                if (transform.position.x < -12f + character.getNormalAttackRangeInMeter())
                {
                    transform.position = new Vector3(-12f + character.getNormalAttackRangeInMeter(), transform.position.y, transform.position.z);
                }
            }
            else
            {
                if (transform.position.x > 25f)
                {
                    transform.position = new Vector3(25f, transform.position.y, transform.position.z);
                }
                if (transform.position.x < -25f + character.getNormalAttackRangeInMeter())
                {
                    transform.position = new Vector3(-25f + character.getNormalAttackRangeInMeter(), transform.position.y, transform.position.z);
                }
            }
        }
        else
        {
            // The left side mirrors this: the right limit is reduced by the attack range, for
            // example 25 - 2 = 23 outside 竞技场, and the left limit is -25 or -12.
            if (Field.battleInfo.battleType == BattleInfo.BattleType.BT_竞技场)
            {
                if (transform.position.x > 12f - character.getNormalAttackRangeInMeter())
                {
                    transform.position = new Vector3(12f - character.getNormalAttackRangeInMeter(), transform.position.y, transform.position.z);
                }
                if (transform.position.x < -12f)
                {
                    transform.position = new Vector3(-12f, transform.position.y, transform.position.z);
                }
            }
            else
            {
                if (transform.position.x > 25f - character.getNormalAttackRangeInMeter())
                {
                    transform.position = new Vector3(25f - character.getNormalAttackRangeInMeter(), transform.position.y, transform.position.z);
                }
                if (transform.position.x < -25f)
                {
                    transform.position = new Vector3(-25f, transform.position.y, transform.position.z);
                }
            }
        }
    }

    /// <summary>
    /// Stores the new state and logs an error if a dying character moves to anything but 状态_死亡; the
    /// change still takes effect. It then writes the state log, appends to statusHistory and runs
    /// the entry action for the new state.
    /// </summary>
    public void changeStatusTo(Status newStatus)
    {
        Status oldStatus = status;

        status = newStatus;

        if (oldStatus == BattleStateMachine.Status.状态_死亡中 && newStatus != BattleStateMachine.Status.状态_死亡)
        {
            Debug.LogError(oldStatus + " " + newStatus + " " + this.gameObject.name);
        }

        BattleLogManager.instance.stateLog(name + newStatus);

        statusHistory.Add(status);

        switch (status)
        {
            case Status.状态_起手_普攻:
                break;
            case Status.状态_起手_小招:
                {
                    // Locks this character's skill card slots; only entry to idle unlocks them
                    // again.
                    BattleCardManager.instance.lockSlotForCharacter(character, true);
                }
                break;
            case Status.状态_起手_大招:
                {
                    BattleCardManager.instance.lockSlotForCharacter(character, true);

                    //大招技能默认暂时为第三个技能
                    if (character.skills.Count > 2)
                    {
                        // With fewer than three skills, currentSkill is left unchanged.
                        character.currentSkill = character.skills[2];
                    }
                }
                break;
            case Status.状态_跑:
                {
                    // Run animation speed is runFactor times the current run speed factor, the
                    // same factor Update uses for distance.
                    character.forceGoAnim(Character.runAnimationName, null, 0, character.runFactor * character.getRunSpeedFactor());
                }
                break;
            case Status.状态_闲置:
                {
                    BattleCardManager.instance.lockSlotForCharacter(character, false);

                    character.setRunSpeedFactorBackTo1();

                    // Entering idle always unlocks slots and resets the run factor. Cancelling the
                    // prepared skill and restarting the idle animation happen only when coming
                    // from another state, so a repeated idle call does not restart the animation.
                    if (oldStatus != Status.状态_闲置)
                    {
                        character.forceCancelPreparingSkill();
                        character.currentSkill = null;
                        character.forceGoAnim(Character.idleAnimationName, null, 0, 1);
                    }
                }
                break;
            case Status.状态_受击_浮空:
                {
                    BattleCardManager.instance.lockSlotForCharacter(character, true);
                }
                break;
            case Status.状态_浮空_下落:
                {
                    // Starts the pause that Update checks before applying fall gravity; the timer
                    // length is summetPauseTime.
                    character.isFloatPaused = true;
                    character.floatPauseTimer.start(character.summetPauseTime);
                }
                break;
            case Status.状态_起身:
                {
                    character.forceGoAnim(Character.getupAnimationName, null, 0, 1);
                }
                break;
            case Status.状态_倒地:
                {
                    character.forceGoAnim(Character.fallAnimationName, null, 0, 1);
                }
                break;
            case Status.状态_收手:
                break;
            case Status.状态_死亡中:
                {
                    BattleCardManager.instance.lockSlotForCharacter(character, true);

                    // Dying locks the slots and plays the die animation; isDead and shadow removal
                    // wait for 状态_死亡.
                    character.forceGoAnim(Character.dieAnimationName, null, 0, 1);
                }
                break;
            case Status.状态_死亡:
                {
                    character.isDead = true;

                    character.removeShadow();
                }
                break;
        }
    }
}

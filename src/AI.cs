/*
 * Drives a battle character through a queue of commands sorted by priority, where each command is
 * a list of steps run one at a time. Update advances the head command's current step and ages the
 * waiting commands so they expire after a short wait. It then handles the signals queued on the
 * previous frame, which can end the current step or queue new commands. When the character is idle
 * and only the standby command is left, a timer calls the subclass's wakeAI to choose what to do
 * next. FixedUpdate separately fires scheduled casts from the AITemplate entry selected by sid. A
 * finished step calls back to its command, and a finished command calls back to this component,
 * which starts the next one.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Subclasses supply only wakeAI. Start must run before Update, because it builds the queue and
/// caches the Character and BattleStateMachine from the same GameObject.
/// </summary>
public abstract class AI : MonoBehaviour
{
	/// <summary>
	/// Key into AITemplate.manager. The template found there supplies the countdown schedule used
	/// here and the weights that subclasses read.
	/// </summary>
	public int sid;
	/// <summary>
	/// Idle seconds needed before wakeAI may be called, counted once the starting offset set in
	/// Start has passed.
	/// </summary>
	private float changeAIStateTime = 0.5f;
	private float changeAIStateTimeACC = 0.0f;

	/// <summary>
	/// The two lists form a one-frame delay: sendSignal fills signalsForNextFrame, and Update
	/// copies it into signalsForCurrentFrame before handling the copy.
	/// </summary>
	private ArrayList signalsForCurrentFrame = new ArrayList();
	private ArrayList signalsForNextFrame = new ArrayList();
	/// <summary>
	/// Events reported through sendSignal. The Finished values end a matching skill step and the
	/// WantCast values can queue new commands. The other values have no handling in this class.
	/// </summary>
	public enum AISignal
	{
		AIS_NormalAttackFinished,
		AIS_SmallSkillFinished,
		AIS_BigSkillFinished,

		AIS_Moved,
		AIS_HurtFinished,

		AIS_WantCastNormalAttack,
		AIS_WantCastSmallSkill,
		AIS_WantCastBigSkill,

		AIS_CastSkillFailNoTarget,
		AIS_CastSkillFailNotReady,
		AIS_CastSkillFailStateNotAllowed,
		AIS_MoveFailCauseByBlock,
	};

	protected abstract void wakeAI();

	/// <summary>
	/// One step of a command. Depending on type, param1 holds a target X, a target Character or a
	/// skill slot index, and param3 holds the run speed scale for movement steps. duration is a
	/// timeout after which update ends the step.
	/// </summary>
	protected class AICommandElement
	{
		public enum AICommandElementType
		{
			AICT_NormalAttack,
			AICT_SmallSkill,
			AICT_BigSkill,

			AICT_MoveToPos,
			AICT_MoveToPosUntilHasTarget,
			AICT_MoveToCharacterLeft,
			AICT_MoveToCharacterRight,
			AICT_StandBy,
			AICT_WaitForCastSkill,
		};

		public AICommandElementType type;
		public float duration;
		public float timeAcc;

		public AICommand provider;

		public object param1;
		public object param2;
		public object param3;
		public AICommandElement()
		{

		}

		/// <summary>
		/// Starts the step. Skill steps try to cast at once and end whatever castSkill returns, so
		/// the command moves on without waiting for a Finished signal. Movement, standby and wait
		/// steps do their work in update.
		/// </summary>
		public void execute()
		{
			timeAcc = 0.0f;
			switch (type)
			{
				case AICommandElementType.AICT_NormalAttack:
					if (provider.provider.character.castSkill(0, false, 1))
					{
						end();
					}
					else
					{
						end();
					}
					break;
				case AICommandElementType.AICT_SmallSkill:
					// Without a second skill slot the step ends without casting.
					if (provider.provider.character.skills.Count > 1)
					{
						// The factor last passed to sendSignal scales this cast. It is put back to
						// 1 only after a cast succeeds.
						int factor = provider.provider.nextSmallSkillFactor;
						if (provider.provider.character.castSkill(1, false, factor))
						{
							provider.provider.nextSmallSkillFactor = 1;//重置
							end();
						}
						else
						{
							end();
						}
					}
					else
					{
						end();
					}
					break;
				case AICommandElementType.AICT_BigSkill:
					if (provider.provider.character.skills.Count > 2)
					{
						if (provider.provider.character.castSkill(2, false, 1))
						{
							end();
						}
						else
						{
							end();
						}
					}
					else
					{
						end();
					}
					break;
				case AICommandElementType.AICT_StandBy:
					break;
				case AICommandElementType.AICT_MoveToPos:
					break;
				case AICommandElementType.AICT_MoveToPosUntilHasTarget:
					break;
				case AICommandElementType.AICT_MoveToCharacterLeft:
					// A step asked to move to this character itself ends at once, because there is
					// nothing to approach.
					if (param1 == provider.provider.character)//如果移动对象是自己则结束
					{
						end();
					}
					break;
				case AICommandElementType.AICT_MoveToCharacterRight:
					if (param1 == provider.provider.character)//如果移动对象是自己则结束
					{
						end();
					}
					break;
				case AICommandElementType.AICT_WaitForCastSkill:
					break;
			}
		}

		/// <summary>
		/// Hands control back to the owning command, which drops this step and starts the next.
		/// Callers return right after, because this step is no longer at the head.
		/// </summary>
		public void end()
		{
			provider.elementFinished();
		}

		/// <summary>
		/// The timeout check returns after end, so a timed-out step runs no movement logic in the
		/// same frame.
		/// </summary>
		public void update()
		{
			timeAcc += Time.deltaTime;
			if (timeAcc > duration)
			{
				end();
				return;
			}

			// For position steps param1 is an absolute X. Within 0.5 of it, the character turns to
			// face its side's forward direction (right for SIDE_LEFT, left otherwise), stops and
			// ends. Otherwise it runs toward that X at the param3 scale every frame.
			if (type == AICommandElementType.AICT_MoveToPos || type == AICommandElementType.AICT_MoveToPosUntilHasTarget)
			{
				float currentX = provider.provider.character.transform.position.x;
				if (type == AICommandElementType.AICT_MoveToPosUntilHasTarget)
				{
					// The UntilHasTarget variant also stops as soon as slot 0 has a target in
					// range, before any distance check.
					if (provider.provider.character.hasTargetInRange(0))
					{
						provider.provider.character.stopRun();
						end();
						return;
					}
				}
				float targetX = (float)param1;
				if (Mathf.Abs(currentX - targetX) < 0.5f)
				{
					if (provider.provider.character.side == Character.Side.SIDE_LEFT)
					{
						if (provider.provider.character.direction == Character.Direction.D_LEFT)
						{
							provider.provider.character.runTurn();
						}
					}
					else
					{
						if (provider.provider.character.direction == Character.Direction.D_RIGHT)
						{
							provider.provider.character.runTurn();
						}
					}
					provider.provider.character.stopRun();
					end();
				}
				else
				{
					if (currentX < targetX)
					{
						provider.provider.character.runRight((float)param3);
					}
					else
					{
						provider.provider.character.runLeft((float)param3);
					}
				}
			}
			else if (type == AICommandElementType.AICT_MoveToCharacterLeft)
			{
				float currentX = provider.provider.character.transform.position.x;
				if (provider.provider.character.hasTargetInRange(0))
				{
					provider.provider.character.stopRun();
					end();
					return;
				}
				// Stand-off distance is the normal attack range plus half of each character's
				// width. For example, range 2 with widths 1 and 1 gives 3. With the target at X 10
				// the stop band runs from 7 to just under 10, so a character at X 5 runs right, at
				// X 8 turns right and stops, and at X 11 runs left.
				float offset = provider.provider.character.getNormalAttackRangeInMeter() + ((Character)param1).getWidthInMeter() / 2 + provider.provider.character.getWidthInMeter() / 2;
				float leftX = ((Character)param1).transform.position.x - offset;
				float rightX = ((Character)param1).transform.position.x;
				if (currentX < rightX)
				{
					if (currentX < leftX)
					{
						provider.provider.character.runRight((float)param3);
					}
					else
					{
						if (provider.provider.character.direction == Character.Direction.D_LEFT)
						{
							provider.provider.character.runTurn();
						}
						provider.provider.character.stopRun();
						end();
					}
				}
				else
				{
					provider.provider.character.runLeft((float)param3);
				}
			}
			else if (type == AICommandElementType.AICT_MoveToCharacterRight)
			{
				float currentX = provider.provider.character.transform.position.x;
				if (provider.provider.character.hasTargetInRange(0))
				{
					provider.provider.character.stopRun();
					end();
					return;
				}
				// Mirror of the left case: the stop band runs from the target's X to X plus
				// offset, and the character ends up facing left.
				float offset = provider.provider.character.getNormalAttackRangeInMeter() + ((Character)param1).getWidthInMeter() / 2 + provider.provider.character.getWidthInMeter() / 2;
				float rightX = ((Character)param1).transform.position.x + offset;
				float leftX = ((Character)param1).transform.position.x;
				if (currentX < leftX)
				{
					provider.provider.character.runRight((float)param3);
				}
				else
				{
					if (currentX > rightX)
					{
						provider.provider.character.runLeft((float)param3);
					}
					else
					{
						if (provider.provider.character.direction == Character.Direction.D_RIGHT)
						{
							provider.provider.character.runTurn();
						}
						provider.provider.character.stopRun();
						end();
					}
				}
			}
			else if (type == AICommandElementType.AICT_WaitForCastSkill)
			{
				// Ends once the skill in slot param1 is ready, or at once if there is no such
				// slot. Otherwise it keeps waiting until duration runs out, and that timeout also
				// just moves on to the next step.
				int skillIndex = (int)param1;
				if (skillIndex >= provider.provider.character.skills.Count)
				{
					end();
				}
				else
				{
					if (provider.provider.character.skills[skillIndex].isReady())
					{
						end();
					}
					else
					{
					}
				}
			}
		}

		/// <summary>
		/// Skill steps also end when the matching Finished signal arrives. The other step types
		/// ignore signals.
		/// </summary>
		public void behave(AISignal signal)
		{
			switch (type)
			{
				case AICommandElementType.AICT_NormalAttack:
					if (signal == AISignal.AIS_NormalAttackFinished)
					{
						end();
					}
					break;
				case AICommandElementType.AICT_SmallSkill:
					if (signal == AISignal.AIS_SmallSkillFinished)
					{
						end();
					}
					break;
				case AICommandElementType.AICT_BigSkill:
					if (signal == AISignal.AIS_BigSkillFinished)
					{
						end();
					}
					break;
				case AICommandElementType.AICT_StandBy:
					break;
				case AICommandElementType.AICT_MoveToPos:
					break;
				case AICommandElementType.AICT_MoveToPosUntilHasTarget:
					break;
			}
		}
	};

	/// <summary>
	/// An ordered list of steps with a priority, where elementList[0] is the running step. Commands
	/// waiting behind the head count up waitAcc and report expiry once it passes expiredTime.
	/// </summary>
	protected class AICommand
	{
		public int priority;
		public ArrayList elementList = new ArrayList();
		public AI provider;
		public float waitAcc = 0.0f;
		public float expiredTime = 0.5f;
		public AICommand()
		{

		}

		public void execute()
		{
			// The large negative value keeps a command that has started from expiring after a
			// higher-priority command pushes it back into the waiting part of the queue.
			waitAcc = -999999.0f;//执行时不参与更新和等待
			// An empty step list finishes the command immediately.
			if (elementList.Count > 0)
			{
				((AICommandElement)elementList[0]).execute();
			}
			else
			{
				end();
			}
		}

		public void end()
		{
			provider.commandFinished();
		}

		public void expired()
		{
			provider.commandExpired(this);
		}

		/// <summary>
		/// Only the head command is updated, and only its first step.
		/// </summary>
		public void update()
		{
			((AICommandElement)elementList[0]).update();
		}

		/// <summary>
		/// With expiredTime 0.5 at 60 frames a second, a queued command expires after about 31
		/// frames.
		/// </summary>
		public void wait()
		{
			waitAcc += Time.deltaTime;
			if (waitAcc > expiredTime)
			{
				expired();
			}
		}

		/// <summary>
		/// Removes the finished step and starts the next one. When no steps are left the whole
		/// command ends, which lets the AI start its next command.
		/// </summary>
		public void elementFinished()
		{
			elementList.RemoveAt(0);
			if (elementList.Count > 0)
			{
				((AICommandElement)elementList[0]).execute();
			}
			else
			{
				end();
			}
		}
	};

	/// <summary>
	/// A single-step cast with priority 100, 200 or 300 for slots 0 to 2. Any other index falls
	/// back to a normal attack at priority 100. The long step duration means the step ends only
	/// through execute or a Finished signal.
	/// </summary>
	protected class AICommandCastSkill : AICommand
	{
		public AICommandCastSkill(int index)
		{
			AICommandElement e1 = new AICommandElement();
			if (index == 0)
			{
				e1.type = AICommandElement.AICommandElementType.AICT_NormalAttack;
				priority = 100;
			}
			else if (index == 1)
			{
				e1.type = AICommandElement.AICommandElementType.AICT_SmallSkill;
				priority = 200;
			}
			else if (index == 2)
			{
				e1.type = AICommandElement.AICommandElementType.AICT_BigSkill;
				priority = 300;
			}
			else
			{
				e1.type = AICommandElement.AICommandElementType.AICT_NormalAttack;
				priority = 100;
			}
			e1.duration = 99999f;
			e1.provider = this;
			elementList.Add(e1);

			expiredTime = 0.5f;
		}
	};

	/// <summary>
	/// Fallback command kept at the tail. Its priority is the lowest, so every other command goes
	/// ahead of it, and its step and expiry times are so large that it practically never ends or
	/// expires. Update treats it being at the head as the sign that the AI is free to wake.
	/// </summary>
	protected class AICommandStandby : AICommand
	{
		public AICommandStandby()
		{
			AICommandElement e1 = new AICommandElement();
			e1.type = AICommandElement.AICommandElementType.AICT_StandBy;
			e1.duration = 99999f;
			e1.provider = this;
			elementList.Add(e1);

			priority = -99999;

			expiredTime = 99999f;
		}
	};

	/// <summary>
	/// Walks to an absolute X at normal speed and gives up after 10 seconds. Priority 50 places it
	/// behind any cast command.
	/// </summary>
	protected class AICommandMoveToPos : AICommand
	{
		public AICommandMoveToPos(float x)
		{
			AICommandElement e1 = new AICommandElement();
			e1.type = AICommandElement.AICommandElementType.AICT_MoveToPos;
			e1.duration = 10f;
			e1.provider = this;
			e1.param1 = x;
			e1.param3 = 1.0f;
			elementList.Add(e1);

			priority = 50;
			expiredTime = 0.5f;
		}
	};

	/// <summary>
	/// Walks until the character is within attack distance on the chosen side of the target, or
	/// until anything comes into range.
	/// </summary>
	protected class AICommandChase : AICommand
	{
		public AICommandChase(Character target, bool isLeft)
		{
			AICommandElement e1 = new AICommandElement();
			if (isLeft)
			{
				e1.type = AICommandElement.AICommandElementType.AICT_MoveToCharacterLeft;
			}
			else
			{
				e1.type = AICommandElement.AICommandElementType.AICT_MoveToCharacterRight;
			}
			e1.duration = 10f;
			e1.provider = this;
			e1.param1 = target;
			e1.param3 = 1.0f;
			elementList.Add(e1);

			priority = 50;
			expiredTime = 0.5f;
		}
	};

	protected class AICommandMoveToXUntilHasTarget : AICommand
	{
		/// <summary>
		/// The value is used as the absolute X to stop at; moveForward passes one.
		/// </summary>
		public AICommandMoveToXUntilHasTarget(float offset)
		{
			AICommandElement e1 = new AICommandElement();
			e1.type = AICommandElement.AICommandElementType.AICT_MoveToPosUntilHasTarget;
			e1.duration = 10f;
			e1.provider = this;
			e1.param1 = offset;
			e1.param3 = 1.0f;
			elementList.Add(e1);

			priority = 50;
			expiredTime = 0.5f;
		}
	};

	/// <summary>
	/// Uses the same single MoveToPos step as AICommandMoveToPos. moveBackward passes the clamped X
	/// to retreat to.
	/// </summary>
	protected class AICommandMoveBack : AICommand
	{
		public AICommandMoveBack(float offset)
		{
			AICommandElement e1 = new AICommandElement();
			e1.type = AICommandElement.AICommandElementType.AICT_MoveToPos;
			e1.duration = 10f;
			e1.provider = this;
			e1.param1 = offset;
			e1.param3 = 1.0f;
			elementList.Add(e1);

			priority = 50;
			expiredTime = 0.5f;
		}
	};

	/// <summary>
	/// Three steps: approach the target, wait up to 3 seconds for the skill slot to be ready, then
	/// cast. skillType selects both the slot waited on and the command priority (100, 200 or 300).
	/// </summary>
	protected class AICommandMoveAndWaitAndAttack : AICommand
	{
		public AICommandMoveAndWaitAndAttack(Character target, bool isLeft, AICommandElement.AICommandElementType skillType, float speedScale)
		{
			{
				AICommandElement e1 = new AICommandElement();
				if (isLeft)
				{
					e1.type = AICommandElement.AICommandElementType.AICT_MoveToCharacterLeft;
				}
				else
				{
					e1.type = AICommandElement.AICommandElementType.AICT_MoveToCharacterRight;
				}
				e1.duration = 10f;
				e1.provider = this;
				e1.param1 = target;
				e1.param3 = speedScale;
				elementList.Add(e1);
			}

			{
				AICommandElement e1 = new AICommandElement();
				e1.type = AICommandElement.AICommandElementType.AICT_WaitForCastSkill;
				e1.duration = 3f;
				e1.provider = this;
				if (skillType == AICommandElement.AICommandElementType.AICT_NormalAttack)
				{
					e1.param1 = 0;
					priority = 100;
				}
				else if (skillType == AICommandElement.AICommandElementType.AICT_SmallSkill)
				{
					e1.param1 = 1;
					priority = 200;
				}
				else if (skillType == AICommandElement.AICommandElementType.AICT_BigSkill)
				{
					e1.param1 = 2;
					priority = 300;
				}
				elementList.Add(e1);
			}

			{
				AICommandElement e1 = new AICommandElement();
				e1.type = skillType;
				e1.duration = 10f;
				e1.provider = this;
				elementList.Add(e1);
			}
			expiredTime = 0.5f;
		}
	};

	protected class AICommandMoveToCenterOfMyTeamAndWaitAndAttack : AICommand
	{
		/// <summary>
		/// Works like AICommandMoveAndWaitAndAttack, except the first step walks to the mean X of
		/// the character's own team: Field.instance.mes when isLeft, enemies otherwise. For
		/// example, allies at X -6, -2 and 2 give a centre of -2.
		/// </summary>
		public AICommandMoveToCenterOfMyTeamAndWaitAndAttack(bool isLeft, AICommandElement.AICommandElementType skillType, float speedScale)
		{
			{
				//寻找中心
				float centerX = 0.0f;
				if (isLeft)
				{
					float sum = 0.0f;
					for (int i = 0; i < Field.instance.mes.Count; ++i)
					{
						sum += Field.instance.mes[i].transform.position.x;
					}
					centerX = sum / Field.instance.mes.Count;
				}
				else
				{
					float sum = 0.0f;
					for (int i = 0; i < Field.instance.enemies.Count; ++i)
					{
						sum += Field.instance.enemies[i].transform.position.x;
					}
					centerX = sum / Field.instance.enemies.Count;
				}
				AICommandElement e1 = new AICommandElement();
				e1.type = AICommandElement.AICommandElementType.AICT_MoveToPos;
				e1.duration = 10f;
				e1.provider = this;
				e1.param1 = centerX;
				e1.param3 = speedScale;
				elementList.Add(e1);
			}

			{
				AICommandElement e1 = new AICommandElement();
				e1.type = AICommandElement.AICommandElementType.AICT_WaitForCastSkill;
				e1.duration = 3f;
				e1.provider = this;
				if (skillType == AICommandElement.AICommandElementType.AICT_NormalAttack)
				{
					e1.param1 = 0;
					priority = 100;
				}
				else if (skillType == AICommandElement.AICommandElementType.AICT_SmallSkill)
				{
					e1.param1 = 1;
					priority = 200;
				}
				else if (skillType == AICommandElement.AICommandElementType.AICT_BigSkill)
				{
					e1.param1 = 2;
					priority = 300;
				}
				elementList.Add(e1);
			}

			{
				AICommandElement e1 = new AICommandElement();
				e1.type = skillType;
				e1.duration = 10f;
				e1.provider = this;
				elementList.Add(e1);
			}
			expiredTime = 0.5f;
		}
	};

	/// <summary>
	/// Keeps commandList sorted by descending priority. The new command goes before the first one
	/// with strictly lower priority, so equal priorities run in arrival order. Only a command that
	/// lands at the head is started here. The displaced head is not ended, and when it returns to
	/// the head commandFinished calls execute again, restarting its current first step.
	/// </summary>
	void addCommand(AICommand com)
	{
		bool inserted = false;
		bool insertedFirst = false;
		for (int i = 0; i < commandList.Count; ++i)
		{
			AICommand c = commandList[i];
			if (c.priority < com.priority)
			{
				commandList.Insert(i, com);
				commandNameList.Insert(i, com.GetType().ToString());
				com.waitAcc = 0.0f;
				com.provider = this;
				inserted = true;
				if (i == 0)
				{
					insertedFirst = true;
				}
				break;
			}
		}
		// If no lower-priority command was found, the new one is appended at the tail without
		// being started.
		if (inserted == false)
		{
			commandList.Add(com);
			commandNameList.Add(com.GetType().ToString());
			com.waitAcc = 0.0f;
			com.provider = this;
		}
		if (insertedFirst == true)
		{
			commandList[0].execute();
		}
	}

	/// <summary>
	/// Drops commands from the head until the standby command is first. It also puts a living
	/// character back to 状态_闲置 and discards signals not yet handled. The removed commands are not
	/// ended.
	/// </summary>
	public void removeAllCommands()
	{
		if (character != null && character.isDead == false)
		{
			character.stateMachine.changeStatusTo(BattleStateMachine.Status.状态_闲置);
		}
		if (commandList != null && commandList.Count > 0)
		{
			while (commandList[0] != defaultCommand)
			{
				commandList.RemoveAt(0);
				commandNameList.RemoveAt(0);
			}
		}
		signalsForNextFrame.Clear();
	}

	/// <summary>
	/// Called when the head command ends: removes it and starts the next. If the queue has emptied,
	/// the standby command is put back, so the queue is never empty after this returns.
	/// </summary>
	public void commandFinished()
	{
		if (commandList.Count > 0)
		{
			commandList.RemoveAt(0);
			commandNameList.RemoveAt(0);
		}
		if (commandList.Count > 0)
		{
			commandList[0].execute();
		}
		else
		{
			commandList.Add(defaultCommand);
			commandNameList.Add(defaultCommand.GetType().ToString());
			commandList[0].execute();
		}
	}

	/// <summary>
	/// Takes an expired waiting command out of commandList.
	/// </summary>
	void commandExpired(AICommand com)
	{
		commandList.Remove(com);
	}

	/// <summary>
	/// Returns true, so the signal is dropped, while a cut scene or big skill is playing.
	/// Otherwise, as a side effect, a character flagged dead whose state machine is not yet in
	/// 状态_死亡, 状态_死亡中 or 状态_倒地 is made to die, and the signal is still handled.
	/// </summary>
	protected bool needToBeInterupt(AISignal signal)
	{
		if (Field.instance.isFieldInCutScenes() == true)
		{
			return true;
		}
		if (Field.instance.isFieldInBigSkill() == true)
		{
			return true;
		}
		if (character.isDead == true)
		{
			if (stateMachine.getStatus() != BattleStateMachine.Status.状态_死亡 && stateMachine.getStatus() != BattleStateMachine.Status.状态_死亡中 && stateMachine.getStatus() != BattleStateMachine.Status.状态_倒地)
			{
				character.die();
			}
		}
		return false;
	}

	/// <summary>
	/// Lets the running step react to the signal, which can end it.
	/// </summary>
	protected void treatSignalOnFirstCommand(AISignal signal)
	{
		if (commandList.Count > 0 && commandList[0].elementList.Count > 0)
		{
			((AICommandElement)commandList[0].elementList[0]).behave(signal);
		}
	}

	/// <summary>
	/// Turns WantCast signals into commands. A normal attack is queued at its priority behind
	/// whatever is running. Small and big skills first clear the queue back to standby, so the new
	/// command lands at the head and starts at once.
	/// </summary>
	protected void addCommandWithSignal(AISignal signal)
	{
		if (signal == AISignal.AIS_WantCastNormalAttack)
		{
			addCommand(new AICommandCastSkill(0));
		}
		else if (signal == AISignal.AIS_WantCastSmallSkill)
		{
			if (character.skills.Count > 1)
			{
				if (character.skills[1].isReady())
				{
					removeAllCommands();
					ArrayList tl = character.getPotentialTarget(1);
					if (tl.Count > 0)
					{
						// GetType gives the runtime type, so when this component is an AIHealer
						// the small skill is cast from the team centre instead of beside the first
						// potential target.
						if (base.GetType() == typeof(AIHealer))
						{
							addCommand(new AICommandMoveToCenterOfMyTeamAndWaitAndAttack(character.side == Character.Side.SIDE_LEFT, AICommandElement.AICommandElementType.AICT_SmallSkill, Character.smallSkillRunFactor));
						}
						else
						{
							addCommand(new AICommandMoveAndWaitAndAttack((Character)tl[0], character.side == Character.Side.SIDE_LEFT, AICommandElement.AICommandElementType.AICT_SmallSkill, Character.smallSkillRunFactor));
						}
					}
					else
					{
						Debug.Log(character.name + " small skill cannot find target");
					}
				}
				else
				{
					Debug.LogError(character.name + " small skill not ready");
				}
			}
		}
		else if (signal == AISignal.AIS_WantCastBigSkill)
		{
			if (character.skills.Count > 2)
			{
				if (character.skills[2].isReady())
				{
					removeAllCommands();
					character.stateMachine.changeStatusTo(BattleStateMachine.Status.状态_闲置);
					addCommand(new AICommandCastSkill(2));
				}
			}
		}
	}

	/// <summary>
	/// The running step sees the signal before any new command is queued, so a Finished signal ends
	/// the old step rather than reaching a newly started one.
	/// </summary>
	private void behave(AISignal signal)
	{
		if (needToBeInterupt(signal) == true) return;
		treatSignalOnFirstCommand(signal);
		addCommandWithSignal(signal);
	}

	/// <summary>
	/// Signals are only queued here; Update handles them on its next run. param overwrites
	/// nextSmallSkillFactor for every signal type, so the last value sent before a small-skill step
	/// executes is the one used.
	/// </summary>
	public void sendSignal(AISignal signal, int param = 1)
	{
		nextSmallSkillFactor = param;
		signalsForNextFrame.Add(signal);
	}

	/// <summary>
	/// Read by subclasses. AIMelee treats this flag, or being on SIDE_RIGHT, as full automatic
	/// control.
	/// </summary>
	public bool auto;

	/// <summary>
	/// The first wake is staggered. Range(0, 1) minus 2 starts the accumulator between -2 and -1,
	/// so 1.5 to 2.5 idle seconds pass before it exceeds 0.5. The standby command is queued first
	/// and becomes the permanent tail of the queue.
	/// </summary>
	void Start()
	{
		changeAIStateTimeACC = UnityEngine.Random.Range(0.0f, changeAIStateTime * 2) - 2;
		stateMachine = GetComponent<BattleStateMachine>();
		stateMachine = GetComponent<BattleStateMachine>();
		character = GetComponent<Character>();
		commandList = new List<AICommand>();
		commandNameList = new List<string>();
		defaultCommand = new AICommandStandby();
		addCommand(defaultCommand);
	}

	[HideInInspector]
	public Character character;
	[HideInInspector]
	public BattleStateMachine stateMachine;

	bool isMovingAround = false;
	float moveAroundTime;
	float moveAroundTimeAcc;

	/// <summary>
	/// Sorted by descending priority; index 0 is the running command.
	/// </summary>
	List<AICommand> commandList;

	/// <summary>
	/// Type names of the queued commands, updated alongside commandList on insert, finish and
	/// clear.
	/// </summary>
	public List<string> commandNameList;

	/// <summary>
	/// The standby command created in Start. It is compared by reference to tell whether the AI is
	/// free.
	/// </summary>
	AICommand defaultCommand;

	/// <summary>
	/// Returns false for a slot the character does not have.
	/// </summary>
	protected bool isSkillReady(int index)
	{
		if (character.skills.Count > index)
		{
			return character.skills[index].isReady();
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Queries potential targets for slot 0 whatever index is passed, and returns the first one, or
	/// null when there are none.
	/// </summary>
	protected Character getSkillTarget(int index)
	{
		ArrayList l = character.getPotentialTarget(0);
		if (l.Count <= 0)
		{
			return null;
		}
		return (Character)l[0];
	}

	/// <summary>
	/// True when the target is closer than half the normal attack range, for example within 1.5 for
	/// a range of 3. A null target is never a danger.
	/// </summary>
	protected bool isInDanger(Character target)
	{
		if (target == null)
		{
			return false;
		}

		float distance = Mathf.Abs(transform.position.x - target.transform.position.x);
		if (distance < character.getNormalAttackRangeInMeter() / 2)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Queues a cast with no approach step.
	/// </summary>
	protected void castSkillWithoutMove(int skillIndex)
	{
		addCommand(new AI.AICommandCastSkill(skillIndex));
	}

	/// <summary>
	/// Approaches the target, waits for the slot, then casts. Only the small skill uses
	/// smallSkillRunFactor as its run speed, and any index other than 0 or 1 is treated as the big
	/// skill.
	/// </summary>
	protected void castSkill(Character target, int skillIndex)
	{
		if (skillIndex == 0)
		{
			addCommand(new AI.AICommandMoveAndWaitAndAttack(target, character.side == Character.Side.SIDE_LEFT, AI.AICommandElement.AICommandElementType.AICT_NormalAttack, 1.0f));
		}
		else if (skillIndex == 1)
		{
			addCommand(new AI.AICommandMoveAndWaitAndAttack(target, character.side == Character.Side.SIDE_LEFT, AI.AICommandElement.AICommandElementType.AICT_SmallSkill, Character.smallSkillRunFactor));
		}
		else
		{
			addCommand(new AI.AICommandMoveAndWaitAndAttack(target, character.side == Character.Side.SIDE_LEFT, AI.AICommandElement.AICommandElementType.AICT_BigSkill, 1.0f));
		}
	}

	/// <summary>
	/// Finds the front-most opponent: the smallest enemy X for SIDE_LEFT, otherwise the largest X
	/// among mes. With no opponents it returns the start value of 99999 or -99999.
	/// </summary>
	protected float getFirstEnemyX()
	{
		if (character.side == Character.Side.SIDE_LEFT)
		{
			float x = 99999;
			for (int i = 0; i < Field.instance.enemies.Count; ++i)
			{
				if (x > Field.instance.enemies[i].transform.position.x)
				{
					x = Field.instance.enemies[i].transform.position.x;
				}
			}
			return x;
		}
		else
		{
			float x = -99999;
			for (int i = 0; i < Field.instance.mes.Count; ++i)
			{
				if (x < Field.instance.mes[i].transform.position.x)
				{
					x = Field.instance.mes[i].transform.position.x;
				}
			}
			return x;
		}
	}

	/// <summary>
	/// Scale passed with the next small-skill cast. sendSignal sets it, and a successful small cast
	/// resets it to 1.
	/// </summary>
	private int nextSmallSkillFactor = 1;

	/// <summary>
	/// Clock for the template's countdown list. It advances in every FixedUpdate, including during
	/// the pauses that stop Update.
	/// </summary>
	float countDownAcc = 0.0f;
	void FixedUpdate()
	{
		float originalTime = countDownAcc;
		countDownAcc += Time.deltaTime;

		AITemplate t = (AITemplate)AITemplate.manager[sid];
		for (int i = 0; i < t.countdownList.Count; ++i)
		{
			float time = t.countdownList[i].time;
			int skillIndex = t.countdownList[i].skillIndex;
			// Fires an entry only in the step where the clock crosses its time; for example, time
			// 5 fires in the step going from 4.98 to 5.0. An entry crossed during a big skill is
			// skipped and not retried.
			if (originalTime < time && countDownAcc >= time)
			{
				if (Field.instance.isFieldInBigSkill() == true) continue;
				castSkillWithoutMove(skillIndex);
			}
		}
	}

	/// <summary>
	/// Nothing runs, not even the timers, during cut scenes, big skills, the wait for the result,
	/// or while the state machine is paused. The order is: advance the head command, age the
	/// waiting ones, handle last frame's signals, then run the wake timer.
	/// </summary>
	void Update()
	{
		if (Field.instance.isFieldInCutScenes() == true) return;
		if (Field.instance.isFieldInBigSkill() == true) return;
		if (Field.instance.waitingForResult == true) return;
		if (character.stateMachine.isPausing == true) return;

		if (commandList.Count > 0)
		{
			commandList[0].update();
			for (int i = 1; i < commandList.Count; ++i)
			{
				commandList[i].wait();
			}
		}
		// Takes a snapshot of the queue, so signals sent while these are handled are kept for the
		// next Update.
		signalsForCurrentFrame.Clear();
		for (int i = 0; i < signalsForNextFrame.Count; ++i)
		{
			signalsForCurrentFrame.Add(signalsForNextFrame[i]);
		}
		signalsForNextFrame.Clear();
		while (signalsForCurrentFrame.Count > 0)
		{
			behave((AISignal)signalsForCurrentFrame[0]);
			signalsForCurrentFrame.RemoveAt(0);
		}

		// The wake timer grows only while the character is in 状态_闲置, and it fires only when the
		// standby command is at the head. If another command is running, the timer stays above the
		// limit and wakes as soon as standby returns.
		if (character.stateMachine.getStatus() == BattleStateMachine.Status.状态_闲置)
		{
			changeAIStateTimeACC += Time.deltaTime;
			if (changeAIStateTimeACC > changeAIStateTime)
			{
				if (commandList[0] == defaultCommand)
				{
					changeAIStateTimeACC = 0;
					baseWakeAI();
				}
			}

		}
	}

	/// <summary>
	/// Final checks before wakeAI. There is no wake during cut scenes, big skills or the wait for
	/// the result, after death, or when allowWakeAI returns false.
	/// </summary>
	void baseWakeAI()
	{
		if (Field.instance.isFieldInCutScenes() == true) return;
		if (Field.instance.isFieldInBigSkill() == true) return;
		if (Field.instance.waitingForResult == true) return;
		if (character.isDead == true) return;
		if (character.allowWakeAI() == false)
		{
			return;
		}
		wakeAI();
	}

	/// <summary>
	/// True if a living ally other than this character, with profession code 1 or 4, stands ahead
	/// of x. Ahead means a greater X for SIDE_LEFT and a smaller X otherwise.
	/// </summary>
	protected bool isMySideHasAnyOtherWarriorInfrontofX(float x)
	{

		if (character.side == Character.Side.SIDE_LEFT)
		{
			for (int i = 0; i < Field.instance.mes.Count; ++i)
			{
				if (Field.instance.mes[i] == character) continue;
				if (Field.instance.mes[i].transform.position.x > x)
				{
					if (Field.instance.mes[i].getProfession() == 1 || Field.instance.mes[i].getProfession() == 4)
					{
						if (!Field.instance.mes[i].isDead)
						{
							return true;
						}
					}
				}
			}
			return false;
		}
		else
		{
			for (int i = 0; i < Field.instance.enemies.Count; ++i)
			{
				if (Field.instance.enemies[i] == character) continue;
				if (Field.instance.enemies[i].transform.position.x < x)
				{
					if (Field.instance.enemies[i].getProfession() == 1 || Field.instance.enemies[i].getProfession() == 4)
					{
						if (!Field.instance.enemies[i].isDead)
						{
							return true;
						}
					}
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Retreats 3 units away from the enemy, but only when there is an ally found by
	/// isMySideHasAnyOtherWarriorInfrontofX to retreat behind. Right-side characters never retreat
	/// in BT_世界BOSS.
	/// </summary>
	protected void moveBackward()
	{
		if (character.side == Character.Side.SIDE_RIGHT && Field.battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS)
		{
			return;
		}

		float originalX = transform.position.x;
		float newX = originalX;

		// Half-width of the area the character may move in: 25, or 11 in BT_竞技场.
		float screenLimit = 25;
		if (Field.battleInfo.battleType == BattleInfo.BattleType.BT_竞技场)
		{
			screenLimit = 11;
		}

		if (character.side == Character.Side.SIDE_LEFT)
		{
			// The new X is clamped to stay inside the limit while leaving attack range before the
			// far edge. For example, a limit of 11 and X -9.5 give -12.5, which is clamped to
			// -10.99999.
			newX = originalX - 3;
			if (newX < -screenLimit) newX = -screenLimit + 0.00001f;
			if (newX > screenLimit - character.getNormalAttackRangeInMeter()) newX = screenLimit - character.getNormalAttackRangeInMeter() - 0.001f;
		}
		else
		{
			newX = originalX + 3;
			if (newX > screenLimit) newX = screenLimit - 0.000001f;
			if (newX < -screenLimit + character.getNormalAttackRangeInMeter()) newX = -screenLimit + character.getNormalAttackRangeInMeter() + 0.001f;
		}
		// The ally check uses the current X shifted by up to 0.05 either way, not newX.
		if (isMySideHasAnyOtherWarriorInfrontofX(originalX + UnityEngine.Random.Range(-0.05f, 0.05f)))
		{
			addCommand(new AI.AICommandMoveBack(newX));
		}
		else
		{
			return;
		}

	}

	/// <summary>
	/// Steps up to 3 units toward the enemy, stopping 0.67 attack ranges short of the front-most
	/// opponent and never moving backwards. For example, a left-side character at X 0 with the
	/// enemy front at 2 and range 3 gets a target of 2 - 2.01 = -0.01. That is below 0, so newX
	/// stays 0 and the queued move ends on its first update.
	/// </summary>
	protected void moveForward()
	{
		if (character.side == Character.Side.SIDE_RIGHT && Field.battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS)
		{
			return;
		}

		float originalX = transform.position.x;
		float newX = originalX;

		if (character.side == Character.Side.SIDE_LEFT)
		{
			newX = originalX + 3;
			float targetX = getFirstEnemyX() - character.getNormalAttackRangeInMeter() * 0.67f;
			if (newX > targetX)
			{
				newX = targetX;
			}
			if (newX < originalX)
			{
				newX = originalX;
			}
		}
		else
		{
			newX = originalX - 3;
			float targetX = getFirstEnemyX() + character.getNormalAttackRangeInMeter() * 0.67f;
			if (newX < targetX)
			{
				newX = targetX;
			}
			if (newX > originalX)
			{
				newX = originalX;
			}
		}
		addCommand(new AI.AICommandMoveToXUntilHasTarget(newX));
	}

	/// <summary>
	/// r1 and r2 are probabilities. With r1 0.3 and r2 0.2, a roll of 0.1 moves forward, 0.4 moves
	/// back and 0.7 does nothing.
	/// </summary>
	protected void moveForwardOrBackwardOrStandStill(float r1, float r2)
	{
		float r = UnityEngine.Random.Range(0.0f, 1.0f);
		if (r < r1)
		{
			moveForward();
		}
		else if (r < r1 + r2)
		{
			moveBackward();
		}
	}
}

/*
 * Melee AI that, when woken while idle, may back off behind an allied warrior if an enemy is too
 * close, and otherwise rolls template weights to pick a skill. All chances come from the
 * AITemplate entry for sid as parts of 10000.
 */
using UnityEngine;

public class AIMelee : AI
{
	private bool isAuto()
	{
		// Right-side characters are always automatic; left-side ones only when auto is set.
		return auto || character.side == Character.Side.SIDE_RIGHT;
	}

	private void castSkillRegardingAI()
	{
		AITemplate t = (AITemplate)AITemplate.manager[sid];
		float r1 = UnityEngine.Random.Range(0.0f, 1.0f);
		// Decides whether to act at all; for example, ready_attack 2500 gives a 25% chance per
		// wake.
		if (r1 < t.ready_attack / 10000f)
		{
			if (isAuto() == true)
			{
				float r2 = UnityEngine.Random.Range(0.0f, 1.0f);
				if (r2 < t.big_skill / 10000f)
				{
					// The left side needs a big-skill card; the right side needs slot 2 to be
					// ready.
					bool r2ok = false;
					if (character.side == Character.Side.SIDE_LEFT)
					{
						if (BattleCardManager.instance.hasBigSkillCardFor(character))
						{
							r2ok = true;
						}
						else
						{
							r2ok = false;
						}
					}
					else
					{
						r2ok = isSkillReady(2);
					}
					if (r2ok == true)
					{
						Character target = getSkillTarget(2);
						if (target != null)
						{
							// Left-side characters that are not helpers cast through
							// BattleCardManager instead of queuing the command directly.
							if (character.side == Character.Side.SIDE_LEFT && character.getIsHelper() == false)
							{
								BattleCardManager.instance.useACardByAI(character, 2);
							}
							else
							{
								castSkill(target, 2);
							}
							return;
						}
					}
				}
				float r3 = UnityEngine.Random.Range(0.0f, 1.0f);
				if (r3 < t.small_skill / 10000f)
				{
					if (isSkillReady(1))
					{
						Character target = getSkillTarget(1);
						if (target != null)
						{
							if (character.side == Character.Side.SIDE_LEFT && character.getIsHelper() == false)
							{
								BattleCardManager.instance.useACardByAI(character, 1);
							}
							else
							{
								castSkill(target, 1);
							}
							return;
						}
					}
				}
				// Fallback: a normal attack if it is ready, or a move forward when there is no
				// target. If the attack is not ready nothing happens.
				if (isSkillReady(0))
				{
					Character target = getSkillTarget(0);
					if (target == null)
					{
						moveForward();
					}
					else
					{
						castSkill(target, 0);
					}
				}
				return;
			}
			else
			{
				// Manual control only ever attacks or advances, and it advances even when the
				// normal attack is not ready.
				Character target = getSkillTarget(0);
				if (target == null)
				{
					moveForward();
				}
				else
				{
					if (isSkillReady(0))
					{
						castSkill(target, 0);
					}
				}
				return;
			}
		}
	}

	protected override void wakeAI()
	{
		AITemplate t = (AITemplate)AITemplate.manager[sid];
		Character target = getSkillTarget(0);
		// With an enemy inside half the attack range and an allied warrior ahead, the character
		// retreats with chance danger_back out of 10000. Every other case goes to the skill roll.
		if (isInDanger(target))
		{
			float originalX = transform.position.x;
			if (isMySideHasAnyOtherWarriorInfrontofX(originalX))
			{
				float r1 = UnityEngine.Random.Range(0.0f, 1.0f);
				if (r1 < t.danger_back / 10000f)
				{
					moveBackward();
				}
				else
				{
					castSkillRegardingAI();
				}
			}
			else
			{
				castSkillRegardingAI();
			}
		}
		else
		{
			castSkillRegardingAI();
		}
	}
}

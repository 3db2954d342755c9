/*
 * Tracks one skill's cooldown and charge count and runs its effects. While the field is not in a
 * cut scene and the provider is alive, Update moves curcd toward maxCD. It also adds a charge
 * every skillrecovertime seconds, capped at limitNum. isReady applies rules that depend on the
 * template's priorityLevel (10, 50 or 100). beginExecute spends a charge and one cooldown.
 * calTargets fills targetsForBigSkill, which execute passes to each effect template.
 */
using System.Collections;
using UnityEngine;

public class Skill : MonoBehaviour
{
	public int sid;
	public int level;
	public float curcd;
	public float maxCD;
    public string castAnimationName;
    public int canCastCount;
    public UISprite bar1;
    public UISprite bar2;
    
    public UISprite coverOnUI;

    public Character provider;

    public System.Collections.ArrayList targetsForBigSkill = new System.Collections.ArrayList();

    static float[] fillAmounts = new float[] { 0f, 0.168f, 0.364f, 0.579f, 0.785f, 1f };
	// Use this for initialization
	void Start()
	{
        initCD();
	}

    /// <summary>
    /// Time gathered toward the next charge. Any surplus carries over after a charge is added.
    /// </summary>
    private float cancastAcc = 0f;
	// Update is called once per frame
	void Update()
	{
		if (Field.instance.isFieldInCutScenes()) return;
		if (provider.isDead) return;
		bool oldready = isReady();
	    if (!Field.instance.isFieldInCutScenes())
	    {
	        curcd += Time.deltaTime;
	    }
	    bool newready = isReady();
		if (curcd > maxCD)
		{
			curcd = maxCD;
		}
        SkillTemplate st = SkillTemplate.manager[sid] as SkillTemplate;

        if (!Field.instance.isFieldInCutScenes())
        {
            cancastAcc += Time.deltaTime;
		}
        // At most one charge is added per frame. For example, with a recovery time of 4 and 4.1
        // gathered, one charge is added and 0.1 remains.
        if (cancastAcc > st.skillrecovertime)
        {
            canCastCount++;
            // At the cap the count is pulled back down. Below the cap, a left-side priority-50
            // skill also gets a cached card, unless the battle tutorial is running or the provider
            // is a helper.
            if (canCastCount > st.limitNum)
            {
                canCastCount = st.limitNum;
            }
            else if(st.priorityLevel == 50 && provider.side == Character.Side.SIDE_LEFT)
            {
				if (BattleTutorial.instance.isInBattleTutorial()) { } else {
					if (!provider.getIsHelper ()) {
						BattleCardGenerator.instance.createCacheCard (this.provider, this);
					}
				}
            }
            cancastAcc -= st.skillrecovertime;
        }
		updateCDUI();
	}

	public void updateCDUI()
	{
        if (coverOnUI != null)
        {
            // The cover fill goes from 1 just after casting to 0 when ready. For example, curcd 3
            // of maxCD 12 gives 0.75.
            float fea = 1f - curcd / maxCD;
            coverOnUI.fillAmount = fea;
        }
	}

    public bool isCDReady()
    {
        SkillTemplate st = SkillTemplate.manager[sid] as SkillTemplate;
        // Only priority-50 skills wait on the cooldown here. Every other level reports ready.
        if (st.priorityLevel == 50)
        {
            return curcd >= maxCD;
        }
        return true;
    }
	public bool isReady()
	{
		SkillTemplate st = SkillTemplate.manager[sid] as SkillTemplate;
		if (st.priorityLevel == 10)
		{
			// In BT_竞技场 and BT_夺宝 battles, a right-side priority-10 skill depends only on
			// CharacterDataModel.nuqiRight exceeding 149.99, not on its cooldown.
			if(Field.battleInfo.battleType == BattleInfo.BattleType.BT_竞技场 || Field.battleInfo.battleType == BattleInfo.BattleType.BT_夺宝)
			{
				if(provider.side == Character.Side.SIDE_RIGHT)
				{
					return CharacterDataModel.nuqiRight > 149.99f;
				}
			}
		}

		// A negative maxCD makes priority-100 and priority-50 skills ready at once.
		if (maxCD < 0f)
		{
			if (st.priorityLevel == 100 || st.priorityLevel == 50)
			{
				return true;
			}
		}
		
		// During cut scenes, any skill that reaches this check reports ready.
		if (Field.instance.isFieldInCutScenes()) return true;

		if (st.priorityLevel == 100)
		{
			return curcd >= maxCD;
		}
		if (st.priorityLevel == 50)
		{
			// A limitNum of -1 means readiness by cooldown. Otherwise the skill needs at least one
			// charge.
			if (st.limitNum == -1)
			{
				return curcd >= maxCD;
			}
			return canCastCount > 0;
		}
		if (st.priorityLevel == 10)
		{
			if(Field.battleInfo.battleType == BattleInfo.BattleType.BT_竞技场 || Field.battleInfo.battleType == BattleInfo.BattleType.BT_夺宝)
			{
				if(provider.side == Character.Side.SIDE_RIGHT)
				{
					return CharacterDataModel.nuqiRight > 149.99f;
				}
			}
			return curcd >= maxCD;
		}
		// Any other priority level logs an error and is never ready.
		UnityEngine.Debug.LogError("should not reach here");
		return false;
	}
	public void increaseCanCastCount()
	{
		this.canCastCount++;
	}
	public string getCriticalCastAnimationName()
	{
			return "battlecriticalattack01";
	}
	public void beginExecute(Character attacker)
	{
		SkillTemplate st = SkillTemplate.manager[sid] as SkillTemplate;
		if (st.priorityLevel == 10)
		{
		}
		else if (st.priorityLevel == 50)
		{
			// Spends one charge, never going below zero.
			canCastCount--;
			if (canCastCount < 0) canCastCount = 0;
		}
		else if (st.priorityLevel == 100)
		{
		}

		decreaseCD();
	}
	public void execute(int factor, Character attacker, SkillEffectTemplate.SkillBeattackedBehaviourType bt ,int hurtIndex)
	{
		SkillTemplate st = SkillTemplate.manager[sid] as SkillTemplate;
		for (int i = 0; i < st.effects.Length; ++i)
		{
			int k = st.effects[i];
			SkillEffectTemplate tm = SkillEffectTemplate.manager[k] as SkillEffectTemplate;
			tm.execute(factor, attacker, this.level,  bt,hurtIndex,st.priorityLevel == 10, this.targetsForBigSkill);
		}
	}
	

	public void decreaseCD()
	{
		// Subtracts a full cooldown and clamps the result at 0. Update caps curcd at maxCD, so
		// this normally leaves 0.
		curcd -= maxCD;
		if (curcd < 0)
		{
			curcd = 0f;
		}
		updateCDUI();
	}


	public void initCD()
	{
        SkillTemplate st = SkillTemplate.manager[sid] as SkillTemplate;
		maxCD = st.colddowntime;
		// Starts full, so the skill is off cooldown when the battle begins.
		curcd = maxCD;
        updateCDUI();
	}

    public void calTargets(Character attacker)
    {
        // Cleared first so targets from an earlier cast do not carry over. Call this before
        // execute, which hands the list to every effect.
        this.targetsForBigSkill.Clear();
        SkillTemplate st = SkillTemplate.manager[sid] as SkillTemplate;
        for (int i = 0; i < st.effects.Length; ++i)
        {
            int k = st.effects[i];
            SkillEffectTemplate tm = SkillEffectTemplate.manager[k] as SkillEffectTemplate;
            this.targetsForBigSkill.AddRange(tm.selectTarget(attacker, false, true));
            
        }
    }
}

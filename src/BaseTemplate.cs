/*
 * Base for every data-table record: each subclass keeps its loaded rows in its own static
 * sid-keyed dictionary and turns raw text columns into parsed arrays or lists in postProcess. The
 * shared columns sid, name, desc, type and dropCondition live here. getTypeFromClass turns a
 * qualified class-name string into the template Type that represents it. create builds an empty
 * instance of that Type. Subclasses parse their string fields in postProcess, so it only gives
 * results once those fields hold data, and a subclass's lookups and helpers read what postProcess
 * built.
 */
using System;

/// <summary>
/// 模板基类，所有模板都必须继承该类
/// </summary>
[System.Serializable]
public abstract class BaseTemplate
{
	/// <summary>
	/// 静态id
	/// </summary>
	public int        sid;

	/// <summary>
	/// 名字
	/// </summary>
	public string     name;

	/// <summary>
	/// 描述
	/// </summary>
	public string     desc;
	
	public int        type;

    /// <summary>
    /// 掉落条件
    /// 一般情况为空
    /// 只有在简略掉落公式用到
    /// 所以简略掉落公式用到时务必为 1+掉落组条件        
    /// </summary>
    public string dropCondition = string.Empty;
	
	/// <summary>
	/// 获取模板类型通过类名
	/// </summary>
    /// <param name="className">
    /// A <see cref="System.String"/>
    /// </param>
    /// <returns>
    /// A <see cref="System.Type"/>
    /// </returns>
    public static Type getTypeFromClass(string className)
    {
        // Each test is an exact, case-sensitive string comparison, and the first match returns. A
        // new table needs its own pair here, with the name spelled exactly as it arrives.
        if (className == "ww.prop.Equip")
            return typeof(EquipTemplate);
        if (className == "ww.prop.Stuff")
            return typeof(MaterialTemplate);
        if (className == "ww.prop.ExpBook")
            return typeof(ExpMaterialTemplate);
        if (className == "ww.prop.Gift")
            return typeof(GiftTemplate);
        if (className == "ww.prop.Gem")
            return typeof(GemTemplate);
        if (className == "ww.prop.PetFragment")
            return typeof(PetFragmentTemplate);
        if (className == "ww.prop.EquipFragment")
            return typeof(EquipFragmentTemplate);
        if (className == "ww.prop.Hero")
            return typeof(HeroTemplate);
        if (className == "ww.skill.Skill")
            return typeof(SkillTemplate);
        // The incoming name and the template class need not share a word, as with this pair; go by
        // the table, not by the class name.
        if (className == "ww.jihad.Jihad")
            return typeof(StageTemplate);
        // Several names here are lower case, such as this one and the buff, aura and ai entries,
        // and a name that differs only in case will not match.
        if (className == "ww.skill.skilleffects")
            return typeof(SkillEffectTemplate);
        if (className == "ww.world.XYWorld")
            return typeof(WorldsTemplate);
        if (className == "ww.prop.Monster")
            return typeof(MonsterTemplate);
        if (className == "ww.skill.buff")
            return typeof(BuffTemplate);
        if (className == "ww.player.PlayerConfig")
            return typeof(PlayerTemplate);
        if (className == "ww.prop.RecruitList")
            return typeof(RecruitListTemplate);
		if (className == "ww.prop.HeroUpStar")
			return typeof(UpStarTemplate);
		if (className == "ww.star.StarChen")
			return typeof(CourseTemplate);
		if (className == "ww.prop.CutScene")
			return typeof(CutSceneTemplate);
		if (className == "ww.prop.CutSceneSub")
			return typeof(CutSceneActionTemplate);
		if (className == "ww.task.Task")
			return typeof(TaskTemplate);
		if (className == "ww.prop.TaskTalk")
			return typeof(TalkTemplate);
		
		if(className == "ww.prop.ArenaGift")       		// 竞技场获取奖品的模板
			return typeof(ArenaRankTemplate); 
		
		if(className == "ww.prop.BossBattleGiftTemplate") 
			return typeof(BossBattleGiftTemplate); 
		
		if (className == "ww.task.NpcTalkCondition")
				return typeof(NpcTalkTaskConditionTemplate);
		
		if (className == "ww.task.PetCondition")
				return typeof(PetTaskConditionTemplate);
		
		if(className == "ww.task.DuplicateCondition")
				return typeof(DuplicateTaskConditionTemplate);

		if(className == "ww.task.EStrengthenCondition")
				return typeof(EStrengthenConditionTemplate);
		
		if(className == "ww.task.SkillCondition")
				return typeof(SkillConditionTemplate);
		if(className == "ww.task.PetWakeCondition")
				return typeof(PetWakeConditionTemplate);
		
		if(className == "ww.task.TrialsCondition")
				return typeof(TrialsConditionTemplate);
		
		if(className == "ww.task.Guide")
			return typeof(GuideTemplate);
		
		if(className == "ww.task.GuideOperation")
			return typeof(GuideOperationTemplate);
		if(className == "ww.prop.Signin")
			return typeof(SigninTemplate);
		if(className == "ww.prop.GameActivity")
			return typeof(GameActivityTemplate);
		if(className == "ww.prop.Condition")
			return typeof(ConditionTemplate);
        if (className == "ww.fight.MonsterRobot")
            return typeof(MonsterRobotTemplate);
		// The mapped class here is DayTask, which has no Template suffix.
		if(className == "ww.daytask.DayTask")
			return typeof(DayTask);
		if(className == "ww.skill.aura")
			return typeof(AuraTemplate);
		if( className == "ww.world.NewFunOpenTemplate")
			return typeof(NewFunOpenTemplate);
		if( className == "ww.task.NPCTalkRand")
			return typeof(NPCTalkRandTemplate);
		if(className == "ww.award.Prize" )
			return typeof(PrizeTemplate);
		if(className == "ww.achievement.Achievement")
			return typeof(AchievementTemplate);
		if(className == "ww.skill.ai")
			return typeof(AITemplate);
		if(className == "ww.world.BossBloodTemplate")
			return typeof(BossBloodTemplate);
		if(className == "ww.note.note")
			return typeof(NoteTemplate);
		if(className == "ww.jiban.jiban")
			return typeof(JibanTemplate);
		if(className == "ww.gameactivity.ZhongZhiChengCheng")
			return typeof(ZhongZhiTemplate);
		if(className == "ww.skill.GuildSkill")
			return typeof(GuildSkillTemplate);
		if(className == "ww.guild.GuildTemplate")
			return typeof(GuildTemplate);
		if(className == "ww.guild.GuildCard")
			return typeof(GuildCardTemplate);
		if(className == "ww.maze.maze")
			return typeof(MazeTemplate);
		if(className == "ww.maze.mazeMonster")
			return typeof(MazeMonsterTemplate);
        if (className == "ww.player.AcReward")
			return typeof(AcRewardTemplate);
		if(className =="ww.answer")
			return typeof(AnswerTemplate);
        if (className == "ww.player.FuMoAndXilianConfig")
        {
            return typeof(EquipFumoXilianTemplate);
        }
		if (className == "ww.gameactivity.VipConfig")
			return typeof(VipConfigTemplate);
		if (className == "ww.prop.Suit")
			return typeof(SuitTemplate);
        // Any name not listed above, including null, ends here. A caller that passes the result
        // straight to create will get an exception from Activator, so the null must be checked
        // first.
        return null;
    }
	
	/// <summary>
	/// 创建指定类型的实例
	/// </summary>
    /// <param name="t">
    /// A <see cref="System.Type"/>
    /// </param>
    /// <returns>
    /// A <see cref="BaseTemplate"/>
    /// </returns>
	public static BaseTemplate create(Type t)
	{
        // Activator.CreateInstance needs a public parameterless constructor, and it throws for an
        // abstract type such as BaseTemplate itself.
        object obj = System.Activator.CreateInstance(t);

        // The cast throws InvalidCastException if t does not derive from BaseTemplate.
        return (BaseTemplate) obj;
	}
	
	/// <summary>
	/// 对模板进行后期处理
	/// </summary>
	public abstract void postProcess();
}

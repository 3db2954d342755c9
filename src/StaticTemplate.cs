/*
 * Holds typed rows of game data tables; most classes keep a static manager dictionary from sid to
 * row that their getter reads, returning null and logging when a sid is missing. postProcess turns
 * comma, semicolon or '#' separated text columns into arrays, lists or maps, and must have run
 * before anything reads those parsed fields. SuitTemplate sums bonus values by how many set pieces
 * are worn. The task condition classes tag themselves with a type code, and TaskConditionStatic
 * resolves a condition sid by probing their managers in a fixed order to get its target value or
 * type and decide whether a task is done.
 */
using UnityEngine;
using System.Collections.Generic;

//----------------------装备套装属性表-----------------------
[System.Serializable]
public class SuitTemplate : BaseEquipTemplate
{
	/// <summary>
	/// Comma-separated property ids and matching values for the two-piece bonus; postProcess parses
	/// them into propertyListFor2 and valueListFor2, paired by index. The 3 and 4 column pairs work
	/// the same way for larger sets.
	/// </summary>
	public  string              type2;
	public  string              type2Value;
	public  string              type3;
	public  string              type3Value;
	public  string              type4;
	public  string              type4Value;
	public  string              contains;	
	public int[] propertyListFor2;
	public int[] valueListFor2;
	public int[] propertyListFor3;
	public int[] valueListFor3;
	public int[] propertyListFor4;
	public int[] valueListFor4;
	public int[] containsEquipSids;

	/// <summary>
	/// Rows of this table keyed by sid; static, so shared by every instance, and separate from the
	/// managers of the other template classes.
	/// </summary>
	public static Dictionary<int, BaseTemplate> manager= new Dictionary<int,BaseTemplate>();
	
	// 处理表
	public override void postProcess()
	{
		// Each of the seven columns is split on ',' and parsed with int.Parse, e.g. "20,25"
		// becomes {20, 25}. An empty column or a trailing comma yields an empty piece that
		// int.Parse rejects with a FormatException, and a null column throws at Split, so every
		// column needs at least one number.
		string str = type2;// '20','25'
		string[] strs = str.Split(new char[]{','}) ;
		this.propertyListFor2 = new int[strs.Length];
		for(int i =0;i<strs.Length;i++){
			this.propertyListFor2[i] = int.Parse(strs[i]);
		}
		str = type2Value;
		string[] strs2 = str.Split(new char[]{','}) ;
		this.valueListFor2 = new int[strs2.Length];
		for(int i =0;i<strs2.Length;i++){
			this.valueListFor2[i] = int.Parse(strs2[i]);
		}	
		str = type3;
		string[] strs3 = str.Split(new char[]{','}) ;
		this.propertyListFor3 = new int[strs3.Length];
		for(int i =0;i<strs3.Length;i++){
			this.propertyListFor3[i] = int.Parse(strs3[i]);
		}
		str = type3Value;
		string[] strs4 = str.Split(new char[]{','}) ;
		this.valueListFor3 = new int[strs4.Length];
		for(int i =0;i<strs4.Length;i++){
			this.valueListFor3[i] = int.Parse(strs4[i]);
		}
		str = type4;
		string[] strs5 = str.Split(new char[]{','}) ;
		this.propertyListFor4 = new int[strs5.Length];
		for(int i =0;i<strs5.Length;i++){
			this.propertyListFor4[i] = int.Parse(strs5[i]);
		}
		str = type4Value;
		string[] strs6 = str.Split(new char[]{','}) ;
		this.valueListFor4 = new int[strs6.Length];
		for(int i =0;i<strs6.Length;i++){
			this.valueListFor4[i] = int.Parse(strs6[i]);
		}
		str = contains;
		string[] strs7 = str.Split(new char[]{','}) ;
		this.containsEquipSids = new int[strs7.Length];
		for(int i =0;i<strs7.Length;i++){
			this.containsEquipSids[i] = int.Parse(strs7[i]);
		}
	}
	/// <summary>
	/// Returns null and reports the sid through SanguoPlayer.RENRELIODebug when no row has it.
	/// </summary>
	public static SuitTemplate getTemplate(int sid){
		if(manager.ContainsKey(sid))
			return (SuitTemplate)manager[sid];
		else{
			SanguoPlayer.RENRELIODebug("SuitTemplate sid = "+sid);
			return null;
		}
	}
	
	/// <summary>
	/// Builds a display line of the set bonuses for suitNum worn pieces. With isMerge, tiers 2 up
	/// to suitNum are listed together; without it, only the tier equal to suitNum. suitNum below 2,
	/// or above 4 without isMerge, returns an empty string.
	/// </summary>
	public string GetSuitAttrString(int suitNum,string c1,string c2,string tt1 = "",string tt2 = ",",bool isMerge = false){
		string equipsList = string.Empty;
		List<int> plist = new List<int>(); 
		List<int> vlist = new List<int>(); 
		if(isMerge){
			if(suitNum >= 2){
				plist.AddRange(propertyListFor2);
				vlist.AddRange(valueListFor2);
				if(suitNum >= 3){
					plist.AddRange(propertyListFor3);
					vlist.AddRange(valueListFor3);
					if(suitNum >= 4){
						plist.AddRange(propertyListFor4);
						vlist.AddRange(valueListFor4);
					}
				}
			}
		}
		else{
			if(suitNum == 2){
				plist.AddRange(propertyListFor2);
				vlist.AddRange(valueListFor2);
			}
			if(suitNum == 3){
				plist.AddRange(propertyListFor3);
				vlist.AddRange(valueListFor3);
			}
			if(suitNum == 4){		
				plist.AddRange(propertyListFor4);
				vlist.AddRange(valueListFor4);
			}
		}
		for (int j = 0; j < plist.Count; j++) {
			// Each value comes from getValue with isMerge false, so it is that property's total
			// within tier suitNum alone.
			float value = getValue((CharacterDataModel.PropertyType)plist[j], suitNum, false);
			// The property id doubles as the index into SanguoPlayer.instance.attrList, so that
			// list needs an entry for every id the table uses.
			string s= c1+SanguoPlayer.instance.attrList[plist[j]]+tt1 + "[-]" + c2+"+"+SanguoPlayer.getAttrValueToString((CharacterDataModel.PropertyType)plist[j],value,2)+"[-]";
			// tt2 goes between entries but not after the last: three properties give s0 + tt2 + s1
			// + tt2 + s2.
			if(j < plist.Count - 1){
				equipsList += s + tt2;
			}
			else{
				equipsList += s;
			}
		}
		return equipsList;
	}

	/// <summary>
	/// 获取的是某个套装靠这套装装备的数量来获得属性
	/// </summary>
	public float getValue(CharacterDataModel.PropertyType pt, int number, bool isMerge = true){
		// Sums the bonus values whose property id matches pt across the tiers chosen by number.
		// isMerge true takes tiers 2 up to number cumulatively; false takes only the tier equal to
		// number. number below 2, or above 4 without isMerge, gives 0.
		float  value = 0f;
		List<int> plist = new List<int>(); 
		List<int> vlist = new List<int>(); 
		if(isMerge){
			if(number >= 2){
				plist.AddRange(propertyListFor2);
				vlist.AddRange(valueListFor2);
				if(number >= 3){
					plist.AddRange(propertyListFor3);
					vlist.AddRange(valueListFor3);
					if(number >= 4){
						plist.AddRange(propertyListFor4);
						vlist.AddRange(valueListFor4);
					}
				}
			}
		}
		else{
			if(number == 2){
				plist.AddRange(propertyListFor2);
				vlist.AddRange(valueListFor2);
			}
			if(number == 3){
				plist.AddRange(propertyListFor3);
				vlist.AddRange(valueListFor3);
			}
			if(number == 4){		
				plist.AddRange(propertyListFor4);
				vlist.AddRange(valueListFor4);
			}
		}
		if(plist == null || vlist == null){
			return 0f;
		}
		// An entry with id 26 also counts toward PT_patk and PT_matk, and id 27 toward PT_patkcoef
		// and PT_matkcoef. Example: tier 2 ids {26} with values {100}; asking for PT_patk or
		// PT_matk gives 100. Each valueListForN must be at least as long as its id list, or
		// vlist[i] throws.
		for(int i=0; i<plist.Count; i++){
			if(plist[i] == (int)pt){
				value += vlist[i];
			}
			else if(plist[i] == 26){
				if(pt == CharacterDataModel.PropertyType.PT_patk || pt == CharacterDataModel.PropertyType.PT_matk){	//物攻和魔攻需要额外转化下来
					value += vlist[i];
				}
			}
			else if(plist[i] == 27){
				if(pt == CharacterDataModel.PropertyType.PT_patkcoef || pt == CharacterDataModel.PropertyType.PT_matkcoef){
					value += vlist[i];
				}
			}
		}	
		return value;
	}
}
//--------------------对话表----------------------------
[System.Serializable]
public class TalkTemplate : BaseTemplate
{
	/// <summary>
	/// isRights, heroSids and names are comma-separated per dialogue line; descs is split on '#'
	/// instead, so a description may itself contain commas.
	/// </summary>
	public string isRights;// 对
	
	public string heroSids;// 对话武将
	public string descs;// 对话描述
	public string names;
	
	public int[] isRightInts;
	public string[] heroSidStrs;
	public string[] descStrs;
	public string[] nameStrs;
	
	public static Dictionary<int, BaseTemplate> manager= new Dictionary<int,BaseTemplate>();
	
	// 处理表
	public override void postProcess()
	{
		// Only isRights is parsed to ints, so it must hold numbers only; the other three columns
		// are kept as strings. The length check below expects index i to line up across all four
		// arrays.
		string[] strArr1 = isRights.Split(new char[]{','}) ;
		isRightInts = new int[strArr1.Length];
		for(int i =0;i<strArr1.Length;i++)
		{
			isRightInts[i] = int.Parse(strArr1[i]);
		}
		
		string[] strArr2 = heroSids.Split(new char[]{','}) ;
		heroSidStrs = new string[strArr2.Length];
		for(int i =0;i<strArr2.Length;i++)
		{
			heroSidStrs[i] = strArr2[i];
		}
		
		string[] strArr3 = descs.Split(new char[]{'#'}) ;
		descStrs = new string[strArr3.Length];
		for(int i =0;i<strArr3.Length;i++)
		{
			descStrs[i] = strArr3[i];
		}
		
		string[] strArr4 = names.Split(new char[]{','}) ;
		nameStrs = new string[strArr4.Length];
		for(int i =0;i<strArr4.Length;i++)
		{
			nameStrs[i] = strArr4[i];
		}
		
		// A length mismatch is only reported; the arrays are kept, so code indexing one array by
		// another's length can run past its end.
		if(strArr1.Length != strArr2.Length ||strArr1.Length != strArr3.Length ||strArr1.Length != strArr4.Length)
		{
			SanguoPlayer.RENRELIODebug("对话表:sid = " + sid);
		}
	}
	
	public static TalkTemplate getTalkTemplate(int sid)
	{
		TalkTemplate template = null;
		if(!manager.ContainsKey(sid)) {
			Debug.Log("TalkTemplate sid = " + sid);	
		} else {
			template = (TalkTemplate)manager[sid];
		}
		return template;
	}
}

//------------------------任务条件表------------------------
[System.Serializable]
public abstract class TaskConditionTemplate : BaseTemplate
{
	/// <summary>
	/// Type code set by each subclass constructor, 1 through 7, and returned by
	/// TaskConditionStatic.getConditionType.
	/// </summary>
	public int type;
}



//--------------------- 外交官 -------------------
[System.Serializable]
public class NpcTalkTaskConditionTemplate : TaskConditionTemplate,TaskCondittionInterface
{
	/// <summary>
	/// An npcSid of 0 makes TaskConditionStatic.getAutoFinish(int) report the condition as
	/// auto-finishing; getTaskNpcSid returns the value as is.
	/// </summary>
	public int npcSid;
	
	public NpcTalkTaskConditionTemplate()
	{
		type = 1;
	}
	
	public static Dictionary<int, BaseTemplate> manager= new Dictionary<int,BaseTemplate>();
	
	// 处理表
	public override void postProcess()
	{
	}
	
	/// <summary>
	/// Target progress for this condition, compared with the task's progress in
	/// TaskConditionStatic.getTaskState; fixed at 1 here.
	/// </summary>
	public int getConditionValue() {
		return 1;
	}
	
	public static NpcTalkTaskConditionTemplate getTemplate(int sid)
	{
		NpcTalkTaskConditionTemplate template = null;
		if(!manager.ContainsKey(sid)) {
			Debug.Log ("NpcTalkTaskConditionTemplate sid = " + sid);	
		} else {
			template = (NpcTalkTaskConditionTemplate)manager[sid];
		}
		return template;
	}
}

//--------------------- 训兽 --------------------
[System.Serializable]
public class PetTaskConditionTemplate : TaskConditionTemplate,TaskCondittionInterface
{
	public int petSid;
	
	public PetTaskConditionTemplate()
	{
		type = 2;
	}
	
	public static Dictionary<int, BaseTemplate> manager= new Dictionary<int,BaseTemplate>();
	
	// 处理表
	public override void postProcess()
	{
	}
	
	public int getConditionValue() {
		return 1;
	}
	
	public static PetTaskConditionTemplate getTemplate(int sid)
	{
		PetTaskConditionTemplate template = null;
		if(!manager.ContainsKey(sid)) {
			Debug.Log ("PetTaskConditionTemplate sid = " + sid);	
		} else {
			template = (PetTaskConditionTemplate)manager[sid];
		}
		return template;
	}
}

//--------------------- 副本 -------------------
[System.Serializable]
public class DuplicateTaskConditionTemplate : TaskConditionTemplate,TaskCondittionInterface
{
	public int mapSid;
	public int jihadSid;
	

	public DuplicateTaskConditionTemplate()
	{
		type = 3;
	}
	
	public static Dictionary<int, BaseTemplate> manager= new Dictionary<int,BaseTemplate>();
	
	// 处理表
	public override void postProcess()
	{
	}
	
	public int getConditionValue() {
		return 1;
	}
	
	public static DuplicateTaskConditionTemplate getTemplate(int sid)
	{
		DuplicateTaskConditionTemplate template = null;
		if(!manager.ContainsKey(sid)) {
			Debug.Log ("DuplicateTaskConditionTemplate sid = " + sid);	
		} else {
			template = (DuplicateTaskConditionTemplate)manager[sid];
		}
		return template;
	}
}

//--------------------- 装备强化 -------------------
[System.Serializable]
public class EStrengthenConditionTemplate : TaskConditionTemplate,TaskCondittionInterface
{
	/// <summary>
	/// Target count, 1 unless the table row sets it; getConditionValue returns it.
	/// </summary>
	public int count = 1;

	public EStrengthenConditionTemplate()
	{
		type = 4;
	}
	
	public static Dictionary<int, BaseTemplate> manager= new Dictionary<int,BaseTemplate>();
	
	// 处理表
	public override void postProcess()
	{
	}
	
	public int getConditionValue() {
		return count;
	}
	
	public static EStrengthenConditionTemplate getTemplate(int sid)
	{
		EStrengthenConditionTemplate template = null;
		if(!manager.ContainsKey(sid)) {
			Debug.Log ("EStrengthenConditionTemplate sid = " + sid);	
		} else {
			template = (EStrengthenConditionTemplate)manager[sid];
		}
		return template;
	}
}

//--------------------- 武将技能装备 -------------------
[System.Serializable]
public class SkillConditionTemplate : TaskConditionTemplate,TaskCondittionInterface
{
	public int petSid;
	public int requiredNum;

	public SkillConditionTemplate()
	{
		type = 5;
	}
	
	public static Dictionary<int, BaseTemplate> manager= new Dictionary<int,BaseTemplate>();
	
	// 处理表
	public override void postProcess()
	{
	}
	
	public int getConditionValue() {
		return requiredNum;
	}
	
	public static SkillConditionTemplate getTemplate(int sid)
	{
		SkillConditionTemplate template = null;
		if(!manager.ContainsKey(sid)) {
			Debug.Log ("SkillConditionTemplate sid = " + sid);	
		} else {
			template = (SkillConditionTemplate)manager[sid];
		}
		return template;
	}
}

//--------------------- 武将升阶 -------------------
[System.Serializable]
public class PetWakeConditionTemplate : TaskConditionTemplate,TaskCondittionInterface
{
	public int petSid;
	public int requiredNum;

	public PetWakeConditionTemplate()
	{
		type = 6;
	}
	
	public static Dictionary<int, BaseTemplate> manager= new Dictionary<int,BaseTemplate>();
	
	// 处理表
	public override void postProcess()
	{
	}
	
	public int getConditionValue() {
		return requiredNum;
	}
	
	public static PetWakeConditionTemplate getTemplate(int sid)
	{
		PetWakeConditionTemplate template = null;
		if(!manager.ContainsKey(sid)) {
			Debug.Log ("PetWakeConditionTemplate sid = " + sid);	
		} else {
			template = (PetWakeConditionTemplate)manager[sid];
		}
		return template;
	}
}

//--------------------- 试炼条件 -------------------
[System.Serializable]
public class TrialsConditionTemplate : TaskConditionTemplate,TaskCondittionInterface
{
	/// <summary>
	/// Has no data columns; its target is always 1.
	/// </summary>
	public TrialsConditionTemplate()
	{
		type = 7;
	}
	
	public static Dictionary<int, BaseTemplate> manager= new Dictionary<int,BaseTemplate>();
	
	// 处理表
	public override void postProcess()
	{
	}
	
	public int getConditionValue() {
		return 1;
	}
	
	public static TrialsConditionTemplate getTemplate(int sid)
	{
		TrialsConditionTemplate template = null;
		if(!manager.ContainsKey(sid)) {
			Debug.Log ("TrialsConditionTemplate sid = " + sid);	
		} else {
			template = (TrialsConditionTemplate)manager[sid];
		}
		return template;
	}
}


public class TaskConditionStatic
{
	
	/// <summary>
	/// Probes the seven condition tables in declaration order, NpcTalk first and Trials last, and
	/// returns the first hit's target, so a sid in two tables resolves to the earlier one. Each
	/// miss logs through the getter, so a Trials sid logs six misses first. An unknown sid logs an
	/// error and returns 0, which getTaskState then treats as met for any non-negative progress.
	/// </summary>
	public static int getConditionValue(int conditionSid) {
		int ret = 0;
		BaseTemplate template = null;
		template = NpcTalkTaskConditionTemplate.getTemplate(conditionSid);
		if(template!=null) {
			ret = (template as NpcTalkTaskConditionTemplate).getConditionValue();
			return ret;
		}
		
		template = PetTaskConditionTemplate.getTemplate(conditionSid);
		if(template!=null) {
			ret = (template as PetTaskConditionTemplate).getConditionValue();
			return ret;
		}
		
		template = DuplicateTaskConditionTemplate.getTemplate(conditionSid);
		if(template!=null) {
			ret = (template as DuplicateTaskConditionTemplate).getConditionValue();
			return ret;
		}
		
		template = EStrengthenConditionTemplate.getTemplate(conditionSid);
		if(template!=null) {
			ret = (template as EStrengthenConditionTemplate).getConditionValue();
			return ret;
		}
		
		template = SkillConditionTemplate.getTemplate(conditionSid);
		if(template!=null) {
			ret = (template as SkillConditionTemplate).getConditionValue();
			return ret;
		}
		
		template = PetWakeConditionTemplate.getTemplate(conditionSid);
		if(template!=null) {
			ret = (template as PetWakeConditionTemplate).getConditionValue();
			return ret;
		}
		
		template = TrialsConditionTemplate.getTemplate(conditionSid);
		if(template!=null) {
			ret = (template as TrialsConditionTemplate).getConditionValue();
			return ret;
		}
			
		Debug.LogError("任务条件表里没有该条件 sid = " + conditionSid);
		return 0;
		
	}
	
	/// <summary>
	/// Same probe order as getConditionValue; returns the type code 1 to 7, or 0 with an error log
	/// when no table has the sid.
	/// </summary>
	public static int getConditionType(int conditionSid) {
		int ret = 0;
		BaseTemplate template = null;
		template = NpcTalkTaskConditionTemplate.getTemplate(conditionSid);
		if(template!=null) {
			ret = (template as NpcTalkTaskConditionTemplate).type;
			return ret;
		}
		
		template = PetTaskConditionTemplate.getTemplate(conditionSid);
		if(template!=null) {
			ret = (template as PetTaskConditionTemplate).type;
			return ret;
		}
		
		template = DuplicateTaskConditionTemplate.getTemplate(conditionSid);
		if(template!=null) {
			ret = (template as DuplicateTaskConditionTemplate).type;
			return ret;
		}
		
		template = EStrengthenConditionTemplate.getTemplate(conditionSid);
		if(template!=null) {
			ret = (template as EStrengthenConditionTemplate).type;
			return ret;
		}
		
		template = SkillConditionTemplate.getTemplate(conditionSid);
		if(template!=null) {
			ret = (template as SkillConditionTemplate).type;
			return ret;
		}
		
		template = PetWakeConditionTemplate.getTemplate(conditionSid);
		if(template!=null) {
			ret = (template as PetWakeConditionTemplate).type;
			return ret;
		}
		
		template = TrialsConditionTemplate.getTemplate(conditionSid);
		if(template!=null) {
			ret = (template as TrialsConditionTemplate).type;
			return ret;
		}
		
		Debug.LogError("任务条件表里没有该条件 sid = " + conditionSid);
		return 0;
	}
		
	// 判断任务是否有完成：无须点击任务对话面板，自动完成任务
	public static bool getAutoFinish(SanguoTask task) {
		int taskSid = task.sid;
		// The task's sid must exist in TaskTemplate, otherwise taskTemplate is null and the loops
		// below throw. For TET_Execute tasks, any NpcTalk condition whose npcSid is 0 finishes at
		// once; for every task type, having any EStrengthenConditionTemplate condition finishes it
		// when getTaskState says all conditions are met.
		TaskTemplate taskTemplate = TaskTemplate.getTaskTemplate(taskSid);
		
		if(task.type == TaskEnumType.TET_Execute){
			for(int i = 0; i < taskTemplate.conditionValueInts.Length; i++) {
				if(getAutoFinish(taskTemplate.conditionValueInts[i])){
					return true;
				}
			}
		}
		
		for(int i=0; i<taskTemplate.conditionValueInts.Length; i++) {
			EStrengthenConditionTemplate template = EStrengthenConditionTemplate.getTemplate(taskTemplate.conditionValueInts[i]);
			
			if(template!=null ) {
				// getTaskState checks the whole task, not just this condition, so the answer is
				// the same for each strengthen condition found.
				if(getTaskState(task)){
					Debug.Log("强化任务完成，自动提交");
					return true;
				}					
			}
		}	
		return false;
	}

	/// <summary>
	/// 获得任务条件是否和npc的任务自动提交有关
	/// </summary>
	public static bool getAutoFinish(int conditionSid) {
		// True only for an NpcTalk condition whose npcSid is 0; any other sid, including one in
		// another condition table, gives false.
		BaseTemplate template = null;
		template = NpcTalkTaskConditionTemplate.getTemplate(conditionSid);
		
		
		if(template!=null && (( NpcTalkTaskConditionTemplate)template).npcSid == 0 ) {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// 获得任务条件涉及到的和npc有关的任务条件，比如 选中任务后的Npc对话 
	/// </summary>
	/// <returns>
	/// 返回-1表示没有获得跟npc有关的条件
	/// </returns>
	/// <param name='conditionSid'>
	/// Condition sid.
	/// </param>
	public static int getTaskNpcSid(int conditionSid) {
		// Returns the NpcTalk condition's npcSid, which can be 0, the auto-finish case; -1 means
		// the sid is not in the NpcTalk table.
		BaseTemplate template = null;
		template = NpcTalkTaskConditionTemplate.getTemplate(conditionSid);
		
		
		if(template!=null) {
			return (( NpcTalkTaskConditionTemplate)template).npcSid ;
		}
		
		return -1;
	}
	
	
	
	
	/// <summary>
	/// Complete when each progress entry task.value[i] reaches the target of condition
	/// conditionValueInts[i], matched by position. Example: targets {1, 3} with progress {1, 2} is
	/// false, with {1, 3} true. A count mismatch logs an error and returns false.
	/// </summary>
	public static bool getTaskState(SanguoTask task) {
		TaskTemplate template = TaskTemplate.getTaskTemplate(task.sid);
		if(task.value.Length != template.conditionValueInts.Length) {
			Debug.LogError("服务器反给客户端的条件数与配置表中的不一致");
			return false;
		}
		
		for(int i=0; i<task.value.Length; i++) {
			if(task.value[i] < getConditionValue(template.conditionValueInts[i])) {
				return false;
			}
		}	
		
		return true;
	}
}

[System.Serializable]
public class TaskTemplate : BaseTemplate
{
	public string description;
	public int accept;// 接任务对话
	public int finish;// 任务完成对话
	
	/// <summary>
	/// Comma-separated condition sids; their order is the order task progress values are matched
	/// against in getTaskState.
	/// </summary>
	public string conditionValues;				// 任务条件集合
	public int[] conditionValueInts;

	public int autoGet;
	public int key;
	public int stopInStage;
	public int checkgoto;
	public string checkvalue;
	
	public static Dictionary<int, BaseTemplate> manager= new Dictionary<int,BaseTemplate>();
	
	// 处理表
	public override void postProcess()  {
		// A null column leaves conditionValueInts null, and the TaskConditionStatic methods that
		// read its Length then throw.
		if(conditionValues != null){
			string[] strs = conditionValues.Split(new char[]{','}) ;
	        conditionValueInts = new int[strs.Length];
			for(int i =0;i<strs.Length;i++)
			{
				conditionValueInts[i] = int.Parse(strs[i]);
			}
		}
	}
	
	/// <summary>
	/// Logs and returns null for an unknown sid; getTaskState and getAutoFinish use the result
	/// without a null check.
	/// </summary>
	public static TaskTemplate getTaskTemplate(int sid)
	{
		TaskTemplate template = null;
		if(!manager.ContainsKey(sid)) {
			Debug.Log ("TaskTemplate sid = " + sid);	
		} else {
			template = (TaskTemplate)manager[sid];
		}
		return template;
	}
}

/// <summary>
/// No columns of its own and no postProcess work; unlike most tables here it has no static manager.
/// </summary>
public class TutorialElementTemplate : BaseTemplate
{
	public override void postProcess()  {
		
	}
}

public class TutorialTemplate : BaseTemplate
{
	public override void postProcess()  {
		
	}
}

[System.Serializable]
public class UpStarTemplate : BaseTemplate
{
	/// <summary>
	/// Groups separated by ';' with comma-separated numbers inside each, parsed into the jagged
	/// upStarStrInts; e.g. "1,2;3,4,5" becomes {{1,2},{3,4,5}}.
	/// </summary>
	public string upStarStr;
	public int[][] upStarStrInts;
	
	public static Dictionary<int, BaseTemplate> manager= new Dictionary<int,BaseTemplate>();
	
	// 处理表
	public override void postProcess()
	{
		// Groups may differ in length; an empty group, such as one after a trailing ';', makes
		// int.Parse throw.
		string[] strArr = upStarStr.Split(new char[]{';'}) ;
		upStarStrInts = new int[strArr.Length][];
		for(int i =0;i<strArr.Length;i++)
		{
			string[] strs = strArr[i].Split(new char[]{','}) ;
			upStarStrInts[i] = new int[strs.Length];
			for(int j =0;j<strs.Length;j++)
			{
				upStarStrInts[i][j] = int.Parse(strs[j]);
			}
		}
	}
	
	/// <summary>
	/// Unlike most getters here, a missing sid is logged as an error.
	/// </summary>
	public static UpStarTemplate getTemplate(int sid)
	{
		UpStarTemplate template = null;
		if(!manager.ContainsKey(sid)) {
			Debug.LogError("UpStarTemplate sid = " + sid);	
		} else {
			template = (UpStarTemplate)manager[sid];
		}
		return template;
	}
}

[System.Serializable]
public class VipConfigTemplate : BaseTemplate
{
    public int Des;
    public int level;
    public int DiamondNum;             //充值所需水晶
    public string Privilege;             //VIP特权值

    /// <summary>
    /// Privilege type id to its value for this VIP level, filled by postProcess from Privilege.
    /// </summary>
    public Dictionary<int,int> m_privilegeList=new Dictionary<int, int>();

    public static Dictionary<int, BaseTemplate> manager = new Dictionary<int, BaseTemplate>();

    // 处理表
    public override void postProcess()
    {
        // Privilege reads like "1,10;2,5", giving {1:10, 2:5}. Empty segments, as from a trailing
        // ';', are skipped; a repeated type id makes Dictionary.Add throw, and so does running
        // postProcess twice on one row, since the map is never cleared. Only the first two comma
        // parts of a segment are read.
        if (!Privilege.Equals(string.Empty))
        {
            string[] result = Privilege.Split(new char[] { ';' });
            
            for (int i = 0; i < result.Length; i++)
            {
                if (!result[i].Equals(string.Empty))
                {
                    string[] result2 = result[i].Split(new char[] { ',' });
                    m_privilegeList.Add(int.Parse(result2[0]), int.Parse(result2[1]));
                }
            }
        }
    }

    /// <summary>
    /// Rows are keyed by sid, so finding a level takes a full scan; if several rows share a level,
    /// the last one enumerated wins, and no match gives null.
    /// </summary>
    public static VipConfigTemplate getVipConfigTemplate(int level)
    {
        VipConfigTemplate template = null;
        foreach (BaseTemplate data in manager.Values)
        {
            if ((data as VipConfigTemplate).level == level)
            {
                template = data as VipConfigTemplate;
            }
        }
        return template;
    }

    /// <summary>
    /// Returns 1 when there is no player and -1 when the player's level row lacks this privilege
    /// type; a VIP level with no row makes configTemplate null and throws.
    /// </summary>
    public static int getPriviValueByType(VipPriviType _type)
    {
        if (SanguoPlayer.instance == null)
        {
            return 1;
        }
        
        VipConfigTemplate configTemplate = getVipConfigTemplate(SanguoPlayer.instance.vipLevel);
        if (configTemplate.m_privilegeList.ContainsKey( (int)_type ) )
        {
            return configTemplate.m_privilegeList[(int)_type];
        }
        else
        {
            return -1;
        }
    }

}

[System.Serializable]
public class WorldsTemplate : BaseTemplate
{
	public string chapterName;
	public int citytype;
	public int level;
	public int minLevel;
	public int maxLevel;
	public int x;
	public int y;
	public string chapterPic;
	public string starGifts;
	public string checkpoints;
	public int[] showWorldSid;
	/// <summary>
	/// (star count, item sid) pairs from starGifts in table order; being a list, repeated star
	/// counts are kept. postProcess only appends to it, so a second call adds duplicates.
	/// </summary>
	public List<KeyValuePair<int,int>> starGiftDicts = new List<KeyValuePair<int, int>>();
	public static Dictionary<int, BaseTemplate> manager= new Dictionary<int,BaseTemplate>();
	
	// 处理表
	public override void postProcess()  {
		// checkpoints must be comma-separated numbers only; any empty piece makes int.Parse throw.
		string[] strs = checkpoints.Split(new char[]{','}) ;
		this.showWorldSid = new int[strs.Length];
        for (int i = 0; i < strs.Length; i++)
        {
			this.showWorldSid[i] = int.Parse(strs[i]);
		}
		// starGifts reads like "3,101;6,102", giving (3,101) and (6,102); a segment without
		// exactly two parts, such as an empty one after a trailing ';', is skipped rather than
		// failing.
		string[] starGiftArr = starGifts.Split(new char[]{';'}) ;
		for(int i = 0; i < starGiftArr.Length; i++) {
			string[] starGiftConditions = starGiftArr[i].Split(new char[]{','});
			if(starGiftConditions.Length==2) {
				int starNum = int.Parse(starGiftConditions[0]);
				int itemSid = int.Parse(starGiftConditions[1]);
				starGiftDicts.Add(new KeyValuePair<int, int>(starNum,itemSid));
				
			}
		}

	}
	
	public static WorldsTemplate getTemplate(int sid) {
		WorldsTemplate template = null;
		if(!manager.ContainsKey(sid)) {
			Debug.Log ("WorldsTemplate sid = " + sid);	
		} else {
			template = (WorldsTemplate)manager[sid];
		}
		return template;
	}
	
	[System.Serializable]
	public class Star{
        public int conditionSid;
	}
	
}

[System.Serializable]
public class ZhongZhiTemplate : BaseTemplate
{
	public int targetValue1;
	public int targetValue2;
	public int award;
	
	public static Dictionary<int, BaseTemplate> manager= new Dictionary<int,BaseTemplate>();
	
	// 处理表
	public override void postProcess()  {
		
	}
	
	/// <summary>
	/// Logs and returns null for an unknown sid.
	/// </summary>
	public static ZhongZhiTemplate getZhongZhiTemplate(int sid)
	{
		ZhongZhiTemplate template = null;
		if(!manager.ContainsKey(sid)) {
			Debug.Log ("ZhongZhiTemplate sid = " + sid);	
		} else {
			template = (ZhongZhiTemplate)manager[sid];
		}
		return template;
	}
}

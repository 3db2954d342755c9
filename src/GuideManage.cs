/*
 * Runs the game's step-by-step tutorial guides and converts inline markup tokens in notice text
 * into colored, localized strings. Guide progress lives in two stores:
 * SanguoPlayer.instance.guideDict, which is sent to the server through SanguoNetFormations, and a
 * PlayerPrefs copy scoped to server and account. updateData merges the two stores. hasGuide and
 * isGuide then pick a guide through getTriggerGuideSid and start it. updateGuideStep shows each
 * operation through GuideViewPanel and passes itself as the callback, so the chain moves forward
 * one operation per callback. The static text helpers are independent of the guide state and are
 * chained by getNoticeAnalysisToString.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;
using LitJson;
using ICSharpCode.SharpZipLib.GZip;

/// <summary>
/// Singleton guide controller whose selected template, step index and run flags are shared by the
/// guide methods below, so they must be driven through the one instance.
/// </summary>
public class GuideManage {
	/// <summary>
	/// Guide that getTriggerGuideSid picks when guideDict is empty; getStepOneGuideBegin checks for
	/// its entry.
	/// </summary>
	public const int stepOneGuideSid = 1010;
	/// <summary>
	/// Created lazily by getInstance and replaced by Reset.
	/// </summary>
	private static GuideManage instance;

	public static bool isAlwaysPlayCutScene = false; //引导测试，始终播放动画

	public bool isGuideBegin = false;       //引导是否开始
	public bool isGuideRun = false;         //引导是否在进行中
	public bool isStepRun = false;          //引导的步骤状态
	public bool isGuideWait = false;        //下次引导延期执行
	public bool isFirstRunGuide = false; //登录后第一次运行引导

	/// <summary>
	/// Template of the guide being checked or run; hasGuide and isGuide set it before
	/// isTriggerGuideFinish, updateGuideStep or saveGuide read it.
	/// </summary>
	private GuideTemplate m_guideTemp;
	/// <summary>
	/// Holds a template sid, -1 when nothing can trigger, or -888 when a forced jump blocks guides.
	/// </summary>
	private int guideSid = 0;
	/// <summary>
	/// Index into the operation array of the current guide; it is reset to 0 when a guide starts.
	/// </summary>
	private int guideStep = 0;
	/// <summary>
	/// isGotoSceneSid does nothing for a target equal to this value.
	/// </summary>
	private int currentGuideSceneSid = -1;

	/// <summary>
	/// Selects operationSidsInts when true and startPointInts when false; getTriggerGuideSid sets
	/// it on each call.
	/// </summary>
	private bool isNormalGuide = true;      //是否正常引导
	/// <summary>
	/// Gates the server and local saves made in updateGuideStep.
	/// </summary>
	private bool isNetSave = true;          //是否记录
	private bool isFirstLoot = false;		//是否第一次触发挖矿功能
	private bool isGuideLock = false;       //是否引导锁定状态
	public bool IsGotoErrorGuide = false;     //是否执行错误引导
	public string strGotoErrorGuide = string.Empty;     //错误引导数据
	public static bool isOpenGuide = true;

	public bool getIsGuideLock{
		set{
			isGuideLock = value;
		}
	}
	/// <summary>
	/// Records 50001 as done on server and locally; updateData later strips that key out of
	/// guideDict and restores isFirstLoot from it.
	/// </summary>
	public void setFirstLoot()
	{
		saveData (50001);
		isFirstLoot = true;
	}
	public bool getFirstLoot(){
		return isFirstLoot;
	}
	
	/// <summary>
	/// Set just before the battle request so returnGuideBattle knows which stage to load when the
	/// reply arrives.
	/// </summary>
	private int gotoStageSid = 0;    //强制跳转进入副本sid

	public static GuideManage getInstance
	{
		get{
			if(instance==null)
			{
				instance = new GuideManage ();
			}
			return instance;
		}
	}
	
	/// <summary>
	/// Drops all guide state by replacing the instance, then resets the panel.
	/// </summary>
	public static void Reset(){
		instance = null;
		instance = new GuideManage ();
		GuideViewPanel.Reset();
	}


	/// <summary>
	/// Rebuilds derived guide data and reconciles server and local progress. Local {1010:1} and
	/// server {1010:0, 1020:1} merge to {1010:1, 1020:1}. Local then gains 1020, and the server is
	/// sent {1010:1}.
	/// </summary>
	public void updateData()
	{
		SanguoPlayer.instance.ChargeDic.Clear();
		// Keys 50000 and 50001 are markers, not guides, so they are moved out before guideDict is
		// treated as guide progress.
		if(SanguoPlayer.instance.guideDict.ContainsKey(50000))
		{
			SanguoPlayer.instance.ChargeDic.Add(50000,SanguoPlayer.instance.guideDict[50000]);
			SanguoPlayer.instance.guideDict.Remove(50000);
		}
		if(SanguoPlayer.instance.guideDict.ContainsKey(50001))
		{
			SanguoPlayer.instance.guideDict.Remove(50001);
			isFirstLoot = true;
		}


		//关闭引导
		if(!GuideManage.isOpenGuide)
		{
			return;
		}

		SanguoPlayer.instance.noGuideDict.Clear();
		
		// Kind 2 templates are the side guides that isGuide can start on the main city screen.
		foreach(KeyValuePair<int, BaseTemplate> entry in GuideTemplate.manager)
		{
			GuideTemplate gt = (GuideTemplate)entry.Value;
			if(gt.kind == 2)
			{
				SanguoPlayer.instance.noGuideDict.Add(entry.Key, 0);
			}
		}

		// Side guides that already have a recorded entry are no longer candidates.
		foreach(KeyValuePair<int, int> kv in SanguoPlayer.instance.guideDict)
		{
			if(SanguoPlayer.instance.noGuideDict.ContainsKey(kv.Key))
			{
				SanguoPlayer.instance.noGuideDict.Remove(kv.Key);
			}
		}

		SanguoPlayer.instance.openFunctionSids.Clear();

		foreach(KeyValuePair<int, int> kv in SanguoPlayer.instance.guideDict)
		{
			int guideSid = kv.Key;
			int value = kv.Value;
			
			// Only completed guides (value 1) open functions, namely every operation whose
			// actionButtons is a plain number.
			if(value == 1)
			{
				GuideTemplate guideTemp = GuideTemplate.getTemplate(guideSid);
				for(int i = 0; i<guideTemp.operationSidsInts.Length; i++)
				{
					int tempSid = guideTemp.operationSidsInts[i];
					GuideOperationTemplate guideOperTemp = GuideOperationTemplate.getTemplate(tempSid);
					if(guideOperTemp.actionButtons!=null && IsNumeric(guideOperTemp.actionButtons))
					{
						int value1 = int.Parse(guideOperTemp.actionButtons);
						SanguoPlayer.instance.openFunctionSids.Add(value1);
					}
				}
			}
		}

		// A key listed in the index but with no stored value comes back as -1.
		List<int> indexs = getGuideBDAllIndex ();
		Dictionary<int,int> localDict = new Dictionary<int, int>();
		for (int i = 0; i < indexs.Count; i++) {
			int value1 = getGuideBD(indexs[i]);
			localDict.Add(indexs[i],value1);
		}
		
		Dictionary<int,int> guideDict = new Dictionary<int, int> ();
		foreach (KeyValuePair<int,int> kv in localDict) {
			guideDict.Add(kv.Key,kv.Value);
		}
		// A key present in both stores with different values becomes 1, so completion on either
		// side wins. A key present in only one store is copied as is.
		foreach(KeyValuePair<int, int> kv in SanguoPlayer.instance.guideDict)
		{
			if(guideDict.ContainsKey(kv.Key))
			{
				if(guideDict[kv.Key] != SanguoPlayer.instance.guideDict[kv.Key])
				{
					guideDict[kv.Key] = 1;
				}
			}
			else{
				guideDict.Add(kv.Key, kv.Value);
			}
		}
		
		
		Dictionary<int, int> temp = new Dictionary<int, int>();
		foreach (KeyValuePair<int,int> kv in guideDict) {
			// Local prefs are rewritten only for keys that are missing or differ.
			if((localDict.ContainsKey(kv.Key) && localDict[kv.Key] != guideDict[kv.Key])||!localDict.ContainsKey(kv.Key))
			{
				setGuideBD(kv.Key,guideDict[kv.Key]);
			}
			// Server-side entries that differ are updated in memory and queued in temp, which is
			// sent in one request only if it is non-empty.
			if((SanguoPlayer.instance.guideDict.ContainsKey(kv.Key) && SanguoPlayer.instance.guideDict[kv.Key] != guideDict[kv.Key])||!SanguoPlayer.instance.guideDict.ContainsKey(kv.Key))
			{
				temp.Add (kv.Key,kv.Value);
				if(SanguoPlayer.instance.guideDict.ContainsKey(kv.Key))
				{
					SanguoPlayer.instance.guideDict[kv.Key] = guideDict[kv.Key];
				}
				else
				{
					SanguoPlayer.instance.guideDict.Add (kv.Key,kv.Value);
				}
				
			}
		}
		
		if (temp.Count > 0) {
			SanguoNetFormations netformation = new SanguoNetFormations();
			netformation.setKeyValue(temp, null, false);
		}
		localDict.Clear ();
		
		sortGuide();

	}

	/// <summary>
	/// Rebuilds guideDict in ascending key order. When the dictionary keeps insertion order,
	/// getTriggerGuideSid therefore visits lower sids first.
	/// </summary>
	private void sortGuide()
	{
		List<KeyValuePair<int, int>> keyList = new List<KeyValuePair<int, int>>(SanguoPlayer.instance.guideDict);
		// Keys are unique, so the comparator never needs to return 0.
		SanguoPlayer.mySortList(keyList, (s1, s2) => {
			if(s1.Key > s2.Key)
			{
				return 1;
			}
			else
			{
				return -1;
			}
		});
		SanguoPlayer.instance.guideDict.Clear();
		for(int i=0; i<keyList.Count; i++)
		{
			SanguoPlayer.instance.guideDict.Add(keyList[i].Key, keyList[i].Value);
		}
		showGuide();
	}
	
	private void showGuide()
	{
		foreach(KeyValuePair<int, int> kv in SanguoPlayer.instance.guideDict)
		{
			SanguoPlayer.RENRELIODebug("key = "+kv.Key + "  value = "+kv.Value);
		}
	}


	/// <summary>
	/// 判断是否是数字
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	public static bool IsNumeric(string value)
	{
		// An empty string is not numeric, so int.Parse after this check does not throw on it.
		return Regex.IsMatch(value, @"^\d+$");
	}

	//是否有引导
	public bool hasGuide()
	{
		// returnGuideBattle sets this scene name before loading a battle, so no guide is reported
		// while that is the target scene.
		if (LoadSceneData.loadSceneName == "sanguofx") {
			return false;
		}
		if(!isOpenGuide)
		{
			return false;
		}
		// A running guide counts as present without searching again.
		if(isGuideRun)
		{
			return true;
		}
		
		// This check has side effects. getTriggerGuideSid can start a forced jump and resets
		// isFirstRunGuide, and isTriggerGuideFinish saves a completed guide and then hands over to
		// isGuide, which may start the next guide.
		guideSid = getTriggerGuideSid();
		if(guideSid>0)
		{
			m_guideTemp = GuideTemplate.getTemplate(guideSid);
			if(isTriggerGuideFinish())
			{
				return isGuide();
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Reads the operation at guideStep from the same array updateGuideStep uses. It returns the
	/// third part of an actionButtons value such as "a_b_42", giving 42, or -1 when the index is
	/// past the end or the format does not match.
	/// </summary>
	public int getGuideOperObjSid()
	{
		int[] operationSids;
		if(isNormalGuide)
		{
			operationSids = m_guideTemp.operationSidsInts;
		}
		else
		{
			operationSids = m_guideTemp.startPointInts;
		}
		if(guideStep >= operationSids.Length)
		{
			return -1;
		}
		int tempInt = operationSids[guideStep];
		GuideOperationTemplate guideOperTemp = GuideOperationTemplate.getTemplate(tempInt);
		if(guideOperTemp != null && guideOperTemp.actionButtons != null)
		{
			string[] valueStr = guideOperTemp.actionButtons.Split('_');
			if(valueStr.Length == 3 && IsNumeric(valueStr[2]))
			{
				return int.Parse(valueStr[2]);
			}
		}
		return -1;
	}

	/// <summary>
	/// Main entry point, called when the screen is ready for a guide. It either starts a guide,
	/// advances the running one, or reports that none applies.
	/// </summary>
	public bool isGuide()
	{
		if (LoadSceneData.loadSceneName == "sanguofx") {
			return false;
		}

		if(!isOpenGuide)
		{
			Debug.Log("未开启引导...");
			SanguoHome.instance.setHomeFullScreen(false);
			return false;
		}
		//其他引导中，下次引导再进行
		if(!isGuideRun)   //非引导中
		{
			guideSid = getTriggerGuideSid();
			Debug.Log("动画完成,检查引导... "+guideSid);
			//出发引导sid
			if(guideSid>0)
			{
				// If the triggered guide already meets its completion conditions, it is saved as
				// done and the search repeats. The saved entry is now 1, so the next search moves
				// past it.
				m_guideTemp = GuideTemplate.getTemplate(guideSid);
				//触发引导已完成
				if(isTriggerGuideFinish())
				{
					return isGuide();
				}
				// A template that forces a scene jump returns true without starting; the guide
				// begins on a later call once the jump has happened.
				if(isGotoSceneSid(m_guideTemp.gotoSceneSid))
				{
					return true;
				}

				GuideViewPanel.instance.setTouchBg(true);
				SanguoHome.instance.setHomeFullScreen(false);
				guideStep = 0;
				isGuideRun = true;
				Debug.Log("之前没有引导, 初始化挂起状态");
				isGuideWait = false; //非延期函数，默认不等待
			Debug.Log("引导< sid = "+guideSid+" >开始");
				updateGuideStep();
				return true;
			}
			// With no main guide due and the main city on top, the first side guide whose
			// conditions all hold starts. An empty condition array passes at once, because i
			// starts at 0, which already equals the length.
			if(WQPUIManage.Instance.TopUIID() == WQPUIID.UIIDZhucheng)
			{
				foreach(KeyValuePair<int, int> kv in SanguoPlayer.instance.noGuideDict)
				{
					int i = 0;
					GuideTemplate noGTemp = GuideTemplate.getTemplate(kv.Key);
					for(; i<noGTemp.conditionValuesInts.Length; i++)
					{
						if(!SanguoPlayer.getConditionSidState(noGTemp.conditionValuesInts[i]))
						{
							break;
						}
					}
					if(i >= noGTemp.conditionValuesInts.Length)
					{
						m_guideTemp = noGTemp;
						guideSid = noGTemp.sid;
						Debug.Log("非引导< sid = "+guideSid+" >开始");
						GuideViewPanel.instance.setTouchBg(true);
						SanguoHome.instance.setHomeFullScreen(false);
						guideStep = 0;
						isGuideRun = true;
						isGuideWait = false; //非延期函数，默认不等待
						updateGuideStep();
						return true;
					}
				}
			}
			if(guideSid == -1)      //从数据中检测, 没有引导了
			{
				SanguoHome.instance.setHomeFullScreen(false);
			}
			return false;
		}
		else
		{
			// When a step is already showing, the call is ignored so the operation is not started
			// twice; otherwise the next operation is shown.
			if(!isStepRun)
			{
				Debug.Log("引导执行启动...");
				updateGuideStep();
			}
			else
			{
				Debug.Log("此引导需检测2次, 第1次被忽略..."+m_guideTemp.sid);
			}
			SanguoHome.instance.setHomeFullScreen(false);
			return true;
		}
	}
	
	/// <summary>
	/// Counts the leading positive completion values whose condition holds. A 0 or negative entry
	/// stops the count early. For example, {5, 0} stops at 1 of 2 and fails, even if condition 5
	/// holds. An empty array passes.
	/// </summary>
	private bool isTriggerGuideFinish()
	{
		int i = 0;
		for(; i<m_guideTemp.completeValuesInts.Length; i++)
		{
			if(m_guideTemp.completeValuesInts[i]>0)
			{
				if(!SanguoPlayer.getConditionSidState(m_guideTemp.completeValuesInts[i]))
				{
					Debug.Log("引导["+guideSid+"]未完成...");
					break;
				}
			}
			else
			{
				break;
			}
		}

		// A guide resumed after relaunch whose start point is -1 counts as finished without its
		// conditions. In normal mode, a -1 start point always fails. Both checks read
		// startPointInts[0], so that array must not be empty.
		if(!isNormalGuide && m_guideTemp.startPointInts[0]==-1)
		{

		}
		else if(m_guideTemp.startPointInts[0] ==-1 ||i<m_guideTemp.completeValuesInts.Length)
		{
			return false;
		}

		// Completion is saved before true is returned, so callers see the updated guideDict.
		saveGuide();

		return true;
	}
	
	private int getTriggerGuideSid()
	{
		if(SanguoPlayer.instance==null)
		{
			return -1;
		}
		int guideSid = -1;

		// Guides 102 and 103 are forced first. If the type-2 condition for one is unmet and
		// isGotoSceneSid starts the jump, -888 blocks every other guide.
		int[] obligatoryGuide = new int[2]{102,103}; //需要强制执行的引导
		for(int i=0; i<obligatoryGuide.Length; i++)
		{
			if(!SanguoPlayer.getConditionTypeAndValues(2,obligatoryGuide[i].ToString(), false) && isGotoSceneSid(obligatoryGuide[i]))
			{
				Debug.Log("非引导的强制跳转...");
				return -888;   //阻塞引导
			}
		}

		if(SanguoPlayer.instance.guideDict == null || SanguoPlayer.instance.guideDict.Count == 0)
		{
			guideSid = stepOneGuideSid;
		}
		else
		{
			// The first entry with value 0, an unfinished guide, wins at once and restarts at step
			// 0. Otherwise, every completed kind-1 guide whose next sid has no entry proposes that
			// next sid, and the last one visited wins. For example, {1010:1} with next 1020 gives
			// 1020.
			foreach(KeyValuePair<int, int> kv in SanguoPlayer.instance.guideDict)
			{
				if(kv.Value == 0)   //发现引导处于未完成状态 - 1、被影响而被拖延   2、第1次通过该方法被查出来
				{
					guideSid = kv.Key;
					guideStep = 0;
					break;
				}
				//查找下一引导
				GuideTemplate guideTemp = GuideTemplate.getTemplate(kv.Key);
				if(guideTemp!=null && guideTemp.kind==1 && !SanguoPlayer.instance.guideDict.ContainsKey(guideTemp.next))
				{
					guideSid = guideTemp.next;
				}
			}
		}

		//杀进程重登录特殊引导
		if(WQPUIManage.Instance.TopUIID() == WQPUIID.UIIDZhucheng && isFirstRunGuide)
		{
			isNormalGuide = false;
		}
		else
		{
			isNormalGuide = true;
		}
		isFirstRunGuide = false;

		// An unfinished template still needs all its conditions met, otherwise the result is -1. A
		// missing or finished template returns the sid unchanged.
		GuideTemplate guideTemp1 = GuideTemplate.getTemplate(guideSid);

		if(guideTemp1 != null && !guideTemp1.isFinish)
		{
			int i=0;
			for(; i<guideTemp1.conditionValuesInts.Length; i++)
			{
				if(!SanguoPlayer.getConditionSidState(guideTemp1.conditionValuesInts[i]))
				{
					SanguoPlayer.RENRELIODebug("条件不满足 sid = "+guideTemp1.conditionValuesInts[i]);
					break;
				}
			}
			if(i<guideTemp1.conditionValuesInts.Length)
			{
				guideSid = -1;
			}
		}
		else
		{
			SanguoPlayer.RENRELIODebug("引导已完成sid"+ guideSid);
		}
		
		return guideSid;
	}

	//跳过错误引导
	private void GotoErrorGuide()
	{
		saveGuide();
		isGuideRun = false;
		endGuide();
		isGuide();
		//引导卡顿上报错误引导
		string strings = "[重要日志][引导卡死]" + "[玩家账号：“" + SanguoPlayer.instance.id + "”]" + "[玩家昵称：“" + SanguoPlayer.instance.nickname + "”]" + "[问题ID：“"+ strGotoErrorGuide + "”]";
		SaveDataeye(strings);
		SanguoPlayer.RENRELIODebug("跳过找不到物品的引导(装备或英雄或材料)");
	}
	
	/// <summary>
	/// Passed to GuideViewPanel.initWidget as its completion callback, so each finished operation
	/// calls back here to show the next one. The checks run in a fixed order: error skip, array
	/// choice, in-progress save, completion point, end, wait, then show.
	/// </summary>
	private void updateGuideStep()
	{
		if (IsGotoErrorGuide) {
			IsGotoErrorGuide = false;
			GotoErrorGuide();
			return;
		}
		int[] operationSids;
		if(isNormalGuide)
		{
			Debug.Log ("正常");
			operationSids = m_guideTemp.operationSidsInts;
		}
		else
		{
			Debug.Log ("不正常");
			operationSids = m_guideTemp.startPointInts;
			// A resumed guide whose only start point is -1 does not replay; it is saved and the
			// next guide is searched for.
			if(operationSids.Length == 1 && operationSids[0] == -1)  //不重要引导
			{
				Debug.Log ("不重要的引导不用重新执行");
				saveGuide();
				isGuideRun = false;
				isGuide();
				return;
			}
		}
		
		// Recording value 0 at step 0 marks the guide as in progress, so after a relaunch
		// getTriggerGuideSid picks it first and restarts it.
		if(isNetSave && guideStep == 0)  //进行中引导
		{
			Dictionary<int, int> guideDict = new Dictionary<int, int>();
			guideDict.Add(m_guideTemp.sid, 0);
			SanguoNetFormations guideNet = new SanguoNetFormations();
			guideNet.setKeyValue(guideDict, null, false);
			setGuideBD(m_guideTemp.sid,0);
		}
		// With operations {11,12,13} and completePoint 12, a repeating guide saves on the call
		// with guideStep 2, after 12 has run. A non-repeating guide saves on the call with
		// guideStep 1, before 12 is shown.
		if(m_guideTemp.isRepetition == 1) //重复点引导
		{
			if(isNetSave && guideStep > 0 && operationSids[guideStep-1] == m_guideTemp.completePoint) //完成点
			{
				saveGuide();
			}
		}
		else{
			if(isNetSave && guideStep < operationSids.Length && operationSids[guideStep] == m_guideTemp.completePoint) //完成点
			{
				saveGuide();
			}
		}
		// Past the last operation the guide ends; guideStep is only reset when the next guide
		// starts.
		if(guideStep >= operationSids.Length) //引导结束
		{
			endGuide();
			return;
		}
		// After a step marked isWait, the next call only clears the flag, and the following call
		// shows the operation.
		if(isGuideWait)
		{
			isGuideWait = false;
			Debug.Log("此引导需检测2次, 第1次被忽略..."+m_guideTemp.sid);
			return;
		}

		if(guideStep < operationSids.Length)
		{
			string str = string.Empty;
			if(isNormalGuide)
			{
				str = "[正常引导]操作" + operationSids[guideStep] + "" + string.Empty;
			}
			else
			{
				str = "[中断引导]操作" + operationSids[guideStep] + "" + string.Empty;
			}
			SaveDataeye(str);
		}

		isStepRun = true;
		
		int guideOSid = operationSids[guideStep];
		Debug.Log("引导[ "+ m_guideTemp.sid+ " ]的操作sid[ "+guideOSid+" ]");
		GuideOperationTemplate guideOTemp = GuideOperationTemplate.getTemplate(guideOSid);
		if(guideOTemp.isWait == 1) //等待
		{
			Debug.Log("下次会检测2次引导...");
			isGuideWait = true;
		}
		else
		{
			Debug.Log("下次会检测1次引导...");
			isGuideWait = false;
		}

		// Incremented before initWidget, so the callback resumes at the next operation.
		guideStep++;
		
		GuideViewPanel.instance.initWidget(guideOSid, updateGuideStep);
	}

	/// <summary>
	/// 统计接口
	/// </summary>
	/// <param name="str"></param>
	private void SaveDataeye(string str)
	{
	}
	
	/// <summary>
	/// Keys are prefixed with serverIndex and id, so each account on each server has its own store.
	/// Besides the value, an index list GuideKey0..n-1 with count GuideKeyCount is kept. For
	/// example, with count 2, setGuideBD(1030, 1) writes GuideKey2 = 1030 and count 3. A key
	/// already in the list is not appended again.
	/// </summary>
	private void setGuideBD(int key, int value)
	{
		PlayerPrefs.SetInt(SanguoPlayer.instance.serverIndex + SanguoPlayer.instance.id + "Guide"+key, value);
		int count = PlayerPrefs.GetInt(SanguoPlayer.instance.serverIndex + SanguoPlayer.instance.id +"GuideKeyCount", 0);
		int i = 0;
		for(; i<count; i++)
		{
			int tempKey = PlayerPrefs.GetInt(SanguoPlayer.instance.serverIndex + SanguoPlayer.instance.id +"GuideKey"+i, -1);
			if(tempKey == key)
			{
				PlayerPrefs.SetInt(SanguoPlayer.instance.serverIndex + SanguoPlayer.instance.id +"GuideKey"+i, key);
				break;
			}
		}
		if(i >= count)
		{
			PlayerPrefs.SetInt(SanguoPlayer.instance.serverIndex + SanguoPlayer.instance.id +"GuideKey"+count, key);
			PlayerPrefs.SetInt(SanguoPlayer.instance.serverIndex + SanguoPlayer.instance.id +"GuideKeyCount", count+1);
		}
	}
	
	/// <summary>
	/// Returns -1 when no value is stored for the key.
	/// </summary>
	private int getGuideBD(int key)
	{
		return PlayerPrefs.GetInt(SanguoPlayer.instance.serverIndex + SanguoPlayer.instance.id + "Guide"+key, -1);
	}
	
	/// <summary>
	/// Returns keys in the order they were first stored; a missing slot yields -1.
	/// </summary>
	private List<int> getGuideBDAllIndex()
	{
		int count = PlayerPrefs.GetInt(SanguoPlayer.instance.serverIndex + SanguoPlayer.instance.id +"GuideKeyCount", 0);
		List<int> indexs = new List<int>();
		for(int i=0; i<count; i++)
		{
			int key = PlayerPrefs.GetInt(SanguoPlayer.instance.serverIndex + SanguoPlayer.instance.id +"GuideKey"+i, -1);
			indexs.Add(key);
		}
		return indexs;
	}

	/// <summary>
	/// Saves completion to the server and prefs and flags the template as finished. It sets the
	/// entry to 1 and removes the sid from noGuideDict, so a side guide cannot trigger again.
	/// </summary>
	private void saveGuide()
	{
		saveData(m_guideTemp.sid);
		m_guideTemp.isFinish = true;
		if(SanguoPlayer.instance.guideDict.ContainsKey(m_guideTemp.sid))
		{
			//del
			SanguoPlayer.instance.guideDict.Remove(m_guideTemp.sid);
		}
		SanguoPlayer.instance.guideDict.Add(m_guideTemp.sid, 1);
		Debug.Log ("保存指引 "+m_guideTemp.sid);
		//del
		if(SanguoPlayer.instance.noGuideDict.ContainsKey(m_guideTemp.sid))
		{
			SanguoPlayer.instance.noGuideDict.Remove(m_guideTemp.sid);
		}
	}

	/// <summary>
	/// Sends a single {sid: 1} entry to the server and mirrors it locally.
	/// </summary>
	public void saveData(int sid)
	{
		Dictionary<int, int> guideDict = new Dictionary<int, int>();
		guideDict.Add(sid, 1);
		SanguoNetFormations guideNet = new SanguoNetFormations();
		guideNet.setKeyValue(guideDict, null, false);
		setGuideBD(sid,1);
	}
	
	/// <summary>
	/// Stops the run and removes the panel's touch background; m_guideTemp and guideStep keep their
	/// values.
	/// </summary>
	private void endGuide()
	{
		Debug.Log("引导< sid = "+guideSid+" >结束");
		isGuideRun = false;
		GuideViewPanel.instance.setTouchBg(false);
	}
	
	///启动后 是否开始了引导
	public bool getStepOneGuideBegin()
	{
		// True once guide 1010 has any entry, whether in progress (0) or done (1).
		if(SanguoPlayer.instance.guideDict == null || SanguoPlayer.instance.guideDict.Count == 0)
		{
			return false;
		}
		
		if(SanguoPlayer.instance.guideDict.ContainsKey(stepOneGuideSid))
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// 强制跳转
	/// </summary>
	/// <param name="sid"></param>
	/// <returns></returns>
	private bool isGotoSceneSid(int sid)
	{
		// Negative sids and the scene already recorded as current return false with no action. Sid
		// 1 opens the stage list, sids 102 to 3103 request that battle, and 9 opens the activity
		// shortcut. Any other non-negative sid, including 2, returns true without doing anything.
		if(sid<0 || sid == getInstance.currentGuideSceneSid)
		{
			return false;
		}
		Debug.Log("执行强制跳转...");
		if(sid == 1)//副本
		{
			SanguoHome.instance.callStageClicked();
		}
		else if(sid >= 102 && sid <=3103)//通关战斗
		{
			gotoStageSid = sid;
			SanguoNetStage zhandou=new SanguoNetStage();
			zhandou.getZhandou(false,sid, -1L, SanguoPlayer.instance.morenIndex, returnGuideBattle);
		}
		else if(sid == 2)//装备抽卡界面
		{
		}
		else if(sid == 9)//活动
		{
			SanguoHome.shortcut(SanguoHome.instance.gameObject, "shortcutSlideCenter/gameActivity/GameActivityLootButton");
		}


		return true;
	}
	
	
	/// <summary>
	/// 强制跳转进入副本 - 通关战斗消息回调
	/// </summary>
	/// <param name="message"></param>
	private void returnGuideBattle(NetMessageModel message)
	{
		// Fields are read in the order the reply carries them: a result byte that is discarded, a
		// reward flag, then the reward if the flag is set.
		message.ReadByte();//rscp返回值
		bool lostHuoTuan = message.ReadBool();
		if(lostHuoTuan)
		{
			SanguoReward tempReward=message.ReadReward();//通关福利
			Field.reward=tempReward;
		}else
		{
			Field.reward = null;
		}
		
		int chestCount = 0;
		if(Field.reward != null)
		{
			chestCount = Field.reward.getChestCount();
		}
		Field.battleInfo = BattleInfo.createTUITU(null, -1L, null, gotoStageSid, 1, 0, 0, chestCount);
		// This scene name makes hasGuide and isGuide return false until it changes.
		LoadSceneData.loadSceneName = "sanguofx";
		LoadScene.setNoteTypeAndStageID(NoteType.Type_stage,gotoStageSid);
		Application.LoadLevel ("LoadScene");
	}

	public void setCurrentScreneID(int id)
	{
		currentGuideSceneSid = id;
		// A current scene id of 0 shows the recruit hint sprite; any other id hides it.
		if (id != 0) {
			SanguoHome.instance.zhaomuTishiSprite.SetActive(false);
		}
		else{
			SanguoHome.instance.zhaomuTishiSprite.SetActive(true);
		}
	}
	
	public int getCurrentScreneID()
	{
		return currentGuideSceneSid;
	}
	
	
	/// <summary>
	/// 将解析类型转换为字符串类型
	/// </summary>
	/// <param name="text"></param>
	/// <returns></returns>
	public static string getNoticeAnalysisToString(string text)
	{
		// Each converter takes the previous one's output. getLanguage runs last, so a language
		// block's content has already had its tokens converted.
		string returnStr = text;
		returnStr = getPlayerFont(returnStr);
		returnStr = getPropFont(returnStr);
		returnStr = getPetFont(returnStr);
		returnStr = getEquipmentFont(returnStr);
		returnStr = getJihadFont(returnStr);
		returnStr = getFontColor(returnStr);
		returnStr = getTimeNumber(returnStr);
		returnStr = getLanguage(returnStr);
		return returnStr;
	}
	
	/// <summary>
	/// For each [u*name*digits*] token, the preceding text goes in AE8F8A and the bracketed name
	/// goes in 00ff00. Split('*') on "[u*abc*5*]" gives "[u", "abc", "5", "]", so field 1 is the
	/// name. The remaining tail is colored like the rest of the text.
	/// </summary>
	public static string getMazeAssitFont(string text)
	{
		string returnStr = string.Empty;
		// 正则表达式，匹配[ub*参数1*参数2*]这种类型的字符串
		string pattern = @"\[u\*[^*]+\*\d+\*\]";
		int lastIndex = 0;
		foreach(Match match in Regex.Matches(text, pattern, RegexOptions.IgnoreCase))
		{
			string matchStr = match.Value;          // 匹配的完整字符串  
			string groupStr = match.Groups[1].Value;      // 组匹配的字符串  
			int index = match.Index;                    // 匹配的位置  			

			string[] formatValues = matchStr.Split('*');

			//前面部分
			returnStr += "[AE8F8A]" + text.Substring(lastIndex, index-lastIndex) + "[-]";
			
			returnStr += "[00ff00]" + "[" + formatValues[1] + "]" + "[-]";
			lastIndex = index + matchStr.Length; 			
		}
		returnStr += "[AE8F8A]" + text.Substring(lastIndex, text.Length-lastIndex) + "[-]";
		return returnStr;
	}

	/// <summary>
	/// Same token as getMazeAssitFont, but each segment opens D6C7A5 before the preceding text and
	/// closes after the name. The text after the last token is colored C69E6B. lastIndex moves one
	/// character past each token.
	/// </summary>
	public static string getGuildlogFont(string text)
	{
		string returnStr = string.Empty;
		// 正则表达式，匹配[ub*参数1*参数2*]这种类型的字符串
		string pattern = @"\[u\*[^*]+\*\d+\*\]";
		int lastIndex = 0;
		foreach(Match match in Regex.Matches(text, pattern, RegexOptions.IgnoreCase))
		{
			string matchStr = match.Value;          // 匹配的完整字符串  
			string groupStr = match.Groups[1].Value;      // 组匹配的字符串  
			int index = match.Index;                    // 匹配的位置  			
			
			string[] formatValues = matchStr.Split('*');
			
			returnStr += "[D6C7A5]" + text.Substring(lastIndex, index-lastIndex);
			returnStr += formatValues[1] + formatValues[3] + "[-]";
			lastIndex = index + matchStr.Length + 1; 			
		}
		returnStr += "[C69E6B]" + text.Substring(lastIndex, text.Length-lastIndex) + "[-]";
		return returnStr;
	}
	
	/// <summary>
	/// 处理玩家相关
	/// [u*参数1*参数2 *]
	/// 参数1:  固定为 "u"
	/// 参数2:  玩家昵称
	/// 参数3:  玩家VIP等级
	/// </summary>
	/// <param name="text"></param>
	/// <returns></returns>
	public static string getPlayerFont(string text)
	{
		// Replaces each [u*name*digits*] token with the name in 279908 and leaves the text between
		// tokens unchanged. For example, "[u*abc*7*] won" gives "[279908]abc[-] won". IgnoreCase
		// also accepts [U*...].
		string returnStr = string.Empty;
		// 正则表达式，匹配[ub*参数1*参数2*]这种类型的字符串
		string pattern = @"\[u\*[^*]+\*\d+\*\]";
		int lastIndex = 0;
		foreach(Match match in Regex.Matches(text, pattern, RegexOptions.IgnoreCase))
		{
			string matchStr = match.Value;          // 匹配的完整字符串  
			string groupStr = match.Groups[1].Value;      // 组匹配的字符串  
			int index = match.Index;                    // 匹配的位置 

			string[] formatValues = matchStr.Split('*');
			
			//前面部分
			returnStr += text.Substring(lastIndex, index-lastIndex);
			returnStr += "[279908]" + formatValues[1] + "[-]";
			lastIndex = index + matchStr.Length; 			
		}
		returnStr += text.Substring(lastIndex, text.Length-lastIndex);
		return returnStr;
	}
	
	/// <summary>
	/// 处理物品
	/// [p*参数1*参数2 *]
	/// 参数1:  固定为"p"
	/// 参数2:  物品sid
	/// 参数3:  物品数量
	/// </summary>
	/// <param name="text"></param>
	/// <returns></returns>
	public static string getPropFont(string text)
	{
		string returnStr = string.Empty;
		// 正则表达式，匹配[ub*参数1*参数2*]这种类型的字符串
		string pattern = @"\[p\*\d+\*\d+\*\]";
		int lastIndex = 0;
		foreach(Match match in Regex.Matches(text, pattern, RegexOptions.IgnoreCase))
		{
			string matchStr = match.Value;          // 匹配的完整字符串  
			string groupStr = match.Groups[1].Value;      // 组匹配的字符串  
			int index = match.Index;                    // 匹配的位置 
			
			//分析固定参数
			string[] formatValues = matchStr.Split('*');
			
			//前面部分
			returnStr += text.Substring(lastIndex, index-lastIndex);
			BaseEquipTemplate templete = SanguoPlayer.getSidOnBaseEquipTemplate(int.Parse(formatValues[1]));
			returnStr += SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(templete.name)), templete.quality);
			lastIndex = index + matchStr.Length; 			
		}
		returnStr += text.Substring(lastIndex, text.Length-lastIndex);
		return returnStr;
	}
	
	/// <summary>
	/// 处理名武将
	/// [h*参数1*参数2*参数3 *参数4 *]
	/// 参数1:  固定为"h"
	/// 参数2:  名武将sid
	/// 参数3:  战队显示  1、显示   0、不显示
	/// 参数4:  战斗力
	/// 参数5:  战斗力提升招募属性  1、有    0、无（未知用法）
	/// </summary>
	/// <param name="text"></param>
	/// <returns></returns>
	public static string getPetFont(string text)
	{
		string returnStr = string.Empty;
		// 正则表达式，匹配[ub*参数1*参数2*]这种类型的字符串
		string pattern = @"\[h\*\d+\*\d+\*\d+\*\d+\*\]";
		int lastIndex = 0;
		foreach(Match match in Regex.Matches(text, pattern, RegexOptions.IgnoreCase))
		{
			string matchStr = match.Value;          // 匹配的完整字符串  
			string groupStr = match.Groups[1].Value;      // 组匹配的字符串  
			int index = match.Index;                    // 匹配的位置 
			
			//分析固定参数
			string[] formatValues = matchStr.Split('*');
			
			//前面部分
			returnStr += text.Substring(lastIndex, index-lastIndex);
			HeroTemplate templete = HeroTemplate.getTemplate(int.Parse(formatValues[1]));
			returnStr += SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(templete.name)), templete.quality);
			lastIndex = index + matchStr.Length; 			
		}
		returnStr += text.Substring(lastIndex, text.Length-lastIndex);
		return returnStr;
	}
	
	/// <summary>
	/// 处理装备
	/// [e*参数1*参数2 *参数3 *]
	/// 参数1:  固定为"e"
	/// 参数2:  装备sid
	/// 参数3:  战队显示  1、显示   0、不显示
	/// </summary>
	/// <param name="text"></param>
	/// <returns></returns>
	public static string getEquipmentFont(string text)
	{
		string returnStr = string.Empty;
		// 正则表达式，匹配[ub*参数1*参数2*]这种类型的字符串
		string pattern = @"\[e\*\d+\*\d+\*\]";
		int lastIndex = 0;
		foreach(Match match in Regex.Matches(text, pattern, RegexOptions.IgnoreCase))
		{
			string matchStr = match.Value;          // 匹配的完整字符串  
			string groupStr = match.Groups[1].Value;      // 组匹配的字符串  
			int index = match.Index;                    // 匹配的位置 
			
			//分析固定参数
			string[] formatValues = matchStr.Split('*');
			
			//前面部分
			returnStr += text.Substring(lastIndex, index-lastIndex);
			EquipTemplate templete = EquipTemplate.getTemplate(int.Parse(formatValues[1]));
			returnStr += SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(templete.name)), templete.quality);
			lastIndex = index + matchStr.Length; 			
		}
		returnStr += text.Substring(lastIndex, text.Length-lastIndex);
		return returnStr;
	}
	
	public static string getJihadFont(string text)
	{
		string returnStr = string.Empty;
		// 正则表达式，匹配[ub*参数1*参数2*]这种类型的字符串
		string pattern = @"\[j\*\d+\*\]";
		int lastIndex = 0;
		foreach(Match match in Regex.Matches(text, pattern, RegexOptions.IgnoreCase))
		{
			string matchStr = match.Value;          // 匹配的完整字符串  
			string groupStr = match.Groups[1].Value;      // 组匹配的字符串  
			int index = match.Index;                    // 匹配的位置 
			
			//分析固定参数
			string[] formatValues = matchStr.Split('*');
			
			//前面部分
			StageTemplate stageTemplete = StageTemplate.getTemplate(int.Parse(formatValues[1]));
			returnStr += text.Substring(lastIndex, index-lastIndex);
			
			WorldsTemplate worldTemplate = WorldsTemplate.getTemplate(stageTemplete.providedMapSid);
			returnStr += "[279908]"+ LocalizationLoader.getNS(int.Parse(worldTemplate.name)) + "[-]" ;
			lastIndex = index + matchStr.Length; 			
		}
		returnStr += text.Substring(lastIndex, text.Length-lastIndex);
		return returnStr;
	}
	
	public static string getFontColor(string text)
	{
		string returnStr = string.Empty;
		// [n*digits*] becomes the digits in ff00de.
		string pattern = @"\[n\*\d+\*\]";
		int lastIndex = 0;
		foreach(Match match in Regex.Matches(text, pattern, RegexOptions.IgnoreCase))
		{
			string matchStr = match.Value;          // 匹配的完整字符串  
			string groupStr = match.Groups[1].Value;      // 组匹配的字符串  
			int index = match.Index;                    // 匹配的位置 
			
			//分析固定参数
			string[] formatValues = matchStr.Split('*');
			
			//前面部分
			returnStr += text.Substring(lastIndex, index-lastIndex);
			returnStr += "[ff00de]" + formatValues[1] + "[-]";
			lastIndex = index + matchStr.Length; 			
		}
		returnStr += text.Substring(lastIndex, text.Length-lastIndex);
		return returnStr;
	}
	
	public static string getTimeNumber(string text)
	{
		string returnStr = string.Empty;
		// [t*digits*] is replaced by SanguoPlayer.GetTimeNumberToString of that number.
		string pattern = @"\[t\*\d+\*\]";
		int lastIndex = 0;
		foreach(Match match in Regex.Matches(text, pattern, RegexOptions.IgnoreCase))
		{
			string matchStr = match.Value;          // 匹配的完整字符串  
			string groupStr = match.Groups[1].Value;      // 组匹配的字符串  
			int index = match.Index;                    // 匹配的位置 
			
			//分析固定参数
			string[] formatValues = matchStr.Split('*');
			
			//前面部分
			returnStr += text.Substring(lastIndex, index-lastIndex);
			returnStr += SanguoPlayer.GetTimeNumberToString(int.Parse(formatValues[1]));
			lastIndex = index + matchStr.Length; 			
		}
		returnStr += text.Substring(lastIndex, text.Length-lastIndex);
		return returnStr;
	}

	public static string getLanguage(string text)
	{
		string returnStr = text;
		string pattern = string.Empty;
		// Language types 1 to 4 select a tag. Any other type, or text without a matching block,
		// returns the text unchanged.
		if(SanguoPlayer.getPlayerLanguageType == 1)
		{
			pattern = @"\[\[cn\]\]\*.*\*\[\[cn\]\]";
		}
		else if(SanguoPlayer.getPlayerLanguageType == 2)
		{
			pattern = @"\[\[en\]\]\*.*\*\[\[en\]\]";
		}
		else if(SanguoPlayer.getPlayerLanguageType == 3)
		{
			pattern = @"\[\[th\]\]\*.*\*\[\[th\]\]";
		}
		else if(SanguoPlayer.getPlayerLanguageType == 4)
		{
			pattern = @"\[\[kr\]\]\*.*\*\[\[kr\]\]";
		}
		else{
			return text;
		}

		// Only the first match is used. The greedy .* runs from the first opening tag to the last
		// closing tag on one line. Both tag wrappers are 7 characters, so "[[en]]*Hi*[[en]]"
		// yields "Hi".
		foreach(Match match in Regex.Matches(text, pattern, RegexOptions.IgnoreCase))
		{
			string matchStr = match.Value;          // 匹配的完整字符串		
			returnStr = matchStr.Substring(7, matchStr.Length-14);
			break;
		}
		return returnStr;
	}
	
	public static string getHanwen(string text)
	{
		string returnStr = string.Empty;
		// The ranges are the Hangul blocks plus halfwidth and fullwidth forms; every matching run
		// is concatenated, and other characters are dropped.
		string pattern = @"([\u1100-\u11ff\uac00-\ud7af\u3130-\u318F\u3200-\u32FF\uA960-\uA97F\uD7B0-\uD7FF\uFF00-\uFFEF]+)";
		foreach(Match match in Regex.Matches(text, pattern, RegexOptions.IgnoreCase))
		{
			string matchStr = match.Value; 
			returnStr += matchStr;
		}
		return returnStr;
	}

	public static bool IsHanwen(string text)
	{
		string returnStr = string.Empty;
		//除去韩文外全部取出
		string pattern = @"[^\u1100-\u11ff\uac00-\ud7af\u3130-\u318F\u3200-\u32FF\uA960-\uA97F\uD7B0-\uD7FF\uFF00-\uFFEF]+";
		foreach(Match match in Regex.Matches(text, pattern, RegexOptions.IgnoreCase))
		{
			return false;
		}
		return true;
	}

	public static bool IsGuildName(string text)
	{
		// Allowed characters are CJK ideographs U+4E00 to U+9FA5, ASCII letters, digits and
		// underscore. The result is true when no other character occurs, so an empty string also
		// returns true.
		string pattern = @"[^一-龥A-Za-z0-9_]+";
		bool bret = System.Text.RegularExpressions.Regex.IsMatch(text, pattern);
		bret = !bret;
		return bret;
	}
}

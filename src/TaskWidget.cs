/*
 * Lists the player's tasks, kept in SanguoPlayer.instance.taskingArray, as TaskPrefab rows and
 * drives accepting and submitting them through the server. initWidget clears the list and requests
 * loaded tasks, then waiting task ids; netUpdateFinish builds the rows and runs the enter
 * animation, and when every row has reported, awardShowFinish accepts or submits at most one
 * automatic task. Each server reply updates the list, plays the template's accept or finish talk
 * in talkPanel, shows any reward, and returns to awardShowFinish. When nothing automatic remains,
 * the list is reloaded if a request was made, otherwise netUpdateExit runs the stored callback.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TaskWidget : SanguoPanel
{

    /// <summary>
    /// Set in Awake; TaskPrefab rows report their enter and exit through it.
    /// </summary>
    public static TaskWidget instance = null;

    public GameObject taskObject;
    public GameObject rootNode;
	public TalkPanel talkPanel;
    public GameObject btnBoss;

    SanguoReward reward;
    public bool isUpdateEnter;

    /// <summary>
    /// Row objects built by updateUI; their count drives the enter and exit counters.
    /// </summary>
    ArrayList cellObject = new ArrayList();

    Vector2 cellSize = new Vector2(350, 150);
    bool isPPPPPGuide;
    /// <summary>
    /// Rows still animating in or out; the last report to finideEnter or finideExit finishes the
    /// panel transition.
    /// </summary>
    int enterAnimCount;
    int exitAnimCount;

    /// <summary>
    /// Run once by netUpdateExit and then cleared.
    /// </summary>
    public Callback finideCallBack;

    /// <summary>
    /// Set when an accept or submit request goes out and reset by initData; awardShowFinish reloads
    /// the list while it is set.
    /// </summary>
    bool isUpdateNet;
    int taskNetReturn;
    /// <summary>
    /// Sid of the last accept or submit request; the reply handlers use it for the template lookup
    /// and, on submit, to find the entry to remove.
    /// </summary>
    int bufferTaskSid;

    public void onBaseEnter(bool animated, bool m = false)
    {
        base.onEnter(animated, m);
        onEnter(animated, m);
    }

    public override void onEnter(bool animated, bool m = false)
    {
        gameObject.SetActive(true);
        updateUI();
        gameObject.transform.localPosition = initPos;
        //先计数，调用动画
        //然后渐进调用，所有动画完成后执行finide
        enterAnimCount = cellObject.Count;
        // With no rows no row will report, so finideEnter is called once directly; the counter
        // goes from 0 to -1, which still passes the check.
        if (enterAnimCount == 0)
        {
            finideEnter();
        }
        else
        {
            for (int i = 0; i < cellObject.Count; i++)
            {
                GameObject g = (GameObject)cellObject[i];
                TaskPrefab taskPrefab = g.GetComponent<TaskPrefab>();
                taskPrefab.onEnter(animated);
            }
        }
    }
    public void finideEnter()
    {
        enterAnimCount--;
        // Example: three rows count 3, 2, 1, 0, so the panel finishes on the third report.
        if (enterAnimCount <= 0)
        {
			btnBoss.transform.localPosition = new Vector3(0,0,0);
            // A panel opened through initWidget finishes its begin animation by hand; otherwise
            // the base enter runs without animation.
            if (isUpdateEnter)
            {
                manuellyFinishBeginAnim();
                isUpdateEnter = false;
            }
            else
            {
                base.onEnter(false);
            }
            awardShowFinish();
        }
    }

    public override void onExit(bool animated)
    {
        //先计数，调用动画
        //然后渐进调用，所有动画完成后执行finide
        exitAnimCount = cellObject.Count;
        if (exitAnimCount == 0)
        {
            base.onExit(false);
        }
        else
        {
            for (int i = 0; i < cellObject.Count; i++)
            {
                GameObject g = (GameObject)cellObject[i];
                TaskPrefab taskPrefab = g.GetComponent<TaskPrefab>();
                taskPrefab.onExit(animated);
            }
        }
    }
    public void finideExit()
    {
        exitAnimCount--;
        if (exitAnimCount <= 0)
        {
            // The boss button is parked off-screen by position and brought back to the origin in
            // finideEnter.
            btnBoss.transform.localPosition = new Vector3(5000,5000,0);
            base.onExit(false);
        }
        
    }



    void Awake()
    {
        instance = this;
        setSanguoPanelInitData();
        // The panel starts in the exited state until initWidget or onEnter opens it.
        base.onExit(false);
    }
    void OnDisable()
    {
        // Delegates compare equal when target and method match, so a new Callback(updateUI) finds
        // the one added in initWidget.
        if (SanguoPlayer.instance != null &&
            SanguoPlayer.instance.stateCallbackList.Contains(new Callback(updateUI)))
        {
            SanguoPlayer.instance.stateCallbackList.Remove(new Callback(updateUI));
        }
    }

    public void initWidget(Callback call = null)
    {
        // The Contains check keeps updateUI from being registered twice when initWidget is called
        // again.
        if (SanguoPlayer.instance != null &&
            !SanguoPlayer.instance.stateCallbackList.Contains(new Callback(updateUI)))
        {
            SanguoPlayer.instance.stateCallbackList.Add(new Callback(updateUI));
        }

        base.onEnter(false,true);
        finideCallBack = call;
        isUpdateEnter = true;
        initData();
    }
	// 任务初始化
    public void initData()
    {
        // Clearing isUpdateNet here lets a reload end in netUpdateExit unless another request is
        // made.
        isUpdateNet = false;
        clearData();
        SanguoNetTask netTask = new SanguoNetTask();
        netTask.getTaskLoad(returnTaskLoad);
    }
	// 清除任务数据
    public void clearData()
    {
        SanguoPlayer.instance.taskingArray.Clear();
    }
	// 更新UI
    public void updateUI()
    {
        for (int i = 0; i < cellObject.Count; i++)
        {
            Destroy((GameObject)cellObject[i]);
        }
        cellObject.Clear();

        int heroCount = SanguoPlayer.instance.taskingArray.Count;
        for (int i = 0; i < heroCount; i++)
        {
            GameObject x;
            x = GameObject.Instantiate(taskObject) as GameObject;
            x.transform.parent = rootNode.transform;
            x.transform.localScale = new Vector3(1, 1, 1);
            // Rows stack downward 150 units apart: row i sits at y = -150 * i, so the third row is
            // at -300.
            x.transform.localPosition = new Vector3(0, -i * cellSize.y, 0);
            x.name = "taskBar";
            TaskPrefab taskPrefab = x.GetComponent<TaskPrefab>();
            taskPrefab.initWidget((SanguoTask)SanguoPlayer.instance.taskingArray[i], callTaskButton);
            cellObject.Add(x);
        }
    }

    //点击进行任务处理
    public void callTaskButton(SanguoTask task)
    {
        // Waiting tasks are accepted, executing tasks open a destination, any other type is
        // submitted.
        if (task.type == TaskEnumType.TET_Wait)
        {
            OnReceptionTaskClicked(task.sid);
        }
        else if (task.type == TaskEnumType.TET_Execute)
        {
            OnTaskingTaskClicked(task.sid);
        }
        else
        {
            OnFinishTaskClicked(task.sid);
        }
    }
    public void awardShowFinish()
    {
        //调用自动完成任务
        //任务有变化继续下一个
        for (int i = 0; i < SanguoPlayer.instance.taskingArray.Count; i++)
        {
            SanguoTask t = (SanguoTask)SanguoPlayer.instance.taskingArray[i];
            if (t.type == TaskEnumType.TET_Wait)
            {
                int sid = t.sid;
                TaskTemplate tt = TaskTemplate.getTaskTemplate(sid);
                if (tt.autoGet == 1)
                {
                    OnReceptionTaskClicked(sid);
                    return;
                }
            }
        }
        //---
        for (int i = 0; i < SanguoPlayer.instance.taskingArray.Count; i++)
        {
            SanguoTask t = (SanguoTask)SanguoPlayer.instance.taskingArray[i];
            if (TaskConditionStatic.getAutoFinish(t))
            {
                OnFinishTaskClicked(t.sid);
                return;
            }
        }
        //-----
        if (isUpdateNet)
        {
            Debug.Log("任务有改变，重新获取任务列表");
            initData();
        }
        else
        {
            netUpdateExit();
        }
    }
    /// <summary>
    /// Same flow as awardShowFinish, returning true when an accept or submit request was sent and
    /// false after the reload or exit.
    /// </summary>
    public bool awardShowFinishBool()
    {
        //调用自动完成任务
        //任务有变化继续下一个
        for (int i = 0; i < SanguoPlayer.instance.taskingArray.Count; i++)
        {
            SanguoTask t = (SanguoTask)SanguoPlayer.instance.taskingArray[i];
            if (t.type == TaskEnumType.TET_Wait)
            {
                int sid = t.sid;
                TaskTemplate tt = TaskTemplate.getTaskTemplate(sid);
                if (tt.autoGet == 1)
                {
                    OnReceptionTaskClicked(sid);
                    return true;
                }
            }
        }
        //---
        for (int i = 0; i < SanguoPlayer.instance.taskingArray.Count; i++)
        {
            SanguoTask t = (SanguoTask)SanguoPlayer.instance.taskingArray[i];
            if (TaskConditionStatic.getAutoFinish(t))
            {
                OnFinishTaskClicked(t.sid);
                return true;
            }
        }
        //-----
        if (isUpdateNet)
        {
            Debug.Log("任务有改变，重新获取任务列表");
            initData();
        }
        else
        {
            netUpdateExit();
        }
        return false;
    }

	private void OnReceptionTaskClicked(int sid)
	{
		// Marks that a request was made in this cycle; netUpdateExit reads and clears it.
		if (!isPPPPPGuide) {
			isPPPPPGuide = true;
		}
		isUpdateNet = true;
		//领取任务(获得任务，将状态改为进行中) 并描述 任务初始描述
		bufferTaskSid = sid;
		callTaskGet(sid);
	}
	
	private void OnTaskingTaskClicked(int sid)
	{
		
		Debug.Log("任务进行中...");
		
		TaskTemplate tempTask = TaskTemplate.getTaskTemplate( sid  );
		// No request is sent: checkgoto -1 does nothing, 1 opens the stage whose id is parsed from
		// checkvalue, 2 opens a screen chosen by the checkvalue string, and other values do
		// nothing.
		if (tempTask.checkgoto == -1) {
			//都没有的话，待完成的任务不弹出任何提示
		} else if (tempTask.checkgoto == 1) {
			//副本
			WorldPanel.showWorldSid = int.Parse(tempTask.checkvalue);
			SanguoHome.instance.onStageClicked ();
		} else if (tempTask.checkgoto == 2) {
			//引导提示
			if (tempTask.checkvalue == "gotoUpskillUI"){
				RENRELIOHeroBagPanel.autoClickHeroId = 10407;
				HeroFunctionWidget.autoClickFunType = HeroFunctionWidget.HeroFuncType.HFT_UpSkill;
				SanguoHome.shortcut (SanguoHome.instance.gameObject,"main_HeroBag");
			}
			if (tempTask.checkvalue == "gotoUpwakeUI"){
				RENRELIOHeroBagPanel.autoClickHeroId = 10407;
				HeroFunctionWidget.autoClickFunType = HeroFunctionWidget.HeroFuncType.HFT_UpWake;
				SanguoHome.shortcut (SanguoHome.instance.gameObject,"main_HeroBag");
			}
			if (tempTask.checkvalue == "gotoShilianUI"){
				SanguoHome.shortcut (SanguoHome.instance.gameObject,"shortcutSlideCenter/gameActivity/GameActivityExamButton");
				
			}
			
			
		}
		
	}
	
	private void OnFinishTaskClicked(int sid)
	{
		if (!isPPPPPGuide) {
			isPPPPPGuide = true;
		}
		isUpdateNet = true;
		//完成任务（完成任务，发送奖励，执行接任务）
		/*
			 
		 c:发送完成状态
		 s:回复成功
		 c:接同系列任务
		 s:返回可以接取任务
		 整个过程是一个连接里执行的
		 */
		bufferTaskSid = sid;
		callTaskSubmit(sid);
	}
	private void talkShowFinish()
	{
		// With a reward, the popup runs awardShowFinish when closed; the popup type depends on
		// whether the reward came from a submit. Clearing reward keeps it from showing twice.
		if (reward != null) {
			ArrayList al = new ArrayList ();
			al.Add (reward);
			if (isFinishTaskAward) {
				AwardPopupPanel.instance.initWidget(al,awardShowFinish,AwardPopupPanel.AwakePopupType.APT_Task);
				//回收标记
				isFinishTaskAward = false;
			} else {
				AwardPopupPanel.instance.initWidget(al,awardShowFinish,AwardPopupPanel.AwakePopupType.APT_Node);
			}
			reward = null;
		} else {
			awardShowFinish ();
		}
	}
	private bool isFinishTaskAward;

	private void netUpdateExit()
	{
		gameObject.SetActive (false);
		gameObject.SetActive (true);
		Debug.Log ("任务更新结束");
		if (finideCallBack != null) {
			// The callback path and the guide call exclude each other; the guide call happens only
			// when there is no callback and a request was made.
			if (isPPPPPGuide) {
				isPPPPPGuide = false;
			}
			finideCallBack.Invoke ();
			finideCallBack = null;
		} else if (isPPPPPGuide) {
			GuideManage.getInstance.isGuide();
		}
		isPPPPPGuide = false;
		//重新NPC状态
		NPCTaskState.instance.initWidget ();
	}

	//接取任务
	
	private void callTaskGet(int sid)
	{
		SanguoNetTask netTask = new SanguoNetTask();
		netTask.getTaskGet(sid, returnTaskGet);
	}
	//完成任务
	
	private void callTaskSubmit(int sid)
	{
		SanguoNetTask netTask = new SanguoNetTask();
		netTask.getTaskSubmit(sid, returnTaskSubmit);
	}
	//-----服务器回调
	
	private void returnTaskLoad(NetMessageModel message)
	{
		// Reads a leading byte that is discarded, a short count, then that many tasks, each marked
		// finished or executing by TaskConditionStatic.getTaskState.
		message.ReadByte();
		int sendLen = message.ReadShort();
		for (int i = 0; i < sendLen; i++) {
			SanguoTask t = message.ReadTask();
			bool b = TaskConditionStatic.getTaskState(t);
			if (b) {
				t.type = TaskEnumType.TET_Finish;
			} else {
					t.type = TaskEnumType.TET_Execute;
			}
			SanguoPlayer.instance.taskingArray.Add(t);
		}
		//使用任务列表请求
		SanguoNetTask netTask = new SanguoNetTask();
		// Waiting tasks are requested only after the loaded ones are in, so the list holds loaded
		// tasks first, then waiting ones.
		netTask.getTaskWait(returnTaskWait);


	}
	
	private void returnTaskWait(NetMessageModel message)
	{
		message.ReadByte();
		// A byte count follows the discarded byte, then one short sid per waiting task.
		int num = message.ReadByte();
		for (int i = 0; i < num; i++) {
			int temp = message.ReadShort();
			SanguoTask t = new SanguoTask ();
			t.sid = temp;
			t.type = TaskEnumType.TET_Wait;
			SanguoPlayer.instance.taskingArray.Add (t);
		}
		netUpdateFinish ();
	}
	//点完第一句话之后网络获取任务列表
	
	private void netUpdateFinish()
	{
		updateUI ();
		if (isUpdateEnter) {
			onEnter (true);
		} else {
			awardShowFinish();
		}
	}
	
	private void returnTaskGet(NetMessageModel message)
	{
		message.ReadByte();
		SanguoTask t = message.ReadTask();
		t.type = TaskEnumType.TET_Execute;
		bool b = message.ReadBool();
		if (b) {
			reward = message.ReadReward();
		}
		// The first entry with the same sid, normally the waiting one, is removed and the accepted
		// task is appended, so it moves to the end of the list.
		int count = SanguoPlayer.instance.taskingArray.Count;
		for (int i = 0; i < count; i++) {
			SanguoTask vt = (SanguoTask)SanguoPlayer.instance.taskingArray[i];
			if (t.sid == vt.sid) {
				SanguoPlayer.instance.taskingArray.RemoveAt(i);
				break;
			}
		}
		SanguoPlayer.instance.taskingArray.Add(t);
		// False makes talkShowFinish use the node popup type for this reward.
		isFinishTaskAward = false;
		updateUI ();
		TaskTemplate temp = TaskTemplate.getTaskTemplate (bufferTaskSid);
		TalkTemplate tt = TalkTemplate.getTalkTemplate (temp.accept);
		// Without an accept talk the reward step runs directly.
		if (tt != null) {
			talkPanel.initWidget(tt,talkShowFinish,TalkPanel.TalkEnterType.TET_Task);
		} else {
			talkShowFinish();
		}
        // Reports the quest start to the ReYun analytics service.
        ReYun.Game_Quest(t.sid.ToString(), QuestStatus.reyun_start, "主线任务");
	}
	
	private void returnTaskSubmit(NetMessageModel message)
	{
		//点领取音效
        SanguoPlayer.PlayMusic(AudioSourcePrefab.AudioSourceIndex.ASI_完成任务, 1);
		message.ReadByte();
		// The reward must be read before the sid list, because the message is read in order.
		bool b = message.ReadBool();
		if (b) {
			reward = message.ReadReward();
		}
		
		//删除正进行的任务
		int count = SanguoPlayer.instance.taskingArray.Count;
		for (int i = 0; i < count; i++) {
			SanguoTask t = (SanguoTask)SanguoPlayer.instance.taskingArray [i];
			if (bufferTaskSid == t.sid) {
				SanguoPlayer.instance.taskingArray.RemoveAt (i);
				break;
			}
		}
		
		//添加能进行的任务
		count = message.ReadByte();
		for (int i = 0; i < count; i++) {
			int temp = message.ReadShort();
			SanguoTask t = new SanguoTask();
			t.sid = temp;
			t.type = TaskEnumType.TET_Wait;
			SanguoPlayer.instance.taskingArray.Add (t);
		}
		isFinishTaskAward = true;
		updateUI ();
		TaskTemplate temp2 = TaskTemplate.getTaskTemplate (bufferTaskSid);
		TalkTemplate tt = TalkTemplate.getTalkTemplate (temp2.finish);
		if (tt != null) {
			talkPanel.initWidget(tt,talkShowFinish,TalkPanel.TalkEnterType.TET_Task);
		} else {
			talkShowFinish();
		}
        ReYun.Game_Quest(bufferTaskSid.ToString(), QuestStatus.reyun_done, "主线任务");
	}
	
	//检查npc是否有对话
	public bool showNpcTalk(int npcSid,Callback call)
	{
		// The callback is stored even when no task matches and false is returned.
		finideCallBack = call;
		for (int i = 0; i < SanguoPlayer.instance.taskingArray.Count; i++) {
			SanguoTask t = (SanguoTask)SanguoPlayer.instance.taskingArray [i];
			TaskTemplate tl = TaskTemplate.getTaskTemplate (t.sid);
			for (int k = 0; k < tl.conditionValueInts.Length; k++) {
				// Only executing tasks count; the first condition whose NPC sid matches submits
				// that task and returns true.
				if (t.type == TaskEnumType.TET_Execute) {
					if (TaskConditionStatic.getTaskNpcSid (tl.conditionValueInts [k]) == npcSid) {
						OnFinishTaskClicked (t.sid);
						return true;
					}
				}
			}
		}
		return false;
	}

}

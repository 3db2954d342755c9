// The main city's quest list, talk box, task and event screens, as the city scene holds them: each
// screen is a root object (or the city's own widget) with its buttons wired to its handlers; the
// city's buttons open them. Fields left unset become placeholder children named after them (the
// engine stand-in's rule).
using UnityEngine;
using static SceneParts;

public static class EventScenes
{
	/// <summary>Adds the screens to the city and their buttons to it.</summary>
	public static void AddToHome(SanguoHome home)
	{
		AddTasks(home);
		AddMissions(home);
		AddOnline(home);
		AddActivities(home);
	}

	/// <summary>Job 36: the quest rows (a tap runs the quest), the talk box (a tap goes on, the
	/// skip button ends it) and the townsfolk's random talk.</summary>
	static void AddTasks(SanguoHome home)
	{
		TaskWidget tasks = Child(home, "taskWidget").AddComponent<TaskWidget>();
		home.taskWidget = tasks;
		GameObject row = Child(tasks, "taskObject");
		row.SetActive(false);
		tasks.taskObject = row;
		TaskPrefab prefab = row.AddComponent<TaskPrefab>();
		row.AddComponent<UIButton>().onClick.Add(new EventDelegate(prefab, "OnTaskClicked"));

		tasks.talkPanel = Talk(tasks);

		Root<NPCTalkRandPanel>("NPCTalkRandPanel");
	}

	/// <summary>A list row template, hidden as in the prefab; the screen shows its copies.</summary>
	static GameObject Template(Component parent, string name)
	{
		GameObject go = Child(parent, name);
		go.SetActive(false);
		return go;
	}

	/// <summary>Job 37: the daily missions page (rows, activity bar and its chests), the
	/// achievements page, and the city's button.</summary>
	static void AddMissions(SanguoHome home)
	{
		Button(home, "RenwuChengjiuButton", home, "OnRenwuChengjiuClicked");
		RenwuChengjiuPanel panel = Root<RenwuChengjiuPanel>("RenwuChengjiuPanel");
		Child(panel, "btn_renwu");
		Child(panel, "btn_chengjiu");
		Child(panel, "BackButton");
		GameObject daily = Child(panel, "obj_renwu");
		Child(daily.transform, "scrollRoot").AddComponent<UIGrid>();
		MissionRow(Template(daily.transform, "Item"));
		Child(daily.transform, "BoxRoot");
		// The chest's button sits four levels below the chest (GetActivityBtnClick walks up to it).
		GameObject chest = Template(daily.transform, "ObjACBtn");
		GameObject anim = Child(chest.transform, "box_ani");
		anim.AddComponent<Animator>();
		Child(Child(Child(anim.transform, "boxNode").transform, "btnNode").transform, "btnBox").AddComponent<UISprite>();
		GameObject achievements = Child(panel, "obj_chengjiu");
		Child(achievements.transform, "scrollRoot2");
		MissionRow(Template(achievements.transform, "Item2"));
		Template(achievements.transform, "ItemLevelDia");
	}

	/// <summary>A mission or achievement row: its progress (shown while running) and its claim button.</summary>
	static void MissionRow(GameObject row)
	{
		Progress(row);
		GameObject claim = Child(row.transform, "btn_lingqu");
		claim.AddComponent<UISprite>();
		Child(claim.transform, "labelCjLq").AddComponent<UILabel>();
	}

	/// <summary>A row's progress (obj_jindu: its bar and its counts), which the row hides once its goal is reached.</summary>
	static void Progress(GameObject row)
	{
		GameObject progress = Child(row.transform, "obj_jindu");
		Child(progress.transform, "sprite_jindu").AddComponent<UISprite>();
		Child(progress.transform, "label_left").AddComponent<UILabel>();
		Child(progress.transform, "label_right").AddComponent<UILabel>();
	}

	/// <summary>Job 38: the city's online-reward button with its countdown, and the reward list
	/// (one row per step, the running one with its claim button).</summary>
	static void AddOnline(SanguoHome home)
	{
		HomeLineWidget line = Child(home, "homeLineWidget").AddComponent<HomeLineWidget>();
		home.homeLineWidget = line;
		line.onlinePre = Child(line, "onlinePre").AddComponent<OnLineButtonPrefab>();
		line.onlinePre.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(line, "OnOnlineClicked"));

		OnLinePanel panel = GameObject.Find("OnLinePanel").GetComponent<OnLinePanel>();
		GameObject row = Template(panel, "cellObject");
		panel.cellObject = row;
		OnlineCellPrefab cell = row.AddComponent<OnlineCellPrefab>();
		cell.getButton = Button(row.transform, "getButton", cell, "OnGetClicked");
		Button(panel, "backButton", panel, "OnBackClicked");
	}

	static T Part<T>(Component parent) where T : Component
	{
		return Child(parent, typeof(T).Name).AddComponent<T>();
	}

	/// <summary>Job 41: the carnival's day buttons (each day's goals are of event type 700, the
	/// heroes led), its type tabs and its goal row template.</summary>
	static void AddCarnival(ActivityCarnival carnival)
	{
		GameObject days = Child(carnival, "ObjBtnRoot");
		for (int day = 1; day <= 4; day++)
		{
			CarnivalBtnInfo info = Child<CarnivalBtnInfo>(days.transform, "DayBtn0" + day);
			info.m_curDay = day;
			info.m_InsideType.Add(700);
		}
		for (int i = 0; i < 3; i++) Child<CarnivalBtnInfo>(carnival, "TypeBtn0" + (i + 1)).m_funIndex = i;
		Template(carnival, "CarnivalItem");
	}

	/// <summary>Jobs 38-43: the activity panel (its tabs, RunActivityTag1-21, are made when it
	/// looks them up) with the page of each tab, and the city's button.</summary>
	static void AddActivities(SanguoHome home)
	{
		RunActivityPanel panel = Root<RunActivityPanel>("RunActivityPanel");
		Button(home, "HuoDongButton", home, "HuoDongClick");
		Button(home, "RechargeButton", home, "OnRechargeClicked");
		Button(home, "YueKaButton", () => UIDialogManager.getInstance().ShowYueKaUI());
		Template(Part<LimitMonthBuyActivityScript>(home), "ViewCell");
		Part<LimitTimeBuyActivityScript>(home);
		panel.tagRoot = Child(panel, "tagRoot");
		panel.tagRoot.AddComponent<UIGrid>();
		Button(panel, "backButton", panel, "OnBackClicked");

		Part<ActivitySigninWidget>(panel);
		ActivityQMZJWidget qmzj = Part<ActivityQMZJWidget>(panel);
		qmzj.lqButton = Button(qmzj, "lqButton", qmzj, "OnLQClicked");
		Part<ActivityTopupWidget>(panel);
		Part<ActivityGrowupWidget>(panel);
		Part<ContinuousLoginWidget>(panel);
		Part<ZhongzhiWidget>(panel);
		Part<ActivitySevenDayWidget>(panel);
		Part<ActivityRacingWight>(panel);
		Part<RankingRewardWidget>(panel);
		Part<ActivityZCJBWidget>(panel);
		Part<ActivityStageProgress>(panel);
		Part<ActivityStageStar>(panel);
		Part<ActivityTodayCZ>(panel);
		Part<ActivityAllCZ>(panel);
		Part<ActivityAllXF>(panel);
		AddCarnival(Part<ActivityCarnival>(panel));
		ActivityAwardCodeWidget code = Part<ActivityAwardCodeWidget>(panel);
		UIInput input = Child(code, "InputACode").AddComponent<UIInput>();
		input.label = Child(input, "Label").AddComponent<UILabel>();
		Part<ActivityFaceBookGZ>(panel);
		GameObject share = Template(Part<ActivityFaceBookShare>(panel), "FbShareItem"); // the share row, whose copies are FaceBookShareItems
		Progress(share);
		Child(Child(share.transform, "btn_lingqu").transform, "LabelBtnLq").AddComponent<UILabel>(); // its claim label, on its button
		Part<ActivityShopWidget>(panel);
		Part<ActivityDoubleDes>(panel);
	}
}

// The pieces the scene builders put scenes together with: roots, children, buttons wired to
// their handlers, and numbered rows.
using UnityEngine;

public static class SceneParts
{
	public static T Root<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	public static GameObject Child(Component parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	public static T Child<T>(Component parent, string name) where T : Component
	{
		return Child(parent, name).AddComponent<T>();
	}

	/// <summary>A button under the parent that calls the method on target when tapped.</summary>
	public static GameObject Button(Component parent, string name, MonoBehaviour target, string method)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
		return go;
	}

	/// <summary>A button under the parent that runs call when tapped.</summary>
	public static GameObject Button(Component parent, string name, EventDelegate.Callback call)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<UIButton>().onClick.Add(new EventDelegate(call));
		return go;
	}

	/// <summary>A talk panel (hidden away): a tap goes on (TalkPanel.OnTouchClicked), its skip button ends the talk.</summary>
	public static TalkPanel Talk(Component parent)
	{
		TalkPanel talk = Child<TalkPanel>(parent, "talkPanel");
		TapToTalk(talk);
		Button(talk, "SkipSprite", talk, "OnSkipClicked");
		Child(talk, "SkipButtonLabel").AddComponent<UILabel>();
		talk.transform.localPosition = new Vector3(5000, 5000, 0);
		return talk;
	}

	/// <summary>A team tab whose button reports its tap (TeamButtonPrefab.OnButtonClick), as in the prefab.</summary>
	public static GameObject TeamTab(Component parent, string name)
	{
		TeamButtonPrefab tab = Child<TeamButtonPrefab>(parent, name);
		tab.boxColloder = tab.gameObject.AddComponent<UIButton>();
		tab.boxColloder.onClick.Add(new EventDelegate(tab, "OnButtonClick"));
		return tab.gameObject;
	}

	/// <summary>A team picker's tab template (copied once per team under its rootNode).</summary>
	public static FormationPrefab Teams(FormationPrefab teams)
	{
		teams.teamButtonObject = TeamTab(teams, "teamButton");
		return teams;
	}

	/// <summary>A talk box that a tap moves on (shows the whole line, then the next, then closes).</summary>
	public static void TapToTalk(TalkPanel talk)
	{
		talk.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(talk, "OnTouchClicked"));
	}

	/// <summary>
	/// The item box prefab answers a tap with ItemBox.isClicked (its button in the prefab), which
	/// the hero cells, exp books, fragments and the bag and smith cells rely on. Copies keep the
	/// wiring.
	/// </summary>
	public static void WireItemBox()
	{
		GameObject box = Resources.Load("UI/Prefab/itembox") as GameObject;
		foreach (Component c in box.GetComponents<Component>())
		{
			if (c is UIButton) return;
		}
		ItemBox item = box.GetComponent<ItemBox>();
		box.AddComponent<UIButton>().onClick.Add(new EventDelegate(item, "isClicked"));
		if (item.StarSprites == null || item.StarSprites.Length == 0) item.StarSprites = Children<UISprite>(item, "star", 5);
	}

	/// <summary>Copies of the item box prefab under the parent, numbered (the panels' item slots).</summary>
	public static ItemBox[] ItemBoxes(Component parent, string name, int count)
	{
		WireItemBox();
		ItemBox[] all = new ItemBox[count];
		for (int i = 0; i < count; i++)
		{
			GameObject box = Object.Instantiate(Resources.Load("UI/Prefab/itembox")) as GameObject;
			box.name = name + i;
			box.transform.parent = parent.transform;
			all[i] = box.GetComponent<ItemBox>();
		}
		return all;
	}

	public static GameObject[] Children(Component parent, string name, int count)
	{
		GameObject[] all = new GameObject[count];
		for (int i = 0; i < count; i++) all[i] = Child(parent, name + i);
		return all;
	}

	public static T[] Children<T>(Component parent, string name, int count) where T : Component
	{
		T[] all = new T[count];
		for (int i = 0; i < count; i++) all[i] = Child<T>(parent, name + i);
		return all;
	}
}

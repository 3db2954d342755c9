// The main city's mail, friends, chat and leaderboard screens, and the tavern and shops of its shop
// room, as the city scene holds them: each screen is a root object with its buttons wired to its
// handlers; the city's buttons open them. List rows are prefabs (not in the scene) whose copies
// the screens make. Fields left unset become placeholder children named after them (the engine
// stand-in's rule).
using UnityEngine;
using static SceneParts;

public static class SocialScenes
{
	/// <summary>Makes an existing object a button calling the method on target.</summary>
	static void Tappable(GameObject go, MonoBehaviour target, string method)
	{
		go.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
	}

	/// <summary>A row prefab (UI/Prefab/NAME, not in the scene) with its row component; a tap on
	/// the row calls method on it when one is given.</summary>
	static T Prefab<T>(string name, string method = null) where T : Component
	{
		GameObject prefab = Resources.Load("UI/Prefab/" + name) as GameObject;
		T row = prefab.GetComponent<T>();
		if (method != null) Tappable(prefab, row as MonoBehaviour, method);
		return row;
	}

	/// <summary>Adds the screens to the city and their buttons to it.</summary>
	public static void AddToHome(SanguoHome home)
	{
		AddMail(home);
		AddFriends(home);
		AddChat(home);
		AddRank(home);
		AddShopRoom(home);
	}

	/// <summary>Jobs 20 and 21: the shop room above the city's centre with its entrance (the tavern
	/// keeper checkNPC_pub and the shop keeper ShopBut), the tavern with its result screen, the shop
	/// with its buy box; the city's tavern and shop buttons run their functions (BtnFunManager 10018,
	/// 10017) as the task jumps do. The mystery shop is a page of the activity screen.</summary>
	static void AddShopRoom(SanguoHome home)
	{
		if (home.centerChamber == null) home.centerChamber = Child<SanguoHomeChamber>(home, "centerChamber");
		home.centerChamber.top = Child<SanguoHomeChamber>(home, "shopChamber");

		TavrenAndShopLayer entrance = Child<TavrenAndShopLayer>(home.centerChamber.top, "TavrenAndShopLayer");
		home.tavrenAndShopLayer = entrance;
		UIWidget entranceWidget = entrance.gameObject.AddComponent<UIWidget>();
		Child(entrance, "checkNPC_pub");
		Child(entrance, "ShopBut");

		TavrenLayer tavern = Root<TavrenLayer>("TavrenLayer");
		tavern.jiuguanAndShopPanel = entranceWidget;
		entrance.jiuguanPanel = tavern.gameObject.AddComponent<UIWidget>();
		RecruitShowPanel show = Child<RecruitShowPanel>(tavern, "RecruitShowPanel");
		show.gameObject.SetActive(false);

		ShopLayer shop = Root<ShopLayer>("ShopLayer");
		shop.jiuguanAndShopPanel = entranceWidget;
		entrance.shopPanel = shop.gameObject.AddComponent<UIWidget>();
		ShopPopupLayer buy = Prefab<ShopPopupLayer>("ShopPopupLayer");
		Tappable(Child(buy, "buyButton"), buy, "OnBuyClicked");
		Tappable(Child(buy, "addButton"), buy, "OnAddClicked");
		Tappable(Child(buy, "backButton"), buy, "OnBackClicked");
		shop.shopCellObject = buy.gameObject;

		Button(home, "tavernButton", () => BtnFunManager.getInstance().RunFunBysid(10018));
		Button(home, "shopButton", () => BtnFunManager.getInstance().RunFunBysid(10017));
	}

	/// <summary>Job 22: the mailbox, a read mail, the claimed-all list; the city's mail button.</summary>
	static void AddMail(SanguoHome home)
	{
		MailSystemPanel mail = Root<MailSystemPanel>("MailSystemPanel");
		mail.cellObject = Prefab<MailCellPrefab>("MailCellPrefab", "OnButtonClicked").gameObject;
		Button(mail, "LQButton", mail, "OnLQClicked");
		Button(mail, "BackButton", mail, "OnBackClicked");
		MailReadPanel read = Root<MailReadPanel>("MailReadPanel");
		Button(read, "BackButton", read, "OnBackClicked");
		MailAllLQPanel all = Root<MailAllLQPanel>("MailAllLQPanel");
		Button(all, "BackButton", all, "OnBackClicked");
		Button(home, "mailButton", mail, "initWidget");
	}

	/// <summary>Job 23: the friends screen with its four tabs; the city's friends button.</summary>
	static void AddFriends(SanguoHome home)
	{
		FriendSystemPanel friends = Root<FriendSystemPanel>("FriendSystemPanel");
		friends.hiSprites = new GameObject[4];
		friends.pageNoLabel = new UILabel[4];
		friends.pageHiLabel = new UILabel[4];
		string[] pages = { "OnPage1Clicked", "OnPage2Clicked", "OnPage3Clicked", "OnPage4Clicked" };
		for (int i = 0; i < 4; i++)
		{
			GameObject page = Button(friends, "page" + (i + 1) + "Button", friends, pages[i]);
			friends.pageNoLabel[i] = Child<UILabel>(page.transform, "noLabel");
			friends.hiSprites[i] = Child(page.transform, "hiSprite");
			friends.pageHiLabel[i] = Child<UILabel>(friends.hiSprites[i].transform, "hiLabel");
		}
		// The requests tab's red dot, lit while requests wait.
		Child<FunctionHintPrefab>(friends.transform.Find("page2Button"), "requestHint").m_fht = FunctionHintComn.FunctionHintType.FHT_Friend_Page2;
		friends.cellObject = Prefab<FriendPrefab>("FriendPrefab").gameObject;
		friends.findWidget = Child<UIWidget>(friends, "findWidget");
		friends.findLabel = Child<UILabel>(friends.findWidget, "findLabel");
		friends.findInput = Child<UIInput>(friends.findWidget, "findInput");
		friends.findInput.label = friends.findLabel;
		Button(friends.findWidget, "findButton", friends, "OnFindClicked");
		friends.yijianzsObj = Button(friends, "yijianzsObj", friends, "OnOnekeyZSClicked");
		friends.yijianlqObj = Button(friends, "yijianlqObj", friends, "OnOnekeyLQClicked");
		Button(home, "friendButton", home, "OnFriendClicked");
	}

	/// <summary>Job 24: the chat screen with its line menu and friend list; the city's chat button
	/// opens the world page.</summary>
	static void AddChat(SanguoHome home)
	{
		SystemChatPanel chat = Root<SystemChatPanel>("SystemChatPanel");
		ChatPrefab line = Prefab<ChatPrefab>("ChatPrefab");
		Tappable(line.funChatButton, line, "OnFunChatClicked");
		chat.cellObject = line.gameObject;
		chat.chatInput = Child<UIInput>(chat, "chatInput");
		chat.chatInput.label = Child<UILabel>(chat.chatInput, "label");
		chat.pageHiSprites = new GameObject[3];
		string[] pages = { "OnShijieClicked", "OnShiliaoClicked", "OnJuntuanClicked" };
		for (int i = 0; i < 3; i++) chat.pageHiSprites[i] = Child(Button(chat, "page" + (i + 1) + "Button", chat, pages[i]).transform, "hiSprite");
		Button(chat, "sendButton", chat, "OnSendClicked");
		Button(chat, "friendListButton", chat, "OnFriendListClicked");
		Button(chat, "backButton", chat, "OnBackClicked");

		ChatFunWidget fun = Child<ChatFunWidget>(chat, "chatFunWidget");
		chat.chatFunWidget = fun;
		fun.rootNode = Child(fun, "rootNode");
		fun.addFriendButton = Button(fun.rootNode.transform, "addFriendButton", fun, "OnAddFriendClicked");
		fun.shiliaoButton = Button(fun.rootNode.transform, "shiliaoButton", fun, "OnShiliaoClicked");
		Button(fun, "backButton", fun, "OnBackClicked");

		ChatFriendListWidget list = Child<ChatFriendListWidget>(chat, "chatFriendListWidget");
		chat.chatFriendListWidget = list;
		list.cellObject = Prefab<ChatFriendPrefab>("ChatFriendPrefab", "OnClicked").gameObject;
		Button(list, "backButton", list, "OnBackClicked");

		Button(home, "chatButton", () => SystemChatPanel.instance.initWidget(0, string.Empty, SystemChatPanel.SystemChatPageType.SCPT_Shijie));
	}

	/// <summary>Job 25: the leaderboards with their tabs and like buttons; the city's ranking button.</summary>
	static void AddRank(SanguoHome home)
	{
		AllRankPanel rank = Root<AllRankPanel>("AllRankPanel");
		rank.cellObjPage = Prefab<AllRankPagePrefab>("AllRankPagePrefab", "OnClicked").gameObject;
		AllRankPrefab row = Prefab<AllRankPrefab>("AllRankPrefab");
		Tappable(row.zanBut, row, "OnClicked");
		rank.cellObjRank = row.gameObject;
		rank.rankPage = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			AllRankPagePrefab page = Child<AllRankPagePrefab>(rank, "rankPage" + (i + 1));
			Tappable(page.gameObject, page, "OnClicked");
			rank.rankPage[i] = page.gameObject;
		}
		Button(home, "rankButton", () => AllRankPanel.instance.initWidget());
	}
}

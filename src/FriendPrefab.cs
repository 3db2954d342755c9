using UnityEngine;

/// <summary>
/// One row of the friends screen. What its two buttons do depends on the tab: friends (send and
/// claim stamina), requests (accept and decline), search (apply) and removal (delete); the
/// panel binds them through setCallback1 and setCallback2. The portrait opens a private chat with
/// a friend.
/// </summary>
public class FriendPrefab : MonoBehaviour
{
	public GameObject iconNode;
	public UILabel nameLabel;
	public UILabel levelLabel;
	public GameObject button1;
	public GameObject button2;
	public GameObject chatButton;

	private FriendPageType m_page;
	private SanguoFriend m_friend;
	private Callback<SanguoFriend> m_call1;
	private Callback<SanguoFriend> m_call2;
	private GameObject heroObj;

	public void initWidget(FriendPageType page, SanguoFriend friend)
	{
		m_page = page;
		m_friend = friend;
		UIEventListener.Get(button1).onClick = OnButton1Clicked;
		UIEventListener.Get(button2).onClick = OnButton2Clicked;
		UIEventListener.Get(chatButton).onClick = OnChatClicked;
		updateUI();
	}

	public void setCallback1(Callback<SanguoFriend> call)
	{
		m_call1 = call;
	}

	public void setCallback2(Callback<SanguoFriend> call)
	{
		m_call2 = call;
	}

	private void updateUI()
	{
		nameLabel.text = m_friend.name;
		levelLabel.text = "Lv." + m_friend.lvl;

		if (heroObj == null)
		{
			heroObj = Object.Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
			heroObj.transform.parent = iconNode.transform;
			heroObj.transform.localScale = new Vector3(0.75f, 0.75f, 1);
			heroObj.transform.localPosition = new Vector3(0, 0, 0);
		}
		SanguoHero hero = new SanguoHero();
		hero.sid = m_friend.sid;
		ItemBox box = heroObj.GetComponent<ItemBox>();
		box.setItem(hero, -1);
		box.setLvlLabel(false);
		box.setNumberLabel(false);
		box.setTouchEnabled(false);
		box.setHeroKuang(true);

		chatButton.SetActive(m_page == FriendPageType.FPT_Page1);
		if (m_page == FriendPageType.FPT_Page1)
		{
			// Send shows until today's gift went out; claim shows while a gift from the friend
			// waits unclaimed.
			button1.SetActive(!SanguoPlayer.instance.myTili.ContainsKey(m_friend.id));
			button2.SetActive(SanguoPlayer.instance.friendTili.ContainsKey(m_friend.id) && SanguoPlayer.instance.friendTili[m_friend.id] == false);
		}
		else if (m_page == FriendPageType.FPT_Page2)
		{
			button1.SetActive(true);
			button2.SetActive(true);
		}
		else if (m_page == FriendPageType.FPT_Page3)
		{
			button1.SetActive(false);
			button2.SetActive(true);
		}
		else
		{
			button1.SetActive(false);
			button2.SetActive(true);
		}
	}

	private void OnButton1Clicked(GameObject obj)
	{
		if (m_call1 != null)
		{
			m_call1(m_friend);
		}
	}

	private void OnButton2Clicked(GameObject obj)
	{
		if (m_call2 != null)
		{
			m_call2(m_friend);
		}
	}

	private void OnChatClicked(GameObject obj)
	{
		FriendSystemPanel.instance.callFriendButtonChat(m_friend);
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Chat screen with three pages: world, private (with one target player) and guild. Lines sent
/// go through port 2017, sub-operation 1 (type 3 world, 4 private, 5 guild); a line the server
/// accepts is added to its page at once, and lines of other players come from the server's pushes
/// through receiveChat. A tap on another player's line opens ChatFunWidget (add friend, private
/// chat); the friend list starts a private chat too.
/// </summary>
public class SystemChatPanel : SanguoPanel
{
	public static SystemChatPanel instance = null;

	public enum SystemChatPageType
	{
		SCPT_Shijie,
		SCPT_Shiliao,
		SCPT_Juntuan,
	}

	/// <summary>
	/// Lines kept per page, oldest dropped first.
	/// </summary>
	private const int maxChatCount = 50;

	private static List<SanguoChat> shijieList = new List<SanguoChat>();
	private static List<SanguoChat> shiliaoList = new List<SanguoChat>();
	private static List<SanguoChat> juntuanList = new List<SanguoChat>();

	public GameObject cellObject;
	public GameObject rootNode;
	public UIScrollView scrollView;
	public UIInput chatInput;
	public UILabel shiliaoNameLabel;
	public GameObject[] pageHiSprites;
	public ChatFunWidget chatFunWidget;
	public ChatFriendListWidget chatFriendListWidget;

	private SystemChatPageType m_page;
	private long m_destId;
	private string m_destName = string.Empty;
	private SanguoChat m_sendChat;
	private List<GameObject> cellArray = new List<GameObject>();

	void Awake()
	{
		setSanguoPanelInitData();
		onExit(false);
		instance = this;
	}

	/// <summary>
	/// Opens on a page; for the private page destId and destName name the player to talk to.
	/// </summary>
	public void initWidget(long destId, string destName, SystemChatPageType type)
	{
		if (type == SystemChatPageType.SCPT_Shiliao)
		{
			m_destId = destId;
			m_destName = destName;
		}
		m_page = type;
		onEnter(false, false);
		chatFunWidget.OnBackClicked();
		chatFriendListWidget.OnBackClicked();
		updateUI();
	}

	/// <summary>
	/// Files a line from the server on its page: type 4 private, 5 guild, anything else world.
	/// </summary>
	public static void receiveChat(SanguoChat chat)
	{
		addChat(chat);
		if (instance != null && instance.isActive())
		{
			instance.updateUI();
		}
	}

	private static void addChat(SanguoChat chat)
	{
		List<SanguoChat> list = getList(chat.type == 4 ? SystemChatPageType.SCPT_Shiliao : (chat.type == 5 ? SystemChatPageType.SCPT_Juntuan : SystemChatPageType.SCPT_Shijie));
		list.Add(chat);
		if (list.Count > maxChatCount)
		{
			list.RemoveAt(0);
		}
	}

	private static List<SanguoChat> getList(SystemChatPageType page)
	{
		if (page == SystemChatPageType.SCPT_Shiliao)
		{
			return shiliaoList;
		}
		if (page == SystemChatPageType.SCPT_Juntuan)
		{
			return juntuanList;
		}
		return shijieList;
	}

	public void updateUI()
	{
		for (int i = 0; i < pageHiSprites.Length; i++)
		{
			pageHiSprites[i].SetActive(i == (int)m_page);
		}
		shiliaoNameLabel.gameObject.SetActive(m_page == SystemChatPageType.SCPT_Shiliao);
		shiliaoNameLabel.text = m_destName;

		for (int i = 0; i < cellArray.Count; i++)
		{
			Destroy(cellArray[i]);
		}
		cellArray.Clear();

		// Lines stack downward in arrival order, each as tall as its bubble.
		List<SanguoChat> list = getList(m_page);
		float offsetY = 0;
		for (int i = 0; i < list.Count; i++)
		{
			GameObject obj = Instantiate(cellObject) as GameObject;
			obj.transform.parent = rootNode.transform;
			obj.transform.localScale = new Vector3(1, 1, 1);
			obj.SetActive(true);
			ChatPrefab chat = obj.GetComponent<ChatPrefab>();
			chat.initWidget(list[i], OnChatClicked);
			obj.transform.localPosition = new Vector3(0, -offsetY, 0);
			offsetY += chat.getSize().y;
			cellArray.Add(obj);
		}
		scrollView.ResetPosition();
	}

	private void OnChatClicked(SanguoChat chat)
	{
		chatFunWidget.initWidget(chat);
	}

	public void OnShijieClicked()
	{
		m_page = SystemChatPageType.SCPT_Shijie;
		updateUI();
	}

	public void OnShiliaoClicked()
	{
		m_page = SystemChatPageType.SCPT_Shiliao;
		updateUI();
	}

	public void OnJuntuanClicked()
	{
		m_page = SystemChatPageType.SCPT_Juntuan;
		updateUI();
	}

	public void OnFriendListClicked()
	{
		chatFriendListWidget.initWidget();
	}

	/// <summary>
	/// Empty lines, private lines without a target and guild lines without a guild are not sent.
	/// </summary>
	public void OnSendClicked()
	{
		string text = chatInput.value.Trim();
		if (text == string.Empty)
		{
			return;
		}
		int type = 3;
		long destId = 0;
		string destName = string.Empty;
		if (m_page == SystemChatPageType.SCPT_Shiliao)
		{
			if (m_destId <= 0)
			{
				return;
			}
			type = 4;
			destId = m_destId;
			destName = m_destName;
		}
		else if (m_page == SystemChatPageType.SCPT_Juntuan)
		{
			if (SanguoPlayer.instance.guildID <= 0)
			{
				return;
			}
			type = 5;
			destId = SanguoPlayer.instance.guildID;
		}

		m_sendChat = new SanguoChat();
		m_sendChat.type = type;
		m_sendChat.text = text;
		m_sendChat.srcid = SanguoPlayer.instance.id;
		m_sendChat.srcName = SanguoPlayer.instance.nickname;
		m_sendChat.destid = destId;
		m_sendChat.destName = destName;
		SanguoHero captain = SanguoPlayer.instance.getHero(SanguoPlayer.instance.duizhangId);
		m_sendChat.heroSid = captain != null ? captain.sid : 0;

		SanguoNetChatSend net = new SanguoNetChatSend();
		net.send(type, text, destName, destId, returnSend);
	}

	/// <summary>
	/// Reply: int error code; 0 puts the line on its page and clears the input.
	/// </summary>
	private void returnSend(NetMessageModel message)
	{
		int errorCode = message.ReadInt();
		if (errorCode != 0)
		{
			return;
		}
		addChat(m_sendChat);
		chatInput.value = string.Empty;
		updateUI();
	}

	public void OnBackClicked()
	{
		onExit(false);
	}
}

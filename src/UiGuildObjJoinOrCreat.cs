using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The guild screen of a player without a guild (port 2020): a page of guilds to join
/// (GuildJoinItemInfo rows, sub-operation 1), a search by name (18) and the founding of a guild
/// (3). Joining or founding moves it off screen and shows UiGuildMainUiWidget.
/// </summary>
public class UiGuildObjJoinOrCreat : MonoBehaviour
{
	public static UiGuildObjJoinOrCreat instance = null;

	public GameObject GuildGridRoot;
	public GameObject GuildGridItem;
	public UILabel labelPageDes;
	public UIInput InputSearch;
	public UIInput InputGuildName;
	public UIInput InputGuildDes;
	public GameObject ObjCreat;

	private List<GuildInfo> m_guildList = new List<GuildInfo>();
	private List<GameObject> cellArray = new List<GameObject>();
	private short m_currentPage = 1;
	private int totalPage = 1;

	void Awake()
	{
		instance = this;
		gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
	}

	public void initWidget()
	{
		gameObject.transform.localPosition = new Vector3(0, 0, 0);
		ObjCreat.SetActive(false);
		m_currentPage = 1;
		requestPage();
	}

	private void requestPage()
	{
		SanguoNetArmyGroup net = new SanguoNetArmyGroup();
		net.getUserGuildListInfo(m_currentPage, retunGuildList);
	}

	/// <summary>
	/// Reply of a guild page: byte, short page count, byte count, then each guild (ReadGuild).
	/// </summary>
	private void retunGuildList(NetMessageModel message)
	{
		message.ReadByte();
		totalPage = message.ReadShort();
		m_guildList.Clear();
		int count = message.ReadByte();
		for (int i = 0; i < count; i++)
		{
			m_guildList.Add(message.ReadGuild());
		}
		updateUI();
	}

	private void updateUI()
	{
		for (int i = 0; i < cellArray.Count; i++)
		{
			Destroy(cellArray[i]);
		}
		cellArray.Clear();
		for (int i = 0; i < m_guildList.Count; i++)
		{
			GameObject obj = Instantiate(GuildGridItem) as GameObject;
			obj.transform.parent = GuildGridRoot.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.zero;
			obj.SetActive(true);
			GuildJoinItemInfo item = obj.GetComponent<GuildJoinItemInfo>();
			item.m_info = m_guildList[i];
			item.IsHideBtn = false;
			item.InitAndRefreshInfo();
			cellArray.Add(obj);
		}
		GuildGridRoot.GetComponent<UIGrid>().repositionNow = true;
		labelPageDes.text = m_currentPage + "/" + totalPage;
	}

	public void OnPageLeftClicked()
	{
		if (m_currentPage > 1)
		{
			m_currentPage--;
			requestPage();
		}
	}

	public void OnPageRightClicked()
	{
		if (m_currentPage < totalPage)
		{
			m_currentPage++;
			requestPage();
		}
	}

	public void OnSearchClicked()
	{
		string key = InputSearch.value.Trim();
		if (key == string.Empty)
		{
			m_currentPage = 1;
			requestPage();
			return;
		}
		m_currentPage = 1;
		SanguoNetArmyGroup net = new SanguoNetArmyGroup();
		net.searchGuild(key, m_currentPage, retunGuildList);
	}

	public void OnCreatClicked()
	{
		ObjCreat.SetActive(true);
	}

	public void OnCreatCloseClicked()
	{
		ObjCreat.SetActive(false);
	}

	public void OnSureCreatClicked()
	{
		string name = InputGuildName.value.Trim();
		if (name == string.Empty)
		{
			return;
		}
		SanguoNetArmyGroup net = new SanguoNetArmyGroup();
		net.creatGuild(name, InputGuildDes.value, retunCreatGuild);
	}

	/// <summary>
	/// Reply: byte, long id of the new guild, which is then shown.
	/// </summary>
	private void retunCreatGuild(NetMessageModel message)
	{
		message.ReadByte();
		SanguoPlayer.instance.guildID = message.ReadLong();
		ObjCreat.SetActive(false);
		gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
		UiGuildMainUiWidget.instance.initWidget(true);
	}

	public void OnBackClicked()
	{
		gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
		SanguoHome.instance.touchPanel.onEnter(false, false);
	}
}

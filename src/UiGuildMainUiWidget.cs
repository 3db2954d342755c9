using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The guild's main screen (port 2020): name, level, members, rank, contribution and inner
/// notice of the player's guild, with a button per guild screen. A guild screen opens over it and
/// its back calls initWidget(false) to show this screen again. The guild lists a screen shows
/// (members, requests, log, cards, skills, other guilds) are fetched here before it opens.
/// </summary>
public class UiGuildMainUiWidget : MonoBehaviour
{
	public static UiGuildMainUiWidget instance = null;

	public GuildInfo m_guildInfo;

	public UILabel LabelGuildNameMU;
	public UILabel LabelGuildLevelMU;
	public UILabel LabelGuildPlayerNumMU;
	public UILabel LabelGuildRankMU;
	public UILabel LabelContributionMU;
	public UILabel LabelGuildNoticeMU;
	public UIInput InputNoticeMU;
	public GameObject SpriteRequestDia;
	public GameObject BtnRequestList;
	public GameObject BtnEditNotice;

	void Awake()
	{
		instance = this;
		gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
	}

	/// <summary>
	/// Opens the guild from the main city: the join or create screen without a guild, this screen
	/// with one.
	/// </summary>
	public void enterGuild()
	{
		SanguoHome.instance.touchPanel.onExit(false);
		if (SanguoPlayer.instance.guildID > 0)
		{
			initWidget(true);
		}
		else
		{
			UiGuildObjJoinOrCreat.instance.initWidget();
		}
	}

	/// <summary>
	/// Shows the screen; with isRequest the guild is fetched from the server first.
	/// </summary>
	public void initWidget(bool isRequest)
	{
		gameObject.transform.localPosition = new Vector3(0, 0, 0);
		if (isRequest || m_guildInfo == null)
		{
			SanguoNetArmyGroup net = new SanguoNetArmyGroup();
			net.getUserGuildInfo(SanguoPlayer.instance.guildID, retunGetGuildInfo);
		}
		else
		{
			updateUI();
		}
	}

	/// <summary>
	/// Reply: byte, the guild (ReadGuild), the feast (ReadFeast), int contribution.
	/// </summary>
	public void retunGetGuildInfo(NetMessageModel message)
	{
		message.ReadByte();
		m_guildInfo = message.ReadGuild();
		SanguoPlayer.instance.guildFeast = message.ReadFeast();
		m_guildInfo.m_contribution = message.ReadInt();
		updateUI();
	}

	public void updateUI()
	{
		if (m_guildInfo == null)
		{
			return;
		}
		LabelGuildNameMU.text = m_guildInfo.m_guildName;
		LabelGuildLevelMU.text = "Lv." + m_guildInfo.m_guildLevel;
		LabelGuildPlayerNumMU.text = LocalizationLoader.getNS(30108) + "  " + m_guildInfo.m_memberSize + "/" + m_guildInfo.m_memberMaxSize;
		LabelGuildRankMU.text = m_guildInfo.m_guildRank.ToString();
		LabelContributionMU.text = m_guildInfo.m_contribution.ToString();
		LabelGuildNoticeMU.text = m_guildInfo.m_innerNotice;
		// Only the leader (3) and the deputy (2) handle requests and the notice (UIGuildPlayerListItem's ranks).
		bool isManager = m_guildInfo.m_selfPosition == 3 || m_guildInfo.m_selfPosition == 2;
		BtnRequestList.SetActive(isManager);
		BtnEditNotice.SetActive(isManager);
		SpriteRequestDia.SetActive(isManager && (m_guildInfo.m_checkHaveApp || SanguoPlayer.instance.guildRequestList.Count > 0));
	}

	private void hide()
	{
		gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
	}

	#region 成员
	public void OnMemberClicked()
	{
		SanguoNetArmyGroup net = new SanguoNetArmyGroup();
		net.getGuildMemberList(m_guildInfo.m_guildId, retunMemberList);
	}

	/// <summary>
	/// Reply: byte, short count, then per member the player (ReadFriend), int contribution, int
	/// today's contribution, int join time, int position.
	/// </summary>
	private void retunMemberList(NetMessageModel message)
	{
		message.ReadByte();
		SanguoPlayer.instance.guildMemberList.Clear();
		int count = message.ReadShort();
		for (int i = 0; i < count; i++)
		{
			guildMemberInfo info = new guildMemberInfo();
			info.m_friend = message.ReadFriend();
			info.m_playerContribution = message.ReadInt();
			info.m_playerTodayContribution = message.ReadInt();
			info.m_joinTime = message.ReadInt();
			info.m_selfPosition = message.ReadInt();
			SanguoPlayer.instance.guildMemberList.Add(info);
		}
		hide();
		UIGuildPlayerListWidget.instance.initWidget();
	}
	#endregion

	#region 申请
	public void OnRequestListClicked()
	{
		SanguoNetArmyGroup net = new SanguoNetArmyGroup();
		net.getRequestList(retunRequestList);
	}

	/// <summary>
	/// Reply: byte, short count, then each applicant (ReadFriend).
	/// </summary>
	private void retunRequestList(NetMessageModel message)
	{
		message.ReadByte();
		SanguoPlayer.instance.guildRequestList.Clear();
		int count = message.ReadShort();
		for (int i = 0; i < count; i++)
		{
			SanguoPlayer.instance.guildRequestList.Add(message.ReadFriend());
		}
		m_guildInfo.m_checkHaveApp = count > 0;
		hide();
		UIGuildJoinRequesListWidget.instance.initWidget();
	}
	#endregion

	#region 日志
	public void OnLogClicked()
	{
		SanguoNetArmyGroupActivity net = new SanguoNetArmyGroupActivity();
		net.getGuildLog(retunGuildLog);
	}

	/// <summary>
	/// Reply: byte, short count, then per entry string text, long time.
	/// </summary>
	private void retunGuildLog(NetMessageModel message)
	{
		message.ReadByte();
		List<GuildLogInfo> list = UIGuildLogListWidget.instance.m_logList;
		list.Clear();
		int count = message.ReadShort();
		for (int i = 0; i < count; i++)
		{
			GuildLogInfo info = new GuildLogInfo();
			info.LogS = message.ReadString();
			info.time = message.ReadLong();
			list.Add(info);
		}
		hide();
		UIGuildLogListWidget.instance.initWidget();
	}
	#endregion

	#region 其他公会
	public void OnOtherGuildClicked()
	{
		UIGuildOtherGuildWidget.instance.m_currentPage = 1;
		SanguoNetArmyGroup net = new SanguoNetArmyGroup();
		net.searchGuild(string.Empty, 1, retunGetGuildList);
	}

	/// <summary>
	/// Reply of a guild page: byte, short page count, byte count, then each guild (ReadGuild).
	/// </summary>
	public void retunGetGuildList(NetMessageModel message)
	{
		message.ReadByte();
		UIGuildOtherGuildWidget other = UIGuildOtherGuildWidget.instance;
		other.totalPage = message.ReadShort();
		other.m_guildList.Clear();
		int count = message.ReadByte();
		for (int i = 0; i < count; i++)
		{
			other.m_guildList.Add(message.ReadGuild());
		}
		hide();
		other.initWidget();
	}
	#endregion

	#region 卡牌
	public void OnCardClicked()
	{
		SanguoNetArmyGroupActivity net = new SanguoNetArmyGroupActivity();
		net.getGuildCardListInfo(retunCardList);
	}

	/// <summary>
	/// Reply: byte, byte count, then per card short sid, int level; byte count, then the short sid
	/// of each card set up.
	/// </summary>
	private void retunCardList(NetMessageModel message)
	{
		message.ReadByte();
		UIGuildCardUpgradeWidget card = UIGuildCardUpgradeWidget.instance;
		card.TotalCard.Clear();
		int count = message.ReadByte();
		for (int i = 0; i < count; i++)
		{
			CardInfo info = new CardInfo();
			info.sid = message.ReadShort();
			info.level = message.ReadInt();
			card.TotalCard.Add(info);
		}
		card.OnTopCard.Clear();
		count = message.ReadByte();
		for (int i = 0; i < count; i++)
		{
			card.OnTopCard.Add(message.ReadShort());
		}
		hide();
		card.initWidget();
	}
	#endregion

	#region 技能
	public void OnSkillClicked()
	{
		SanguoNetArmyGroupActivity net = new SanguoNetArmyGroupActivity();
		net.getGuildSkill(retunSkillList);
	}

	/// <summary>
	/// Reply: byte, byte count, then per skill short sid, int level, int exp.
	/// </summary>
	private void retunSkillList(NetMessageModel message)
	{
		message.ReadByte();
		UIGuildSkillWidget skill = UIGuildSkillWidget.instance;
		skill.skillDict.Clear();
		int count = message.ReadByte();
		for (int i = 0; i < count; i++)
		{
			SanguoGuildSkill info = new SanguoGuildSkill();
			info.skillSid = message.ReadShort();
			info.skillLvl = message.ReadInt();
			info.skillExp = message.ReadInt();
			skill.skillDict[info.skillSid] = info;
		}
		hide();
		skill.initWidget();
	}
	#endregion

	#region 活动
	public void OnLevelClicked()
	{
		hide();
		UIGuildLevelWidget.instance.initWidget();
	}

	public void OnFeastClicked()
	{
		hide();
		UIGuildFeastWidget.instance.initWidget();
	}

	public void OnCleanMineClicked()
	{
		hide();
		UIGuildCleanMineWidget.instance.initWidget();
	}

	public void OnStoreClicked()
	{
		hide();
		UIGuildStoreWidget.instance.initWidget();
	}
	#endregion

	#region 公告与退出
	public void OnEditNoticeClicked()
	{
		string notice = InputNoticeMU.value;
		SanguoNetArmyGroup net = new SanguoNetArmyGroup();
		net.setInnerNotice(notice, retunSetNotice);
	}

	/// <summary>
	/// Reply: byte. The notice typed becomes the guild's inner notice.
	/// </summary>
	private void retunSetNotice(NetMessageModel message)
	{
		message.ReadByte();
		m_guildInfo.m_innerNotice = InputNoticeMU.value;
		updateUI();
	}

	public void OnExitGuildClicked()
	{
		SanguoNetArmyGroup net = new SanguoNetArmyGroup();
		net.exitGuild(retunExitGuild);
	}

	/// <summary>
	/// Reply: byte. The player is out of the guild and sees the join or create screen.
	/// </summary>
	private void retunExitGuild(NetMessageModel message)
	{
		message.ReadByte();
		SanguoPlayer.instance.guildID = 0;
		m_guildInfo = null;
		SanguoPlayer.instance.guildMemberList.Clear();
		SanguoPlayer.instance.guildRequestList.Clear();
		hide();
		UiGuildObjJoinOrCreat.instance.initWidget();
	}
	#endregion

	public void OnBackClicked()
	{
		hide();
		SanguoHome.instance.touchPanel.onEnter(false, false);
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The guild skill screen: a cell (GuildSkillPrefab) per guild skill of the player, in sid order,
/// under rootNode. A cell's first button opens the upgrade popup for gold, its second for
/// diamonds; the amount confirmed there goes to the server (port 2022, sub-operation 5).
/// UiGuildMainUiWidget fetches the skills (sub-operation 4) into skillDict before it opens.
/// </summary>
public class UIGuildSkillWidget : MonoBehaviour
{
	public static UIGuildSkillWidget instance = null;

	/// <summary>
	/// The player's guild skills by template sid.
	/// </summary>
	public Dictionary<int, SanguoGuildSkill> skillDict = new Dictionary<int, SanguoGuildSkill>();

	public GameObject cellObject;
	public GameObject rootNode;
	public GuildSkillUpPopup upPopup;

	private List<GameObject> cellArray = new List<GameObject>();
	private SanguoGuildSkill m_upSkill;
	private int m_upType;

	void Awake()
	{
		instance = this;
		gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
	}

	public void initWidget()
	{
		gameObject.transform.localPosition = new Vector3(0, 0, 0);
		for (int i = 0; i < cellArray.Count; i++)
		{
			Destroy(cellArray[i]);
		}
		cellArray.Clear();
		List<int> sids = new List<int>(skillDict.Keys);
		sids.Sort();
		for (int i = 0; i < sids.Count; i++)
		{
			GameObject obj = Instantiate(cellObject) as GameObject;
			obj.transform.parent = rootNode.transform;
			obj.transform.localScale = new Vector3(1, 1, 1);
			obj.transform.localPosition = new Vector3(0, -i * 120, 0);
			obj.SetActive(true);
			obj.GetComponent<GuildSkillPrefab>().initWidget(skillDict[sids[i]], OnGoldUpClicked, OnDiamondUpClicked);
			cellArray.Add(obj);
		}
	}

	private void OnGoldUpClicked(SanguoGuildSkill skill)
	{
		showUpPopup(skill, 0);
	}

	private void OnDiamondUpClicked(SanguoGuildSkill skill)
	{
		showUpPopup(skill, 1);
	}

	private void showUpPopup(SanguoGuildSkill skill, int type)
	{
		m_upSkill = skill;
		m_upType = type;
		upPopup.initWidget(skill, type, OnUpConfirmed);
	}

	private void OnUpConfirmed(int num)
	{
		SanguoNetArmyGroupActivity net = new SanguoNetArmyGroupActivity();
		net.getGuildSkillUp((short)m_upSkill.skillSid, (byte)m_upType, num, retunSkillUp);
	}

	/// <summary>
	/// Reply: byte, short sid, int level, int exp of the skill. The gold or diamonds spent and the
	/// day's spending arrive with the server's pushes.
	/// </summary>
	private void retunSkillUp(NetMessageModel message)
	{
		message.ReadByte();
		SanguoGuildSkill skill = skillDict[message.ReadShort()];
		skill.skillLvl = message.ReadInt();
		skill.skillExp = message.ReadInt();
		for (int i = 0; i < cellArray.Count; i++)
		{
			cellArray[i].GetComponent<GuildSkillPrefab>().updateUI();
		}
		upPopup.updateFX();
	}

	public void OnClickBack()
	{
		UiGuildMainUiWidget.instance.initWidget(false);
		gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
	}
}

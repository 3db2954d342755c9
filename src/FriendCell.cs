using UnityEngine;

/// <summary>
/// One helper offered before a stage battle: the helper's portrait, name, level and hero. Picking
/// it fetches the helper's hero and starts the battle through HaoyouPopup.
/// </summary>
public class FriendCell : MonoBehaviour
{
	public UIWidget baseWidget;
	public GameObject iconNode;
	public UILabel nameLabel;
	public UILabel levelLabel;
	public GameObject heroNode;
	public UILabel heroLevelLabel;
	public GameObject friendSprite;

	private Helper m_helper;
	private int m_duiwuIndex;
	private GameObject leaderObj;
	private GameObject heroObj;

	public void initFriend(Helper helper, int duiwuIndex)
	{
		m_helper = helper;
		m_duiwuIndex = duiwuIndex;

		nameLabel.text = helper.playerNickname;
		levelLabel.text = "Lv." + helper.leaderLevel;
		heroLevelLabel.text = "Lv." + helper.heroLvl;
		friendSprite.SetActive(SanguoPlayer.instance.getPlayerIdInFriendList(helper.playerID));

		leaderObj = setHeroBox(leaderObj, iconNode, helper.leaderSID);
		heroObj = setHeroBox(heroObj, heroNode, helper.heroSid);
	}

	private GameObject setHeroBox(GameObject obj, GameObject node, int sid)
	{
		if (obj == null)
		{
			obj = Object.Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
			obj.transform.parent = node.transform;
			obj.transform.localScale = new Vector3(0.75f, 0.75f, 1);
			obj.transform.localPosition = new Vector3(0, 0, 0);
		}
		SanguoHero hero = new SanguoHero();
		hero.sid = sid;
		ItemBox box = obj.GetComponent<ItemBox>();
		box.setItem(hero, -1);
		box.setLvlLabel(false);
		box.setNumberLabel(false);
		box.setTouchEnabled(false);
		return obj;
	}

	public Vector2 getSize()
	{
		return new Vector2(baseWidget.width, baseWidget.height);
	}

	/// <summary>
	/// Picks this helper: HaoyouPopup asks for the helper's hero and then starts the battle.
	/// </summary>
	public void OnClick()
	{
		HaoyouPopup.instance.selectedPlayerID = m_helper.playerID;
		HaoyouPopup.instance.helperName = m_helper.playerNickname;
		HaoyouPopup.instance.getHelperInfo();
	}
}

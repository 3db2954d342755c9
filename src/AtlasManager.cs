using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands out the icon atlases by kind. Each atlas is the UIAtlas on the prefab UI/Atlas/<name>,
/// loaded through Resources.Load the first time it is asked for and kept afterwards.
/// </summary>
public class AtlasManager
{
	private static AtlasManager instance = null;

	private Dictionary<string, UIAtlas> atlases = new Dictionary<string, UIAtlas>();

	public static AtlasManager getInstance()
	{
		if (instance == null)
		{
			instance = new AtlasManager();
		}
		return instance;
	}

	//英雄头像
	public UIAtlas avatarIcon
	{
		get { return getAtlas("AvatarIcon"); }
	}

	//战斗卡牌头像
	public UIAtlas battleAvatarIcon
	{
		get { return getAtlas("BattleAvatarIcon"); }
	}

	//装备
	public UIAtlas equipIcon
	{
		get { return getAtlas("EquipIcon"); }
	}

	//宝石
	public UIAtlas gemIcon
	{
		get { return getAtlas("GemIcon"); }
	}

	//道具
	public UIAtlas itemIcon
	{
		get { return getAtlas("ItemIcon"); }
	}

	//技能
	public UIAtlas skillIcon
	{
		get { return getAtlas("SkillIcon"); }
	}

	/// <summary>
	/// Null when the prefab is missing; a miss is not kept, so a later call tries again.
	/// </summary>
	private UIAtlas getAtlas(string atlasName)
	{
		UIAtlas atlas;
		if (atlases.TryGetValue(atlasName, out atlas) && atlas != null)
		{
			return atlas;
		}
		GameObject go = Resources.Load("UI/Atlas/" + atlasName) as GameObject;
		if (go == null)
		{
			Debug.LogError("atlas not found " + atlasName);
			return null;
		}
		atlas = go.GetComponent<UIAtlas>();
		atlases[atlasName] = atlas;
		return atlas;
	}
}

using UnityEngine;

/// <summary>
/// The name plate over one hero slot of the team screen: the hero's name in its quality colour and
/// level, or nothing for an empty slot.
/// </summary>
public class FormationNamePrefab : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel levelLabel;

	public void initWidget(SanguoHero hero)
	{
		if (hero == null)
		{
			nameLabel.text = string.Empty;
			levelLabel.text = string.Empty;
			return;
		}
		HeroTemplate ht = HeroTemplate.getTemplate(hero.sid);
		nameLabel.text = SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(ht.name)), ht.quality);
		levelLabel.text = "Lv." + hero.level;
	}
}

/// <summary>
/// Item kinds in reward lists (SanguoPlayer.getFlaseSanguoItem type, RecruitNetData.type): 99 is
/// a hero, 5 a bag item.
/// </summary>
public enum ItemType
{
	IT_Good = 5,
	IT_NormalWuJiang = 99,
}

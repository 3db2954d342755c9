/// <summary>
/// Which picture a ToolChangeTextureScript swaps in for the current language.
/// </summary>
public enum ChangeTextureType
{
	CTT_招财金宝,
	CTT_首充奖励,
	CTT_开场动画1,
	CTT_开场动画2,
	CTT_开场动画3,
	CTT_开场动画4,
}

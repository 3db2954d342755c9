using UnityEngine;

/// <summary>
/// The player's collection (atlas) screen; a jump from an item source closes it.
/// </summary>
public class PlayerAtlasPanel : SanguoPanel
{
	public static PlayerAtlasPanel instance = null;

	void Awake()
	{
		setSanguoPanelInitData();
		onExit(false);
		instance = this;
	}

	public void OnBackClicked()
	{
		onExit(false);
	}
}

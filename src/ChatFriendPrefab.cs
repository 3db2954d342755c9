/*
 * One friend entry in the chat list. updateUI writes the name and level with NGUI colour tags and
 * shows the friend's portrait through an item box built from a hero that holds only the friend's
 * sid. A click passes the friend to the callback.
 */
using UnityEngine;

public class ChatFriendPrefab : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel lvlLabel;
	private GameObject itembox;
	private SanguoFriend friend;
	private Callback<SanguoFriend> call;

	public void initWidget(SanguoFriend da,Callback<SanguoFriend> c)
	{
		friend = da;
		call = c;
		updateUI ();
	}

	private void updateUI()
	{
		nameLabel.text ="[F79229]"+friend.name +"[-]";
		lvlLabel.text = "[D6C7A5]Lv."+"[D6C7A5]"+friend.lvl.ToString ()+"[-][-]";
		// The item box is created once and reused; its parent, scale and position are reapplied on
		// every update.
		if (itembox==null) 
		{
			itembox = Object.Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
		}
		itembox.transform.parent = gameObject.transform;
		itembox.transform.localScale =new Vector3(0.75f,0.75f,1); 
		itembox.transform.localPosition = new Vector3(-110,0,0);

		ItemBox box = itembox.GetComponent<ItemBox>();
		SanguoHero bufferHero = new SanguoHero();
		bufferHero.sid = friend.sid;
		box.setItem (bufferHero, -1);

		box.setLvlLabel(false);
		box.setNumberLabel(false);
		box.setTouchEnabled(false);
		box.setHeroKuang(true);
	}

	public void OnClicked()
	{
		if (call != null) {
						call (friend);
				}
	}
}

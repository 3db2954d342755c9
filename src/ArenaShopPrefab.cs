/*
 * One cell of the arena shop grid. updateUI uses the item's base equip template to get a
 * quality-coloured name, sets the currency icon, rebuilds the item box and switches to a bought
 * state once the item has been purchased. A click hands the item to the callback.
 */
using UnityEngine;

public class ArenaShopPrefab : MonoBehaviour
{
	public GameObject cellItemBox;
	public UILabel nameLabel;
	private ItemBox itembox;
	public UILabel moneyLabel;
	public UISprite noSprite;
	public UISprite moneyType;
	GameObject obj;

	private Callback<SanguoArenaShop> m_call = null;

	public SanguoArenaShop m_arenaShop;
	
	public void initWidget(SanguoArenaShop shop,Callback<SanguoArenaShop> call)
	{
		m_call = call;
		m_arenaShop = shop;
		updateUI ();
	}

	public void updateUI()
	{
		int type = -1;
		string name = string.Empty;
		BaseEquipTemplate temp = SanguoPlayer.getSidOnBaseEquipTemplate (m_arenaShop.sid);
		type = temp.type;
		name = temp.name;
		nameLabel.text = SanguoPlayer.getNameQuaColor (LocalizationLoader.getNS(int.Parse(name)), temp.quality);
		moneyType.spriteName = SanguoPlayer.getMoneyIcon(m_arenaShop.moneyType);
		// Destroying the previous clone first keeps repeated updateUI calls from piling up item
		// boxes.
		if (obj!=null) 
		{
			Destroy(obj);
		}
		obj = Object.Instantiate (cellItemBox)as GameObject;
		obj.transform.parent = gameObject.transform;
		obj.transform.localScale = new Vector3 (0.75f, 0.75f, 0.75f);
		obj.transform.localPosition = new Vector3 (0f, 16f, 0f);
		itembox = obj.GetComponent<ItemBox> ();
		itembox.setItem (m_arenaShop, -1);

		itembox.setTouchEnabled (false);
		itembox.setHeiKuang(false);
		moneyLabel.text = m_arenaShop.money.ToString();

		noSprite.gameObject.SetActive (false);
		moneyType.gameObject.SetActive (true);
		moneyLabel.gameObject.SetActive (true);
		// Any buyCount above 0 replaces the name with a fixed localized text, hides the price and
		// clears the item box by passing null.
		if(m_arenaShop.buyCount>0)
		{
			nameLabel.text = LocalizationLoader.getNS(40443);
			moneyType.gameObject.SetActive (false);
			moneyLabel.gameObject.SetActive (false);
			itembox.setItem(null,-1);
		}
	}

	public void OnButtonClicked ()
	{
		if (m_call != null)
		{
			m_call (m_arenaShop);
		}
	}
}

/*
 * Shows one pack row. initWidget stores the pack and the callback, finds the child widgets once
 * (isRead guards this), and redraws the item box, the quality-coloured name and the price. The buy
 * button only plays a sound and hands the stored pack to the callback; the buying itself happens
 * in the caller.
 */
using UnityEngine;

/// <summary>
/// One pack of the monthly limited gift panel: the pack's item, its price and a buy button that
/// hands the pack back to the panel.
/// </summary>
public class LimitMonthBuyPrefab : MonoBehaviour
{
	private LimitGiftData m_data;
	private Callback<LimitGiftData> m_call;

	private GameObject ItemNode;
	private GameObject BuyButton;
	private UILabel NameLabel;
	private UILabel MoneyLabel;
	private GameObject itemBox;

	/// <summary>
	/// Set after the first lookup, so later initWidget calls neither search the children nor rebind
	/// the button.
	/// </summary>
	private bool isRead = false;

	private void initUI()
	{
		if (isRead)
		{
			return;
		}
		ItemNode = SanguoPlayer.getObjByName(gameObject, "ItemNode");
		BuyButton = SanguoPlayer.getObjByName(gameObject, "BuyButton");
		NameLabel = SanguoPlayer.getObjByName(gameObject, "NameLabel").GetComponent<UILabel>();
		MoneyLabel = SanguoPlayer.getObjByName(gameObject, "MoneyLabel").GetComponent<UILabel>();
		UIEventListener.Get(BuyButton).onClick = OnBuyClicked;
		isRead = true;
	}

	public void initWidget(LimitGiftData data, Callback<LimitGiftData> call)
	{
		m_data = data;
		m_call = call;
		initUI();
		updateUI();
	}

	private void updateUI()
	{
		BaseEquipTemplate temp = SanguoPlayer.getSidOnBaseEquipTemplate(m_data.sid);
		SanguoItem item = new SanguoItem();
		item.sid = m_data.sid;
		item.type = temp.type;
		item.num = 1;
		// The item box is created once under ItemNode and reused on later calls.
		if (itemBox == null)
		{
			itemBox = Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
			itemBox.transform.parent = ItemNode.transform;
			itemBox.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
			itemBox.transform.localPosition = Vector3.zero;
		}
		itemBox.GetComponent<ItemBox>().setItem(item, -1);
		// The template's name field holds a localisation id as text; int.Parse throws if it is not
		// a number.
		NameLabel.text = SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(int.Parse(temp.name)), temp.quality);
		MoneyLabel.text = m_data.money.ToString();
	}

	private void OnBuyClicked(GameObject obj)
	{
		AudioSourcePrefab.instance.audio[12].Play();
		// With a null callback, a click only plays the sound.
		if (m_call != null)
		{
			m_call(m_data);
		}
	}
}

using UnityEngine;

/// <summary>
/// One shop grid cell: the item, its name, its price with the currency icon (the original price
/// struck through beside it when discounted) and a sold-out mark; a tap hands the entry to the
/// shop. The icon, name and price go through the cell's ShopItemBox.
/// </summary>
public class ShopItem : MonoBehaviour
{
	public ShopItemBox shopItemBox;
	public GameObject discountNode;
	public UILabel oldMoneyLabel;
	public GameObject soldOutSprite;

	private ShopTemplate m_data;
	private Callback<ShopTemplate> m_call;

	public void initWidget(ShopTemplate data, Callback<ShopTemplate> call)
	{
		m_data = data;
		m_call = call;
		shopItemBox.init();
		shopItemBox.setItemBoxDele(OnItemBoxClicked);
		updateUI();
	}

	private void updateUI()
	{
		shopItemBox.setItemBoxUI(m_data);
		shopItemBox.setName(SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(m_data.name), m_data.pingzi));
		shopItemBox.setMoneyIcon(SanguoPlayer.getMoneyIcon(m_data.moneyType));
		shopItemBox.setMoneynumber(m_data.money2.ToString());

		bool discounted = m_data.money1 > m_data.money2;
		discountNode.SetActive(discounted);
		if (discounted)
		{
			oldMoneyLabel.text = m_data.money1.ToString();
		}
		soldOutSprite.SetActive(m_data.isBuy);
	}

	private void OnItemBoxClicked(ItemBox box)
	{
		OnClick();
	}

	/// <summary>
	/// A bought entry is sold out and ignores taps.
	/// </summary>
	public void OnClick()
	{
		if (m_data.isBuy)
		{
			return;
		}
		if (m_call != null)
		{
			m_call(m_data);
		}
	}
}

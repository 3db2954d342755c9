using UnityEngine;

/// <summary>
/// Quantity popup of the shop: the item and its description, a count to raise or lower and the
/// total price; buying reports the entry and count to the shop. The popup is created per purchase
/// and destroys itself when closed.
/// </summary>
public class ShopPopupLayer : MonoBehaviour
{
	public GameObject itemBoxNode;
	public UILabel nameLabel;
	public UILabel descLabel;
	public UILabel numberLabel;
	public UILabel moneyLabel;
	public UISprite moneyIcon;

	private Callback<ShopTemplate, int> m_call;
	private ShopTemplate m_data;
	private int m_num;
	private GameObject itemBoxObj;

	public void initWidget(Callback<ShopTemplate, int> call, ShopTemplate data, int num)
	{
		m_call = call;
		m_data = data;
		m_num = num;
		gameObject.transform.localPosition = new Vector3(0, 0, -1000);
		if (itemBoxObj == null)
		{
			itemBoxObj = Object.Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
			itemBoxObj.transform.parent = itemBoxNode.transform;
			itemBoxObj.transform.localScale = new Vector3(0.75f, 0.75f, 1);
			itemBoxObj.transform.localPosition = new Vector3(0, 0, 0);
		}
		itemBoxObj.GetComponent<ItemBox>().setItem(m_data, -1);
		nameLabel.text = SanguoPlayer.getNameQuaColor(LocalizationLoader.getNS(m_data.name), m_data.pingzi);
		descLabel.text = LocalizationLoader.getNS(m_data.desc);
		moneyIcon.spriteName = SanguoPlayer.getMoneyIcon(m_data.moneyType);
		updateUI();
	}

	private void updateUI()
	{
		numberLabel.text = m_num.ToString();
		moneyLabel.text = (m_data.money2 * m_num).ToString();
	}

	/// <summary>
	/// The most that may still be bought: the remaining lifetime or daily count, 99 with no limit.
	/// </summary>
	private int getMaxNum()
	{
		int max = 99;
		if (m_data.historyMaxCount > 0)
		{
			max = Mathf.Min(max, m_data.historyMaxCount - m_data.historyBuy);
		}
		if (m_data.todayMaxCount > 0)
		{
			max = Mathf.Min(max, m_data.todayMaxCount - m_data.todayBuy);
		}
		return Mathf.Max(max, 1);
	}

	public void OnAddClicked()
	{
		if (m_num < getMaxNum())
		{
			m_num++;
			updateUI();
		}
	}

	public void OnSubClicked()
	{
		if (m_num > 1)
		{
			m_num--;
			updateUI();
		}
	}

	public void OnBuyClicked()
	{
		if (m_call != null)
		{
			m_call(m_data, m_num);
		}
		OnBackClicked();
	}

	public void OnBackClicked()
	{
		Destroy(gameObject);
	}
}
